/*
 * Interaction that never accepts a target, so target validation never selects it. Preparation goes
 * straight to a new active scan state, and it uses the default interaction distance.
 */
using Cult.StateMachine;
using UnityEngine;

namespace Cult
{
	public class ScanForHiden : Interaction
	{
		public ScanForHiden(OnMapObject obj)
			: base(obj)
		{
			Initialize(Distances.defaultInteractionActivate, Interactions.ScanForHiden);
		}

		public ScanForHiden(Person person)
			: base(person)
		{
			Initialize(Distances.defaultInteractionActivate, Interactions.ScanForHiden);
		}

		public override bool IsTargetValid(OnMapObject targetToValidate)
		{
			return false;
		}

		public override PersonState GetIdleState()
		{
			return new ScanForHidenState();
		}

		public override PersonState GetActiveState()
		{
			return new ScanForHidenStateActive();
		}

		public override PersonState GetPreparationState()
		{
			// Returns a new active state, so there is no separate approach phase.
			return GetActiveState();
		}
	}
}
