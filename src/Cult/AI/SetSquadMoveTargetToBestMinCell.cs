/*
 * Action that chooses the best cell from the squad's minCells using the action's scorers. The
 * squad is sent to attack there only when that cell differs from its current MinThreatCell, so
 * repeated runs on an unchanged best cell give no new orders.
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
	public sealed class SetSquadMoveTargetToBestMinCell : ActionWithOptions<MapGridCell> {
		public override void Execute(IAIContext context)
		{
			AiSquadContext x = (AiSquadContext)context;
			AiSquad squad = x.AiSquad;
			var minCells = squad.minCells;
			var newTarget = GetBest(context, minCells);
			
			if (newTarget != null && newTarget != squad.MinThreatCell)
			{
				squad.MinThreatCell = newTarget;
				squad.OrderAttackToPosition(newTarget.Position);
				squad.SetOrderToMembers(OrderType.AttackPoint);
			}
		}
	}
	
}
