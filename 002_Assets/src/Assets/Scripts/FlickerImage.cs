/*
 * After `delay` seconds, toggles the Image's `enabled` flag on and off in 0.1 second steps and
 * leaves it shown; the sequence starts from both Start and OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlickerImage : MonoBehaviour
{
    public float delay;
    public Image go;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("anim");
    }

    /// <summary>
    /// On first activation OnEnable runs before Start, so two copies of the sequence start together
    /// then.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine("anim");
    }

    IEnumerator anim()
    {
        yield return new WaitForSeconds(delay);
        go.enabled = true;
        yield return new WaitForSeconds(0.1f);
        go.enabled = false;
        yield return new WaitForSeconds(0.1f);
        go.enabled = true;
        yield return new WaitForSeconds(0.1f);
        go.enabled = false;
        yield return new WaitForSeconds(0.1f);
        go.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
