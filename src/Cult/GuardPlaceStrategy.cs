/*
 * Guards a spot. Each update validates or picks a target. With a target, the person walks toward
 * it when too far to interact and not interacting, once the strategy is over 1 second old, at most
 * once per lazyTryToSetDestination period. Without a target, after 0.4 seconds standing still the
 * current position becomes ReferencePoint. Drifting too far from that point for over 1.5 seconds
 * sends the person back. When a game mechanics flag is set, 2 seconds after a return starts the
 * person stops and adopts its current position as the new reference.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class GuardPlaceStrategy : Strategy
	{
		/// <summary>
		/// For _lastTimeSettingReferencePoint and _timeToDropDestination, zero means not timing.
		/// </summary>
		private float _lastTimeSettingReferencePoint;
		private float _timeToAcceptReferencePoint;
		private float _timeOfStrategyCreation;
		private float _timeToDropDestination;
		private bool _referencePointIsSet;
		private bool _dropDestinationAfterTime;

		private const float TIME_TO_ACCEPT_REFERENCE_POINT = 0.4f;
		private const float TIME_TO_SET_REFERENCE_POINT = 1.5f;
		private const float TIME_OF_WAIT_IN_GUARD_PLACE = 1f;
		private const float TRESHOLD_TO_DROP_REFERENCE_POINT = 2f;

		public GuardPlaceStrategy(Person person = null) : base(person)
		{
			_timeToAcceptReferencePoint = CGC.time;
			_timeOfStrategyCreation = CGC.time;
		}

		public GuardPlaceStrategy(Person person, Vector3 referencePoint) : base(person)
		{
			ReferencePoint = referencePoint;
			_timeToAcceptReferencePoint = CGC.time;
			_timeOfStrategyCreation = CGC.time;
		}

		public override PossibleStrategies StrategyType
		{
			get { return PossibleStrategies.GuardPlaceStrategy; }
		}

		public override bool IsAgressivePreaching
		{
			get { return true; }
		}

		public override void CustomUpdate()
		{
			PersonObject pObj = _person.pObj;
			OnMapObject proph = ValidateTarget(pObj.Target);
		
			if (proph == null)
			{
				_person.targetChooser.PickTarget();
				proph = pObj.Target;
			}

			if (proph != null)
			{
				if (_person.IsStandingTooFarToInteractWith(proph) && !_personObject.IsInteracting
				    && CGC.time - _timeOfStrategyCreation > TIME_OF_WAIT_IN_GUARD_PLACE)
				{
					if (CGC.time - _lastTryToSetDestination > TimePeriods.lazyTryToSetDestination)
					{
						TryToSetDestination(proph.Position, true);
					}
				}

				// Having a target resets the return timers, so return timing starts afresh once
				// the target is gone.
				_lastTimeSettingReferencePoint = 0;
				_timeToDropDestination = 0;
				_dropDestinationAfterTime = false;
			}
			else
			{
				if (pObj.IsMoving)
				{
					// Moving keeps pushing this time forward, so the reference point is set only
					// after standing still for 0.4 seconds.
					_timeToAcceptReferencePoint = CGC.time;
				}

				if (!_referencePointIsSet && CGC.time - _timeToAcceptReferencePoint > TIME_TO_ACCEPT_REFERENCE_POINT)
				{
					ReferencePoint = _person.pObj.Position;
					_referencePointIsSet = true;
				}

				if (_referencePointIsSet && IsTooFarFromReferencePoint())
				{
					// Values under 0.1 count as unset, which starts the timer. Example: drifting
					// from t=20 issues the return at the first update after t=21.5.
					if (_lastTimeSettingReferencePoint < 0.1f)
					{
						_lastTimeSettingReferencePoint = CGC.time;
					}

					if (CGC.time - _lastTimeSettingReferencePoint > TIME_TO_SET_REFERENCE_POINT
					    && CGC.time - _timeOfStrategyCreation > TIME_OF_WAIT_IN_GUARD_PLACE)
					{
						TryToSetDestination(ReferencePoint, true);
						_lastTimeSettingReferencePoint = 0;

						_timeToDropDestination = CGC.time;
						_dropDestinationAfterTime = true;
					}
				}
				else
				{
					_lastTimeSettingReferencePoint = 0;
				}
			}

			// Example: a return issued at t=30 ends at the first update after t=32. The person
			// stops and its current position becomes the reference, whether or not it arrived.
			if (GameFlowController.i.GameMechanicsParameters.gameMechanics.shouldDropReferencPointAfterTime
			    && _dropDestinationAfterTime
			    && CGC.time - _timeToDropDestination > TRESHOLD_TO_DROP_REFERENCE_POINT)
			{
				PickMyPositionAsRefernecePoint();
			}
		}

		private void PickMyPositionAsRefernecePoint()
		{
			ReferencePoint = _person.pObj.Position;
			_person.pObj.MovementCommander.Stop();
			_timeToDropDestination = 0;
			_dropDestinationAfterTime = false;
		}

		/// <summary>
		/// When stuck without a target, the person stops and guards where it stands.
		/// </summary>
		protected override void OnUnitStucked()
		{
			if (_person.pObj.Target == null)
			{
				PickMyPositionAsRefernecePoint();
			}
		}

		private bool IsTooFarFromReferencePoint()
		{
			if (Distances.acceptableDistanceFromRadius)
			{
				// The allowed distance is 6 plus twice the radius. Example: radius 1 allows 8
				// units, checked as 64 squared.
				var acceptableDistance = 6 + _person.pObj.radius * 2;

				return (ReferencePoint - _person.pObj.Position).sqrMagnitude > acceptableDistance * acceptableDistance;
			}
			
			// Otherwise crunchingArrivalDistance is added straight onto the squared base distance.
			var acceptableDistanceDependOnDestinationComputing =
				Distances.SqrAcceptableDistanceFromReferencePoint + crunchingArrivalDistance;

			return (ReferencePoint - _person.pObj.Position).sqrMagnitude > acceptableDistanceDependOnDestinationComputing;
		}
	}
}
