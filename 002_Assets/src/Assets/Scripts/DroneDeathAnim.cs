/*
 * Punches the drone's scale when it appears. It offers two ending animations, each of which
 * punches the scale after a random 0.1 to 0.5 second delay and then destroys the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

public class DroneDeathAnim : MonoBehaviour
{

    public float deathPunch = 8f;

    public bool fizzlingOut;

    // Start is called before the first frame update
    void Start()
    {

        transform
        .DOPunchScale(new Vector3(4f,4f,4f), 0.5f);
    }

    public void destroyAnim()
    {
        // A drone that is already fizzling out ignores a later destroy request.
        if(fizzlingOut)
        {
            return;
        }
        transform
        .DOPunchScale(new Vector3(deathPunch,deathPunch,deathPunch), 0.5f)
        .SetDelay(UnityEngine.Random.Range(0.1f, 0.5f))
        .OnComplete(() => {Destroy(gameObject);});
        
    }

    public void fizzileOutAnim()
    {
        // Setting the flag below makes repeated fizzle requests start only one tween.
        if(fizzlingOut)
        {
            return;
        }

        fizzlingOut = true;


        transform
        .DOPunchScale(new Vector3(3f,3f,3f), 0.5f)
        .SetDelay(UnityEngine.Random.Range(0.1f, 0.5f))
        .OnComplete(() => {Destroy(gameObject);});
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
