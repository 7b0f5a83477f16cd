using UnityEngine;

public class InitLanguage : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // SettingsManager.instance must already exist by the time this Start runs.
        SettingsManager.instance.UpdateLanguageSetting();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
