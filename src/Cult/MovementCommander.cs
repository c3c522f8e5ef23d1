/*
 * Wraps an Apex steering unit for one person. It turns destination requests into MoveTo calls,
 * tracks whether the person is walking or stopped, and forwards rotation requests to the
 * CultSteerableUnit. NewDestination and LoadDestination pass through BaseNewDestination, which
 * filters tiny or repeated moves, and then SetDestination, which rejects non-finite points, dead
 * persons and neutral model citizens before calling unit.MoveTo. Stop and MarkAsStoped reset the
 * destination state to the current position. At most once per second it also classifies the person
 * into an EDetermination value. Photon RPC handlers store server positions and apply server
 * destinations on clients.
 */
using Apex;
using Apex.Steering;
using Apex.Steering.Behaviors;
using Apex.Units;
using CodeControl;
using UnityEngine;
using Utils.ObjectPool;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Apex.Steering.Components;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Apex.WorldGeometry;
using TDTK;

namespace Cult
{
	public class MovementCommander : Photon.PunBehaviour
	{
		#region Class supporting types.
		/// <summary>
		/// Holds a destination plus the CGC.time of its last assignment. The setter stamps the
		/// time; the getter returns only the destination.
		/// </summary>
		class DirectionChange
		{
			Vector3 _destination;
			float _time;

			public DirectionChange()
			{
			}

			public Vector3 Destination
			{
				get
				{
					return _destination;
				}

				set
				{
					_time = CGC.time;
					_destination = value;
				}
			}
		}

		/// <summary>
		/// Values range from Resourcer at 100000 down to Unknown at 0. SetDetermination never
		/// assigns Enemy, ImportantAbove, IgnoredBelow or Unknown.
		/// </summary>
		public enum EDetermination
		{
			Resourcer = 100000,
			StaticObject = 50000,

			UncontrollableUnit = 45000,

			OnBlockedCell = 40000,

			BigFuckingUnit = 30000,

			Prophet = 20000,
			Hero = 15000,
			Enemy = 12000,

			Interact = 10000,

			ImportantAbove = 9000,

			Walk = 5000,
			Stand = 2000,

			IgnoredBelow = 1000,

			Turret = 300,

			CivilianStand = 200,
			CivilianWalk = 100,

			Stealth = 50,

			Flying = 1,

			Unknown = 0,
		}
		#endregion

		/// <summary>
		/// Minimum number of seconds between two recalculations in SetDetermination.
		/// </summary>
		private const float DETERMINATION_CASHING_INTERVAL = 1f;

		#region References.
		[SerializeField]
		bool _debugEvents;

		/// <summary>
		/// Set by LoadDestination and cleared by NewDestination. While it is set, EnableMovement
		/// skips its Stop, so a destination restored from a save survives re-enabling.
		/// </summary>
		private bool _isDestinationFromSavegame;

		readonly DirectionChange _clientDestination = new DirectionChange();
		/// <summary>
		/// Last destination received from the server; NetworkUpdate re-applies it on clients.
		/// </summary>
		readonly DirectionChange _serverDestination = new DirectionChange();

		private GameMechanicsParameters.GameMechanics _gameMechanics;
		/// <summary>
		/// Static, so one lazily filled copy is shared by every instance.
		/// </summary>
		private static GameMechanicsParameters.DebugParameters _debugParameters;
		#endregion

		#region Degug.

		public bool debugDrawVectors = true;

		/// <summary>
		/// Last destination accepted by BaseNewDestination, reset to the current position on stop.
		/// New requests within the reached-destination distance of it are ignored.
		/// </summary>
		Vector3 _lastDestination;
		/// <summary>
		/// CGC.time of the server's last position broadcast in NetworkUpdate.
		/// </summary>
		float _lastServerPositionUpdate;
		float _lastUpdate;
		/// <summary>
		/// Multicast callback lists filled by the Register and Unregister methods and invoked by
		/// OnUnitStopped and OnUnitStucked.
		/// </summary>
		System.Action _onUnitRoughlyStucked;
		System.Action _onUnitStopped;
		System.Action _onUnitStucked;

		PersonObject _personObject;
		Apex.Steering.Components.SteerForFormationComponent _steerForFormation;

		Apex.Steering.Components.SteerForPathComponent _steerForPath;

		CultSteerForSeparation _steerForSeparation;

		Apex.Steering.Components.SteerForVectorFieldComponent _steerForVectorField;

		/// <summary>
		/// Client interval between re-applications of the server destination. It starts at 0, so
		/// the first check in NetworkUpdate passes at once.
		/// </summary>
		float _updateTime;

