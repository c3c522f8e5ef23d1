/*
 * Scores whether an AI squad has the configured specialization. It works as a contextual scorer on
 * the context's squad and as an option scorer on a candidate squad. Both routes share one helper.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class HasSpecializationScorer : ContextualScorerBase, IOptionScorer<AiSquad>
    {
        [ApexSerialization]
        public ESquadSpecialization squadSpecialization;

        [ApexSerialization]
        public bool not;

        public override float Score(IAIContext context)
        {
            AiSquadContext aiSquadContext = (AiSquadContext)context;
            AiSquad aiSquad = aiSquadContext.AiSquad;

            return HasSpecializationScore(aiSquad);
        }

        /// <summary>
        /// Returns `score` on a match and 0 otherwise. When `not` is set, the two results are
        /// swapped.
        /// </summary>
        private float HasSpecializationScore(AiSquad aiSquad)
        {
            if (aiSquad.SquadSpecialization == squadSpecialization)
            {
                return not ? 0 : score;
            }

            return not ? score : 0;
        }

        public float Score(IAIContext context, AiSquad option)
        {
            return HasSpecializationScore(option);
        }
    }
}
