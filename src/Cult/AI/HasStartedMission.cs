/*
 * Returns `score` while the context's squad has started its mission. With `_not` set, it returns
 * `score` only before the mission starts.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class HasStartedMission : ContextualScorerBase
    {
        [ApexSerialization()]
        private bool _not;

        public override float Score(IAIContext context)
        {
            var aiSquadContext = (AiSquadContext)context;
            var aiSquad = aiSquadContext.AiSquad;
            bool startedMission = aiSquad.MissionStarted;
            if(_not)
            {
                startedMission = !startedMission;
            }

            return startedMission ? score : 0;
        }
    }
}
