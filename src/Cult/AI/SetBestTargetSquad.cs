/*
 * Action that asks the computer player's AI squads for the best one using this action's option
 * scorers, and stores it as the target squad. If no best squad is returned, the previous target is
 * kept.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Apex.Utilities;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	/// <summary>
	/// Picks a target cell for the context's AI squad and orders the squad to go there.
	/// GetBestTargetPosition scores every cell of the player's map grid with the action's scorers
	/// and takes the center of the first cell with the highest score. Execute then issues an attack
	/// order or a plain move, and marks the members with FrontalAttack.
	/// </summary>
	public sealed class SetBestTargetSquad : ActionWithOptions<AiSquad> {
		public SetBestTargetSquad() { }
		
		public override void Execute(IAIContext context)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			var bestOpponentSquad = x.ComputerPlayer.aiSquads.ExecuteGetBest(this.GetBest, x);
			
			if (bestOpponentSquad != null)
			{
				x.ComputerPlayer.targetSquad = bestOpponentSquad;
			}
		}
	}
}
