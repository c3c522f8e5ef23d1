using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    /// <summary>
    /// Scores when the squad's force, taken as a percentage of the threat around it, is above the
    /// AI difficulty's retreat percentage. The `_not` flag inverts this.
    /// </summary>
    public class HasSquadAdvantage : ContextualScorerBase
    {
        [ApexSerialization()]
        private bool _not;

        public override float Score(IAIContext context)
        {
            var aiSquadContext = (AiSquadContext)context;
            var aiSquad = aiSquadContext.AiSquad;
            var computerPlayer = aiSquadContext.ComputerPlayer;

            float squadForce = aiSquad.ForceSum;
            float threatOnSquad = aiSquad.Squad.ThreatAroundUsingGrid;
            int aiRetreatPercent = computerPlayer.AiDifficulty.RetreatPercent;

            // Threat is raised to at least 1, which keeps the division finite when there is little
            // or no threat.
            if (threatOnSquad < 1)
            {
                threatOnSquad = 1;
            }

            // For example, force 60 against threat 40 gives 150, which beats a retreat percent of
            // 100.
            float advantagePercentage = squadForce / threatOnSquad * 100;

            bool hasAdvantage = advantagePercentage > aiRetreatPercent;
            if (_not)
            {
                hasAdvantage = !hasAdvantage;
            }

            return hasAdvantage ? score : 0;
        }
    }
}
