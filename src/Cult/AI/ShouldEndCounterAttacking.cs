/*
 * Returns `score` once the threat on the cell the squad is counter-attacking drops below a fixed
 * threshold.
 */
using Apex.AI;

namespace Cult.AI
{
    public class ShouldEndCounterAttacking : ContextualScorerBase
    {
        /// <summary>
        /// Threat is strictly compared against this value, so a threat of exactly 50 does not end
        /// the counter-attack.
        /// </summary>
        const float END_COUNTER_ATTACK_THREAT_THRESHOLD = 50f;

        public override float Score(IAIContext context)
        {
            AiSquadContext aiSquadContext = (AiSquadContext)context;
            AiSquad aiSquad = aiSquadContext.AiSquad;

            bool threatOnCounterAttackedCellIsLowEnough = IsThreatOnCounterAttackedCellLowEnough(aiSquad);

            return threatOnCounterAttackedCellIsLowEnough ? score : 0;
        }

        bool IsThreatOnCounterAttackedCellLowEnough(AiSquad aiSquad)
        {
            MapGridCell counterAttackedCell = aiSquad.counterAttackedCell;

            return counterAttackedCell.threat < END_COUNTER_ATTACK_THREAT_THRESHOLD;
        }

        /// <summary>
        /// True once more time has passed since counterAttackTimestamp than the
        /// counterAttackTimeLimit in the AI parameters.
        /// </summary>
        bool CounterAttackLastsTooLong(AiSquad aiSquad)
        {
            float counterAttackTimeLimit = GameFlowController.i.GameMechanicsParameters.aiParameters.counterAttackTimeLimit;

            return CGC.time - aiSquad.counterAttackTimestamp > counterAttackTimeLimit;
        }
    }
}
