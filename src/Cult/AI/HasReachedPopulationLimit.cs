/*
 * Scores a person by its believers limit check: score when CheckBelieversLimit returns false and
 * zero when it returns true, with _not swapping the two.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class HasReachedPopulationLimit : ContextualScorerBase
    {
        [ApexSerialization] private bool _not;

        public override float Score(IAIContext context)
        {
            var pContext = (PersonContext)context;

            bool canBeConverted = !pContext.personObject.CheckBelieversLimit();

            if (canBeConverted)
            {
                return _not ? 0f : score;
            }

            return _not ? score : 0f;
        }
    }
}
