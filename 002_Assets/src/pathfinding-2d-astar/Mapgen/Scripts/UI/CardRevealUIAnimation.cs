/*
 * Each time the object is enabled, activates the reveal animation object and shows the optional
 * hideCard cover for 0.25 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardRevealUIAnimation : MonoBehaviour
{
    public GameObject hideCard;
    public GameObject animationObj;
    /// <summary>
    /// Coroutines stop when the object is disabled, so disabling it within 0.25 s leaves hideCard
    /// showing.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine("anim");
    }

    IEnumerator anim()
    {
        animationObj.SetActive(true);

        if (hideCard != null)
        {
            hideCard.SetActive(true);
        }

        yield return new WaitForSeconds(0.25f);

        if (hideCard != null)
        {
            hideCard.SetActive(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
