/*
 * Returns maxScore when the unit is controlled by the AI or has its skills cast by the AI, and 0
 * otherwise.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public sealed class IsAbleToUseSkills : ContextualScorerBase
    {
        #region Variables

        [ApexSerialization] public float maxScore = 100;

        #endregion

        #region Scorer

        public override float Score(IAIContext context)
        {
            var personUnitContext = (PersonContext) context;
            var can = (personUnitContext.personObject.isControlledByAi || personUnitContext.personObject.areSkillsCastedByAi)
                      && !CGC.i.timeController.IsPaused;

            return can ? maxScore : 0;
        }

        #endregion
    }
}
