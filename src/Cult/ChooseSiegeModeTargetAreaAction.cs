/*
 * Picks the impact point for a unit in siege mode. Activation draws the rocket range, and as the
 * mouse moves over empty map the indicator takes the in-range or out-of-range colour. A valid
 * execution hands the clicked position to the current siege mode state. A point is usable when it
 * is within range and is either revealed to the actor's player or the descriptor allows firing
 * into fog of war.
 */
using Apex.Services;
using Apex.WorldGeometry;
using UnityEngine;
using static Apex.SharedUnityExtensions;

namespace Cult{
    public class ChooseSiegeModeTargetAreaAction : AreaSkillAction {
        private const float MAIN_CAMERA_RAY_LENGTH = 1000f;

        private static class GameplayLayers {
            /// <summary>
            /// Combines the floor and person layers, read again from the game parameters on each
            /// access.
            /// </summary>
            internal static LayerMask floorAndUnits => GameFlowController.i.GameMechanicsParameters.layers.floor | GameFlowController.i.GameMechanicsParameters.layers.persons;
        }

        public ChooseSiegeModeTargetAreaAction() {
            _blockApproaching = true;
        }

        public ChooseSiegeModeTargetAreaAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType)
        {
            _blockApproaching = true;
        }

        private ToggleSiegeModeActionDescriptor SiegeModeDescriptor {
            get {
                if (_descriptor == null) {
                    _descriptor = GameFlowController.i.PrefabsManager.actionDescriptors.ToggleSiegeModeAction;
                }

                return _descriptor;
            }
        }

        internal override bool IsVisible => ActingPersonObject.actionSettings.IsInSiegeMode;

        internal override bool TryToActivate()
        {
            if (IsVisible) {
                // The indicator is drawn with the full activation distance, and the distance is
                // then reduced by the rocket radius before activation. With 30 and 5 the ring
                // shows 30 while points are accepted only up to 25.
                ActivationDistance = SiegeModeDescriptor.activationDistance;
                InternalShowActionArea(true, false, SkillIndicatorsManager.EIndicatorType.RocketLaunchRange);
                ActivationDistance = SiegeModeDescriptor.activationDistance - SiegeModeDescriptor.rocketRadius;
                return base.TryToActivate();
            }
            return false;
        }

        internal override void OnMouseNotOverObject()
        {
            ChangeIndicatorColor(CurrentMouseWorldPosition());
        }

        private Vector3 CurrentMouseWorldPosition()
        {
            RaycastHit rayCastHit;
            bool succesfulRaycast = UnityServices.mainCamera.ScreenToLayerHit(Input.mousePosition, GameplayLayers.floorAndUnits, MAIN_CAMERA_RAY_LENGTH, out rayCastHit);
            // A miss returns Vector3.zero, which IsDistanceCorrect rejects through its 0.1
            // magnitude test; a real hit that close to the world origin is rejected the same way.
            return (succesfulRaycast) ? rayCastHit.point : Vector3.zero;
        }

        private void ChangeIndicatorColor(Vector3 mouseWorldPosition)
        {
            // Colours change only for the local player's unit.
            if(ActingPersonObject.Cult.player.IsLocal)
            {
                if(CanUseAction(mouseWorldPosition)){
                    ActingOnMapObject.IndicatorsManager.SetColor(GameFlowController.i.GameMechanicsParameters.colors.skillIndicators.rocketLaunchInRangeColor);
                }else{
                    ActingOnMapObject.IndicatorsManager.SetColor(GameFlowController.i.GameMechanicsParameters.colors.skillIndicators.rocketLaunchOutOfRangeColor);
                }
            }
        }

        private bool CanUseAction(Vector3 mouseWorldPosition)
        {
            bool distanceIsFine = IsDistanceCorrect(mouseWorldPosition);
            bool targetIsNotUnderFOW = CGC.i.IsPositionRevealedByFaction(mouseWorldPosition, ActingPersonObject.Cult.player);

            return distanceIsFine && (SiegeModeDescriptor.canTargetUnderFow || targetIsNotUnderFOW);
        }

        private bool IsDistanceCorrect(Vector3 targetPosition)
        {
            return (targetPosition.magnitude > 0.1f) && ((targetPosition - ActingOnMapObject.Position).magnitude <= ActivationDistance);
        }

        public override bool TryToExecute ()
        {
            if (base.TryToExecute()) {
                // Validity is checked at the current mouse point, and the state then receives
                // TargetOfActionPosition; the current state must be a SiegeModeActionState.
                if(CanUseAction(CurrentMouseWorldPosition())){
                    SiegeModeActionState actionExecutor = ActingPersonObject.StateMachine.CurrentState as SiegeModeActionState;
                    actionExecutor.TargetPosition(TargetOfActionPosition);

                    UnActivateAction(false);
                    return true;
                }

                // An unusable point returns false without deactivating, so the action stays as it
                // was.
                return false;
            }

            return false;
        }

        private ToggleSiegeModeActionDescriptor _descriptor;
    }
}
