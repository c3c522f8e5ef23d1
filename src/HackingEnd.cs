/*
 * On leaving the animator state, stops the shared static FMOD hacking event with fade-out allowed,
 * then logs it.
 */
using FMOD.Studio;
using UnityEngine;

public class HackingEnd : StateMachineBehaviour
{
    public static EventInstance hackerHacking;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        hackerHacking.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        Debug.Log("hacking stopped");
    }
}
