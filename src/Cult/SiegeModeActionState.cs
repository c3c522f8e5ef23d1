/*
 * RocketData carries bombardment settings and a hit callback to the rocket launch behaviour. On
 * entry, SiegeModeActionState fills that data from the siege mode descriptor, disables rotation
 * and plays the enter animation. While the person stays in siege mode, each time the timer passes
 * the reload time it bombards the manually set position, or failing that the person's current
 * target, and then resets the timer. Each rocket impact calls OnRocketHit, which damages persons
 * and buildings in the rocket radius and spawns an explosion. When siege mode turns off, it plays
 * the exit animation, clears the manual target and stops attacking.
 */
using UnityEngine;
using System;

namespace Cult
{
    /// <summary>
    /// These defaults are overwritten from the descriptor on every state entry.
    /// </summary>
    public class RocketData
    {
        public Vector3 bombardmentPosition;
        public float bombardmentSize = 10f;
        public int rocketsNumber = 6;
        public float rocketsReloadTime = 6f;
        public float rocketRadius = 3f;
        public float rocketImpactTime = 3f;
        public float timeBetweenRocketImpacts = 0.3f;
        /// <summary>
        /// Called once per rocket impact with the impact point.
        /// </summary>
        public Action<Vector3> onRocketHit;
    }

    public class SiegeModeActionState : ActionState
    {
        /// <summary>
        /// Becomes false once siege mode is switched off. After that Update does nothing, though
        /// the state itself stays current.
        /// </summary>
        private bool _working = true;
        /// <summary>
        /// Null means no manual target, so attacks fall back to the person's current target.
        /// </summary>
        private Vector3? _targetPosition;

        private RocketData _rocketData = new RocketData();

        public SiegeModeActionState(ActionBase action) : base(action)
        {
        }

        public SiegeModeActionState()
        {
        }

        /// <summary>
        /// A manual position takes priority over the person's target in Update until
        /// ResetTargetPosition clears it.
        /// </summary>
        internal void TargetPosition(Vector3 position)
        {
            _targetPosition = position;
            actingPersonObject.RocketLaunchBehaviour.SpawnSpecialTarget(_targetPosition);
        }

        internal void ResetTargetPosition()
        {
            _targetPosition = null;
            actingPersonObject.RocketLaunchBehaviour.DespawnSpecialTarget();
        }

        public override void OnStateEnter()
        {
            // Set before the base entry runs, so its value is already false during that call.
            _autoSupremeForceRotation = false;
            base.OnStateEnter();

            var descriptor = _action.descriptor as ToggleSiegeModeActionDescriptor;
            _rocketData.bombardmentSize = _action.scaleOfAction;
            _rocketData.rocketsNumber = descriptor.rocketNumber;
            _rocketData.rocketsReloadTime = descriptor.rocketsReloadTime;
            _rocketData.rocketRadius = descriptor.rocketRadius;
            _rocketData.rocketImpactTime = descriptor.rocketImpactTime;
            _rocketData.timeBetweenRocketImpacts = descriptor.timeBetweenRocketImpacts;
            _rocketData.onRocketHit = OnRocketHit;

            // Starting two seconds short of the reload time means the first volley needs only two
            // more seconds of timer, not a full reload. For example, reload 6 starts the timer at
            // 4.
            _timer = _rocketData.rocketsReloadTime - 2f;
            actingPersonObject.MovementCommander.DisableRotation();
            actingPersonObject.StartAnimation(EAnimationParameter.SiegeModeEnter);
        }

        private void OnRocketHit(Vector3 rocketHitPosition)
        {
            // Unlike the other attacks in this file, the rocket hit damages buildings as well as
            // persons.
            Collider[] hitColliders = Physics.OverlapSphere(rocketHitPosition, _rocketData.rocketRadius, (int)PersonsAndBuildingsLayerMask);
            TryToDoDamageToHits(hitColliders);
            actingPersonObject.RocketLaunchBehaviour.SpawnExplosion(rocketHitPosition, _rocketData.rocketRadius);

            DebugDrawCircleRadius(rocketHitPosition, _rocketData.rocketRadius, Color.red, 5f);
        }

        public override void Update()
        {
            base.Update();
            
            if (_working && !_stateEnded)
            {
                // Checked every frame, so switching siege mode off takes effect even in the middle
                // of a reload.
                if (!actingPersonObject.actionSettings.IsInSiegeMode)
                {
                    actingPersonObject.StartAnimation(EAnimationParameter.SiegeModeExit);
                    ResetTargetPosition();
                    _working = false;
                }
                else if(_timer > _rocketData.rocketsReloadTime)
                {
                    // With no target at all, the timer keeps growing. A volley then fires on the
                    // first frame a target appears.
                    if(_targetPosition != null)
                    {
                        AttackPosition(_targetPosition.Value);
                    }
                    else if (actingPersonObject.HasTarget)
                    {
                        AttackPosition(actingPersonObject.Target.Position);
                    }
                }
            }
        }

        private void AttackPosition(Vector3 position)
        {
            _rocketData.bombardmentPosition = position;
            actingPersonObject.RocketLaunchBehaviour.SpawnTarget(_rocketData);
            actingPersonObject.StartAnimation(EAnimationParameter.RocketLaunch);
            // The timer resets only when a volley is launched.
            _timer = 0f;
        }

        public override void OnStateExit()
        {
            base.OnStateExit();
            actingPersonObject.MovementCommander.EnableRotation();
        }

        /// <summary>
        /// Returns clip length divided by the absolute animator speed, with a divisor of one, and
        /// logs the result as an error. For example, a 2 s clip at speed 0.5 gives 4 s.
        /// </summary>
        private float AnimationTime(string animationName, string animationStateName)
        {
            float clipLength = actingPersonObject.AnimationLength(animationName);
            float speed = Mathf.Abs(actingPersonObject.MainAnimator.speed);
            float numberOfObjectsInMachineState = 1;
            RuntimeAnimatorController controller = actingPersonObject.MainAnimator.runtimeAnimatorController;
                
            float totalTime = ((clipLength / speed) / numberOfObjectsInMachineState);
            Debug.LogError($"AnimationTime of {animationName}: {totalTime} = {clipLength} / {speed} / {numberOfObjectsInMachineState}");
            return totalTime;
        }

        /// <summary>
        /// Works like AnimationTime but starts from an event's time within the clip. For example,
        /// an event at 0.6 s at speed 2 gives 0.3 s.
        /// </summary>
        private float AnimationEventTime(string animationName, string eventName, string animationStateName)
        {
            float eventTimeInAnimation = actingPersonObject.EventTime(animationName, eventName);
            float speed = Mathf.Abs(actingPersonObject.MainAnimator.speed);
            float numberOfObjectsInMachineState = 1;
            RuntimeAnimatorController controller = actingPersonObject.MainAnimator.runtimeAnimatorController;

            float totalTime = ((eventTimeInAnimation / speed) / numberOfObjectsInMachineState);
            Debug.LogError($"AnimationTime: of {animationName}: {totalTime} = {eventTimeInAnimation} / {speed} / {numberOfObjectsInMachineState}");
            return totalTime;
        }
    }
}