		[HideInInspector]
		public CultSteerForUnitAvoidanceComponent avoidanceComponent;

		public Vector3 avoidence;

		public Vector3 cellRepulsion;

		[HideInInspector]
		public CultSteerableUnit cultSteerableUnit;

		/// <summary>
		/// Gets the current destination.
		/// </summary>
		/// <value>
		/// The current destination.
		/// </value>
		internal Vector3 currentDestination;

		public Vector3 CurrentDestination
		{
			get
			{
				return currentDestination;
			}
		}

		/// <summary>
		/// The server extrapolates its broadcast position along this vector.
		/// </summary>
		public Vector3 currentMovementVector;

        /// <summary>
        /// Pending ResumeAfterAction coroutine, if any. StopForMakeingAction stops it before
        /// starting another, so at most one is pending.
        /// </summary>
        private Coroutine _resumingAfterAction;

        /// <summary>
        /// Stays Unknown until SetDetermination first runs its full classification.
        /// </summary>
        public EDetermination Determination { get; private set; }

		float determinationCashingTimestamp;

		bool _isMovementDisabled;

		/// <summary>
		/// Gets or sets a value indicating whether this instance is movable.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is movable; otherwise, <c>false</c>.
		/// </value>
		internal bool isMovable;

		/// <summary>
		/// Gets or sets the is stopped if executing action.
		/// </summary>
		/// <value>
		/// The is stopped if executing action.
		/// </value>
		internal bool isStoppedIfExecutingAction;

		public float lastTimeDestinationSet;

		/// <summary>
		/// For 0.5 s after this CGC.time, SetDetermination reports OnBlockedCell.
		/// </summary>
		internal float onBlockedCellTime;

		public Vector3 path;

		internal Vector3 referencePoint;

		private float _speedNetworkAddjustment;

		private Person _person;

		public Vector3 separation;

		/// <summary>
		/// The speed component.
		/// </summary>
		[HideInInspector]
		public HumanoidSpeedComponent speedComponent;

		/// <summary>
		/// The steer for separation.
		/// </summary>
		[HideInInspector]
		public CultSteerForSeparation steerForSeparation;

		/// <summary>
		/// The unit.
		/// </summary>
		[HideInInspector]
		public IUnitFacade unit;

		#endregion

		/// <summary>
		/// Fetched lazily on first use and cached; the same applies to DebugParameters and
		/// Distances below.
		/// </summary>
		private GameMechanicsParameters.GameMechanics GameMechanics
		{
			get
			{
				if (_gameMechanics == null)
				{
					_gameMechanics = GameFlowController.i.GameMechanicsParameters.gameMechanics;
				}

				return _gameMechanics;
			}
		}

		private static GameMechanicsParameters.DebugParameters DebugParameters
		{
			get
			{
				if (_debugParameters == null)
				{
					_debugParameters = GameFlowController.i.GameMechanicsParameters.debugParameters;
				}

				return _debugParameters;
			}
		}

		/// <summary>
		/// Shared by all instances: the start of the current one-second window and the number of
		/// path requests counted in it.
		/// </summary>
		private static double _lastSecondDebugTimestamp;
		private static int _pathsInLastSecond;

		private GameMechanicsParameters.Distances _distances;
		private GameMechanicsParameters.Distances Distances
		{
			get
			{
				if (_distances == null)
				{
					_distances = GameFlowController.i.GameMechanicsParameters.distances;
				}

				return _distances;
			}
		}

