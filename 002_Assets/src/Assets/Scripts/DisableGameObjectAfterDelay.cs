using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisableGameObjectAfterDelay : MonoBehaviour
{

public float delay;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnEnable()
    {
        // Deactivation stops coroutines, so the timer restarts on every enable. After delay
        // seconds the object hides itself again.
        StartCoroutine("doit");
    }


    IEnumerator doit()
    {
        yield return new WaitForSeconds(delay);
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
