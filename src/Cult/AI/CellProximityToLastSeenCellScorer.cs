/*
 * Scores a map cell by when it was last seen, measured as a fraction of the time since the level
 * loaded. With reversed set, cells seen longer ago score higher.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public sealed class CellProximityToLastSeenCellScorer : OptionScorerBase<MapGridCell> {
		[ApexSerialization(defaultValue = 1f)]
		public float factor = 1f;
		
		[ApexSerialization]
		public float maxScore = 1000f;

		[ApexSerialization(defaultValue = true)]
		public bool reversed = true;

		public override float Score(IAIContext context, MapGridCell cell)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			// Example: lastSeen 30 at 120 seconds into the level gives 0.25, so the reversed score
			// is 1000 × 0.75 = 750.
			float score = cell.lastSeen / Time.timeSinceLevelLoad;
			return maxScore * (reversed ? 1 - score : score);
		}
	}
}
