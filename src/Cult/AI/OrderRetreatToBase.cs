/*
 * Action that sends units back to the HQ's prophet resurrection point when they are more than 30
 * units from it. The context is treated either as an AI squad, which gets the retreat action and
 * order for all members, or as a single person. Squad retreats reset the squad's minimum-threat
 * cell and stamp lastRetreatTime, which IsSquadRetreatingForSeconds reads.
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
	public sealed class OrderRetreatToBase : Order_Base
	{
		/// <summary>
		/// The threshold is stored squared, 30 × 30 = 900, so it can be compared directly with
		/// sqrMagnitude.
		/// </summary>
		private const float SQR_DISTANCE_TO_HQ_ORDER_THRESHOLD = 30.0f * 30.0f;
		public OrderRetreatToBase() { }

		public override void Execute(IAIContext context)
		{
			NonHumanPlayerContext nonHumanPlayerContext = context as NonHumanPlayerContext;
			AiSquadContext aiSquadContext = context as AiSquadContext;
			PersonContext personContext = context as PersonContext;

			// Every context used here must also be a NonHumanPlayerContext, because its player and
			// position are read first.
			ComputerPlayer computerPlayer = nonHumanPlayerContext.ComputerPlayer;

			HQ hq = computerPlayer.Team.Hq;

			Vector3 unitPosition = hq.PositionToResurrectProphet;
			Vector3 currentPosition = nonHumanPlayerContext.Position;
			float sqrDistance = (unitPosition - currentPosition).sqrMagnitude;

			if (sqrDistance > SQR_DISTANCE_TO_HQ_ORDER_THRESHOLD) {
				if (aiSquadContext != null) {
					// Clearing MinThreatCell means SetSquadMoveTargetToBestMinCell will issue a
					// fresh attack order later, even for the same cell.
					aiSquadContext.AiSquad.MinThreatCell = null;
					aiSquadContext.AiSquad.Squad.UseActionOnAll(ActionBase.PossibleActions.RetreatToHQAction);
					aiSquadContext.AiSquad.SetOrderToMembers(OrderType.RetreatToBase);
					aiSquadContext.AiSquad.lastRetreatTime = CGC.time;
				} else {
					PersonObject personObject = personContext.personObject;
					// The AIOrder check keeps a person who is already retreating from being given
					// the retreat action again.
					if (personObject.AIOrder != OrderType.RetreatToBase) {
						personObject.UseAction(ActionBase.PossibleActions.RetreatToHQAction);
						personObject.AIOrder = OrderType.RetreatToBase;
					}
				}
			}
		}
	}
}
