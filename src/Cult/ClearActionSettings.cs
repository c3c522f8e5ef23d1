/*
 * Action that clears every value in the person's action settings through DisableAllValues.
 */
using Apex.AI;

namespace Cult
{
    public class ClearActionSettings : Apex.AI.ActionBase
    {
        public override void Execute(IAIContext context)
        {
            global::Cult.AI.PersonContext aiContext = (global::Cult.AI.PersonContext)context;
            PersonObject personObject = aiContext.personObject;
            personObject.actionSettings.DisableAllValues();
        }
    }
}
