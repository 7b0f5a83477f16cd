/*
 * Jitters the object around its Start position: every 0.2 to 0.4 seconds it jumps to a random
 * offset of up to 0.05 units on x and y, keeping z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cardAnchorHover : MonoBehaviour
{
    Vector3 loc;
    Vector3 newLoc;

    void Start()
    {
        loc = transform.position;
        StartCoroutine(perturbPos());
    }

    IEnumerator perturbPos()
    {
        while (true)
        {
            // Offsets are always taken from the saved start position, so the object never drifts
            // away.
            newLoc = new Vector3(loc.x + Random.Range(-0.05f, 0.05f), loc.y + Random.Range(-0.05f, 0.05f), loc.z);
            transform.position = newLoc;
            yield return new WaitForSeconds(Random.Range(0.2f, 0.4f));
        }
    }

    void Update() 
    {
        
    }
}