		/// <summary>
		/// Returns early inside the caching interval. Otherwise the branches are tried top to
		/// bottom and the first match wins. For example, a prophet in siege mode becomes
		/// StaticObject, a hidden-identity unit with radius over 5 becomes Stealth rather than
		/// BigFuckingUnit, and a walking neutral civilian becomes CivilianWalk rather than Walk.
		/// </summary>
		void SetDetermination()
		{
			// With an interval of 1 s and a recompute at t=3.0, calls at t=3.2 and t=3.9 keep the
			// old value, and a call at t=4.0 recomputes.
			if ((CGC.time - determinationCashingTimestamp) < DETERMINATION_CASHING_INTERVAL)
			{
				return;
			}

			if (_personObject == null || _personObject.actionSettings.IsInSiegeMode)
			{
				Determination = EDetermination.StaticObject;
			}
			else if (_personObject.IsOccupingBuilding)
			{
				Determination = EDetermination.Resourcer;
			}
			else if (_personObject.controlIsBlocked)
			{
				Determination = EDetermination.UncontrollableUnit;
			}
			else if (CGC.time - onBlockedCellTime < 0.5f)
			{
				Determination = EDetermination.OnBlockedCell;
			}
			else if (_personObject.HasHiddenIdentity)
			{
				Determination = EDetermination.Stealth;
			}
			else if (_personObject.radius > 5)
			{
				Determination = EDetermination.BigFuckingUnit;
			}
			else if (_personObject.IsFlying)
			{
				Determination = EDetermination.Flying;
			}
			else if (_personObject.PersonType == EPersonType.Turret)
			{
				Determination = EDetermination.Turret;
			}
			else if (_personObject.personStats.MaxSpeed < 0.1f)
			{
				Determination = EDetermination.StaticObject;
			}
			else if (_personObject.IsProphet)
			{
				Determination = EDetermination.Prophet;
			}
			else if (_personObject.IsHero)
			{
				Determination = EDetermination.Hero;
			}
			else if (_personObject.IsNeutralCivilian)
			{
				if (_personObject.IsWalking)
					Determination = EDetermination.CivilianWalk;
				else
					Determination = EDetermination.CivilianStand;
			}
			else if (_personObject.IsWalking)
			{
				Determination = EDetermination.Walk;
			}
			else if (_personObject.IsInteracting)
			{
				Determination = EDetermination.Interact;
			}
			else
			{
				Determination = EDetermination.Stand;
			}

			// The timestamp moves only after a full recompute, so early returns do not extend the
			// cache.
			determinationCashingTimestamp = CGC.time;
		}

		/// <summary>
		/// Determines whether this instance is movement disabled.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is movement disabled; otherwise, <c>false</c>.
		/// </value>
		internal bool IsMovementDisabled
		{
			// Reads true whenever isMovable is false, whatever the stored flag holds. The setter
			// changes only the stored flag, so setting false cannot make an immovable unit
			// movable.
			get
			{
				if (!isMovable)
				{
					return true;
				}
				return _isMovementDisabled;
			}
			set
			{
				_isMovementDisabled = value;
			}
		}

		internal static bool IsWalkable(Vector3 position)
		{
			// False when no grid covers the point; otherwise the cell at that point has to be
			// walkable to all.
			var grid = GridManager.instance.GetGrid(position);

			if (grid == null)
			{
				return false;
			}

			return grid.GetCell(position).IsWalkableToAll();
		}



		internal static bool IsWalkable(Bounds bounds)
		{
			// True if any cell inside the bounds is walkable to all, so partly blocked bounds
			// pass. An empty cell set gives false.
			var cells = GridManager.instance.GetCells(bounds);

			return cells.Any(GeometryExtensions.IsWalkableToAll);
		}



		/// <summary>
		///     Determines whether this instance is at destination.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is at destination; otherwise, <c>false</c>.
		/// </value>
		internal bool IsAtDestination
		{
			get
			{
				return IsAtPosition(currentDestination);
			}
		}

		/// <summary>
		/// Written only on clients, by SetServerPosition.
		/// </summary>
		internal Vector3 ServerPosition { get; private set; }
		
		bool _isPathDestinationInRange;
		public bool IsPathDestinationInRange
		{
			get
			{
				// Read-once flag: the getter returns the stored value and clears it, so a second
				// read gives false until the setter runs again.
				var res = _isPathDestinationInRange;
				_isPathDestinationInRange = false;

				return res;
			}
			set
			{
				_isPathDestinationInRange = value;
			}
		}

		private float UpdateTimeForServerPosition
		{
			get
			{
				// Seconds between server position broadcasts: 0.1 for a prophet, 0.5 for a
				// non-neutral-cult or non-peaceful person with a target, 2.0 for such a person
				// without a target, and 4.0 otherwise.
				if (_personObject.IsProphet)
				{
					return 0.1f;
				}
				if (_personObject.Cult != Cult.NeutralCult() || (_personObject.IsPeaceful() == false))
				{
					if (_personObject.Target == null)
					{
						return 2.0f;
					}
					return 0.5f;
				}
				return 4.0f;
			}
		}

		public float UpdateTime
		{
			get
			{
				// Client interval for re-applying the server destination: 0 for a prophet (every
				// check passes), 0.1 for a non-neutral cult, 0.2 for a non-peaceful neutral, and
				// 0.5 for a peaceful neutral.
				if (_personObject.IsProphet)
				{
					return 0;
				}
				if (_personObject.Cult != Cult.NeutralCult())
				{
					return 0.1f;
				}
				if (!_personObject.IsPeaceful())
				{
					return 0.2f;
				}
				return 0.5f;
			}
		}

