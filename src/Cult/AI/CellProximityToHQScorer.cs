/*
 * Scores a map cell higher the closer its center is to a headquarters, using the computer player's
 * own HQ or, when enemyPlayer is set, the opposite player's HQ. The score is maxScore minus the
 * scaled distance, floored at zero.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public sealed class CellProximityToHQScorer : OptionScorerBase<MapGridCell> {
		[ApexSerialization]
		public bool enemyPlayer;
		
		[ApexSerialization(defaultValue = 1f)]
		public float factor = 1f;
		
		[ApexSerialization]
		public float maxScore = 1000f;
		
		public override float Score(IAIContext context, MapGridCell cell)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			Player player = x.ComputerPlayer;
			
			if(enemyPlayer)
			{
				player = CGC.i.PlayersControler.GetOppositePlayer(player);
			}
			
			// Example: with maxScore 1000 and factor 1, a cell 250 units away scores 750, and any
			// cell 1000 or more units away scores 0.
			float distance = (player.Team.Hq.transform.position - cell.center).magnitude * factor;
			return Mathf.Max(0f, maxScore - distance);
		}
	}
}
