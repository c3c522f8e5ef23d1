/*
 * An aimed headshot. Entry initialises the headshot behaviour on the target and starts the
 * animation. It sets the aim time to the action's duration minus the lengths of the start and
 * firing clips. Update redraws the aiming line every frame. Once past the aim time it plays the
 * end animation, shoots once and stops forcing rotation toward the target. Exit hides the markers.
 */
using UnityEngine;

namespace Cult
{
    public class SniperShotActionState : ActionState
    {
        private float _aimTime;
        private bool _aiming = true;

        public SniperShotActionState(ActionBase action) : base(action)
        {
        }

        public SniperShotActionState()
        {
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            actingPersonObject.HeadshotBehaviour.Initialize(_action.targetOfAction);
            actingPersonObject.StartAnimation(EAnimationParameter.Headshot);
            // For example, a 5 s duration with a 0.5 s start clip and a 1 s firing clip aims for
            // 3.5 s.
            _aimTime = _action.durationTime - actingPersonObject.AnimationLength("Shooter_HeadShot_start") - actingPersonObject.AnimationLength("Shooter_HeadShot_Firing");
        }

        public override void Update()
        {
            base.Update();
            actingPersonObject.HeadshotBehaviour.UpdateLine();

            if(_aiming && _timer > _aimTime)
            {
                _aiming = false;
                actingPersonObject.StartAnimation(EAnimationParameter.HeadshotEnd);
                actingPersonObject.HeadshotBehaviour.Shoot(_action.targetOfAction, _action as SniperShootAction);
                // Cleared after the shot, so the shooter is no longer forced to face the target
                // while the end animation plays.
                _forceOnActionTarget = false;
            }
        }
        public override void OnStateExit()
        {
            base.OnStateExit();
            actingPersonObject.HeadshotBehaviour.HideMarkers();
        }
    }
}
