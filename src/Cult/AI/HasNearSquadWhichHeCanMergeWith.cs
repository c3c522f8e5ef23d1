/*
 * Contextual scorer that measures how far the mass center of the computer player's
 * unassigned-units squad is from the closest AI squad's mass center. It returns score when that
 * distance is under range, and not swaps the two outcomes. It uses the same closest-squad lookup
 * as MergeSquadIntoNearestSquad.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	class HasNearSquadWhichHeCanMergeWith : ContextualScorerBase {
		[ApexSerialization(defaultValue = false)]
		public float range;
		
		[ApexSerialization(defaultValue = false), Apex.AI.FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;
		
		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			Squad unassignedUnits = x.ComputerPlayer.SquadForUnassignedUnits;
			Vector3 unitMassCenter = unassignedUnits.MassCenter;
			AiSquad squad = x.ComputerPlayer.aiSquads.FindClosestSquadToPosition(unitMassCenter);
			float distance = (squad.Squad.MassCenter - unitMassCenter).magnitude;

			// The comparison is strict: at exactly range the squad counts as not near.
			if (distance < range) {
				return not ? 0 : score;
			}

			return not ? score : 0;
		}
	}
}
