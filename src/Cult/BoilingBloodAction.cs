/*
 * Targeted skill against weakened enemies. Hovering a valid enemy shows a blast radius indicator
 * attached to it, and leaving that enemy or the map removes the indicator. A valid execution plays
 * a sound and moves the actor into the boiling blood state. A valid target is a non-null,
 * non-robotic enemy person without a hidden identity whose health is below the descriptor's
 * percent.
 */
using UnityEngine;

namespace Cult{
    public class BoilingBloodAction : PointSkillAction {
        private BoilingBloodActionDescriptor _actionDescriptor;
        private ActionStatistics _actionStatistics;
        private BlastRadiusIndicator _skillAreaIndicator;
        
        public BoilingBloodAction()
        {
            _shouldShowParticles = HasProperTarget;
        }

        public BoilingBloodAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType)
        {
            _shouldShowParticles = HasProperTarget;
        }

        private BoilingBloodActionDescriptor ActionDescriptor {
            get {
                if (_actionDescriptor == null) {
                    _actionDescriptor = GameFlowController.i.PrefabsManager.actionDescriptors.BoilingBlood;
                }

                return _actionDescriptor;
            }
        }

        protected override ActionStatistics ActionStatistics {
            get {
                if (_actionStatistics == null) {
                    // Only the scale entry is filled; the first entry stays null.
                    _actionStatistics = new ActionStatistics(null, new StatData(scaleOfAction, StatData.EModifier.None));
                }

                return _actionStatistics;
            }
        }

        internal override void OnHoverEnterWhenActive(OnMapObject overThis) {
            BlastRadiusIndicator actionTargetIndicator = GameFlowController.i.PrefabsManager.objectsToCreateIfNeeded.blastRadiusIndicator;
            PersonObject possibleTarget = overThis as PersonObject;
            if (HasProperTarget(possibleTarget)) {
                // The indicator is spawned as a child of the target's transform and sized from the
                // activation distance and scaleOfAction.
                _skillAreaIndicator = PoolManager.Spawn(actionTargetIndicator, Vector3.zero, Quaternion.identity, possibleTarget.transform);
                _skillAreaIndicator.InitializeOwner(possibleTarget);
                _skillAreaIndicator.SetIndicatorSize(ActivationDistance, scaleOfAction);
            }
        }

        internal override void OnHoverWhenActionIsActivated(OnMapObject overThis) { }

        internal override void OnMouseExitWhenActive(OnMapObject overThis) {
            DespawnTargetIndicator();
        }

        private void DespawnTargetIndicator() {
            if (_skillAreaIndicator != null) {
                PoolManager.Despawn(ref _skillAreaIndicator);
            }
        }

        internal override void OnMouseNotOverObject() {
            DespawnTargetIndicator();
        }

        public override bool TryToExecute() {
            PersonObject boilingTarget = targetOfAction as PersonObject;
            // The target check comes first, so an invalid target skips base.TryToExecute
            // altogether and the action is deactivated as cancelled.
            if (HasProperTarget(boilingTarget) && base.TryToExecute()) {
                AudioController.AudioSfxProphetBoilingBlood(ActingOnMapObject.Position);
                ActingPersonObject.StateMachine.ChangeState(new BoilingBloodActionState(this));
                UnActivateAction(false);
                return true;
            }
            UnActivateAction();
            return false;
        }

        internal override void UnActivateAction(bool wasCancelled = true) {
            base.UnActivateAction(wasCancelled);
            // Every deactivation also removes any hover indicator, so none is left once the action
            // ends.
            DespawnTargetIndicator();
        }

        private bool HasProperTarget(PersonObject unit) {
            return unit != null &&
                   ! unit.isRobotic &&
                   ! unit.HasHiddenIdentity &&
                   unit.IsBelowHpPercent(ActionDescriptor.maxTargetHpPercent) &&
                   unit.IsEnemyTo(ActingPersonObject);
        }
    }
}
