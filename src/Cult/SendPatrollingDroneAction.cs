
/*
 * A skill that places a scanning drone at a chosen ground point. Activation shows a drone hologram
 * that follows the cursor. A valid execution walks the hacker toward the point and starts the
 * drone spawn with the DroneStart animation. It then sets hasSpawnedDrone, which keeps the skill
 * locked while the drone exists.
 */
namespace Cult
{
    public class SendPatrollingDroneAction : SkillSpawnAction
    {
        protected override EPersonType SpawnPersonType => EPersonType.ScanningDrone;

        protected override bool SkillSpawnExists => ActingPersonObject.hasSpawnedDrone;

        public SendPatrollingDroneAction()
        {}

        public SendPatrollingDroneAction(OnMapObject actingOnMapObject, PossibleActions actionType)
            : base(actingOnMapObject, actionType, 0)
        {}

        internal override bool TryToActivate()
        {
            if(base.TryToActivate())
            {
                // The hologram is previewed through the base class's cursor-tracking handlers.
                SkillSpawn appearVfx = SkillSpawnParticles.hackerDroneAppearVfx;
                SpawnHologramModel(appearVfx);
                return true;
            }
            return false;
        }

        public override bool TryToExecute()
        {
            // _hoveringObject is true while the cursor is over an on-map object, so drops onto
            // units or buildings are refused.
            if(MovementCommander.IsWalkable(TargetOfActionPosition) && !_hoveringObject)
            {
                // The base execution runs before the range check. A success followed by an
                // out-of-range target still leads to cancellation below.
                if(base.TryToExecute()
                    && IsDistanceCorrect(TargetOfActionPosition))
                {
                    // Moves the hacker to a point 5 units short of the target.
                    ApproachToSpawnPosition();
                    ActingPersonObject.hasSpawnedDrone = true;

                    StartSpawning(SkillSpawnParticles.hackerDroneAppearVfx,
                                    EPersonType.ScanningDrone,
                                    0,
                                    SpawningAnimation.DroneStart);

                    AudioController.AudioSfxHackerPlaceDrone(TargetOfActionPosition);

                    // Passing false closes the action as completed rather than cancelled.
                    UnActivateAction(false);
                    return true;
                }
            }
            // Any failed check cancels the action and removes the hologram.
            UnActivateAction();
            return false;
        }
    }
}
