/*
 * Area skill that clears the target chosen in siege mode. It shows only while the unit is in siege
 * mode, and after the base execution succeeds it resets the target and deactivates itself.
 */
namespace Cult
{
    public class DiscardSiegeModeTargetAreaAction : AreaSkillAction
    {
        public DiscardSiegeModeTargetAreaAction()
        {
            _blockApproaching = true;
        }

        public DiscardSiegeModeTargetAreaAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(
            actingOnMapObject, actionType)
        {
            _blockApproaching = true;
        }

        internal override bool IsVisible => ActingPersonObject.actionSettings.IsInSiegeMode;

        public override bool TryToExecute()
        {
            if (base.TryToExecute())
            {
                SiegeModeActionState siegeModeState =
                    ActingPersonObject.StateMachine.CurrentState as SiegeModeActionState;
                siegeModeState.ResetTargetPosition();
                UnActivateAction();
                return true;
            }

            return false;
        }
    }
}
