/*
 * Returns `score` when the context's AI squad is in the configured squad state, and 0 otherwise.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class IsFullContextualScorer : ContextualScorerBase
    {
        [ApexSerialization]
        public EAiSquadState squadState;

        public override float Score(IAIContext context)
        {
            var aiSquadContext = (AiSquadContext)context;
            var aiSquad = aiSquadContext.AiSquad;
            return aiSquad.SquadState == squadState ? score : 0;
        }
    }
}
