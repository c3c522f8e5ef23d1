/*
 * Action that resets the person's active interaction to its default by calling
 * SetDefaultActiveInteraction.
 */
using Apex.AI;

namespace Cult
{
    public class SetDefaultInteraction : Apex.AI.ActionBase
    {
        public override void Execute(IAIContext context)
        {
            global::Cult.AI.PersonContext aiContext = (global::Cult.AI.PersonContext)context;
            PersonObject personObject = aiContext.personObject;
            personObject.person.SetDefaultActiveInteraction();
        }
    }
}
