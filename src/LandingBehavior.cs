/*
 * When the landing animation state is left, switches the animator to idle, lets
 * PlayerAnimationLogic change state again and lifts the LandingLock control constraint.
 */
using UnityEngine;

public class LandingBehavior : StateMachineBehaviour
{

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Landed", false);

        animator.SetBool("Idle", true);

        PlayerAnimationLogic.CanChangeState = true;

        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "LandingLock", false);
    }
}
