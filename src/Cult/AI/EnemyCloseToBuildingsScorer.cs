/*
 * Scores a map cell by how many observed fighting enemies are near the computer player's buildings
 * in that cell. Each counted enemy adds scorePerEachEnemy × factor, and the total is capped at
 * maxScore.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public sealed class EnemyCloseToBuildingsScorer : OptionScorerBase<MapGridCell> {
		[ApexSerialization(defaultValue = 1f)]
		public float factor = 1f;
		
		[ApexSerialization(defaultValue = 1f)]
		public float considerationDistance = 40f;

		[ApexSerialization(defaultValue = 1f)]
		public float scorePerEachEnemy = 5;

		[ApexSerialization]
		public float maxScore = 100f;


		public override float Score(IAIContext context, MapGridCell cell)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			ComputerPlayer me = x.ComputerPlayer;
			var buildings = me.Cult.buildings;
			int count = 0;
			foreach (var building in buildings)
			{
				// Only the first of the player's buildings found in this cell is used. The break
				// below stops the search, so enemies near other buildings in the same cell are not
				// counted.
				if (cell.mObjs.Contains(building))
				{
					foreach (var enemy in me.FightingEnemyUnitObservations)
					{
						// Squared distances are compared to avoid a square root. With
						// considerationDistance 40, an enemy counts when its squared distance is
						// under 1600.
						if ((enemy.Position - building.transform.position).sqrMagnitude < considerationDistance * considerationDistance)
						{
							count++;
						}
					}

					break;
				}
			}
			
			// maxScore caps the result: 3 enemies with scorePerEachEnemy 5, factor 1
			// and maxScore 100 give 15.
			return Mathf.Min(maxScore, Mathf.Max(0f, count * scorePerEachEnemy * factor));
		}
	}
}
