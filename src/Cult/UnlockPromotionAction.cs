/*
 * Unlock action for promotions that only subclasses can construct. It shows the main and detailed
 * statistics of the unit type the unlocked action promotes to.
 */
namespace Cult{
    public class UnlockPromotionAction : UnlockAction {
        protected UnlockPromotionAction() { }

        protected UnlockPromotionAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }

        private PersonTypeDescriptor UnlockingPersonDescriptor {
            get {
                if (_unlockingPersonStatistics == null) {
                    // The lookup goes from the unlocking action type to its action descriptor,
                    // then to its promotingToUnitType, then to that type's person descriptor.
                    ActionDescriptor descriptor = PrefabsManager.actionDescriptors.FindByType(_unlockingActionType);
                    EPersonType unitToSpawn = descriptor.promotingToUnitType;

                    _unitDescriptor = PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(unitToSpawn);
                }

                return _unitDescriptor;
            }
        }

        /// <summary>
        /// Both statistics come from the same promoted-unit descriptor.
        /// </summary>
        internal override MainStatisticsData MainStatisticsData => UnlockingPersonDescriptor.MainStatisticsData;

        internal override StatisticsData StatisticsData => UnlockingPersonDescriptor.StatisticsData;

        private Statistics _unlockingPersonStatistics;
        private PersonTypeDescriptor _unitDescriptor;
    }
}
