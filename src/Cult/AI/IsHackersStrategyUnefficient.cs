/*
 * Returns the score once the AI has reached its maximum number of hackers, and 0 before that.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class IsHackersStrategyUnefficient : ContextualScorerBase
    {        
        public override float Score(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;
            var comp = computerPlayerContext.ComputerPlayer;
            return comp.ReachedMaxHackers ? score : 0;
        }
    }
}
