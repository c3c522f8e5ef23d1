using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	/// <summary>
	/// Scores a map cell by how close it is to the computer player's predicted enemy base. The
	/// result is maxScore minus the scaled distance, floored at zero. A cell scores only when a
	/// squad exists and its cult has more than 10 believers.
	/// </summary>
	public sealed class ShouldTargetSquadAttackScorer : OptionScorerBase<MapGridCell> {
		[ApexSerialization(defaultValue = 1f)]
		public float factor = 1f;
		
		[ApexSerialization]
		public float maxScore = 100f;


		public override float Score(IAIContext context, MapGridCell cell)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			AiSquad squad = x.AiSquad;
			if (squad != null)
			{
				// The check is strictly greater than 10, so a cult with exactly 10 believers
				// scores 0.
				if (squad.Squad.cult.belivers.Count > 10) {

					ComputerPlayer computerPlayer = x.ComputerPlayer;
					var worldBossPos = computerPlayer.predictedEnemyBasePosition;

					var distance = (cell.center - worldBossPos).magnitude * factor;
					return Mathf.Max(0f, maxScore - distance);
				}
			}

			return 0;
		}
	}
}
