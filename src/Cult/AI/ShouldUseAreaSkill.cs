/*
 * Skill scorer that rates an area skill by how many suitable units stand within the skill's reach,
 * reaching full priority once unitsNeededForSureUsage of them are in range.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public class ShouldUseAreaSkill : SkillContextualScorerBase
	{
		[ApexSerialization]
		public SpatialAwareness.UnitsToInteract unitsToInteract;

		/// <summary>
		/// How many units in area of skill necessary for sure we want to use it?
		/// </summary>
		[ApexSerialization]
		public int unitsNeededForSureUsage = 4;

		protected int CountUnitsInRangeOfSkillAction(PersonObject personObject)
		{
			var numberOfUnitsInRange = 0;
			// The radius is the scaleOfAction of the person's action matching actionType. It is
			// compared squared and strictly, so units exactly at the edge are excluded.
			ActionBase action = personObject.MyActions.Find(x => x.actionType == actionType);
			var scale = action.scaleOfAction;
			var sqrDistance = scale * scale;

			IList<OnMapObject> units = personObject.SpatialAwareness.ProperToInteractUnits(unitsToInteract);
			foreach (OnMapObject unit in units)
			{
				if (unit != null)
				{
					var sqrDstanceVector = (personObject.transform.position - unit.transform.position).sqrMagnitude;
					if(sqrDistance > sqrDstanceVector)
					{
						++numberOfUnitsInRange;
					}
				}
			}

			return numberOfUnitsInRange;
		}

		protected override float SkillPriority(PersonObject personObject)
		{
			var personsInRange = CountUnitsInRangeOfSkillAction(personObject);
			// Priority grows linearly and is clamped: 2 of 4 units gives 0.5, and 6 of 4 gives 1.
			float percentOfSureUsage = (float)personsInRange / unitsNeededForSureUsage;
			return Mathf.Clamp(percentOfSureUsage, 0, 1);
		}
	}
}
