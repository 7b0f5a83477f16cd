using UnityEngine;

public class EnableAfterDelay : MonoBehaviour
{
    public GameObject go;
    public float delay;
    public float addedRandomDelay;

    // Start is called before the first frame update
    void Start()
    {
        // Fires once, delay plus 0 to addedRandomDelay seconds after Start. For example, delay 1
        // and addedRandomDelay 0.5 give 1 to 1.5 s.
        Invoke("act",delay+UnityEngine.Random.Range(0f, addedRandomDelay));
    }

    public void act()
    {
        // The target may have been destroyed before the delay ran out.
        if(go==null)
        {
            return;
        }

        go.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
