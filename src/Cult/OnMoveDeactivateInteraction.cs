/*
 * Animator state behaviour, marked obsolete, that deactivates the PersonStateMachine above the
 * animator whenever its state is entered.
 */
using UnityEngine;

namespace Cult
{
    [System.Obsolete]
    public class OnMoveDeactivateInteraction : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.GetComponentInParent<global::Cult.StateMachine.PersonStateMachine>().Deactivate();
        }
    }
}
