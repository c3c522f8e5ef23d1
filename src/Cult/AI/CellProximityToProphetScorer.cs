/*
 * Scores a map cell by how close it is to the computer player's prophet. The result is maxScore
 * minus the scaled distance, floored at zero, and every cell scores 0 while the prophet is missing
 * or dead.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public sealed class CellProximityToProphetScorer : OptionScorerBase<MapGridCell> {
		[ApexSerialization(defaultValue = 1f)]
		public float factor = 1f;
		
		[ApexSerialization]
		public float maxScore = 1000f;
		
		public override float Score(IAIContext context, MapGridCell cell)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			// The null check comes first so IsDead is never called on a missing prophet.
			if (x.ComputerPlayer.prophet == null || x.ComputerPlayer.prophet.IsDead())
			{
				return 0;
			}

			float distance = (x.ComputerPlayer.prophet.transform.position - cell.center).magnitude * factor;
			return Mathf.Max(0f, maxScore - distance);
		}
	}
}
