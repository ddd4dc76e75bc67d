/*
 * Animator state behaviour that copies its two inspector flags into the animator's AttackActive
 * and AttackHitActive bools, so each state that carries it sets the attack flags.
 */
using UnityEngine;

public class AttackTrigger : StateMachineBehaviour // Activates and deactives attack colliders.
{
    public bool attackTrigger;
    public bool hitTrigger;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("AttackActive", attackTrigger);
        animator.SetBool("AttackHitActive", hitTrigger);
    }
    /// <summary>
    /// Writing the flags again every frame keeps them at this state's values even if something else
    /// changes them while the state plays.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("AttackActive", attackTrigger);
        animator.SetBool("AttackHitActive", hitTrigger);
    }
}
