/*
 * Animator state behaviour whose state-enter callback has an empty body.
 */
using UnityEngine;

namespace Cult
{
	public class EarningParticle : StateMachineBehaviour
	{
			public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
			{
	        }
	}
}
