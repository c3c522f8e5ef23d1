/*
 * Interaction for gathering resources. A target is valid when it can gather resources for the
 * person or is already gathering for it, and any ordered target that fails this check is ignored.
 * Candidate targets come from a copy of the manager's mine list, and the default strategy is
 * resource gathering.
 */
using System.Collections.Generic;
using Cult.StateMachine;
using UnityEngine;

namespace Cult
{
	public class Earn : Interaction
	{
		internal override Strategy.PossibleStrategies DefaultStrategyType => Strategy.PossibleStrategies.GainResourcesStrategy;

		public Earn(OnMapObject obj)
			: base(obj)
		{
			Initialize(Distances.earnDistance, Interactions.Earn);
		}

		/// <summary>
		/// Delegates to the object constructor with the person's pObj.
		/// </summary>
		public Earn(Person person)
			: this(person.pObj)
		{
		}

		public override PersonState GetPreparationState()
		{
			return new EarnPreparationState();
		}

		public override bool NothingToDoWith(OnMapObject orderedTarget)
		{
			return !IsTargetValid(orderedTarget);
		}

		public override bool IsTargetValid(OnMapObject targetToValidate)
		{
			bool result = false;
			if ((Object)targetToValidate != (Object)null)
			{
				PersonObject owner = _person.pObj;
				// Either condition suffices, so a target already being gathered stays valid even
				// if it could not start gathering again.
				result = (targetToValidate.CanGatherResources(owner) || targetToValidate.IsObjectGathering(owner));
			}
			return result;
		}

		public override PersonState GetIdleState()
		{
			return new EarnState();
		}

		public override PersonState GetActiveState()
		{
			return new EarnActiveState();
		}

		internal override List<OnMapObject> GetProperObjectsList()
		{
			// Copies the mines into a new list, so callers can change the result without touching
			// the manager's collection.
			return new List<OnMapObject>(CGC.i.PersonManager.Mines);
		}
	}
}
