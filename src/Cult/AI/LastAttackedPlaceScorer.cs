/*
 * Scores a map cell by how close it is to the place the computer player was last attacked. The
 * result is maxScore minus the scaled distance, floored at zero.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public sealed class LastAttackedPlaceScorer : OptionScorerBase<MapGridCell> {
		[ApexSerialization(defaultValue = 1f)]
		public float factor = 1f;
		
		[ApexSerialization]
		public float maxScore = 100f;


		public override float Score(IAIContext context, MapGridCell cell)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			
			Vector3 lastAttackedPosition = Vector3.zero;
			float multiplier = 0;
			
			// If the prophet took damage in the last 5 seconds, the computer player's own
			// transform position is used. Otherwise mostEndangeredPosition is used.
			if (!x.ComputerPlayer.prophet.IsDead() && (CGC.time - x.ComputerPlayer.prophet.lastReceivedDmgTime) < 5f)
			{
				lastAttackedPosition = x.ComputerPlayer.transform.position;
				multiplier = 1f;
			}
			else
			{
				lastAttackedPosition = x.ComputerPlayer.mostEndangeredPosition;
				multiplier = Time.timeSinceLevelLoad / x.ComputerPlayer.lastTimeAttacked;
			}

			// A position of exactly Vector3.zero is treated as no known attack place, and every
			// cell scores 0.
			if (lastAttackedPosition == Vector3.zero)
			{
				return 0;
			}
			float distance = (lastAttackedPosition - cell.center).magnitude * factor;
			return Mathf.Max(0f, maxScore - distance);
		}
	}
}
