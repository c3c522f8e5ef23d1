/*
 * Move-and-attack order. The chosen point or object becomes an AttackToPositionStrategy for the
 * actor. Movement goes to the point plus the actor's squad offset when that spot is walkable, and
 * a fight marker appears for the local team. The action is visible only in fight mode outside
 * siege mode.
 */
using UnityEngine;

namespace Cult{
    public class AttackToPositionAction : ActionVisualisation {
        public AttackToPositionAction() { }
        public AttackToPositionAction(OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType)  { }

        internal override StatisticsData StatisticsData => null;
        internal override bool IsVisible => ActingOnMapObject.IsInFightMode && ! ActingPersonObject.actionSettings.IsInSiegeMode;

        internal override bool IsSelected => ActingPersonObject.person.ActiveStrategy.StrategyType == Strategy.PossibleStrategies.AttackToPositionStrategy;

        public override bool TryToExecute ()
        {
            if (base.TryToExecute()) {
                // A zero vector counts as no chosen position; with it, or while control is
                // blocked, the action is cancelled.
                if (TargetOfActionPosition != new Vector3(0, 0, 0) && ! ActingOnMapObject.controlIsBlocked) {
                    if (ActingPersonObject.IsLocalPlayerTeam) {
                        SpawnFightParticle();
                    }

                    OrderStrategy orderStrategy;
                    SetOrderInteraction();

                    // Example: a click at (10, 0, 5) with squad offset (1, 0, -1) gives
                    // destination (11, 0, 4).
                    var destination = TargetOfActionPosition + _actorPositionInSquad;
                    var isWalkable = MovementCommander.IsWalkable(destination);
                    Person person = ActingMapObject as Person;
                    if (targetOfAction != null) {
                        ActingOnMapObject.Target = targetOfAction;
                        // A clicked object takes priority; otherwise the strategy gets the offset
                        // spot when it is walkable, and the raw clicked point when it is not.
                        orderStrategy = new AttackToPositionStrategy(person, targetOfAction);
                    } else {
                        orderStrategy = new AttackToPositionStrategy(person, isWalkable ? destination : TargetOfActionPosition);
                    }

                    ActingMapObject.OrderStrategy = orderStrategy;
                    if (isWalkable) {
                        // Movement is sent to the squad offset, and only when the offset spot can
                        // be walked on.
                        ActingMapObject.movementCommander.NewDestination(destination);
                    }
                }
                else
                {
                    UnActivateAction(true);
                    return false;
                }

                UnActivateAction(false);
                return true;
            }

            return false;
        }

        private void SetOrderInteraction()
        {
            // With auto-heal on, the order interaction becomes Heal instead of the actor's default
            // interaction.
            ActingMapObject.OrderInteraction = ActingOnMapObject.IsAutoHealOn ? new Heal(ActingMapObject as Person) : ActingOnMapObject.defaultInteraction;
        }

        private void SpawnFightParticle()
        {
            GameObject particle = GameFlowController.i.PrefabsManager.Particles.choosenPositionParticles.FightChoosenPositionParticle;
            Vector3 positionParticle = TargetOfActionPosition;
            // The marker sits 0.2 units above the clicked point and is despawned after
            // FIGHT_PARTICLE_DESPAWN_TIME seconds.
            positionParticle += Vector3.up * 0.2f;
            CGC.i.poolManager.SpawnAndDespawnAfter(particle, positionParticle, FIGHT_PARTICLE_DESPAWN_TIME);
        }

        private const float FIGHT_PARTICLE_DESPAWN_TIME = 2f;
    }
}
