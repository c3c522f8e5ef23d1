/*
 * Skill scorer that gives full priority to the sniper shot only when the person holds more faith
 * than the shot costs and enough hostiles are within its activation distance.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public sealed class ShouldUseBlessedShotScorer : SkillContextualScorerBase
	{
		/// <summary>
		/// This constant hides the inherited serialized actionType, so both descriptor lookups in
		/// this class always use the sniper shot.
		/// </summary>
		private const ActionBase.PossibleActions actionType = ActionBase.PossibleActions.SniperShootAction;

		[ApexSerialization]
		public int EnemiesThresholdToStartUsing = 3;

		protected override float SkillPriority(PersonObject personObject)
		{
			return HasFaith(personObject) && HasEnemiesInSkillArea(personObject) ? 1 : 0;
		}

		private bool HasEnemiesInSkillArea(PersonObject personObject)
		{
			Vector3 personPosition = personObject.transform.position;

			var skillRange = GameFlowController.i.PrefabsManager.actionDescriptors.FindByType(actionType).activationDistance;
			var sqrRange = skillRange * skillRange;

			List<OnMapObject> enemies = personObject.SpatialAwareness.Hostile;
			if (enemies == null)
			{
				return false;
			}

			var enemiesInSkillArea = enemies.FindAll(x =>
				x != null &&
				(x.transform.position - personPosition).sqrMagnitude < sqrRange);

			// Counts enemies strictly inside the range and skips null entries; the default needs
			// three such enemies.
			return enemiesInSkillArea.Count >= EnemiesThresholdToStartUsing;
		}

		private bool HasFaith(OnMapObject personObject)
		{
			ActionDescriptor actionDescription = GameFlowController.i.PrefabsManager.actionDescriptors.FindByType(actionType);
			int skillCost = actionDescription.faithCost;

			// Strict test: faith equal to the cost is not enough.
			return personObject.ContainingFaith > skillCost;
		}
	}
}
