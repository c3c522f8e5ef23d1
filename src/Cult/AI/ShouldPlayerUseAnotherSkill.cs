/*
 * Returns 100 when more time has passed since the AI's last skill use than its skill usage
 * frequency allows. Otherwise it returns 0.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class ShouldPlayerUseAnotherSkill : ContextualScorerBase
    {
        public override float Score(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;
            var comp = computerPlayerContext.ComputerPlayer;
            return Time.timeSinceLevelLoad - comp.lastTimeSkillUsed > comp.SkillUsageFrequency ? 100 : 0;
        }
    }
}
