/*
 * Scores a map cell by how close it is to the mass center of the AI squad in the context. The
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
	public sealed class CellProximityToSquadScorer : OptionScorerBase<MapGridCell> {
		[ApexSerialization(defaultValue = 1f)]
		public float factor = 1f;
		
		[ApexSerialization]
		public float maxScore = 100f;


		public override float Score(IAIContext context, MapGridCell cell)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			AiSquad squad = x.AiSquad;
			// When IsAnySelected is false the squad's mass center is not read and every cell
			// scores 0.
			if (squad.Squad.IsAnySelected)
			{
				Vector3 massCenter = squad.Squad.MassCenter;
				float distance = (massCenter - cell.center).magnitude * factor;
				return Mathf.Max(0f, maxScore - distance);
			}
			return 0;
		}
	}
}
