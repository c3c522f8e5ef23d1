/*
 * Per-frame steering for a unit. It measures actual velocity, asks steering components in list
 * order until one produces output, and integrates that acceleration into a clamped spatial
 * velocity. It then applies height navigation and vertical force, picks an orientation the same
 * way, and hands velocity and facing to the mover. With no steering output it brakes toward zero
 * and stops below the unit's minimum speed. Rotation is applied whenever cultDefaultMover has a
 * forced or supreme orientation, even if the angular speed is too low.
 */
using Apex.WorldGeometry;
using Apex;
using Apex.Messages;
using Apex.Services;
using Apex.Steering;
using Apex.Steering.HeightNavigation;
using Apex.Units;
using Apex.Units.Strategic;
using Apex.Utilities;
using UnityEngine;

namespace Cult
{
    [AddComponentMenu("Apex/Unit/Navigation/CultSteerable Unit", 1031)]
    [ApexComponent("Steering")]
    public class CultSteerableGroup : CultSteerableUnit, IHandleMessage<UnitNavigationEventMessage>
    {
        protected override void Steer(float deltaTime)
        {
            // Without averaging, actual velocity is simply the displacement since last frame
            // divided by deltaTime.
            if (!averageActualVelocity)
            {
                _actualVelocity = (_transform.position - _lastFramePosition) / deltaTime;
                _lastFramePosition = _transform.position;
            }

            var grid = GridManager.instance.GetGrid(_transform.position);
            _steeringInput.grid = grid;
            _steeringInput.deltaTime = deltaTime;

            _steering.Clear();

            // While waiting, no component is consulted, so the cleared steering output leads into
            // the braking branch below.
            if (!_waiting)
            {
                // The list order is the priority: the first component that reports output ends the
                // search.
                for (int i = 0, n = _steeringComponents.Count; i < n; i++)
                {
                    _steeringComponents[i].GetSteering(_steeringInput, _steering);
                    if (_steering.hasOutput)
                    {
                        break;
                    }
                }

                // A pause returns before any velocity, movement or rotation update this frame.
                if (_steering.pause)
                {
                    return;
                }
            }


            var desiredAcceleration = _steering.desiredAcceleration;

            if (!_steering.hasOutput && !_stopped)
            {
                // Braking aims to cancel the velocity within at least stopTimeFrame. With 0.2 and
                // a speed of 4, it requests a deceleration of 20, clamped to maxDeceleration.
                var timeFrame = Mathf.Max(stopTimeFrame, deltaTime);

                desiredAcceleration = Vector3.ClampMagnitude(-_currentSpatialVelocity / timeFrame,
                    _steeringInput.maxDeceleration);
            }

            _currentSpatialVelocity += desiredAcceleration * deltaTime;

            var minSpeed = _unit.minimumSpeed;
            // Below minimum speed with no steering output, the unit is stopped.
            if (_currentSpatialVelocity.sqrMagnitude < minSpeed * minSpeed && !_steering.hasOutput)
            {
                StopMovement();
            }
            else if (_stopped)
            {
                // Leaving the stopped state restarts the stuck-check timer.
                _stuckCheckLastMove = CGC.time;
                _stopped = false;
            }

            // The speed cap is the larger of the component limit and the desired speed.
            var speed = Mathf.Max(_steering.maxAllowedSpeed, _steeringInput.desiredSpeed);

            _currentSpatialVelocity = Vector3.ClampMagnitude(_currentSpatialVelocity, speed);
            _currentPlanarVelocity = _currentSpatialVelocity.OnlyXZ();

            _steeringInput.currentSpatialVelocity = _currentSpatialVelocity;
            _steeringInput.currentPlanarVelocity = _currentPlanarVelocity;

            var heightoutput = _heights.GetHeightOutput(_steeringInput, speed);

            isGrounded = heightoutput.isGrounded;

            if (_steering.overrideHeightNavigation)
            {
                // The override skips height navigation and uses the raw spatial velocity.
                _currentVelocity = _currentSpatialVelocity;
            }
            else
            {
                _currentVelocity = heightoutput.finalVelocity;
            }

            if (_steering.verticalForce != 0)
            {
                _currentVelocity.y += _steering.verticalForce * deltaTime;
            }

            _steeringInput.currentFullVelocity = _currentVelocity;

            _orientation.Clear();

            for (int i = 0, n = _orientationComponents.Count; i < n; i++)
            {
                _orientationComponents[i].GetOrientation(_steeringInput, _orientation);
                if (_orientation.hasOutput)
                {
                    break;
                }
            }

            // Angular speed changes only for accelerations above 0.01, and stays between zero and
            // the desired angular speed.
            if (Mathf.Abs(_orientation.desiredAngularAcceleration) > 0.01f)
            {
                _currentAngularSpeed += _orientation.desiredAngularAcceleration * deltaTime;
                _currentAngularSpeed = Mathf.Clamp(_currentAngularSpeed, 0, _steeringInput.desiredAngularSpeed);
                _steeringInput.currentAngularSpeed = _currentAngularSpeed;
            }

            _mover.Move(_currentVelocity, deltaTime);

            // Forced rotation bypasses the angular speed and orientation checks.
            if (cultDefaultMover.isRotationForced || cultDefaultMover.isSupremeRotationForced || (_currentAngularSpeed > AngularSpeedLowerLimit && _orientation.desiredOrientation.sqrMagnitude > 0))
            {
                _mover.Rotate(_orientation.desiredOrientation, _currentAngularSpeed, deltaTime);
            }
        }
    }
}
