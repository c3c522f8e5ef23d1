/*
 * An action that puts a person into siege mode. It starts the cooldown of the
 * CrucifiersWeaponChangeAction, sets the siege flag and resets the person's interaction and
 * strategy. It then hands control to SiegeModeActionState. Its strength is the descriptor's rocket
 * count times power per rocket.
 */
using Object = UnityEngine.Object;

namespace Cult
{
    public class ToggleSiegeModeAction : ActionBase
    {
        public ToggleSiegeModeAction() {}

        public ToggleSiegeModeAction(OnMapObject actingOnMapObject, PossibleActions actionType) 
            : base(actingOnMapObject, actionType, 0, 0f) {}

        /// <summary>
        /// Hidden once siege mode is on.
        /// </summary>
        internal override bool IsVisible => !ActingPersonObject.actionSettings.IsInSiegeMode;

        protected override StatData StrengthData
        {
            get
            {
                // The descriptor must be a ToggleSiegeModeActionDescriptor, or the cast throws.
                // Example: 4 rockets at 25 power give a strength of 100.
                var toggleSiegeModeActionDescriptor = (ToggleSiegeModeActionDescriptor)descriptor;
                var dmg = toggleSiegeModeActionDescriptor.rocketNumber * toggleSiegeModeActionDescriptor.powerOfAction;
                return new StatData(dmg, StatData.EModifier.None);
            }
        }

        public override bool TryToExecute()
        {
            if(base.TryToExecute())
            {
                // This cooldown belongs to the action that DisableAllValues uses to leave siege
                // mode.
                ActingPersonObject.ActivateCooldown(PossibleActions.CrucifiersWeaponChangeAction);
                // The setter calls StateChanged on the person.
                ActingPersonObject.actionSettings.IsInSiegeMode = true;
                ActingPersonObject.person.SetDefaultActiveInteractionAndStrategy();
                // The default interaction is set first, then the ordered interaction is cleared
                // before the siege state takes over.
                ActingPersonObject.person.OrderInteraction = null;
                ActingPersonObject.StateMachine.ChangeState(new SiegeModeActionState(this));
                UnActivateAction(false);
                return true;
            }
            return false;
        }
    }
}
