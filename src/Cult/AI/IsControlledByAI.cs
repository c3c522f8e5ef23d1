/*
 * Gives maxScore to units controlled by the AI and 0 to the rest. Units that only have their
 * skills cast by the AI do not count here.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public sealed class IsControlledByAI : ContextualScorerBase
    {
        #region Variables

        [ApexSerialization] public float maxScore = 100;

        #endregion

        #region Scorer

        public override float Score(IAIContext context)
        {
            var personUnitContext = (PersonContext) context;
            return personUnitContext.personObject.isControlledByAi ? maxScore : 0;
        }

        #endregion
    }
}
