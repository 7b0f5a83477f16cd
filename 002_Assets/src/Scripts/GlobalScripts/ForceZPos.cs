/*
 * Periodically forces the object's z position to -0.01, leaving x and y as they are.
 */
using UnityEngine;

public class ForceZPos : MonoBehaviour
{
    private int numOfFrames;

    void Start()
    {

    }

    void LateUpdate()
    {
        // The counter counts 0 to 10 over eleven frames, so the reset happens on every twelfth
        // LateUpdate.
        if(numOfFrames > 10)
        {
            numOfFrames = 0;
            transform.position = transform.position.WithZ(-0.01f);
        } else
        {
            numOfFrames += 1;
        }
    }
}
