/*
 * Conversion order toward a point or object, available outside fight mode. It shows a marker,
 * turns auto-convert off and sets a Convert order interaction. When needed, it also sets an
 * AttackToPositionStrategy to approach the target.
 */
using UnityEngine;

namespace Cult{
    public class ConvertToPositionAction : ActionVisualisation {
        public ConvertToPositionAction() { }
        public ConvertToPositionAction(OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }

        protected override StatData RangeData => null;
        internal override bool IsVisible => ! ActingOnMapObject.IsInFightMode;
        internal override bool IsSelected => ActingPersonObject.person.ActiveStrategy.StrategyType == Strategy.PossibleStrategies.AttackToPositionStrategy;

        public override bool TryToExecute()
        {
            if (!base.TryToExecute()) {
                return false;
            }

            // A zero vector counts as no chosen position and cancels the action.
            if (TargetOfActionPosition == new Vector3(0, 0, 0)) {
                UnActivateAction(true);
                return false;
            }

            var particlePrefab = GameFlowController.i.PrefabsManager.Particles.choosenPositionParticles.ConvertChoosenPositionParticle;
            bool prefabIsValid = particlePrefab != null;
            // A missing prefab only skips the marker; the order is still given.
            if (prefabIsValid) {
                Vector3 positionParticle = TargetOfActionPosition;
                positionParticle += Vector3.up * 0.2f;
                CGC.i.poolManager.SpawnAndDespawnAfter(particlePrefab, positionParticle, CONVERT_PARTICLE_DESPAWN_TIME);
            }

            Person thisPerson = ActingPersonObject.person;
            ActingPersonObject.actionSettings.AutoConvertOn = false;
            ActingMapObject.OrderInteraction = new Convert (ActingOnMapObject);

            if (targetOfAction != null) {
                ActingOnMapObject.Target = targetOfAction;
                Vector3 targetPosition = targetOfAction.Position;
                Vector3 actingPosition = ActingOnMapObject.Position;
                // Height is ignored because the target is lifted to the actor's y: actor (0, 0, 0)
                // and target (3, 2, 4) give 25. An approach is ordered only at or beyond the
                // squared interaction range; closer than that, the current order strategy is left
                // unchanged.
                float distance = (new Vector3(targetPosition.x, actingPosition.y, targetPosition.z) - actingPosition).sqrMagnitude;
                if (distance >= ActingOnMapObject.SqrInteractionActivationRange(targetOfAction)) {
                    ActingMapObject.OrderStrategy = new AttackToPositionStrategy(thisPerson, targetOfAction);
                }
            } else {
                ActingMapObject.OrderStrategy = new AttackToPositionStrategy(thisPerson, TargetOfActionPosition);
            }

            UnActivateAction(false);
            return true;
        }

        private const float CONVERT_PARTICLE_DESPAWN_TIME = 2f;
    }
}
