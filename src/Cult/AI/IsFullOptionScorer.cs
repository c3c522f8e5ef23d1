/*
 * Option scorer for squads. It returns its own serialized score, default 100, when the candidate
 * squad is in the configured state.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class IsFullOptionScorer : OptionScorerBase<AiSquad>
    {
        [ApexSerialization]
        public EAiSquadState squadState;

        [ApexSerialization]
        private int score = 100;

        public override float Score(IAIContext context, AiSquad aiSquad)
        {
            return aiSquad.SquadState == squadState ? score : 0;
        }
    }
}
