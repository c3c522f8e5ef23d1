using System.Linq;
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Apex.Utilities;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public sealed class SetSquadMoveTargetToBestCell : ActionWithOptions<MapGridCell> {
		public enum EMovingType
		{
			AttackToPosition,
			MoveToPosition
		}
		
		[ApexSerialization]
		private EMovingType _movingType;
		
		[ApexSerialization]
		private float _forceAttackInDistance;

		public override void Execute(IAIContext context)
		{
			AiSquadContext x = (AiSquadContext)context;
			ComputerPlayer computerPlayer = (ComputerPlayer)x.AiSquad.Squad.cult.player;
			MapGridCell[] cells = computerPlayer.mapGrid.cells;
			AiSquad squad = x.AiSquad;

			Vector3 defaultTarget = GetBestTargetPosition(x, cells);
			
			// Resetting MinThreatCell lets SetSquadMoveTargetToBestMinCell give a new order later,
			// even for a cell it chose before.
			squad.MinThreatCell = null;
			
			// SqrDistanceToPosition is compared with _forceAttackInDistance directly, so that
			// field is in squared units. For example, 400 forces an attack within 20 units of the
			// target.
			if (_movingType == EMovingType.AttackToPosition || squad.SqrDistanceToPosition(defaultTarget) < _forceAttackInDistance)
				squad.OrderAttackToPosition(defaultTarget);
			else
				squad.OrderMoveToPosition(defaultTarget);

			squad.SetOrderToMembers(OrderType.FrontalAttack);
		}

		Vector3 GetBestTargetPosition(IAIContext context, MapGridCell[] cells) {
			
			Vector3 defaultTarget = new Vector3(0, 0, 0);
			// The buffer comes from a shared pool and is handed back once the target is read.
			var options = ListBufferPool.GetBuffer<ScoredOption<MapGridCell>>(cells.Length);
			
			GetAllScores(context, cells, options);
			var maxScore = options.Max(x => x.score);
			// Find returns the first option with the maximum score, so ties go to the earlier cell
			// in the grid array.
			defaultTarget = options.Find(x => x.score == maxScore).option.center;
			
			ListBufferPool.ReturnBuffer(options);
			return defaultTarget;
		}

		/// <summary>
		/// Writes order to the AIOrder of each member that is a PersonObject. Other members are
		/// left unchanged.
		/// </summary>
		protected void IssueOrderToGroup(OrderType order, AiSquad aiSquad) {
			aiSquad.Squad.UseOnAll(member => {
				PersonObject personObject = member as PersonObject;
				if (personObject != null) {
					personObject.AIOrder = order;
				}
			});
		}
	}
}
