/*
 * Skill scorer that gives full priority to the assassinate skill when a hostile of a priority type
 * is nearby (a prophet or an ascended one by default), and aims the action at that hostile as a
 * side effect of scoring.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public sealed class ShouldUseAssassinateScorer : SkillContextualScorerBase
	{
		[ApexSerialization]
		public List<EPersonType> PriorityPersonTypes = new List<EPersonType>()
		{
			EPersonType.Prophet,
			EPersonType.AscendedOne
		};

		protected override float SkillPriority(PersonObject personObject)
		{
			PersonObject target;

			if (HasPriorityPersonsAround(personObject, out target))
			{
				// Both PickTarget and targetOfAction are set. If the person lacks an action of
				// actionType, nothing is configured but the priority is still 1.
				ConfigurateAction(personObject, target);

				return 1;
			}

			return 0;
		}

		#region setup

		/// <summary>
		/// Sets up a special assassin action for selected target
		/// </summary>
		private void ConfigurateAction(PersonObject personObject, PersonObject target)
		{
			var action = personObject.MyActions.Find(x => x.actionType == actionType);
			if (action != null)
			{
				action.PickTarget(target);
				action.targetOfAction = target;
			}
		}

		#endregion setup

		#region helpers

		/// <summary>
		/// Check for strong target around to assassinate
		/// </summary>
		private bool HasPriorityPersonsAround(PersonObject personObject, out PersonObject target)
		{
			List<OnMapObject> observations = personObject.SpatialAwareness.Hostile;

			// Takes the first matching hostile in list order, not the nearest one.
			target = observations.Find(x => x is PersonObject && PriorityPersonTypes.Contains(((PersonObject)x).PersonType)) as PersonObject;
			return target != null;
		}

		#endregion helpers
	}
}
