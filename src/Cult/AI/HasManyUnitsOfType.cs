/*
 * Scores when units of the configured person type make up at least a set percentage of the cult's
 * believers. The `_not` flag inverts the test.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class HasManyUnitsOfType : ContextualScorerBase
    {
        [ApexSerialization()]
        private EPersonType _personType;

        [ApexSerialization()]
        private bool _not;

        /// <summary>
        /// A percentage on a 0–100 scale, not a fraction.
        /// </summary>
        [ApexSerialization()]
        private float _minPercentageOfBelieversConsideredAsMany = 40f;

        public override float Score(Apex.AI.IAIContext context)
        {
            var nonHumanPlayerContext = (NonHumanPlayerContext)context;
            var computerPlayer = nonHumanPlayerContext.ComputerPlayer;

            int believersCount = computerPlayer.Cult.BelieversCount;
            int unitsOfTypeCount = computerPlayer.Cult.GetCountOfUnitsOfType(_personType);

            // For example, 10 units of the type among 20 believers give 50, which meets the
            // default of 40.
            float percentage = 100f * unitsOfTypeCount / believersCount;

            bool hasManyUnitsOfType = percentage >= _minPercentageOfBelieversConsideredAsMany;
            if(_not)
            {
                hasManyUnitsOfType = !hasManyUnitsOfType;
            }

            return hasManyUnitsOfType ? score : 0;
        }
    }
}
