/*
 * Passive wandering that runs only on the server. The person roams to random horizontal points
 * within 15 units of a randomly chosen level control point. While more than 6 units from the
 * current destination, it picks a new point at random intervals of 5 to 15 seconds. Nearer than
 * that, it re-picks within 1 unit and restarts movement when stopped. Movement is refused while a
 * game mechanics flag is set or _waitAWhile is non-null. The strategy never accepts targets and
 * does not auto-target.
 */
using UnityEngine;

namespace Cult
{
	public class IdiotStrategy : Strategy
	{
		private Vector3 _randomPointInRange;
		private Vector3 _randDirection;
		private Vector3 _finalPosition;
		private Coroutine _waitAWhile;
		private float _aproachBegin;
		private float _lastApproach;
		private float _lastTimeWaited;

		private float _timeForChange = 1;

		public IdiotStrategy() : this(null)
		{
		}

		public IdiotStrategy(Person person = null) : base(person)
		{
			StrategyName = "Passive";
			if (person != null)
				FindNextPosition();
		}

		public override PossibleStrategies StrategyType
		{
			get { return PossibleStrategies.IdiotStrategy; }
		}

		internal override bool IsAutoTargeting
		{
			get { return false; }
		}

		internal override OnMapObject ValidateTarget(OnMapObject newTarget)
		{
			return null;
		}

		public override void CustomUpdate()
		{
			if (Server.IsServer)
			{
				if ((_person.pObj.transform.position - CurrentDestination).sqrMagnitude >
				    6 * 6)// sqrt is more expensive than multiplying
				{
					// The 5 to 15 second threshold is drawn again on every call, so the actual
					// wait varies.
					if (CGC.time - _lastTimeWaited > 5 + Random.value * 10)
					{
						_lastTimeWaited = CGC.time;
						FindNextPosition();
					}
				}
				else
				{
					if ((_person.pObj.transform.position - CurrentDestination).sqrMagnitude < 1)
					{
						FindNextPosition();
					}

					if (!_personObject.IsMoving)
						TryToSetDestination(CurrentDestination, true);
				}
			}
		}

		public override void FindNextPosition()
		{
			// With no control points, the candidate stays the current destination.
			Vector3 newPosition = CurrentDestination;

			_randomPointInRange = Random.insideUnitSphere;
			_randomPointInRange.y = 0;

			if (CGC.i.LevelControl.ControlPoints.Count != 0)
			{
				int controlPointIndex = Random.Range(0, CGC.i.LevelControl.ControlPoints.Count);
				Vector3 controlPoint = CGC.i.LevelControl.ControlPoints[controlPointIndex].transform.position;
				newPosition = controlPoint + _randomPointInRange*15f;
			}

			// A new point is sent only while standing still; otherwise it is not used.
			if (!_personObject.IsMoving)
			{
				TryToSetDestination(newPosition, true);
			}
		}

		protected override bool TryToSetDestination(Vector3 destination, bool canApproach = true)
		{
			if (GameFlowController.i.GameMechanicsParameters.gameMechanics.citizensCantMoveWhenNeutral ||
			    _waitAWhile != null)
			    return false;

			return base.TryToSetDestination(destination, canApproach);
		}
	}
}
