/*
 * Base class for orders to reach ReferencePoint. Initialize must be called to start moving; if the
 * first destination is refused, the order tries to finish at once. Stopping triggers
 * TryToFinishOrder, and getting stuck retries the path up to 10 times before forcing a finish. The
 * lazy helpers rate-limit destination requests by lazyTryToSetDestination, storing the latest
 * point until UpdateTryToSetLazyDestination sends it.
 */
using UnityEngine;

namespace Cult
{
	public abstract class OrderStrategy : Strategy
	{
		protected OrderStrategy(Person person, Vector3 destination, float offset = -1f) : base(person)
		{
			_isFinished = false;
			// A positive offset is used as-is against squared distance, so offset 4 means 2 units.
			// Zero or negative values, including the default -1, take
			// SqrReachedDestinationDistance.
			_reachedDestinationOffsetSqr = offset > 0f ? offset : GameFlowController.i.GameMechanicsParameters.distances.SqrReachedDestinationDistance;
			ReferencePoint = destination;
		}

		internal virtual bool IsFinished
		{
			get { return _isFinished; }
		}

		private bool CanSetLazyDestination
		{
			get
			{
				return CGC.time - _lastTryToSetDestination > TimePeriods.lazyTryToSetDestination;
			}
		}

		private bool _isFinished;

		private float _reachedDestinationOffsetSqr;

		private int _stucksCounted;

		private const int STUCKS_MOVING_RETRY_LIMIT = 10;

		protected Vector3? _lazyDestination;

		internal void Initialize()
		{
			if (!TryToSetDestination(ReferencePoint, true))
			{
				OnUnitStopped();
			}
		}

		protected override void OnUnitStopped()
		{
			TryToFinishOrder();
		}

		protected abstract void TryToFinishOrder(bool force = false);

		protected override void OnUnitStucked()
		{
			_stucksCounted++;

			// The 11th stuck forces the finish and stops movement; earlier ones resend
			// ReferencePoint.
			if (_stucksCounted > STUCKS_MOVING_RETRY_LIMIT)
			{
				TryToFinishOrder(true);
				_person.movementCommander.Stop();
			}
			else
			{
				_person.movementCommander.NewDestination(ReferencePoint);
			}
		}

		protected bool LazyTryToSetDestination(Vector3 destination)
		{
			if (CanSetLazyDestination)
			{
				return TryToSetDestination(destination);
			}

			// A deferred request reports success, and only the newest deferred point is kept.
			_lazyDestination = destination;
			return true;
		}

		protected void UpdateTryToSetLazyDestination()
		{
			if (_lazyDestination.HasValue && CanSetLazyDestination)
			{
				TryToSetDestination(_lazyDestination.Value);
				
				_lazyDestination = null;
			}
		}

		protected override bool IsReactionForPlayersBehaviour()
		{
			return true;
		}

		internal override void OnStrategyChange()
		{
			base.OnStrategyChange();
			// Marked finished after the base handling.
			_isFinished = true;
		}

		protected bool ReferencePointInRange()
		{
			return (_person.pObj.Position - ReferencePoint).sqrMagnitude <= _reachedDestinationOffsetSqr;
		}
	}
}
