/*
 * Action that stops the current mission of the context's AI squad by calling StopMission.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class EndMission : Apex.AI.ActionBase
    {
        [ApexSerialization()]
        private bool _not;

        public override void Execute(IAIContext context)
        {
            AiSquadContext aiSquadContext = (AiSquadContext)context;
            AiSquad aiSquad = aiSquadContext.AiSquad;

            aiSquad.StopMission();
        }
    }
}
