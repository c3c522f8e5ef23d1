/*
 * Clears the computer player's target squad, so HasTargetSquad sees no target until
 * SetBestTargetSquad sets one again.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	internal sealed class NullTargetSquad : Apex.AI.ActionBase {
		public override void Execute(IAIContext context)
		{
			var x = (NonHumanPlayerContext)context;
			x.ComputerPlayer.targetSquad = null;
		}
	}
}
