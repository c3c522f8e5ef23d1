/*
 * Base for actions that turn a unit into another person type, the one named by the descriptor's
 * promotingToUnitType. Executing while the actor is in BeingUpgradedStateActive cancels that
 * upgrade. Otherwise, if CanBeExecuted passes, it clears the player's activated action and starts
 * the promotion. Resource checks pass during a promotion to the same type, and a promotion to a
 * different type locks the action.
 */
namespace Cult
{
    public abstract class PromoteAction : ActionBase
    {
        internal EPersonType upgradeToType;

        private PersonTypeDescriptor _promotePersonDescriptor;

        public PromoteAction(OnMapObject actingOnMapObject, PossibleActions actionType, int cost,
            float activationDistance = 0) : base(actingOnMapObject, actionType, cost, activationDistance)
        {
            // Reads descriptor, so the base constructor must already have set it.
            upgradeToType = descriptor.promotingToUnitType;
        }

        private bool IsCurrentlyPromoting => ActingPersonObject.IsCurrentlyPromoting;

        /// <summary>
        /// Compares the type of the actor's running promotion with this action's type, so two
        /// actions with the same upgradeToType count as the same promote.
        /// </summary>
        private bool IsDuringThisPromote => IsCurrentlyPromoting
                                            && ActingPersonObject.PromoteAction.upgradeToType == upgradeToType;

        private bool IsDuringAnotherPromote => IsCurrentlyPromoting
                                               && ActingPersonObject.PromoteAction.upgradeToType != upgradeToType;

        private PersonTypeDescriptor PromotePersonDescriptor
        {
            get
            {
                // Filled on first read and reused after that; upgradeToType is not read again.
                if (_promotePersonDescriptor == null)
                    _promotePersonDescriptor = PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(upgradeToType);
                return _promotePersonDescriptor;
            }
        }

        /// <summary>
        /// Stat panels show the statistics of the type being promoted to, not of the current unit.
        /// </summary>
        internal override MainStatisticsData MainStatisticsData => PromotePersonDescriptor.MainStatisticsData;

        internal override StatisticsData StatisticsData => PromotePersonDescriptor.StatisticsData;

        public override bool TryToExecute()
        {
            bool result;
            global::Cult.StateMachine.BeingUpgradedStateActive upgradedState = ActingPersonObject.StateMachine.CurrentState as global::Cult.StateMachine.BeingUpgradedStateActive;
            // Pressing again during an upgrade cancels it and reports success without calling
            // CanBeExecuted.
            if (upgradedState != null)
            {
                upgradedState.CancelUpgrade();
                result = true;
            }
            else
            {
                result = CanBeExecuted();
                if (result)
                {
                    if (ActingPersonObject != null)
                    {
                        ActingPersonObject.Cult.player.ActivatedAction = null;
                        ActingPersonObject.PromoteUnit(this, upgradeToType);
                    }

                    Execute();
                    UnActivateAction();
                }
            }

            // The actions panel is refreshed on every path, including failure.
            CGC.i.PersonPanelControl.UpdateActionsPanel();
            return result;
        }

        /// <summary>
        /// Visible when the action is not unlocked from a building, or not unlocked by buying
        /// technology, or when the cult owns the building that unlocks it.
        /// </summary>
        internal override bool IsVisible => !isUnlockedFromBuilding ||!isUnlockedByBuyingTechnology ||
                                            ActingOnMapObject.Cult.OwnsBuildingUnlockingTechnology(actionType);

        protected override bool IsLockedByDefault => IsDuringAnotherPromote || base.IsLockedByDefault;

        internal override string LockedReason(out CultButton.ButtonState buttonState,
            out EDescriptionState descriptionState)
        {
            string reason = base.LockedReason(out buttonState, out descriptionState);

            // Adds the UpgradeInProgress reason only when the base found none, so a base reason
            // always wins.
            if (reason == string.Empty && IsDuringAnotherPromote)
            {
                buttonState = CultButton.ButtonState.Unavailable;
                descriptionState = EDescriptionState.Blocked;
                reason = "Condition|UpgradeInProgress";
            }

            return reason;
        }

        internal override bool HasSufficientResourcesToExecute()
        {
            // During a promotion to this same type the check passes without asking the base.
            return IsDuringThisPromote ||base.HasSufficientResourcesToExecute();
        }

        internal override bool CheckResources()
        {
            return IsDuringThisPromote ||base.CheckResources();
        }

        /// <summary>
        /// Empty by default; subclasses override it with setup for their type.
        /// </summary>
        internal virtual void AfterPromotionActions()
        {
        }
    }
}
