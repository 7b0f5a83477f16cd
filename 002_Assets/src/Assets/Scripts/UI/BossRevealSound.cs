using Unity.VisualScripting;
using UnityEngine;

/// <summary>
/// Plays the boss reveal sound each time the animator enters this state.
/// </summary>
public class BossRevealSound : StateMachineBehaviour
{

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        
     
        SoundEffectManager.instance.bossReveal();

    }


}