		#region Unity.
		/// <summary>
		/// Awakes this instance.
		/// </summary>
		public void Awake()
		{
			// _person is set only when a PersonObject exists. Most members use _personObject and
			// _person directly, so this component expects a PersonObject on the same GameObject.
			_personObject = GetComponent<PersonObject>();
			if (_personObject != null)
			{
				_person = _personObject.person;
			}
			// When unit is already assigned, InitApex is skipped, and the public component fields
			// it would fill are left as they are.
			if (unit == null)
			{
				InitApex();
			}	
			_steerForSeparation = GetComponent<CultSteerForSeparation>();
			_steerForPath = GetComponent<SteerForPathComponent>();
			_steerForVectorField = GetComponent<SteerForVectorFieldComponent>();
			_steerForFormation = GetComponent<SteerForFormationComponent>();
			// Starting at the spawn position makes IsAtDestination true until a move is ordered.
			currentDestination = transform.position;
		}

		/// <summary>
		/// Inits the apex.
		/// </summary>
		void InitApex()
		{
			avoidanceComponent = GetComponent<CultSteerForUnitAvoidanceComponent>();
			cultSteerableUnit = GetComponent<CultSteerableUnit>();
			speedComponent = GetComponent<HumanoidSpeedComponent>();
			steerForSeparation = GetComponent<CultSteerForSeparation>();
			unit = this.GetUnitFacade(true);
		}

		void Start()
		{
			// Both destination records begin at the spawn position. SetMaxSpeed needs
			// speedComponent from InitApex and personStats from the PersonObject.
			_serverDestination.Destination = transform.position;
			_clientDestination.Destination = transform.position;
			SetMaxSpeed();
		}

		internal void SetMaxSpeed()
		{
			// Restores the preferred speed to BaseMaxSpeed. StopForMakeingAction sets it to 0 and
			// never raises it again itself, so this call is what restores movement speed.
			var newSpeed = _personObject.personStats.BaseMaxSpeed;
			speedComponent.SetPreferredSpeed(newSpeed);
		}

		public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
		}

		internal void StopForMakeingAction(bool doStop, float time = 0)
		{
            // Any pending resume is cancelled and the flag is cleared first, so a new call
            // replaces the previous timing.
            if((_resumingAfterAction != null))
            {
                StopCoroutine(_resumingAfterAction);
                isStoppedIfExecutingAction = false;
            }
            _resumingAfterAction = null;
            if (doStop)
			{
				speedComponent.SetPreferredSpeed(0f);
				isStoppedIfExecutingAction = true;
                // The coroutine clears only isStoppedIfExecutingAction, not the speed. Even with
                // the default time of 0, the flag clears on a later frame, because the coroutine
                // yields before clearing it.
                _resumingAfterAction = StartCoroutine(ResumeAfterAction(time));
			}
			else
			{
				isStoppedIfExecutingAction = false;
			}
		}

        IEnumerator ResumeAfterAction(float time)
		{
			yield return new WaitForSeconds(time);
			isStoppedIfExecutingAction = false;
        }
		

		/// <summary>
		/// Raises the draw gizmos selected event.
		/// </summary>
		void OnDrawGizmosSelected()
		{
			// Editor view while selected: a red cube at currentDestination, a larger cube at
			// referencePoint, and rays from the position along path, separation, avoidence and
			// cellRepulsion.
			if (debugDrawVectors)
			{
				Gizmos.color = new Color(1, 0, 0, 0.5f);
				Gizmos.DrawCube(currentDestination, Vector3.one * 2);

				Debug.DrawRay(transform.position, path);
				Gizmos.color = new Color(0, 1, 0, 0.5f);
				Debug.DrawRay(transform.position, separation);

				Gizmos.color = new Color(1, 1, 0, 0.5f);
				Debug.DrawRay(transform.position, avoidence);

				Gizmos.color = new Color(0, 1, 1, 0.5f);
				Debug.DrawRay(transform.position, cellRepulsion);

				Gizmos.color = new Color(1, 1, 1, 0.5f);
				Gizmos.DrawCube(referencePoint, Vector3.one * 3);
			}
		}

		/// <summary>
		/// Enables the movement.
		/// </summary>
		internal void EnableMovement()
		{
			if (!_isDestinationFromSavegame)
			{
				Stop();
			}
			// With a savegame destination pending, Stop is skipped, so the restored target is
			// kept.
			IsMovementDisabled = false;
		}

