/*
 * Steering behaviour that halts a unit once it is close enough to its living target, and otherwise
 * gives its movement commander a stop distance. Start caches sibling components, and OnEnable
 * registers with the SteerableUnitComponent and reads the grid cell size. On each steering pass,
 * GetDesiredSteering either zeroes speed and acceleration, turns the unit toward the target and
 * offers it as that target's better target, or sets the arrival distance and releases any forced
 * rotation. A stop stays latched for 0.2 seconds after the last in-range check.
 */
using Apex;
using Apex.Messages;
using Apex.PathFinding;
using Apex.Steering;
using Apex.Steering.Components;
using Apex.WorldGeometry;
using UnityEngine;

namespace Cult
{
[ApexComponent("Steering")]
public class CultSteerForTarget : ArrivalBase, INeedPath
{
	private PersonObject pObj;
	private CultSteerForSeparation steerForSeparation;
	private CultSteerForUnitAvoidanceComponent _avoidanceComponent;
	private SteerForPathComponent steerForPath;
	private SteeringScanner _scanner;
	private SteerForFormationComponent steerForFormation;
	private SteerForUnitAvoidanceComponent steerForUnitAvoidance;
	public float isStopedForTargetTime;
	private UnitNavigationEventMessage _navMessage;
	private DynamicObstacle dynamicObstacle;
	public bool shouldStop;

	bool _wasSetForceRotationToTaregt;

	private float cellSize;

	private void Start()
	{
		_navMessage = new UnitNavigationEventMessage(gameObject);
		_navMessage.pendingWaypoints = Apex.Utilities.Empty<Vector3>.array;

		pObj = GetComponent<PersonObject>();
		_scanner = GetComponent<SteeringScanner>();
		steerForSeparation = pObj.GetComponent<CultSteerForSeparation>();
		steerForPath = pObj.GetComponent<SteerForPathComponent>();
		steerForFormation = pObj.GetComponent<SteerForFormationComponent>();
		_avoidanceComponent = pObj.GetComponent<CultSteerForUnitAvoidanceComponent>();
	}

	protected override void OnEnable()
	{
		var steeringUnit = GetComponent<SteerableUnitComponent>();
		steeringUnit.RegisterSteeringBehavior(this);

		// With no grid at this position the cell size falls back to 3; it only shrinks the stop
		// range for targets standing outside the navmesh.
		var grid = GridManager.instance.GetGrid(transform.position);
		if (grid != null)
		{
			cellSize = grid.cellSize;


		}
		else
		{
			cellSize = 3f;
		}
	}

	protected override void OnDisable()
	{
		var steeringUnit = GetComponent<SteerableUnitComponent>();
		steeringUnit.UnregisterSteeringBehavior(this);
	}


	public override void GetDesiredSteering(SteeringInput input, SteeringOutput output)
	{
		output.maxAllowedSpeed = pObj.personStats.MaxSpeed;
		if (pObj.Target != null && !pObj.Target.IsDead())
		{
			// While a line-of-sight search is under 0.5 seconds old and the strategy allows
			// approaching unseen targets, the arrival distance is zero so the unit walks all the
			// way in.
			if (CGC.time - pObj.seekingForLineOfSightTime < 0.5f && pObj.person.ActiveStrategy.ApproachTargetOutOfLineOfSight)
			{
				pObj.MovementCommander.SetArrivalDistance(0f);
				return;
			}

			// The margin is never below 1; at deltaTime 0.1 it is 1.1, so an activation range of
			// 10 becomes 8.9.
			float stopRange = pObj.InteractionActivationRange(pObj.Target) - Mathf.Max(Time.deltaTime * 11, 1f);
			if (pObj.Target.IsStandingOutsideNavmesh)
			{
				stopRange -= pObj.Target.radius + cellSize;
			}
			float minSpace = pObj.radius + 3f + pObj.Target.radius;

			// The floor keeps bodies apart: radii of 1 and 1 give a minimum of 5 even if the range
			// computed above is smaller.
			stopRange = Mathf.Max(minSpace, stopRange);

			shouldStop = false;

			// A stop latched within the last 0.2 seconds, or an Interact determination, holds the
			// unit without rechecking distance.
			if (CGC.time - isStopedForTargetTime < 0.2f || pObj.MovementCommander.Determination == MovementCommander.EDetermination.Interact)
			{
				shouldStop = true;
			}
			else if (stopRange * stopRange > (transform.position - pObj.Target.transform.position).sqrMagnitude)
			{
				shouldStop = true;
				isStopedForTargetTime = CGC.time;
			}
			else
			{
				isStopedForTargetTime = 0f;
			}

			if (shouldStop)
			{
				output.desiredAcceleration = Vector3.zero;
				output.maxAllowedSpeed = 0f;
				_avoidanceComponent.compensatedAvoidVector = Vector3.zero;
				PersonObject personObject = pObj.Target as PersonObject;
				if (personObject != null)
				{
					personObject.TargetChooser.ConsiderThisObjectAsBeterTarget(pObj);
				}

				pObj.MovementCommander.Stop();
				pObj.MovementCommander.ForceLookAt(forceIt: true, toLookAt: pObj.Target.transform.position);
				_wasSetForceRotationToTaregt = true;
			}
			else
			{
				pObj.MovementCommander.SetArrivalDistance(stopRange);
				// Releases only a rotation that this behaviour forced in an earlier stop.
				if (_wasSetForceRotationToTaregt)
				{
					pObj.MovementCommander.StopForcingRotation();
				}
			}
		}
		else
		{
			if (_wasSetForceRotationToTaregt)
			{
				pObj.MovementCommander.StopForcingRotation();
			}
		}
	}


	public void ConsumePathResult(PathResult result)
	{
	}
}
}
