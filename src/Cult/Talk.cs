/*
 * Interaction with a fixed 20-unit distance that never accepts a target. Preparation returns a new
 * active talk state, and at exactly 20 IsRange is false.
 */
using Cult.StateMachine;
using UnityEngine;

namespace Cult
{
	public class Talk : Interaction
	{
		private const float ACTIVATION_DISTANCE = 20f;

		public Talk(OnMapObject obj)
			: base(obj)
		{
			Initialize(20f, Interactions.Talk);
		}

		public Talk(Person person)
			: base(person)
		{
			Initialize(20f, Interactions.Talk);
		}

		public override bool IsTargetValid(OnMapObject targetToValidate)
		{
			return false;
		}

		public override PersonState GetIdleState()
		{
			return new TalkState();
		}

		public override PersonState GetActiveState()
		{
			return new TalkStateActive();
		}

		public override PersonState GetPreparationState()
		{
			return GetActiveState();
		}
	}
}
