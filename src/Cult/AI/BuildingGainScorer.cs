/*
 * Scores each candidate building for an Apex utility AI option list by returning that building's
 * current gain, so buildings with higher gain rank higher.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public sealed class BuildingGainScorer : OptionScorerBase<Building>
    {
        #region Variables

        [ApexSerialization(defaultValue = false)]
        public bool recalculate;

        [MemberDependency("recalculate", true)]
        [ApexSerialization]
        public float influenceRange = 25;

        [MemberDependency("recalculate", false)]
        [ApexSerialization(defaultValue = 1f)]
        public float factor = 1;
        #endregion

        #region Scorer

        public override float Score(IAIContext context, Building building)
        {
            // The raw gain is returned with no scaling or clamping.
            return building.CurrentGain();
        }
        #endregion
    }
}
