/*
 * Direct move order: OrderStrategy tracks ReferencePoint and finishing. When the ordered target is
 * movable, each update re-aims at its position through the rate-limited lazy destination helpers.
 * Only the ordered target passes ValidateTarget.
 */
namespace Cult
{
	public class MoveToPositionStrategy : OrderStrategy
	{
	
		/// <summary>
		/// The destination defaults to the person's current position.
		/// </summary>
		public MoveToPositionStrategy(Person p) : this(p, p.pObj.transform.position)
		{
		}

		public MoveToPositionStrategy(Person p, UnityEngine.Vector3 destination, float offset = -1f) : base(p, destination, offset)
		{
			StrategyName = "Direct Order";
		}


		public override PossibleStrategies StrategyType
		{
			get { return PossibleStrategies.MoveToPositionStrategy; }
		}

		internal override bool IsAutoTargeting
		{
			get { return false; }
		}

		internal override OnMapObject ValidateTarget(OnMapObject newTarget)
		{
			bool isValidTarget = _person.pObj.IsOrderedTarget(newTarget);

			return isValidTarget ? newTarget : null;
		}

		public override void CustomUpdate()
		{
			base.CustomUpdate();
			if (_personObject.Target != null && _personObject.Target.IsMovable)
			{
				FindNextPosition();
				UpdateTryToSetLazyDestination();
			}
		}

		public override void FindNextPosition()
		{
			if (_person.pObj.Target != null)
			{
				LazyTryToSetDestination(_person.pObj.Target.Position);
			}
		}

		protected override void TryToFinishOrder(bool force = false)
		{
			bool tooFar;
			OnMapObject orderedTarget = _person.pObj.Target;

			if (orderedTarget != null)
			{
				// True when within the target's interaction activation range; ReferencePoint then
				// follows the target.
				tooFar = TargetInRange(orderedTarget);
				ReferencePoint = orderedTarget.Position;
			}
			else
			{
				tooFar = ReferencePointInRange();
			}
	
			// The order ends when forced, when in range, or when a new destination is refused, by
			// clearing the person's OrderStrategy.
			if (force || tooFar || !LazyTryToSetDestination(ReferencePoint))
			{
				_person.OrderStrategy = null;
			}
		}

		private bool TargetInRange(OnMapObject orderedTarget)
		{
			float sqrInteractionActivationRange = _person.pObj.SqrInteractionActivationRange(orderedTarget);
			float mySqrDistFromOrdered = (_person.pObj.Position - orderedTarget.Position).sqrMagnitude;
			bool targetInRange = mySqrDistFromOrdered < sqrInteractionActivationRange;

			return targetInRange;
		}
	}
}
