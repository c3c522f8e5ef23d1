/*
 * A skill that sends the bomber's existing dog to a target point and turns it into a stationed
 * cyberdog there. Activation creates one hologram with a range indicator sized from
 * cyberdogApproachDistance. Execution orders the dog to move and starts WaitForDogsArrival on the
 * bomber. Once the dog is close, the coroutine kills it and starts a Cyberdog skill spawn at the
 * target. OnDogSpawned then stores the new unit as bombersDog in guard mode.
 */
using System.Collections;
using UnityEngine;

namespace Cult
{
    public class SetCyberdogAction : SkillSpawnAction
    {
        protected override EPersonType SpawnPersonType => EPersonType.Cyberdog;

        protected override bool SkillSpawnExists => ActingPersonObject.hasSpawnedDog;

        /// <summary>
        /// The threshold is squared, so the dog counts as arrived within the square root of 20,
        /// about 4.47 units.
        /// </summary>
        private const float SQR_REACHED_SPAWNING_POSITION_DISTANCE = 20f;

        public SetCyberdogAction()
        {}

        public SetCyberdogAction(OnMapObject actingOnMapObject, PossibleActions actionType)
            : base(actingOnMapObject, actionType, 0)
        {
            _blockApproaching = true;
        }

        internal override bool TryToActivate()
        {
            if(base.TryToActivate())
            {
                // Repeated activation reuses the hologram while it exists. Once UnActivateAction
                // destroys it, Unity's null check lets a new one be created.
                if(_hologramModel == null)
                {
                    SkillSpawn appearVfx = SkillSpawnParticles.cyberDogAppearVfx;
                    SpawnHologramModel(appearVfx);
                    // The same size is later passed to StartSpawning, so the spawned indicator
                    // matches the preview.
                    _indicatorSize = GameFlowController.i.GameMechanicsParameters.distances.cyberdogApproachDistance;
                    _hologramModel.SetIndicatorRange(_indicatorSize);
                }
                return true;
            }
            return false;
        }

        public override bool TryToExecute()
        {
            if(base.TryToExecute())
            {
                if(MovementCommander.IsWalkable(TargetOfActionPosition))
                {
                    // The bomber must already have a dog assigned.
                    var dog = ActingPersonObject.bombersDog;
                    dog.OrderMoveToDestinationForce(TargetOfActionPosition);
                    dog.person.OrderInteraction = new Talk(dog.person);
                    // The coroutine runs on the bomber, so it keeps going after this action is
                    // unactivated.
                    ActingPersonObject.StartCoroutine(WaitForDogsArrival(dog));

                    UnActivateAction(false);
                    return true;
                }
                // A non-walkable target cancels the action; a failed base execution returns
                // without cancelling.
                UnActivateAction();
                return false;
            }
            return false;
        }

        private void OnDogSpawned(SkillSpawn skillSpawn, PersonObject spawnedObject)
        {
            ActingPersonObject.bombersDog = spawnedObject;
            spawnedObject.person.ActiveStrategy = new GuardPlaceStrategy(spawnedObject.person);
            spawnedObject.person.OrderInteraction = new Fight(spawnedObject.person);
            spawnedObject.isFollowingBomber = false;
        }

        private IEnumerator WaitForDogsArrival(PersonObject dog)
        {
            while((dog.transform.position - TargetOfActionPosition).sqrMagnitude > SQR_REACHED_SPAWNING_POSITION_DISTANCE)
            {
                // Arrival is polled every half second.
                yield return new WaitForSeconds(0.5f);
            }

            // The model is hidden before Die so it disappears at once, while the spawn effect
            // takes over at the target.
            dog.model.SetActive(false);
            dog.Die();
            SkillSpawn skillSpawn = StartSpawning(SkillSpawnParticles.cyberDogAppearVfx,
                            EPersonType.Cyberdog,
                            _indicatorSize,
                            SpawningAnimation.None);

            ActingPersonObject.hasSpawnedDog = true;
            // StartSpawning has already registered the bomber's OnSkillSpawned. This adds a second
            // callback to set up the new dog.
            skillSpawn.RegisterOnSpawned(OnDogSpawned);
        }
    }
}
