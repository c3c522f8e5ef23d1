/*
 * When the animation state exits, stops forcing the person's rotation and restores its default
 * interaction and strategy. The PersonObject is found on the first state entry and kept, so the
 * exit handler relies on an entry having come first.
 */
using Cult;
using UnityEngine;

public class SiegeModeExitBehaviour : StateMachineBehaviour
{
    private PersonObject _activePersonObject;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_activePersonObject == null)
        {
            _activePersonObject = animator.GetComponentInParent<PersonObject>();
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _activePersonObject.MovementCommander.StopForcingRotation();
        _activePersonObject.person.SetDefaultActiveInteractionAndStrategy();
    }
}
