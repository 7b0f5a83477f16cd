/*
 * Lets callers trigger the animator's ending by setting its `end` bool parameter.
 */
using UnityEngine;

public class EngineLockAnimation : MonoBehaviour
{
    public Animator anim;

    void Start()
    {
        
    }

    public void end()
    {
        anim.SetBool("end", true);
    }
}
