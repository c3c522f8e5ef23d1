/*
 * Gives one AI squad its state and its movement orders. Initialize links the component to a Squad,
 * its owner ComputerPlayer and an Apex AI context, and it subscribes UpdateState to the squad's
 * change notifications. UpdateState compares current threat and unit counts with the SquadRequest
 * chosen by ChooseSquadSpecialization. From that it marks the squad NotFull, Ready or
 * WaitingForFaith, or merges it into another squad. Order methods set a FinalDestination, and the
 * squad walks toward it in steps: Update periodically asks the member closest to the goal for a
 * path, and SetPartialDestination picks the next waypoint far enough ahead. Counter-attacks change
 * the specialization for a while and restore it later from a saved copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apex.AI;
using Apex.AI.Components;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Cult.AI
{
	[Serializable]
	public class AiSquad : MonoBehaviour, IContextProvider, IPosition
	{
		/// <summary>
		/// This is a squared distance, 40 units. A stopped squad farther than this from its goal
		/// counts as stalled, so the same order is sent again.
		/// </summary>
		private const float SQR_CLOSE_TO_FINAL_DESTINATION_LIMIT = 1600.0f;
		private const float PARTIAL_DESTINATION_CHECK_INTERVAL = 0.5f;
		/// <summary>
		/// A new partial destination must move more than about 2.24 units (the square root of 5)
		/// before members get new orders.
		/// </summary>
		private const float MIN_SQR_NEW_PARTIAL_DESTINATION_OFFSET = 5f;

		private GameMechanicsParameters.AIParameters _aiParameters;
		private IAIContext _aiSquadContext;
		private ESquadSpecialization _backupSpecialization;
		[ReadOnly]
		[ShowInInspector]
		private float _currentThreat;

		private EMoveType _moveType;

		private PersonDescriptors _personDescriptors;

		[ReadOnly]
		[ShowInInspector]
		private float _requestedThreatValue;

		[ReadOnly]
		[ShowInInspector]
		private Squad _squad;

		[ReadOnly]
		[ShowInInspector]
		private SquadRequest _squadRequest;

		[ReadOnly]
		[ShowInInspector]
		private ESquadSpecialization _squadSpecialization;

		[ReadOnly]
		[ShowInInspector]
		private EAiSquadState _squadState;

		[ReadOnly]
		[ShowInInspector]
		private OnMapObject _target;
        private string _nameBase;

		/// <summary>
		/// Set by OrderCounterAttack and cleared by EndCounterAttacking.
		/// ShouldReTargetCounterAttack compares against it.
		/// </summary>
		internal MapGridCell counterAttackedCell;
		internal float counterAttackTimestamp;
		internal MapGridCell desiredDefenceCell;
		private EAiSquadState _previousSquadState;
		[ReadOnly] [ShowInInspector] private Vector3 _partialDestination;
		private float _partialDestinationRecalculateTimeStamp;
		private GameMechanicsParameters.Distances _distances;
		private ComputerPlayer _computerPlayer;
		private bool _missionStarted;
		public List<MapGridCell> minCells = new List<MapGridCell>();
		private MapGridCell _minThreatCell;
		public float lastRetreatTime;

		private enum EMoveType
		{
			MoveToPosition,
			AttackToPosition,
			FocusTarget
		}

		internal event Action OnStateChanged;
		internal event Action OnCounterAttackEnd;
		internal event Action OnCounterAttackStart;
		internal event Action OnSpecializationChanged;

		private GameMechanicsParameters.Distances Distances
		{
			get
			{
				if (_distances == null) _distances = GameFlowController.i.GameMechanicsParameters.distances;
				return _distances;
			}
		}

		/// <summary>
		/// True only when the squad has a dominant member, is not walking, and that member is
		/// farther than 40 units from FinalDestination.
		/// </summary>
		public bool SquadIsStandingAwayFinalDestination
		{
			get
			{
				var result = false;
				if (Squad.Dominant != null)
				{
					var sqrDistance = (Squad.Dominant.Position - FinalDestination).sqrMagnitude;
					result = !IsWalking && sqrDistance > SQR_CLOSE_TO_FINAL_DESTINATION_LIMIT;
				}

				return result;
			}
		}

		/// <summary>
		/// An AttackHq squad always asks for a threat of 100, whatever it is given. Setting a value
		/// re-runs UpdateState straight away, so the state can change and fire OnStateChanged.
		/// </summary>
		public float RequestedThreatValue
		{
			get { return _requestedThreatValue; }
			set
			{
				var requestValue = value;
				if (SquadSpecialization == ESquadSpecialization.AttackHq) requestValue = 100f;
				_requestedThreatValue = requestValue;
				UpdateState();
			}
		}
		public EAiSquadState SquadState => _squadState;

		public Squad Squad => _squad;

		public Vector3 FinalDestination { get; private set; }

		internal Vector3 PartialDestination
		{
			get { return _partialDestination; }
			// Each assignment also passes the point on to the Squad as its destination.
			private set
			{
				_partialDestination = value;
				Squad.UpdateSquadDestination(_partialDestination);
			}
		}

		internal ESquadSpecialization SquadSpecialization
		{
			get { return _squadSpecialization; }
			// Also renames the GameObject to "<base name>: <specialization>", so _nameBase must be
			// set before this runs.
			set
			{
				_squadSpecialization = value;
				name = $"{_nameBase}: {_squadSpecialization}";
				if (OnSpecializationChanged != null) OnSpecializationChanged();
			}
		}

		private PersonDescriptors PersonDescriptors
		{
			get
			{
				if (_personDescriptors == null)
					_personDescriptors = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors;
				return _personDescriptors;
			}
		}
		internal float CurrentThreat => _currentThreat;

		private GameMechanicsParameters.AIParameters AiParameters
		{
			get
			{
				if (_aiParameters == null) _aiParameters = GameFlowController.i.GameMechanicsParameters.aiParameters;
				return _aiParameters;
			}
		}
		internal OnMapObject ClosestMemberToFinalDestination => Squad.ClosestToDestination(FinalDestination);

		private bool HasProperFaithCount => Squad.MinimalUnitFaithPercent >= _computerPlayer.MinimalSquadFaithPercent;

		private bool IsWalking => _squad.IsWalking;

		/// <summary>
		/// The threat still missing is the requested value minus what the request already counts.
		/// For example, with 100 requested, 60 cumulative and 45 current, 45 &gt;= 40 gives true.
		/// </summary>
		private bool HasEnoughThreatToHandleSquadRequest
		{
			get
			{
				var threatNeeded = RequestedThreatValue - _squadRequest.CumulativeThreat;
				return CurrentThreat >= threatNeeded;
			}
		}

		private bool IsNotFull => SquadState == EAiSquadState.NotFull;

		public IAIContext GetContext(Guid aiId)
		{
			return _aiSquadContext;
		}

		public Vector3 Position => Squad.Position;

		public bool MissionStarted
		{
			get { return _missionStarted; }
		}

		/// <summary>
		/// Must be called before the squad is used: the context, the name base and the change
		/// callback are all set up here. The specialization is set after _nameBase because the
		/// setter builds the name from it.
		/// </summary>
		public void Initialize(Squad squad, int aiSquadNumber, ComputerPlayer computerPlayer)
		{
			_computerPlayer = computerPlayer;
			_squad = squad;
			_aiSquadContext = new AiSquadContext(this);
			_nameBase = $"{name} {aiSquadNumber}";
			SquadSpecialization = ESquadSpecialization.AttackHq;
			_squad.RegisterOnSquadChanged(UpdateState);
			_previousSquadState = EAiSquadState.NotFull;
		}
		/// <summary>
		/// At most every 0.5 s, and only while the squad has not reached its final target and most
		/// members have finished their current orders, a new intermediate point is calculated.
		/// </summary>
		private void Update()
        {
			bool partialDestinationTimeStampIsPassed = CGC.time - _partialDestinationRecalculateTimeStamp > PARTIAL_DESTINATION_CHECK_INTERVAL;
			if (partialDestinationTimeStampIsPassed && PartialDestination != FinalDestination && Squad.MostMembersFinishedOrderStrategies)
			{
				_partialDestinationRecalculateTimeStamp = CGC.time;
				RecalculatePartialDestination();
			}
		}

		/// <summary>
		/// Path finding is asked only when Squad.IsAnySelected is true and Squad.IsBuildingSelected
		/// is false. The result arrives through the SetPartialDestination callback.
		/// </summary>
		private void RecalculatePartialDestination()
		{
			if (Squad.IsAnySelected && !Squad.IsBuildingSelected)
			{
				ClosestMemberToFinalDestination
					.CalculateNextPartialDestinationTo(FinalDestination, SetPartialDestination);
			}
		}

		/// <summary>
		/// Picks the first waypoint after the start whose squared distance from the start is above
		/// SqrSquadConsolidationThresholdMin, and uses FinalDestination if there is none. For
		/// example, with waypoints 4, 8 and 15 units out and a threshold of 100 (10 units), the
		/// 15-unit point is chosen. Last() and First() throw on an empty list.
		/// </summary>
		private void SetPartialDestination(List<Vector3> wayPoints)
		{
			var wayPointDestination = wayPoints.Last();
			var firstWayPoint = wayPoints.First();
			var isFoundPartialDestination = false;
			for (int i = 1; i < wayPoints.Count && !isFoundPartialDestination; i++)
			{
				Vector3 wayPoint = wayPoints[i];

				if ((wayPoint - firstWayPoint).sqrMagnitude > Distances.SqrSquadConsolidationThresholdMin)
				{
					wayPointDestination = wayPoint;
					isFoundPartialDestination = true;
				}
			}

			if (!isFoundPartialDestination) wayPointDestination = FinalDestination;

			// Small changes are ignored so members are not given new orders every check.
			if ((wayPointDestination - PartialDestination).sqrMagnitude > MIN_SQR_NEW_PARTIAL_DESTINATION_OFFSET)
			{
				PartialDestination = wayPointDestination;
				Squad.UseOnAll(OrderUnitDestination);
			}
		}

		/// <summary>
		/// Called on every squad change and each time the requested threat is set. An unmet unit
		/// request or too little threat gives NotFull. Otherwise an AttackHq squad with a merge
		/// target merges, and _squadState is not changed in that branch. A squad with enough faith
		/// becomes Ready and starts its mission, and one without becomes WaitingForFaith.
		/// OnStateChanged fires only when the state actually changes.
		/// </summary>
		private void UpdateState()
		{
			RecalculateCurrentThreat();
			bool hasPendingRequest = HasPendingRequest();
			bool hasThreatRequired = HasAchievedRequiredThreatLevel();
			if (hasPendingRequest || !hasThreatRequired)
				_squadState = EAiSquadState.NotFull;
			else
			{
				AiSquad aiSquadToMergeInto = _computerPlayer.aiSquads.SquadToMergeInto(this);
				if (SquadSpecialization == ESquadSpecialization.AttackHq && aiSquadToMergeInto != null)
				{
					MergeInto(aiSquadToMergeInto);
				}
				else if(HasProperFaithCount)
				{
					_squadState = EAiSquadState.Ready;
					_missionStarted = true;
				}
                else
                {
					_squadState = EAiSquadState.WaitingForFaith;
				}
			}

			if (_previousSquadState != _squadState && OnStateChanged != null)
				OnStateChanged();
			_previousSquadState = _squadState;
		}

		public bool IsReady
		{
			get { return SquadState == EAiSquadState.Ready; }
		}

		public float ForceSum => _squad.ForceSum;

		public float ForceSumWithoutProphet => _squad.ForceSumWithoutProphet;

		public OrderType DominantOrder => _squad.DominantOrder;

		public MapGridCell MinThreatCell
		{
			get { return _minThreatCell; }
			set { _minThreatCell = value; }
		}

		private void RecalculateCurrentThreat()
		{
			_currentThreat = _squad.CurrentThreat();
		}

		/// <summary>
		/// Pending means at least one requested unit type is present in smaller numbers than
		/// requested.
		/// </summary>
		private bool HasPendingRequest()
		{
			return _squadRequest != null
			       && _squadRequest.unitRequests.Any(request => _squad.HowManyUnitsOfTypeContains(request.personType) < request.count);
		}

		private bool HasAchievedRequiredThreatLevel()
		{
			return _currentThreat >= RequestedThreatValue;
		}

		/// <summary>
		/// When a request exists and the squad has enough threat to handle it, the answer depends
		/// on that type's count. For example, 3 requested and 2 present gives true. Types not in
		/// the request, or squads without a request, fall through: they need units only while
		/// NotFull, and only of a type that fits the specialization.
		/// </summary>
		public bool HasShortageOfThisType(EPersonType personType)
		{
			if (_squadRequest != null && HasEnoughThreatToHandleSquadRequest)
			{
				var unitRequest = _squadRequest.unitRequests.FirstOrDefault(unitRequest => unitRequest.personType == personType);
				if (unitRequest != null)
					return unitRequest.count > _squad.HowManyUnitsOfTypeContains(personType);
			}

			if (SquadState == EAiSquadState.NotFull &&
			    IsUnitFitForSpecialization(personType))
				return true;

			return false;
		}

		private bool IsUnitFitForSpecialization(EPersonType personType)
		{
			return PersonDescriptors.IsUnitFitForSpecialization(personType, SquadSpecialization);
		}

		/// <summary>
		/// Stores a new SquadRequest built from the AI parameters' request for this specialization,
		/// or null if there is none. UpdateState is not called here.
		/// </summary>
		public void ChooseSquadSpecialization(ESquadSpecialization specialization)
		{
			SquadSpecialization = specialization;
			var squadRequest =
				GameFlowController.i.GameMechanicsParameters.aiParameters.GetSquadRequestForSpecialization(
					specialization);
			if (squadRequest != null)
				_squadRequest = new SquadRequest(squadRequest);
			else
				_squadRequest = null;
		}

		/// <summary>
		/// The old squad is read before TryToAdd because FillSquadAiData changes myAiSquad. The
		/// unit leaves its old squad only if it joined this one.
		/// </summary>
		public bool TryJoinAndMoveToSquad(OnMapObject unit)
		{
			var squad = unit.myAiSquad;
			if (TryToAdd(unit))
			{
				if (squad != null) squad.TryToRemove(unit);
				return true;
			}

			return false;
		}

		/// <summary>
		/// myAiSquad is cleared only if it still points to this squad, so a link that another squad
		/// already set is kept.
		/// </summary>
		public bool TryToRemove(OnMapObject unit)
		{
			if(Squad.TryToRemove(unit))
            {
				if(unit.myAiSquad == this)
					unit.myAiSquad = null;
				return true;
			}
			return false;
		}

		public bool TryToAdd(OnMapObject unit)
		{
			return Squad.TryToAdd(unit, FillSquadAiData, true);
		}

		private void FillSquadAiData(OnMapObject unit)
		{
			unit.myAiSquad = this;
			SendUnitToCorrectPositionInSquad(unit);
		}

		/// <summary>
		/// The first member stops where it is, and its position becomes the squad's final
		/// destination. Later members receive the current kind of order.
		/// </summary>
		internal void SendUnitToCorrectPositionInSquad(OnMapObject unit)
		{
			var crowd = Squad.Count == 1;
			if (crowd)
			{
				unit.MapObject.MovementCommander.Stop();
				FinalDestination = unit.Position;
			}
			else OrderUnitDestination(unit);
		}

		/// <summary>
		/// A FocusTarget order with no target left falls back to a forced move to the unit's spot
		/// in the squad.
		/// </summary>
		private void OrderUnitDestination(OnMapObject unit)
		{
			if (_moveType == EMoveType.AttackToPosition)
				unit.ExecuteAttackOrConvertToPosition(Squad.SpotInSquadDestination);
			else if (_moveType == EMoveType.FocusTarget && _target != null)
				unit.OrderTarget(_target);
			else
				unit.OrderMoveToDestinationForce(Squad.SpotInSquadDestination);
		}

		/// <summary>
		/// Does nothing when the same attack order goes to the same point, unless the squad has
		/// stalled away from it. The partial destination is recalculated before the squad is
		/// ordered to walk to PartialDestination.
		/// </summary>
		internal void OrderAttackToPosition(Vector3 bestPosition)
		{
			bool attackToNextPosition = _moveType != EMoveType.AttackToPosition;
			bool samePosition = bestPosition == FinalDestination;
			if (attackToNextPosition || !samePosition || SquadIsStandingAwayFinalDestination)
			{
				_moveType = EMoveType.AttackToPosition;
				FinalDestination = bestPosition;
				RecalculatePartialDestination();
				Squad.OrderAttackToPosition(PartialDestination);
			}
		}

		internal void OrderMoveToPosition(Vector3 bestPosition)
		{
			bool moveToNextPosition = _moveType != EMoveType.MoveToPosition;
			bool samePosition = bestPosition == FinalDestination;
			if (moveToNextPosition || !samePosition || SquadIsStandingAwayFinalDestination)
			{
				_moveType = EMoveType.MoveToPosition;
				FinalDestination = bestPosition;
				RecalculatePartialDestination();
				Squad.OrderMoveToDestinationForce(PartialDestination);
			}
		}

		/// <summary>
		/// Unlike the position orders, this always issues the order, even for the same target.
		/// </summary>
		internal void OrderTarget(OnMapObject target)
		{
			_target = target;
			_moveType = EMoveType.FocusTarget;
			RecalculatePartialDestination();
			Squad.OrderTarget(target);
		}

		/// <summary>
		/// The specialization is saved only when the squad is not already counter-attacking, so a
		/// chain of counter-attacks still goes back to the first specialization.
		/// </summary>
		internal void OrderCounterAttack(MapGridCell cell)
		{
			if (SquadSpecialization != ESquadSpecialization.CounterAttack)
				_backupSpecialization = SquadSpecialization;
			SquadSpecialization = ESquadSpecialization.CounterAttack;
			counterAttackedCell = cell;
			counterAttackTimestamp = CGC.time;
			OrderAttackToPosition(cell.center);
			if (OnCounterAttackStart != null) OnCounterAttackStart();
		}

		/// <summary>
		/// Restores the saved specialization and resets the saved copy to None.
		/// </summary>
		public void EndCounterAttacking()
		{
			SquadSpecialization = _backupSpecialization;
			_backupSpecialization = ESquadSpecialization.None;
			counterAttackedCell = null;
			if (OnCounterAttackEnd != null) OnCounterAttackEnd();
		}

		/// <summary>
		/// AttackHq squads may counter-attack only while NotFull. Counter-attacking squads may
		/// switch only to a better cell that is close enough. All other specializations always may.
		/// </summary>
		internal bool CanCounterAttackOnCell(MapGridCell scoredCell)
		{
			return (SquadSpecialization != ESquadSpecialization.AttackHq || IsNotFull) &&
			       (SquadSpecialization != ESquadSpecialization.CounterAttack ||
			        ShouldReTargetCounterAttack(scoredCell));
		}

		/// <summary>
		/// The allowed switch distance grows with the cell's gain. For example, gain 2, modifier 5
		/// and threshold 10 give 20 units (400 squared). The new cell must also have more threat
		/// than the current one.
		/// </summary>
		private bool ShouldReTargetCounterAttack(MapGridCell scoredCell)
		{
			var distance =
				scoredCell.gain * AiParameters.reTargetCounterAttackGainAdditionModifier +
				AiParameters.reTargetCounterAttackDistanceThreshold;
			var sqrDistance = distance * distance;
			return scoredCell.threat > counterAttackedCell.threat &&
			       (counterAttackedCell.center - scoredCell.center).sqrMagnitude < sqrDistance;
		}
		
        private void OnDrawGizmosSelected()
        {
	        Gizmos.color = Color.magenta;
	        var squadMassCenter = Squad.MassCenter;
	        Squad.UseOnAll(member => Gizmos.DrawLine(squadMassCenter, member.Position));
        }

        public float SqrDistanceToPosition(Vector3 bestPosition)
        {
	        return (_squad.Dominant.Position - bestPosition).sqrMagnitude;
        }

        public bool IsSpecialization(ESquadSpecialization squadSpecialization)
        {
	        return SquadSpecialization == squadSpecialization;
        }

        public void StopMission()
        {
	        _missionStarted = false;
        }

        /// <summary>
        /// Candidates must be another squad of the same specialization that is no longer NotFull.
        /// </summary>
        public bool CanBeMergedWith(AiSquad aiSquad)
        {
	        return this != aiSquad && SquadSpecialization == aiSquad.SquadSpecialization && SquadState != EAiSquadState.NotFull;
        }

        private void MergeInto(AiSquad aiSquad)
        {
	        _squad.MergeInto(aiSquad);
        }

        /// <summary>
        /// Only members that are PersonObject get the order; other members are skipped.
        /// </summary>
        public void SetOrderToMembers(OrderType orderType)
        {
	        Squad.UseOnAll(member =>
	        {
		        var personObject = member as PersonObject;
		        if (personObject != null) personObject.AIOrder = orderType;
	        });
        }
    }
}
