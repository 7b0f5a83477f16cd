/*
 * `flicker` turns the background's `OUTBASE_ON` shader keyword off and on twice, holds it on for
 * 0.25 seconds, and leaves it disabled, taking about 0.55 seconds in all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlickerHighlightOnSelection : MonoBehaviour
{

    public SpriteRenderer background;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void flicker()
    {
        StartCoroutine("clickedAnimation");
    }

    IEnumerator clickedAnimation()
    {
         // The keyword is set on this renderer's own material instance, so only this sprite
         // changes.
         background.material.DisableKeyword("OUTBASE_ON");
         yield return new WaitForSeconds(0.1f);
         background.material.EnableKeyword("OUTBASE_ON");
         yield return new WaitForSeconds(0.1f);
         background.material.DisableKeyword("OUTBASE_ON");
         yield return new WaitForSeconds(0.1f);
         background.material.EnableKeyword("OUTBASE_ON");
         yield return new WaitForSeconds(0.25f);
         background.material.DisableKeyword("OUTBASE_ON");

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
