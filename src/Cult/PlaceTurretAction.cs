/*
 * Spawn skill that places a turret. Activation shows a hologram whose indicator matches the
 * turret's attack range. Execution needs a walkable target, no hovered object, a passing base
 * execution and a correct distance; it then moves the actor toward the spot, marks the turret as
 * spawned and starts spawning with the hacking animation.
 */
using UnityEngine;

namespace Cult
{
    public class PlaceTurretAction : SkillSpawnAction
    {
        public PlaceTurretAction()
        {
        }

        public PlaceTurretAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(actingOnMapObject,
            actionType)
        {
        }

        protected override EPersonType SpawnPersonType => EPersonType.Turret;
        /// <summary>
        /// Reads the flag that execution sets once a turret has been placed.
        /// </summary>
        protected override bool SkillSpawnExists => ActingPersonObject.hasSpawnedTurret;

        internal override bool TryToActivate()
        {
            if (base.TryToActivate())
            {
                SkillSpawn skillSpawn = SkillSpawnParticles.hackerTurretAppearVfx;
                SpawnHologramModel(skillSpawn);
                PersonTypeDescriptor turretDescriptor = PrefabsManager.onMapObjectDescriptors.personDescriptors.Turret;
                // The range is stored in _indicatorSize so that StartSpawning later gets the same
                // size the hologram showed.
                _indicatorSize = turretDescriptor.personsStatistics.AttackRange;
                _hologramModel.SetIndicatorRange(_indicatorSize);
                return true;
            }

            return false;
        }

        public override bool TryToExecute()
        {
            // The conditions short-circuit left to right, so base.TryToExecute runs only for a
            // walkable spot with nothing hovered, and the distance is checked last.
            if (MovementCommander.IsWalkable(TargetOfActionPosition) && !_hoveringObject && base.TryToExecute() &&
                IsDistanceCorrect(TargetOfActionPosition))
            {
                AudioController.AudioSfxPlaceTurret(ActingPersonObject.transform.position);
                ApproachToSpawnPosition();
                ActingPersonObject.hasSpawnedTurret = true;
                StartSpawning(SkillSpawnParticles.hackerTurretAppearVfx, EPersonType.Turret, _indicatorSize,
                    SpawningAnimation.Hacking);
                UnActivateAction();
                return true;
            }

            // Any failed condition ends here, and the action deactivates with true.
            UnActivateAction(true);
            return false;
        }
    }
}
