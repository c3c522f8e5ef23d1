/*
 * Action that calls EndCounterAttacking on the squad held in the AiSquadContext.
 */
using Apex.AI;

namespace Cult.AI
{
    public class EndCounterAttacking : Apex.AI.ActionBase
    {
        public override void Execute(IAIContext context)
        {
            AiSquadContext aiSquadContext = (AiSquadContext)context;

            aiSquadContext.AiSquad.EndCounterAttacking();
        }
    }
}
