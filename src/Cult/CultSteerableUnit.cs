/*
 * Steerable unit that swaps Apex's mover for a CultDefaultMover and runs its own per-frame
 * steering loop from Update while the networked game is running. Steer passes several gates (speed
 * or recent forced rotation, no action stop, some sign of activity). It then asks steering
 * components for an acceleration, turns that into a clamped velocity with height handling, moves
 * the unit, and rotates it when orientation or a forced rotation calls for it. IsRoughlyStuck and
 * IsStuck decide when the base class raises stuck events. The unit subscribes to
 * UnitNavigationEventMessage and turns arrival, stop and stuck events for its own GameObject into
 * target changes, replans and MovementCommander callbacks.
 */
using System;
using UnityEngine;
using Apex.Messages;
using Apex.Services;
using Apex.Steering;
using Apex.Units;
using Apex;

namespace Cult
{
    [Apex.ApexComponent("Steering")]
    [AddComponentMenu("Apex/Unit/Navigation/CultSteerable Unit", 1031)]
    public class CultSteerableUnit : SteerableUnitComponent, IHandleMessage<UnitNavigationEventMessage>
    {
        /// <summary>
        /// Set by MoveMaker together with _mover; every rotation-forcing method and the rotate
        /// check in Steer call through it.
        /// </summary>
        internal CultDefaultMover cultDefaultMover;
        /// <summary>
        /// CGC.time of the last rotation-forcing call; Steer keeps running for 1 second after it
        /// even when MaxSpeed is zero, so the unit can turn in place.
        /// </summary>
        float _timeOfRotatingForced;

        /// <summary>
        /// CGC.time when a steering component last produced output.
        /// </summary>
        float _lastTimeStearingFound;

        CultSteerForSeparation _steerForSeparation;
        PersonObject _pObj;
        MovementCommander _movementCommander;
        /// <summary>
        /// Fetched from _pObj on first access and then cached; _pObj is set in Awake.
        /// </summary>
        MovementCommander MovementCommander {
            get
            {
                if(_movementCommander == null)
                {
                    _movementCommander = _pObj.MovementCommander;
                }
                return _movementCommander;
            }
        }


        internal override void Awake()
        {
            base.Awake();
            _steerForSeparation = this.GetComponent<CultSteerForSeparation>();
            _pObj = GetComponent<PersonObject>();
            // Any mover that is not a CultDefaultMover is replaced so that the rotation-forcing
            // calls below have one to act on.
            if (_mover == null || !(_mover is CultDefaultMover))
            {
                MoveMaker();
            }
        }


        private void MoveMaker()
        {
            cultDefaultMover = new CultDefaultMover(this._transform);
            _mover = cultDefaultMover;
        }
        internal void EnableRotation()
        {
            cultDefaultMover.EnableRotation();
        }
        internal void DisableRotation()
        {
            cultDefaultMover.DisableRotation();
        }

        /// <summary>
        /// Each forcing method stamps _timeOfRotatingForced, which keeps the Steer gate open for
        /// one more second.
        /// </summary>
        internal void ForceLookAt(bool forceIt, Transform toLookAt)
        {
            cultDefaultMover.ForceLookAt(forceIt, toLookAt);
            _timeOfRotatingForced = CGC.time;
        }
        internal void ForceLookAt(bool forceIt, Vector3 toLookAt)
        {
            cultDefaultMover.ForceLookAt(forceIt, toLookAt);
            _timeOfRotatingForced = CGC.time;
        }
        internal void ForceOrientationChange(bool toForceIt, Vector3 newForcedRotation)
        {
 
            cultDefaultMover.ForceOrientationChange(toForceIt, newForcedRotation);
            _timeOfRotatingForced = CGC.time;
        }
        internal void SupremeForceLookAt(Vector3 toLookAt)
        {
            cultDefaultMover.SupremeForceLookAt(toLookAt);
            _timeOfRotatingForced = CGC.time;
        }
        internal void SupremeForceOrientationChange(Vector3 newForcedRotation)
        {
            cultDefaultMover.SupremeForceOrientationChange(newForcedRotation);
            _timeOfRotatingForced = CGC.time;
        }

