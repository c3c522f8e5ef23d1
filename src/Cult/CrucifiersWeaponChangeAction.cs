/*
 * Leaves siege mode on a button press and is visible only while in that mode. It starts the
 * cooldown of ToggleSiegeModeAction, and the strength and range it shows are the person's own
 * stats.
 */
namespace Cult{
    /// <summary>
    /// Executed by button press (use skill).
    /// </summary>
    public class CrucifiersWeaponChangeAction : ActionBase {
        public CrucifiersWeaponChangeAction() { }
        public CrucifiersWeaponChangeAction(OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }

        /// <summary>
        /// Both stat entries are built anew on every read from the current person stats.
        /// </summary>
        protected override StatData StrengthData => new StatData(ActingPersonObject.personStats.Strength, StatData.EModifier.None);
        protected override StatData RangeData => new StatData(ActingPersonObject.personStats.AttackRange, StatData.EModifier.None);
        internal override bool IsVisible => ActingPersonObject.actionSettings.IsInSiegeMode;

        public override bool TryToExecute()
        {
            if (base.TryToExecute()) {
                ActingPersonObject.ActivateCooldown(PossibleActions.ToggleSiegeModeAction);
                ActingPersonObject.actionSettings.IsInSiegeMode = false;

                UnActivateAction(false);
                return true;
            }

            return false;
        }
    }
}
