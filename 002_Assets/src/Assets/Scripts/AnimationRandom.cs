/*
 * Sets the Animator's RandomAnim integer to a random value from startRange up to, but excluding,
 * endRange. This happens optionally at Start, and on every frame that layer 0 is in the state
 * named startStateName.
 */
using UnityEngine;

public class AnimationRandom : MonoBehaviour
{
    private Animator anim;
    public string startStateName;

    public int startRange;
    public int endRange;

    public bool randomAtStart;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();

        if (randomAtStart)
        {
            if (anim != null)
            {
                anim.SetInteger("RandomAnim", Random.Range(startRange, endRange));
            }
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (anim != null)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName(startStateName))
            {
                // The value is redrawn on every frame spent in that state, so it keeps changing
                // until a transition leaves it.
                anim.SetInteger("RandomAnim", Random.Range(startRange, endRange));
            }
        }
    }

    public void animation_event()
    {
        
    }
}
