/*
 * Scores a squad by its health percentage, or by its missing health when `_injurePercentage` is
 * set, multiplied by `_factor`.
 */
using Apex.Serialization;

namespace Cult.AI
{
    public class SquadHpPercentage : SimpleScorerBase
    {
        [ApexSerialization()]
        private bool _injurePercentage = false;

        [ApexSerialization()]
        private float _factor = 1;

        public override float Score(Apex.AI.IAIContext context)
        {
            AiSquadContext aiSquadContext = (AiSquadContext)context;
            AiSquad aiSquad = aiSquadContext.AiSquad;

            var hp = aiSquad.Squad.HealthPercentage;

            if (_injurePercentage)
            {
                // For example, 70 percent health becomes 30, so more injured squads score higher.
                hp = 100 - hp;
            }

            return hp * _factor;
        }
    }
}
