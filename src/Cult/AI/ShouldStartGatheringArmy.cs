/*
 * Scores every context as 0.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class ShouldStartGatheringArmy : ContextualScorerBase
    {

        public override float Score(IAIContext context)
        {
            return 0;
        }
    }
}
