using UnityEngine;

public class UnlockAllToggle : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable()
    {
        // Registered before updateUnlockAll runs, so the reference is already set during that
        // call.
        ReferenceManager.instance.UnlockAllToggle = this.gameObject;
        SettingsManager.instance.updateUnlockAll();
    }

    private void OnDisable()
    {
        ReferenceManager.instance.UnlockAllToggle = null;
    }
}
