/*
 * Sets the auto-cast flag on each of the person's actions of the configured type.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class TurnOnAutocasting : Apex.AI.ActionBase
    {
        [ApexSerialization]
        private bool not;

        [ApexSerialization]
        private ActionBase.PossibleActions actionType;

        public override void Execute(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            foreach (ActionBase actionBase in personContext.personObject.MyActions)
            {
                if (actionBase.actionType == actionType)
                {
                    // With `not` set, the matching actions are switched off instead of on.
                    actionBase.AutoCastOn = !not;
                }
            }
        }
    }
}
