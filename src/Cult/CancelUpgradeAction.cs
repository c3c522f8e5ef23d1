/*
 * Cancels an upgrade in progress when the actor's current state is the being-upgraded state, then
 * refreshes the actions panel.
 */
namespace Cult{
    public class CancelUpgradeAction : ActionBase {
        public CancelUpgradeAction(){}
        
        public CancelUpgradeAction(OnMapObject actingOnMapObject, PossibleActions actionType)
        : base(actingOnMapObject, actionType) {
            ActingOnMapObject = actingOnMapObject;
        }
        
        public override bool TryToExecute()
        {
            StateMachine.BeingUpgradedStateActive stateActive = ActingPersonObject.StateMachine.CurrentState as StateMachine.BeingUpgradedStateActive;
            if (stateActive != null)
            {
                stateActive.CancelUpgrade();
                CGC.i.PersonPanelControl.UpdateActionsPanel();
            }
            // Returns true even when no upgrade was running, and never runs the base execution
            // check.
            return true;
        }
    }
    
}
