/*
 * Interaction for gathering from temples. Targets pass the same gather checks as Earn, candidates
 * come from a copy of the manager's temple list, and the default strategy is resource gathering.
 * The active state is building prayer for building targets and heal otherwise, while preparation
 * always uses building prayer preparation.
 */
using System.Collections.Generic;
using Cult.StateMachine;
using UnityEngine;

namespace Cult
{
	public class Pray : Interaction
	{
		internal override Strategy.PossibleStrategies DefaultStrategyType => Strategy.PossibleStrategies.GainResourcesStrategy;

		public Pray(OnMapObject obj)
			: base(obj)
		{
			Initialize(Distances.prayDistance, Interactions.Pray);
		}

		/// <summary>
		/// Delegates to the object constructor with the person's pObj.
		/// </summary>
		public Pray(Person person)
			: this(person.pObj)
		{
		}

		public override bool IsTargetValid(OnMapObject targetToValidate)
		{
			bool result = false;
			if ((Object)targetToValidate != (Object)null)
			{
				PersonObject owner = _person.pObj;
				result = (targetToValidate.CanGatherResources(owner) || targetToValidate.IsObjectGathering(owner));
			}
			return result;
		}

		public override PersonState GetIdleState()
		{
			return new PrayState();
		}

		public override PersonState GetActiveState()
		{
			if (_person.pObj.Target is Building)
			{
				return new PrayBuildingActiveState();
			}
			return new HealActiveState();
		}

		public override PersonState GetPreparationState()
		{
			return new PrayBuildingPreparationState();
		}

		internal override List<OnMapObject> GetProperObjectsList()
		{
			// Copies the temples into a new list, so callers can change the result without
			// touching the manager's collection.
			return new List<OnMapObject>(CGC.i.PersonManager.Temples);
		}
	}
}