        internal void StopSupremeForcingRotation()
        {
            cultDefaultMover.StopSupremeForcingRotation();
            _timeOfRotatingForced = CGC.time;
        }

        public IMoveUnits Mover()
        {
            return _mover;
        }


        /// <summary>
        /// Requiring deltaTime above epsilon keeps the velocity estimate in Steer from dividing by
        /// zero on paused frames.
        /// </summary>
        void Update()
        {
            if (CGC.i.NetworkSceneLauncher.gameLaunched && UnityEngine.Time.deltaTime > float.Epsilon && !GameFlowController.duringGameExit)
                this.Steer(UnityEngine.Time.deltaTime);
        }
        /// <summary>
        /// Position snapshots used by IsRoughlyStuck, refreshed every HISTORY_POSITION_INTERVAL
        /// seconds.
        /// </summary>
        private Vector3 historyPosition, positionSavedForHistory;
        private float lastTimeHistoryPositionSet;
        const float HISTORY_POSITION_INTERVAL = 3f;
        protected override void Steer(float deltaTime)
        {
            // Example: with MaxSpeed 0 and a forced rotation at t=5, steering still runs until
            // t=6.
            if(_pObj.personStats.MaxSpeed>Single.Epsilon || (CGC.time-_timeOfRotatingForced)< 1f)
            {
                // While the commander holds the unit for an action, nothing runs and the velocity
                // state stays as it was.
                if (!_pObj.MovementCommander.isStoppedIfExecutingAction)
                {
                    // Activity gate: a target, activation within the last second, an alert, or
                    // movement. Otherwise the else branch resets crunchValue and sets the arrival
                    // distance to 0.3.
                    if (_pObj.Target != null || (CGC.time - _pObj.apexActivationTimer) < 1f || _pObj.TargetChooser.Alerted || _pObj.IsMoving || _pObj.IsWalking)
                    {
                        // Actual velocity from frame displacement, e.g. 0.1 units moved in 0.02 s
                        // gives 5 units/s.
                        if (!averageActualVelocity)
                        {
                            _actualVelocity = (_transform.position - _lastFramePosition) / deltaTime;
                            _lastFramePosition = _transform.position;
                        }

                        var gridOccupied = Apex.WorldGeometry.GridManager.instance.GetGrid(_transform.position);
                        _steeringInput.grid = gridOccupied;
                        _steeringInput.deltaTime = deltaTime;

                        _steering.Clear();

                        int count;
                        // While _waiting, no component is asked and _steering stays cleared, so
                        // the stop branch below brakes the unit.
                        if (!_waiting)
                        {
                            count = _steeringComponents.Count;
                            // Components are asked in list order and the first one that reports
                            // output wins; later ones are not queried this frame.
                            for (int i = 0; i < count; i++)
                            {
                                _steeringComponents[i].GetSteering(_steeringInput, _steering);
                                if (_steering.hasOutput)
                                {
                                    _lastTimeStearingFound = CGC.time;
                                    break;
                                }
                            }

                            // A pause ends the frame before any velocity, movement or rotation
                            // change.
                            if (_steering.pause)
                                return;
                        }

                        Vector3 desiredAccel = _steering.desiredAcceleration;



                        // Argument that having a very small magnitude is kind of pointless. Also the reason we are comparing with the sqr magnitude
                        // is that it is faster
                        if (desiredAccel.sqrMagnitude > 0.01f)
                        {
                            // Refreshing apexActivationTimer keeps the activity gate above open
                            // for another second.
                            _pObj.apexActivationTimer = CGC.time;
                        }


                        // No direction coming out of the steering input and stop has not been signalled  ... start to stop.
                        if (!_steering.hasOutput && !_stopped)
                        {
                            // We need to avoid "crawling" to a full stop so we always make it stop within one frame.
                            // Also we need to be safe in that we do not have a deltaTime of 0.
                            float time = Mathf.Max(stopTimeFrame, deltaTime);
                            // Example: a velocity of 4 with stopTimeFrame 0.1 asks for 40 units/s²
                            // of braking before clamping to maxDeceleration.
                            desiredAccel = Vector3.ClampMagnitude(-_currentSpatialVelocity / time, _steeringInput.maxDeceleration);
                        }
                        // Calculate the new speed vector. Do not make calc. if there is no velocity - This way it is possible to
                        // calculate a desired velocity in the direction of maximum desired acceleration when the object is not moving.

                        if (desiredAccel.sqrMagnitude != 0.0f)
                        {
                            _currentSpatialVelocity += desiredAccel * deltaTime;
                        }
                        else
                        {
                            // A zero acceleration sets the velocity to zero outright instead of
                            // keeping the previous value.
                            _currentSpatialVelocity = desiredAccel;
                        }

                        // Ok, so here we take the currentVelocity and turn it into a direction vector. this vector will be changed according to the following:

                        // 1. If the direction vector is close to 0 then the object should be stopped. Otherwise we will calculate an arrival speed where the object is able to move when arriving at the destination itself.
                        // 2. Prevent the direction vector from exceeding max speed
                        // The max speed will be clamped to the desired speed or the maximum allowed speed if this is lower.
                        // Note: The body's current angular velocity is scaled when rotating instantaneously to prevent the unit from "walking on wall" when rotating while moving.



                        float minSpeed = _unit.minimumSpeed;

                        // Stops only when the speed is below the minimum and no component asked
                        // for movement.
                        if (_currentSpatialVelocity.sqrMagnitude < minSpeed * minSpeed && !_steering.hasOutput)
                        {
                            StopMovement();
                        }
                        else if (_stopped)
                        {
                            // Leaving the stopped state restarts the stuck timer, so IsStuck does
                            // not fire on the first frame of a restart.
                            _stuckCheckLastMove = CGC.time;
                            _stopped = false;
                        }

                        // The larger of the two limits is used: maxAllowedSpeed 3 and desiredSpeed
                        // 5 clamp the speed to 5.
                        var clampSpeed = Mathf.Max(_steering.maxAllowedSpeed, _steeringInput.desiredSpeed);
                        _currentSpatialVelocity = Vector3.ClampMagnitude(_currentSpatialVelocity, clampSpeed);

                        _currentPlanarVelocity = _currentSpatialVelocity.OnlyXZ();

                        // Velocities are written back into the shared input so that the height and
                        // orientation components later in this frame see the updated values.
                        _steeringInput.currentSpatialVelocity = _currentSpatialVelocity;
                        _steeringInput.currentPlanarVelocity = _currentPlanarVelocity;

                        var heightData = _heights.GetHeightOutput(_steeringInput, clampSpeed);
                        isGrounded = heightData.isGrounded;
     
                        // overrideHeightNavigation bypasses the height provider's adjusted
                        // velocity.
                        _currentVelocity = (_steering.overrideHeightNavigation ? _currentSpatialVelocity : heightData.finalVelocity);

                        if (_steering.verticalForce != 0.0f)
                        {
                            // Vertical force is added after height handling, so it still applies
                            // when height data is used.
                            _currentVelocity.y += _steering.verticalForce * deltaTime;
                        }

                        _steeringInput.currentFullVelocity = _currentVelocity;

                        // Calculate orientation -----------------------------------------------------
                        _orientation.Clear();

                        count = _orientationComponents.Count;
                        // Orientation uses the same first-output-wins order as steering.
                        for (int i = 0; i < count; i++)
                        {
                            _orientationComponents[i].GetOrientation(_steeringInput, _orientation);

                            if (_orientation.hasOutput)
                            {
                                break;
                            }
                        }


                        if (Mathf.Abs(_orientation.desiredAngularAcceleration) > 0.01f)
                        {
                            _currentAngularSpeed += _orientation.desiredAngularAcceleration * deltaTime;

                            // Angular speed changes only for accelerations above 0.01 in magnitude
                            // and stays between zero and desiredAngularSpeed, so negative
                            // acceleration can slow rotation but never reverse it.
                            _currentAngularSpeed = Mathf.Clamp(_currentAngularSpeed, 0.0f, _steeringInput.desiredAngularSpeed);
                            _steeringInput.currentAngularSpeed = _currentAngularSpeed;
                        }

                        _mover.Move(_currentVelocity, deltaTime);

                        // Forced or supreme-forced rotation rotates even with a zero desired
                        // orientation; otherwise rotation needs enough angular speed and a nonzero
                        // desired orientation.
                        if (cultDefaultMover.isRotationForced || cultDefaultMover.isSupremeRotationForced || ((_currentAngularSpeed > AngularSpeedLowerLimit  && _orientation.desiredOrientation.sqrMagnitude > 0.0f))){ 
                          
                            _mover.Rotate(_orientation.desiredOrientation, _currentAngularSpeed, deltaTime);
                        }
                        
                    }
                    else
                    {

                        _pObj.crunchValue = 0f;
                        _pObj.MovementCommander.SetArrivalDistance(0.3f);
                    }
                }
            }
         
            
        }