		/// <summary>
		/// Disables the movement.
		/// </summary>
		internal void DisableMovement()
		{
			IsMovementDisabled = true;
			// Stop also resets the destination and fires the stop callbacks.
			Stop();
		}

		public void RetreatToHq()
		{
			// Passes through NewDestination, so nothing happens while movement is disabled.
			NewDestination(_personObject.Cult.player.Team.Hq.transform.position);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void NetworkUpdate()
		{
			// Server sends it position to clients.
			if (Server.IsServer && CGC.time - _lastServerPositionUpdate > UpdateTimeForServerPosition + Random.value * 0.2f)
			{
				// The server broadcasts every UpdateTimeForServerPosition plus up to 0.2 s of
				// random jitter, sending a point extrapolated ahead. Example: with an interval of
				// 0.5 and a movement vector of (2,0,0), the point sent is 1 unit ahead of the
				// position.
				_lastServerPositionUpdate = CGC.time;
				photonView.RPC("SetServerPosition", PhotonTargets.Others, transform.position + (currentMovementVector * UpdateTimeForServerPosition));
			}
			if (Server.IsClient)
			{
				// Clients re-apply the server destination every UpdateTime seconds, but only while
				// the person has an active strategy. This calls SetDestination directly, skipping
				// the filters and currentDestination update in BaseNewDestination.
				if (CGC.time - _lastUpdate >= _updateTime)
				{
					_lastUpdate = CGC.time;
					_updateTime = UpdateTime;
					if (_person.ActiveStrategy != null)
					{
						SetDestination(_serverDestination.Destination);
					}
				}
			}
		}

		/// <summary>
		/// Sets the server position.
		/// </summary>
		/// <param name='serverPosition'>
		/// Server position.
		/// </param>
		[PunRPC]
		protected void SetServerPosition(Vector3 serverPosition)
		{
			// The server ignores this, so ServerPosition changes only on clients.
			if (Server.IsClient)
			{
				ServerPosition = serverPosition;
			}
		}

		void Update()
		{
			// With UpdateInSingleObjectOptimization on, Update does nothing, and Determination
			// refreshes only when UpdateMe is called by other code.
			if (!GameMechanics.UpdateInSingleObjectOptimization)
			{
				UpdateMe();
			}
		}

		public void UpdateMe()
		{
			// Determination stays frozen while story time is paused, unless the person has
			// cannotBePaused set.
			if (!(CGC.i.StoryControler.timePaused && _personObject.cannotBePaused == false))
			{
				SetDetermination();
			}
		}

		/// <summary>
		/// Sets the destination.
		/// </summary>
		/// <param name='newDestination'>
		/// New destination.
		/// </param>
		public void NewDestination(Vector3 newDestination)
		{
			// The savegame flag is cleared even when movement is disabled and the request is
			// dropped.
			_isDestinationFromSavegame = false;
			if (!IsMovementDisabled)
			{
				BaseNewDestination(newDestination);
			}
		}

		private void BaseNewDestination(Vector3 newDestination)
		{
			// Drops destinations within 0.1 units of the world origin (squared magnitude below
			// 0.01). Also drops those within the reached-destination distance of _lastDestination,
			// a check that uses the unflattened height.
			if (newDestination.sqrMagnitude >= 0.01f && (newDestination - _lastDestination).sqrMagnitude >= this.Distances.SqrReachedDestinationDistance)
			{
				if (GameMechanics.logMovementOrders)
				{
					if (GameMechanics.logMovementOrdersWithLastDestinationOffset)
					{
						Debug.LogError(String.Format("{0} ; offset: {1}", gameObject, (newDestination - _lastDestination).sqrMagnitude), this);
					}
					else
					{
						Debug.LogError(gameObject, this);
					}
				}

				lastTimeDestinationSet = CGC.time;

				// The height is replaced by the current one, so the distance check below is
				// horizontal.
				newDestination.y = transform.position.y;

				// Example: standing at (10,0,10), a request for (10.5,0,10.5) has squared distance
				// 0.5, below 1, so the unit stops; a request for (12,0,10) moves it.
				if ((newDestination - transform.position).sqrMagnitude < 1.0f)
				{
					Stop();
				}
				else
				{
					_lastDestination = newDestination;
					currentDestination = newDestination;

					SetDestination(newDestination);
				}
			}
		}

		/// <summary>
		/// Loads the destination.
		/// </summary>
		/// <param name="destination"> The destination. </param>
		public void LoadDestination(Vector3 destination)
		{
			// Skips the movement-disabled check in NewDestination and marks the destination as
			// restored, so EnableMovement keeps it.
			_isDestinationFromSavegame = true;
			BaseNewDestination(destination);
		}

		public static Vector3 CalibrateToNavmeshCellCenter(Vector3 newDestination)
		{
			// Snaps the point to the centre of its grid cell; where no grid covers it, the point
			// is returned unchanged.
			var grid = GridManager.instance.GetGrid(newDestination);
			if (grid != null)
			{
				Cell cell = grid.GetCell(newDestination);
				return cell.position;
			}
			else
			{
				return newDestination;
			}
		}

		/// <summary>
		/// Dont move.
		/// </summary>
		/// <param name='shouldStop'>
		/// Should stop.
		/// </param>
		public void StandStill(bool shouldStop)
		{
			// Stop is called in both cases. shouldStop decides only whether a NewDestination to
			// the current position comes first, and what value isStoppedIfExecutingAction is left
			// with.
			if (shouldStop)
			{
				NewDestination(transform.position);
			}
			Stop();
			isStoppedIfExecutingAction = shouldStop;
		}

		/// <summary>
		/// Sets the destination received from the server.
		/// </summary>
		/// <param name='direction'>
		/// Destination.
		/// </param>
		[PunRPC]
		void RpcSetServerDirection(Vector3 direction, float time)
		{
			// On clients the destination is stored with a timestamp and then applied through
			// NewDestination, so it is dropped while movement is disabled. On the server nothing
			// happens.
			if (Server.IsClient)
			{
				_serverDestination.Destination = direction;
				NewDestination(_serverDestination.Destination);
			}
		}

		/// <summary>
		/// Enables the rotation.
		/// </summary>
		internal void EnableRotation()
		{
			cultSteerableUnit.EnableRotation();
		}

		/// <summary>
		/// Disables the rotation.
		/// </summary>
		internal void DisableRotation()
		{
			cultSteerableUnit.DisableRotation();
		}

		/// <summary>
		/// Forces the look at.
		/// </summary>
		/// <param name="toLookAt">To look at.</param>
		internal void ForceLookAt(Vector3 toLookAt)
		{
			ForceLookAt(true, toLookAt);
		}

		/// <summary>
		/// Forces the look at.
		/// </summary>
		/// <param name="forceIt">If set to <c>true</c> force it.</param>
		/// <param name="toLookAt">To look at.</param>
		internal void ForceLookAt(bool forceIt, Vector3 toLookAt)
		{
			cultSteerableUnit.ForceLookAt(forceIt, toLookAt);
		}

		/// <summary>
		/// Forces the rotation.
		/// </summary>
		/// <param name="newForcedRotation">New forced rotation.</param>
		internal void ForceRotation(Quaternion newForcedRotation)
		{
			// Quaternion overloads pass the Euler angles in degrees to the Vector3 form.
			ForceRotation(true, newForcedRotation.eulerAngles);
		}

		/// <summary>
		/// Forces the rotation.
		/// </summary>
		/// <param name="newForcedRotation">New forced rotation.</param>
		internal void ForceRotation(Vector3 newForcedRotation)
		{
			ForceRotation(true, newForcedRotation);
		}

		/// <summary>
		/// Sets is force orientation change.
		/// </summary>
		/// <param name="toForceIt">If set to <c>true</c> sets is force orientation change.</param>
		/// <param name="newForcedRotation">The new forced rotation.</param>
		internal void ForceRotation(bool toForceIt, Vector3 newForcedRotation)
		{
			cultSteerableUnit.ForceOrientationChange(toForceIt, newForcedRotation);
		}

		/// <summary>
		/// Stops the forcing rotation.
		/// </summary>
		public void StopForcingRotation()
		{
			cultSteerableUnit.ForceOrientationChange(false, Vector3.zero);
		}

		/// <summary>
		/// Supreme forces the look at.
		/// </summary>
		/// <param name="toLookAt">To look at.</param>
		internal void SupremeForceLookAt(Vector3 toLookAt)
		{
			cultSteerableUnit.SupremeForceLookAt(toLookAt);
		}

		/// <summary>
		/// Sets the supreme forced rotation.
		/// </summary>
		/// <param name="newForcedRotation">New forced rotation.</param>
		internal void SupremeForceRotation(Quaternion newForcedRotation)
		{
			SupremeForceRotation(newForcedRotation.eulerAngles);
		}

		/// <summary>
		/// Sets the supreme forced rotation.
		/// </summary>
		/// <param name="newForcedRotation">New forced rotation.</param>
		internal void SupremeForceRotation(Vector3 newForcedRotation)
		{
			cultSteerableUnit.SupremeForceOrientationChange(newForcedRotation);
		}

		/// <summary>
		/// Stops the supreme forcing rotation.
		/// </summary>
		public void StopSupremeForcingRotation()
		{
			cultSteerableUnit.StopSupremeForcingRotation();
		}

		/// <summary>
		/// Sets the destination.
		/// </summary>
		/// <param name="newDestination">New destination.</param>
		void SetDestination(Vector3 newDestination)
		{
			// Any NaN or infinite component stops the request before it reaches Apex.
			if (float.IsNaN(newDestination.x) || float.IsInfinity(newDestination.x)
				|| float.IsNaN(newDestination.y) || float.IsInfinity(newDestination.y)
				|| float.IsNaN(newDestination.z) || float.IsInfinity(newDestination.z))
			{
				return;
			}
			// Dead persons and, when the mechanic is on, neutral model citizens get no path. Each
			// accepted call counts toward the per-second statistic, may spawn a debug sphere,
			// stamps apexActivationTimer and marks the person walking. currentDestination is left
			// to the caller.
			if (_person.IsAlive && IsNeutralCitizen() == false)
			{
				IncrementPathsInLastSecond();

				SpawnDebugSphere(newDestination);

				_personObject.apexActivationTimer = CGC.time;

				unit.MoveTo(newDestination, false);
				_personObject.IsWalking = true;
			}
		}

		private bool IsNeutralCitizen()
		{
			return this.GameMechanics.citizensCantMoveWhenNeutral && _personObject.Cult.IsNeutral &&
				_personObject.PersonType == EPersonType.ModelCitizen;
		}

		private static void IncrementPathsInLastSecond()
		{
			// Windows last just over one second. When one closes, its count is logged if above the
			// threshold and then reset, and the request that closed it counts toward the new
			// window. Example: with a threshold of 50 and 60 requests, the log reads 60 paths / s.
			if ((CGC.time - _lastSecondDebugTimestamp) > 1)
			{
				if (DebugParameters.pathRequestErrors && _pathsInLastSecond > DebugParameters.pathRequestErrorThreshold)
				{
					Debug.LogError(string.Format("Too many paths requests: {0} paths / s", _pathsInLastSecond));
				}

				_lastSecondDebugTimestamp = CGC.time;
				_pathsInLastSecond = 0;
			}

			_pathsInLastSecond++;
		}

		private void SpawnDebugSphere(Vector3 newDestination)
		{
			if (DebugParameters.shouldSpawnDestinationSpheres)
			{
				GameObject toSpawn = GameFlowController.i.PrefabsManager.Other.debugSphere;
				// The random offset lies within 5 units with its height forced to 1, so spheres
				// scatter around the destination.
				Vector3 newScale = Random.insideUnitSphere * 5;
				newScale.y = 1;
				Vector3 positionToSpawn = newDestination + newScale;
				CGC.i.poolManager.SpawnAndDespawnAfter(toSpawn, positionToSpawn, DebugParameters.sphereDespawnTime);
			}
		}

		public void ShowMovementPath()
		{
			if (_personObject.pathController != null)
			{
				_personObject.pathController.DrawMovementPath();
			}
		}

		public void HideMovementPath()
		{
			if (_personObject.pathController != null)
			{
				_personObject.pathController.HideMovementPath();
			}
		}

		void OnEnable()
		{
			if (_debugEvents)
			{
				// The debug stop logger is attached only when _debugEvents is set; OnDisable
				// detaches it under the same condition.
				RegisterOnUnitStopped(OnUnitStoppedDebugLog);
			}
		}

		void OnUnitStoppedDebugLog()
		{
			Debug.LogError("OnUnitStoppedDebugLog");
		}

		void OnDisable()
		{
			if (name.Contains("AI"))
			{
				Debug.Log("AI!");
			}

			if (_debugEvents)
			{
				UnregisterOnUnitStopped(OnUnitStoppedDebugLog);
			}
		}

		internal void RegisterOnUnitStopped(System.Action onUnitStopped)
		{
			_onUnitStopped += onUnitStopped;
		}

		internal void UnregisterOnUnitStopped(System.Action onUnitStopped)
		{
			_onUnitStopped -= onUnitStopped;
		}

		internal void RegisterOnUnitStucked(System.Action onUnitStucked)
		{
			_onUnitStucked += onUnitStucked;
		}

		internal void UnregisterOnUnitStucked(System.Action onUnitStucked)
		{
			_onUnitStucked -= onUnitStucked;
		}

		internal void OnUnitStopped()
		{
			if (_onUnitStopped != null)
				_onUnitStopped();
			// Listeners run before the reset. Passing false keeps MarkAsStoped from calling back
			// into OnUnitStopped.
			MarkAsStoped(false);
		}

		internal void OnUnitStucked()
		{
			if (_onUnitStucked != null)
				_onUnitStucked();
		}

		/// <summary>
		/// Call this from OnUnitStopped if Roach is being stuck, and you want to recalculate path
		/// </summary>
		public void OnUnitRoughlyStucked()
		{
			// Raises the stuck event only for a unit that has no target and is already within the
			// drop-order distance of currentDestination.
			if (_personObject.Target == null)
			{
				if ((currentDestination - transform.position).sqrMagnitude < GameFlowController.i.GameMechanicsParameters.distances.sqrDropOrderdDistance)
				{
					OnUnitStucked();
				}
			}
		}

		/// <summary>
		/// Moves to.
		/// </summary>
		/// <param name='actors'>
		/// Actors.
		/// </param>
		/// <param name='position'>
		/// Position.
		/// </param>
		public static void MoveTo(List<GameObject> actors, Vector3 position)
		{
			// Actors without a PersonObject are skipped, and units are packed from index 0 in list
			// order.
			var actorUnits = new IUnitFacade[actors.Count];

			int i = 0;
			foreach (GameObject actor in actors)
			{
				var pObj = actor.GetComponent<PersonObject>();
				if (pObj != null)
				{
					actorUnits[i] = pObj.MovementCommander.unit;
					i++;
				}
			}

			TransientGroup<IUnitFacade> group = GroupingManager.CreateGroup(actorUnits);
			// The group moves through Apex grouping; no MovementCommander's currentDestination or
			// walking flag is changed here.
			group.MoveTo(position, false);
		}

		/// <summary>
		/// Stop this instance.
		/// </summary>
		internal void Stop()
		{
			cultSteerableUnit.Stop();
			MarkAsStoped();
		}

		public void MarkAsStoped(bool invokeOnUnitStop = true)
		{
			if (transform != null)
			{
				Vector3 position = transform.position;
				
				// Both destination fields now match the position, so IsAtDestination becomes true
				// and a later request for the old target is not filtered as a repeat.
				currentDestination = position;
				_lastDestination = position;
				_personObject.IsWalking = false;

				if (invokeOnUnitStop)
					OnUnitStopped();
			}
		}

		/// <summary>
		/// Determines whether this instance is at position.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is at position the specified position; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='position'>
		/// Position.
		/// </param>
		bool IsAtPosition(Vector3 position)
		{
			// Compares squared 3D distance, height included, against a value that is already
			// squared.
			return (transform.position - position).sqrMagnitude <= this.Distances.SqrReachedDestinationDistance;
		}

		public void ReplanPathWithDifuision()
		{
			// Adds a random horizontal offset of up to 3 units to currentDestination. Offsets
			// within the reached distance of _lastDestination are dropped by BaseNewDestination.
			Vector3 diffusion = Random.insideUnitSphere * 3;
			diffusion.y = 0;
			NewDestination(currentDestination + diffusion);
		}

		/// <summary>
		/// Sets the distance.
		/// </summary>
		/// <param name="distance">Distance.</param>
		public void SetArrivalDistance(float distance)
		{
			// Steering components get the value clamped to the range 0.5 to 1.98, so 3 becomes
			// 1.98 and 0.2 becomes 0.5. The active strategy gets the unclamped value and has to be
			// non-null. Formation steering is optional.
			var clampedDistance = Mathf.Clamp(distance, 0.5f, 1.98f);
			_steerForSeparation.arrivalDistance = clampedDistance;
			_steerForPath.arrivalDistance = clampedDistance;
			_personObject.person.ActiveStrategy.crunchingArrivalDistance = distance;

			if (_steerForFormation != null)
			{
				_steerForFormation.arrivalDistance = clampedDistance;
			}
		}

		/// <summary>
		/// Calculates the next destination from.
		/// </summary>
		/// <returns>The next destination from.</returns>
		/// <param name="finalDestination">Final destination.</param>
		internal void CalculateNextPartialDestinationTo(Vector3 finalDestination, System.Action<List<Vector3>> callback)
		{
			// Passes the path request to the path steering component, which hands the point list
			// to callback. The person is marked walking as soon as the request is made, and
			// currentDestination is not changed.
			_personObject.apexActivationTimer = CGC.time;

			_steerForPath.CalculatePath(finalDestination, callback);
			_personObject.IsWalking = true;
		}
		#endregion
	}
}
