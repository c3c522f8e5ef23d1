/*
 * During an attack, returns the score when the AI's global ratio against the local player is at or
 * below the scenario's retreat ratio. Outside an attack it returns 0. The context is cast to
 * ComputerPlayerContext.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class ShouldStartRetreating : ContextualScorerBase
    {
        public override float Score(IAIContext context)
        {
            var computerPlayerContext = (ComputerPlayerContext) context;
            var comp = computerPlayerContext.ComputerPlayer;
            if (comp.DuringAttack)
            {
                var enemy = CGC.i.PlayersControler.localPlayer;
                float globalThreatToForceRatio = computerPlayerContext.GlobalForceToThreatRatio(enemy);
                float retreatRatio = comp.AiScenario.threatToForceRetreatRatio;
                // A ratio equal to the retreat ratio already triggers a retreat.
                bool toRetreat = globalThreatToForceRatio <= retreatRatio;
                return toRetreat ? score : 0;
            }

            return 0;
        }
    }
}
