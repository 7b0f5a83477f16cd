/*
 * Alternates the sprite's material colour between red and yellow every 0.1 seconds for as long as
 * both this component and the sprite exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosiveDroneSpriteColorAnim : MonoBehaviour
{
    public SpriteRenderer sprite;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine (colorSwapSeq());

    }

    IEnumerator colorSwapSeq()
    {
        bool flip=false;
        // About half of the drones start 0.2 seconds later, so drones created together blink out
        // of step.
        if(UnityEngine.Random.Range(0, 100) < 50)
        {
            yield return new WaitForSeconds(0.2f);
        }
        while (this != null && sprite != null)
        {
                if(flip)
                {
                    // Reading `material` gives this renderer its own material instance, so other
                    // sprites sharing the asset keep their colour.
                    sprite.material.color = Color.yellow;
                    yield return new WaitForSeconds(0.1f);
                    flip=false;
                }
                else
                {
                    sprite.material.color = Color.red;
                    yield return new WaitForSeconds(0.1f);
                    flip=true;
                }
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
