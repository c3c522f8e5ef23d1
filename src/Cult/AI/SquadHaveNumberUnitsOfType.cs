/*
 * Scores whether the context's squad holds at least requestedCount units of the given person type.
 * The `not` flag inverts the result.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public sealed class SquadHaveNumberUnitsOfType : ContextualScorerBase
    {
        [ApexSerialization]
        public EPersonType unitType;

        [ApexSerialization()]
        public int requestedCount;

        [Apex.AI.FriendlyName("Not","Inverse.")]
        [ApexSerialization(defaultValue = false)]
        public bool not;

        public override float Score(Apex.AI.IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
            AiSquad aiSquad = nonHumanPlayerContext.AiSquad;

            var unitsOfRequestedType = aiSquad.Squad.GetPersonTypeUnits(unitType);
            // The count is inclusive. A requestedCount of 0 is always met.
            if (unitsOfRequestedType.Count >= requestedCount)
            {
                return not ? 0 : score;
            }

            return not ? score : 0;
        }
    }
}
