/*
 * Contextual scorer that returns score when the computer player has a target squad with at least
 * one member. The not flag inverts the result. SetBestTargetSquad sets this target and
 * NullTargetSquad clears it.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public sealed class HasTargetSquad : ContextualScorerBase {
		[Apex.AI.FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false."), ApexSerialization(defaultValue = false)]
		public bool not;

		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			AiSquad targetSquad = x.ComputerPlayer.targetSquad;

			if (targetSquad != null && targetSquad.Squad.Count != 0)
			{
				return not ? 0 : score;
			}
			return not ? score : 0; // means there is no squad or squad is empty
		}
	}
}
