/*
 * Returns the inherited score when the AI's current scenario equals the configured one. If not is
 * set, it returns the score when the scenario differs instead.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class HasScenarioScorer : ContextualScorerBase
    {
        [ApexSerialization]
        public EComputerScenario scenario;
        [ApexSerialization]
        public bool not;

        public override float Score(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;
            var comp = computerPlayerContext.ComputerPlayer;
            if (comp != null)
            {
                var hasScenario = scenario == comp.AiScenario.scenario;
                if (hasScenario)
                {
                    return not ? 0 : score;
                }

                return not ? score : 0;
            }

            // Without a computer player the result is 0, even when not is set.
            return 0;
        }
    }
}
