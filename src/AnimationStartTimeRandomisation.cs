/*
 * On entering a state, jumps the current state of that layer to a random normalized time from 0 to
 * 1, since state hash 0 keeps the current state.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimationStartTimeRandomisation : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		float randomStart = Random.Range(0f, 1f);
		animator.Play(0, layerIndex, randomStart);
	}
}
