/*
 * After `delay` seconds, turns `go` on and off in 0.1 second steps and ends with it active after
 * three on phases. The sequence runs from Start, and again on each enable when `flickerOnEnable`
 * is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlickerComponent : MonoBehaviour
{

    public float delay;
    public GameObject go;
    public bool flickerOnEnable;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("anim");
    }

    IEnumerator anim()
    {
        yield return new WaitForSeconds(delay);
        go.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        go.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        go.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        go.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        go.SetActive(true);
    }

    void OnEnable()
    {
        // On first activation OnEnable runs before Start, so with this flag set the sequence is
        // started twice at once.
        if(!flickerOnEnable)
        {
            return;
        }

        StartCoroutine("anim");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
