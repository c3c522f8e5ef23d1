/*
 * Interaction for taking over buildings. A valid target is a building the person is neutral or
 * hostile to and that can be converted by the person, while allied targets are ignored outright.
 * Conquer preparation, idle and active states drive the process.
 */
using Cult.StateMachine;
using UnityEngine;

namespace Cult
{
	public class Conquer : Interaction
	{
		public Conquer(OnMapObject obj)
			: base(obj)
		{
			Initialize(Distances.conquereDistance, Interactions.Conquer);
		}

		/// <summary>
		/// Delegates to the object constructor with the person's pObj, so _person is taken from
		/// that object's person.
		/// </summary>
		public Conquer(Person person)
			: this(person.pObj)
		{
		}

		public override PersonState GetPreparationState()
		{
			return new ConquerPreparationState();
		}

		public override bool NothingToDoWith(OnMapObject orderedTarget)
		{
			return (_person.pObj.GetRelation(orderedTarget) & CultObject.CultRelation.ALLY) != 0;
		}

		public override bool IsTargetValid(OnMapObject targetToValidate)
		{
			bool result = false;
			PersonObject pObj = _person.pObj;
			Building building = targetToValidate as Building;
			// Anything that is not a building, including null, fails the cast and stays invalid.
			if ((Object)building != (Object)null)
			{
				result = ((pObj.IsNeutralTo(building) || pObj.IsHostileTo(building)) && building.CanBeingConverted(pObj));
			}
			return result;
		}

		public override PersonState GetIdleState()
		{
			return new ConquerState();
		}

		public override PersonState GetActiveState()
		{
			return new ConquerActiveState();
		}
	}
}
