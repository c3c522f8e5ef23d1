/*
 * Has a person use the configured action. The person is selected first. Then either the action's
 * auto-cast flag is set, or the action type is selected through the player.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class UseActionOnOnMapObject : Apex.AI.ActionBase
    {
        [ApexSerialization(defaultValue = false)]
        [Apex.AI.FriendlyName("useAutoCasting", "Should auto casting be used")]
        public bool autoCasting = false;

        [ApexSerialization(defaultValue = false)]
        [Apex.AI.FriendlyName("Action Type", "Action which needs to be performed.")]
        public ActionBase.PossibleActions actionType = ActionBase.PossibleActions.StandStillAction;

        public override void Execute(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            PersonObject personObject = personContext.personObject;
            var player = personObject.Cult.player;
            player.TryToSelect(personObject);

            try
            {
                // Auto-casting works on the person's own action instance. The other branch goes
                // through the player's action selection instead.
                if (autoCasting)
                {
                    personObject.MyActions.Find(x => x.actionType == actionType).AutoCastOn = autoCasting;
                }
                else
                {
                    personObject.Cult.player.SelectAction(actionType);
                }
            }
            catch(System.Exception)
            {
                // The error is logged with both the person type and action type, and the exception
                // is then rethrown unchanged.
                Debug.LogError($"Error occured when a person of type: {personObject.PersonType} tried to use action of type: {actionType}");
                throw;
            }
        }
    }
}
