/*
 * Animator state behaviour holding a talking target and a maximum distance.
 */
using UnityEngine;

namespace Cult
{
	public class CitizensTalking : StateMachineBehaviour{
		public PersonObject talkingTarget;
		public float maximumDistance = 5;
    }
}
