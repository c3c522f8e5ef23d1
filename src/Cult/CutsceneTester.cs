/*
 * Test helper that walks a PersonObject between its starting position and a created target point.
 * Awake records the start, and AddTargetObject must be called before GoToPosition or the loop
 * runs, because TargetPosition reads the target object. While the loop is on, Update teleports the
 * person back to the start once it is within 5 units of the target. Whenever the person is idle,
 * Update sends it to the target again.
 */
using UnityEngine;

namespace Cult
{
	public class CutsceneTester : MonoBehaviour
	{
		private GameObject _targetPositionObject;
		private PersonObject _personObject;
		private Vector3 _startingPosition;
		private bool _loopEnabled;
		

		private Vector3 TargetPosition => _targetPositionObject.transform.position;

		private void Awake()
		{
			_personObject = GetComponent<PersonObject>();
			_startingPosition = transform.position;

		}

		public bool IsInitialized()
		{
			return _targetPositionObject != null;
		}

		public GameObject AddTargetObject()
		{
			var targetPoint = new GameObject("targetPoint");
			targetPoint.transform.position = transform.position;
			// The assignment stores the new point and also returns it to the caller.
			return _targetPositionObject = targetPoint;
		}

		
		public void GoToPosition()
		{
			_personObject.person.OrderStrategy = new MoveToPositionStrategy(_personObject.person, TargetPosition);
		}

		public void ResetToStartingPosition()
		{
			transform.position = _startingPosition;
			_personObject.MovementCommander.NewDestination(_startingPosition);
		}

		public void WalkContinuously()
		{
			// Turning the loop off only stops Update's handling; an order that was already given
			// keeps running.
			_loopEnabled = !_loopEnabled;
			if (_loopEnabled)
			{
				GoToPosition();
			}
		}

		private void Update()
		{
			if (_loopEnabled)
			{
				// For example, with the target 4 units away the person is moved back to the start;
				// at 6 units it keeps walking.
				if ((TargetPosition - transform.position).magnitude < 5)
				{
					transform.position = _startingPosition;
				}
				else
				{
					if (!_personObject.IsMoving)
					{
						_personObject.MovementCommander.NewDestination(TargetPosition);
					}
				}
			}
		}
	}
}
