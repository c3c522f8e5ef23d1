/*
 * Interaction that never accepts a target, so target validation never selects it. Preparation goes
 * straight to a new active hide state, and it uses the default interaction distance.
 */
using Cult.StateMachine;
using UnityEngine;

namespace Cult
{
	public class Hide : Interaction
	{
		public Hide(OnMapObject obj)
			: base(obj)
		{
			Initialize(Distances.defaultInteractionActivate, Interactions.Hide);
		}

		public Hide(Person person)
			: base(person)
		{
			Initialize(Distances.defaultInteractionActivate, Interactions.Hide);
		}

		public override bool IsTargetValid(OnMapObject targetToValidate)
		{
			return false;
		}

		public override PersonState GetIdleState()
		{
			return new HideState();
		}

		public override PersonState GetActiveState()
		{
			return new HideStateActive();
		}

		/// <summary>
		/// Returns a new active state, so there is no separate approach phase.
		/// </summary>
		public override PersonState GetPreparationState()
		{
			return GetActiveState();
		}
	}
}
