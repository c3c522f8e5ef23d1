/*
 * Follows the server-side ordered object by steering to a point on the line from that object
 * toward the person, at both radii plus one unit from the object's centre. It recomputes this
 * point on every CustomUpdate.
 */
using UnityEngine;

namespace Cult
{
	public class FollowObjectWithOffsetStrategy : FollowObjectStrategy
	{
		public FollowObjectWithOffsetStrategy() : this(null)
		{
			
		}
		public FollowObjectWithOffsetStrategy(Person person = null) : base(person)
		{
			StrategyName = "Follow the prophet";

			if(GameFlowController.i.PrefabsManager != null)
				wbranySzyk = GameFlowController.i.PrefabsManager.szyki.szykNormal;
			if (person != null)
				FindNextPosition();
		}

		public override PossibleStrategies StrategyType
		{
			get { return PossibleStrategies.FollowObjectWithOffsetStrategy; }
		}

		public override void CustomUpdate()
		{
			FindNextPosition();
		}


		private Transform _transform;
		private bool _following;
		private OnMapObject _closest;

		public override void FindNextPosition()
		{
			// Skips when there is no order, or when the ordered object is the person itself, where
			// the direction would be a zero vector.
			if (_objectAfterOrdered != null && _objectAfterOrdered != _person.pObj)
			{

				TryToSetDestination(FollowTheAfterObject(), true);
			}
		}

		protected Vector3 FollowTheAfterObject()
		{
			// Example: object at the origin with radius 2, person at (10,0,0) with radius 1,
			// giving a destination of (4,0,0).
			return _objectAfterOrdered.transform.position + (_person.pObj.transform.position - _objectAfterOrdered.transform.position).normalized * (_person.pObj.radius + _objectAfterOrdered.radius + 1);
		}
	}
}
