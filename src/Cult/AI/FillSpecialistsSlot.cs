/*
 * Action that fills a specialist need in an AI squad. It finds a squad needing specialistNeedType,
 * picks the best unit of that type with the action's option scorers, and sends that unit to join
 * the squad. The join happens only when the chosen unit's enabled scorers sum to more than zero.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public sealed class FillSpecialistsSlot : ActionWithOptions<PersonObject> {
		[ApexSerialization]
		public EPersonType specialistNeedType;
		public FillSpecialistsSlot() { }
		
		public override void Execute(IAIContext context)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			AiSquad aiSquad = x.ComputerPlayer.aiSquads.FindSquadWithPersonNeed(specialistNeedType);

			if (aiSquad != null) {
				var listOfUnitType = x.ComputerPlayer.Cult.GetListOfUnitsOfType(specialistNeedType);
				PersonObject bestScore = GetBest(x, listOfUnitType);
				if (bestScore != null) {
					float scoreAmount = 0f;
					// The winner's score is summed again over the enabled scorers so the join can
					// be gated on a positive total. Disabled scorers add nothing.
					for (int i = 0; i < this._scorers.Count; ++i) {
						var scorer = this._scorers[i];
						if (!scorer.isDisabled) {
							scoreAmount += scorer.Score(context, bestScore);
						}
					}

					if (scoreAmount > 0) {
						// The result of the join attempt is not checked, so a refused unit simply
						// stays where it was.
						aiSquad.TryJoinAndMoveToSquad(bestScore);
					}
				}
			}
		}
	}
}
