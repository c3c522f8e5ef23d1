/*
 * Plays the state at a random speed between 0.8 and 1.2 and sets it back to 1 on exit. The speed
 * belongs to the whole animator, so it affects every layer while the state runs.
 */
using UnityEngine;

public class WhipTimeRandomizer : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.speed = Random.Range(0.8f, 1.2f);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.speed = 1;
    }
}
