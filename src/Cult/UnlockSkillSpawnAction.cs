/*
 * Base for unlocks that make a unit type available. A subclass names the type, and the shown
 * statistics come from that type's person descriptor, extended with the unlocked action's
 * duration.
 */
namespace Cult{
    public abstract class UnlockSkillSpawnAction : UnlockAction {
        /// <summary>
        /// Each subclass returns a fixed type, such as Turret or Cyberdog.
        /// </summary>
        protected abstract EPersonType SpawnPersonType { get; }

        protected UnlockSkillSpawnAction() { }

        protected UnlockSkillSpawnAction(OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }

        private PersonTypeDescriptor SpawnPersonDescriptor {
            get {
                // Looked up once and reused on later reads.
                if (_spawnPersonDescriptor == null) {
                    _spawnPersonDescriptor = PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(SpawnPersonType);
                }

                return _spawnPersonDescriptor;
            }
        }

        internal override MainStatisticsData MainStatisticsData => SpawnPersonDescriptor.MainStatisticsData;

        internal override StatisticsData StatisticsData {
            get {
                if (_statisticsData == null) {
                    // Built once from the spawned unit's statistics, with ActionStatistics
                    // replaced by one that holds only the unlocked action's durationTime.
                    _statisticsData = new StatisticsData(SpawnPersonDescriptor.StatisticsData);
                    ActionDescriptor actionDescriptor = PrefabsManager.actionDescriptors.FindByType(descriptor.unlockingActionType);
                    var durationTime = new StatData(actionDescriptor.durationTime, StatData.EModifier.None);
                    _statisticsData.ActionStatistics = new ActionStatistics(durationTime, null);
                }


                return _statisticsData;
            }
        }

        private PersonTypeDescriptor _spawnPersonDescriptor;
    }
}
