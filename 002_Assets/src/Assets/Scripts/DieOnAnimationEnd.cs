/*
 * Destroys the Animator's whole GameObject when the state this behaviour is attached to is entered
 * or exited.
 */
using UnityEngine;

public class DieOnAnimationEnd : StateMachineBehaviour {
 
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(animator.gameObject);

    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(animator.gameObject);
    }

}
