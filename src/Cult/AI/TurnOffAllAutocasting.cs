using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    /// <summary>
    /// Switches off all of a person's automatic behaviour. It clears each action's auto-cast flag,
    /// turns off auto-heal, and turns off auto-convert if it is on.
    /// </summary>
    public sealed class TurnOffAllAutocasting : Apex.AI.ActionBase
    {
        public override void Execute(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            PersonObject personObject = personContext.personObject;
            foreach (ActionBase actionBase in personContext.personObject.MyActions)
            {
                if (actionBase.AutoCastOn)
                {
                    actionBase.AutoCastOn = false;
                }
            }
            var actionSettings = personObject.actionSettings;
            var cult = personObject.Cult;
            if (actionSettings.AutoConvertOn)
            {
                var player = cult.player;
                // Auto-convert is switched through the player, by using the AutoConvert action on
                // the person, rather than by clearing its flag directly.
                player.UseAction(
                    ActionBase.ActionFactory(ActionBase.PossibleActions.AutoConvert, personObject),
                    personObject);
            }
            if (actionSettings.AutoHealOn)
            {
                actionSettings.AutoHealOn = false;
            }
        }
    }
}