        bool wasStoped = false;
        const float ROUGHLY_STUCKED_TIME_LIMIT = 3f;
        float lastTimeNotRoughlyStucked;
        /// <summary>
        /// Reports roughly stuck when the unit has not moved more than the configured distance from
        /// a position 3 to 6 seconds old for ROUGHLY_STUCKED_TIME_LIMIT seconds.
        /// </summary>
        protected override bool IsRoughlyStuck(float deltaTime)
        {
            
            // Being stopped never counts as stuck, and it resets the timer.
            if (_stopped)
            {
                lastTimeNotRoughlyStucked = CGC.time;
                wasStoped = true;
                return false;
            }
            if(CGC.time - lastTimeHistoryPositionSet > HISTORY_POSITION_INTERVAL)
            {
                // After a stop, the saved snapshot is first reset to the current position so that
                // the comparison does not span the stopped period.
                if (wasStoped)
                {
                    positionSavedForHistory = this.transform.position;
                    wasStoped = false;
                }
                // The previous snapshot becomes the reference and the current position becomes the
                // next snapshot.
                historyPosition = positionSavedForHistory;
                positionSavedForHistory = this.transform.position;
                lastTimeHistoryPositionSet = CGC.time;



            }
            if ((this.transform.position - historyPosition).sqrMagnitude > GameFlowController.i.GameMechanicsParameters.distances.sqrUnitRoughlyStuck )
            {
                 lastTimeNotRoughlyStucked = CGC.time;
                return false;
            }


            if(CGC.time-lastTimeNotRoughlyStucked >= ROUGHLY_STUCKED_TIME_LIMIT)
            {
                lastTimeNotRoughlyStucked = CGC.time;
                // The timer resets on a true result, so repeated reports come at most every 3
                // seconds.
                return true;
            }

              return false;




        }
        float _lastTimeStucked;
        internal override bool IsStuck(float deltaTime)
        {
            var minSpeed = _unit.minimumSpeed;

            // The minimum speed from _unit is replaced by half of MaxSpeed: with MaxSpeed 4 the
            // unit must move faster than 2 units/s (squared 4) to count as moving.
            minSpeed = _pObj.personStats.MaxSpeed/2;


            if (_actualVelocity.sqrMagnitude > minSpeed * minSpeed)
            {
                _stuckCheckLastMove = CGC.time;
                return false;
            }

            bool stuck = (CGC.time - _stuckCheckLastMove) > stopIfStuckForSeconds;

            

            if (stuck)
            {
                // Restarting the timer on a stuck result means it is reported at most once per
                // stopIfStuckForSeconds.
                _stuckCheckLastMove = CGC.time;
            }
            return stuck;
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            // Paired with the Unsubscribe in OnDisable so that a disabled unit receives no
            // navigation events.
            GameServices.messageBus.Subscribe<UnitNavigationEventMessage>(this);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            GameServices.messageBus.Unsubscribe<UnitNavigationEventMessage>(this);
        }
        public void Handle(UnitNavigationEventMessage message)
        {
            // Only unhandled messages for this GameObject are taken, and marking them handled
            // tells the other subscribers to skip them.
            if (!message.isHandled && message.entity == this.gameObject)
            {
                message.isHandled = true;
                var unit = message.entity.GetUnitFacade();
                HandleMessageEvent(unit, message.eventCode, message.destination);
            }
        }
        private void HandleMessageEvent(IUnitFacade unit, UnitNavigationEventMessage.Event eventCode, Vector3 destination)
        {
            switch (eventCode)
            {
                case UnitNavigationEventMessage.Event.DestinationReached:
                    unit.Stop();
                    OnUnitStopped();
                    break;

                // First asks the target chooser for a better target. If the last stuck event was
                // more than 10 seconds ago, the path is replanned; otherwise the commander's stuck
                // handler runs.
                case UnitNavigationEventMessage.Event.Stuck:
                    LookForOtherTargetsIfHaveOne();
           
                    if (CGC.time - _lastTimeStucked > 10f)
                    {
                       if(_pObj != null && MovementCommander != null)
                        {
                            MovementCommander.ReplanPathWithDifuision();
                            



                        }
                    }
                    else
                    {
                        OnUnitStucked();
                    }
                    // Records Time.time, which the next stuck check subtracts from CGC.time.
                    _lastTimeStucked = Time.time;
                    break;

                // Follows the same replan-or-escalate rule as Stuck, and it shares the same
                // timestamp.
                case UnitNavigationEventMessage.Event.RoughlyStuck:
                    LookForOtherTargetsIfHaveOne();
                   
                    if (CGC.time - _lastTimeStucked > 10f)
                    {
                        if (_pObj != null && MovementCommander != null)
                        {
                            MovementCommander.ReplanPathWithDifuision();
                          




                        }
                    }
                    else
                    {
                        OnUnitRoughlyStucked();
                    }
                    _lastTimeStucked = Time.time;
                    break;

                // A blocked destination and a missing route also look for a better target before
                // stopping.
                case UnitNavigationEventMessage.Event.StoppedDestinationBlocked:
                    LookForOtherTargetsIfHaveOne();
                    OnUnitStopped();
                    break;

                case UnitNavigationEventMessage.Event.StoppedByRequest:
                    OnUnitStopped();
                    break;

                case UnitNavigationEventMessage.Event.StoppedUnitOutsideGrid:
                    OnUnitStopped();
                    break;

                case UnitNavigationEventMessage.Event.StoppedNoRouteExists:
                    LookForOtherTargetsIfHaveOne();
                    OnUnitStopped();
                    break;

                case UnitNavigationEventMessage.Event.StoppedRequestDecayed:
                    OnUnitStopped();
                    break;

                case UnitNavigationEventMessage.Event.None:
                    break;

                default:
                    // Any event code without a case throws.
                    throw new ArgumentOutOfRangeException("eventCode", eventCode, null);
            }
        }
        private void OnUnitRoughlyStucked()
        {
            if (_pObj != null)
                _pObj.MovementCommander.OnUnitRoughlyStucked();
        }
        private void OnUnitStopped()
        {
            if (_pObj != null)
                _pObj.MovementCommander.OnUnitStopped();
        }
        private void OnUnitStucked()
        {
            if (_pObj != null)
                _pObj.MovementCommander.OnUnitStucked();
        }
        /// <summary>
        /// Does nothing when the target chooser is disabled.
        /// </summary>
        private void LookForOtherTargetsIfHaveOne()
        {
            if (_pObj != null && _pObj.TargetChooser.enabled)
            {
                _pObj.TargetChooser.ChangeTargetForBeter();

            }

        }
    }
}
