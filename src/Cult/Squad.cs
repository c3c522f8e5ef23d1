/*
 * Groups on-map objects into one selection that is either persons or a lone building, and issues
 * move, target and action orders to them. Every add or remove passes through validation,
 * subscribes or unsubscribes the member's death, cult, promotion, level-up and state events, then
 * calls RecalculateDominants before raising the squad-changed callback, so Dominant always indexes
 * a current list. Among the persons, one member per person type is kept as a candidate dominant;
 * the chosen one is the squad's reference point for formation offsets, interactions and
 * single-caster actions. Move orders give each member an offset from the dominant and fall back to
 * square-spiral slots when a spot is blocked or unwalkable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cult.AI;
using ES3Types;
using Sirenix.OdinInspector;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Cult
{
    /// <summary>
    /// Member order in _squadList matters: First is index 0, the formation spiral is filled by
    /// index, and WhoShouldExecuteAction picks the first suitable member.
    /// </summary>
    [Serializable]
    public class Squad : ISavable, IPosition
    {
        /// <summary>
        /// One representative per person type, ordered by descending sortPriority; rebuilt from
        /// scratch by RecalculateDominants after every membership or promotion change.
        /// </summary>
        protected readonly List<PersonObject> _dominants = new List<PersonObject>();

        [ShowInInspector, ReadOnly]
        protected List<OnMapObject> _squadList = new List<OnMapObject>();

        private const float SPIRAL_SPACING = 3f;
        /// <summary>
        /// Serves two roles: the sortPriority threshold that narrows dominant candidates, and the
        /// number of spiral slots tried before a member falls back to the bare destination.
        /// </summary>
        private const int SPIRAL_ID_LIMIT = 200;
        /// <summary>
        /// Index into _dominants; read through ActualDominantIndex so the remembered type stays in
        /// sync.
        /// </summary>
        private int _actualDominantIndex;
        [ShowInInspector, ReadOnly]
        private EPersonType _actualDominantType;
        
        [ShowInInspector, ReadOnly]
        internal Cult cult;


        /// <summary>
        /// Read-once flag raised by member state changes and cleared by the IsStateChanged getter.
        /// </summary>
        private bool _isStateChanged;
        private const float MASS_CENTER_RECALCULATION_INTERVAL = 0.1f;

        private float _lastMassRecalculationTime;
        /// <summary>
        /// Cached result of RecalculateMassCenter, refreshed by MassCenter at most once per
        /// MASS_CENTER_RECALCULATION_INTERVAL.
        /// </summary>
        private Vector3 _massCenter;

        private Action<OnMapObject> _onDominantChanged;

        private Action _onSquadChanged;
        /// <summary>
        /// Last ordered destination; SpotInSquadDestination adds the next free spiral offset to it.
        /// </summary>
        private Vector3 _squadDestination;

        internal int index;

        internal bool isRemembered;
        public string name;
        internal SquadInfo squadInfo;
        /// <summary>
        /// Fraction of members that must have no order strategy left; the comparison is strict, so
        /// 4 of 5 members (0.8) is not enough.
        /// </summary>
        private readonly float MEMBERS_ORDER_FINISHING_PERCENTAGE = 0.8f;

        public Squad(Cult ownersCult)
        {
            cult = ownersCult;
        }

        internal int Count => _squadList.Count;
        /// <summary>
        /// A building can only join an empty squad through the add methods, and a person joining a
        /// building clears it first, so a Building here means the building is the whole squad.
        /// </summary>
        internal OnMapObject First => _squadList.Count > 0 ? _squadList[0] : null;
        public bool IsMultiple => Count > 1;
        public bool IsSingle => Count == 1;
        public bool IsAnySelected => Count > 0;
        /// <summary>
        /// Formation offsets are measured from the dominant's position, not from MassCenter; this
        /// throws if the squad is empty.
        /// </summary>
        private Vector3 CenterOfSquad => Dominant.transform.position;
        internal bool IsBuildingSelected => IsAnySelected && First is Building;


        /// <summary>
        /// For a building the building itself is returned; otherwise the entry of _dominants at
        /// ActualDominantIndex, which relies on RecalculateDominants having run since the last
        /// change.
        /// </summary>
        internal OnMapObject Dominant
        {
            get
            {
                if (IsBuildingSelected)
                    return First;

                return IsAnySelected ? _dominants[ActualDominantIndex] : null;
            }
        }

        public EPersonType? DominantType
        {
            get
            {
                if (Dominant is PersonObject dominant)
                    return dominant.PersonType;

                return null;
            }
        }

        /// <summary>
        /// Only persons are checked; a building member never counts as walking here.
        /// </summary>
        internal bool IsSquadFullyStoped
        {
            get
            {
                foreach (OnMapObject o in _squadList)
                {
                    if (o is PersonObject p && p.IsWalking)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        internal bool ContainsAnyAttackingUnits => _squadList.Any(member => member.IsAttackingUnit);

        /// <summary>
        /// The setter also re-reads the dominant's person type, so assigning the same index again
        /// is a way to refresh _actualDominantType.
        /// </summary>
        private int ActualDominantIndex
        {
            get => _actualDominantIndex;
            set
            {
                _actualDominantIndex = value;

                if (Dominant is PersonObject personObject)
                {
                    _actualDominantType = personObject.PersonType;
                }
            }
        }

        public OnMapObject CurrentlyPromotedMember
        {
            get
            {
                return _squadList.Find(
                    member => member is PersonObject personObject && personObject.IsCurrentlyPromoting);
            }
        }

        /// <summary>
        /// Compares each member's distance from the dominant with two limits: 2.5 times the mean
        /// distance, and 2.5 times Count times the mean diameter (radius * 2, or 1.5 when all radii
        /// are zero). With 4 members of diameter 1 at distances 0, 1, 1 and 10, the mean is 3, so
        /// the first limit is 7.5 and the member at 10 makes the squad diffuse.
        /// </summary>
        private bool IsSquadTooDiffuse
        {
            get
            {
                float meandDistToSquadCenter = 0f;
                float refactoringMeanRadiusValue = 0f;
                foreach (OnMapObject onMapObject in _squadList)
                {
                    refactoringMeanRadiusValue += onMapObject.radius * 2f;
                    meandDistToSquadCenter += (onMapObject.transform.position - CenterOfSquad).magnitude;
                }

                meandDistToSquadCenter /= Count;
                refactoringMeanRadiusValue /= Count;
                if (Math.Abs(refactoringMeanRadiusValue) < float.Epsilon)
                    refactoringMeanRadiusValue = 1.5f;

                bool result = false;
                // Once one member exceeds a limit the result stays true; later members are skipped
                // by the flag rather than by a break.
                foreach (OnMapObject onMapObject in _squadList)
                {
                    if (!result)
                    {
                        float distToSquadCenter = (onMapObject.transform.position - CenterOfSquad).magnitude;
                        if (distToSquadCenter > 2.5f * meandDistToSquadCenter
                            || distToSquadCenter > 2.5f * Count * refactoringMeanRadiusValue)
                            result = true;
                    }
                }

                return result;
            }
        }

        internal bool IsAnyMemberApproachingToAction => IsAnySelected &&
                                                        _squadList.Any(member => member.approachedAction != null);


        public float HealthPercentage
        {
            get
            {
                float totalHealth = _squadList.Sum(member => member.Hp);
                float maxHealth = _squadList.Sum(member => member.MaxHp);
                return (totalHealth * 100f) / maxHealth;
            }
        }

        /// <summary>
        /// Reading this property consumes the flag: the first read after a state change returns
        /// true, and later reads return false until another change.
        /// </summary>
        public bool IsStateChanged
        {
            get
            {
                if (_isStateChanged)
                {
                    _isStateChanged = false;
                    return true;
                }

                return false;
            }
            private set => _isStateChanged = value;
        }

        /// <summary>
        /// Non-person members add to the count but never to the finished total. An empty squad
        /// gives 0/0, which is NaN, and the comparison is then false.
        /// </summary>
        public bool MostMembersFinishedOrderStrategies
        {
            get
            {
                float statesFinishedToAll = 0;
                foreach (OnMapObject onMapObject in _squadList)
                {
                    if (onMapObject is PersonObject person && person.person.OrderStrategy == null)
                    {
                        statesFinishedToAll++;
                    }
                }

                return statesFinishedToAll / (float) _squadList.Count > MEMBERS_ORDER_FINISHING_PERCENTAGE;
            }
        }

        public Vector3 SpotInSquadDestination
        {
            // Uses Count as the spiral index, which is the slot after those of the current
            // members. With 3 members, index 3 maps to (0, 0, 1), so the spot is 3 units along +z
            // from _squadDestination.
            get => _squadDestination + NthSpiralPosition(Count) * SPIRAL_SPACING;
        }

        /// <summary>
        /// Starts at 100, so an empty squad reports 100. The result is an int, so the division
        /// truncates: faith 37 of 120 gives 3700 / 120 = 30.
        /// </summary>
        public int MinimalUnitFaithPercent
        {
            get
            {
                var minimal = 100;
                foreach (OnMapObject mapObject in _squadList)
                {
                    var floatPercentage = 100 * mapObject.ContainingFaith / mapObject.MaxContainingFaith;
                    if (floatPercentage < minimal)
                        minimal = floatPercentage;
                }

                return minimal;
            }
        }

        public bool IsWalking
        {
            get
            {
                for (var i = 0; i < _squadList.Count; i++)
                {
                    if (_squadList[i].IsWalking)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Uses CGC.time to rebuild the cache only when 0.1 or more has passed since the last
        /// rebuild; the closest-member values below are refreshed on the same schedule.
        /// </summary>
        internal Vector3 MassCenter
        {
            get
            {
                // this is for increase performance, do not recalculate it every frame
                if (CGC.time - _lastMassRecalculationTime >= MASS_CENTER_RECALCULATION_INTERVAL)
                {
                    _lastMassRecalculationTime = CGC.time;
                    _massCenter = RecalculateMassCenter();
                }

                return _massCenter;
            }
        }

        public string SavingID { get; set; }

        public List<string> PrimitiveFields { get; }

        public OnMapObject ClosestMemberToMassCenter => _closestMemberToMassCenter;

        public Vector3 ClosestMemberPositionToMassCenter => _closestMemberPositionToMassCenter;

        /// <summary>
        /// The squad's position is its cached mass center, so it can lag by up to one recalculation
        /// interval.
        /// </summary>
        public Vector3 Position => MassCenter;

        public float ForceSum
        {
            get { return _squadList.Sum(member => member.CurrentThreat()); }
        }

        /// <summary>
        /// Enumerable.Max throws on an empty sequence, so this needs at least one member.
        /// </summary>
        public float ThreatAroundUsingHostile
        {
            get { return _squadList.Max(member => member.SpatialAwareness.ThreatOf(SpatialAwareness.UnitsToInteract.Hostile)); }
        }

        /// <summary>
        /// The cast needs the cult's player to be a ComputerPlayer; each member's threat is read
        /// from the grid cell under its position and the highest is returned.
        /// </summary>
        public float ThreatAroundUsingGrid
        {
            get
            {
                ComputerPlayer computer = (ComputerPlayer) cult.player;
                MapGrid grid = computer.mapGrid;
                return _squadList.Max(member =>
                    grid.GetMapGridCellFromPosition(member.Position, member.transform).threat);
            }
        }

        public OrderType DominantOrder
        {
            get
            {
                if (IsAnySelected)
                {
                    PersonObject personObject = Dominant as PersonObject;
                    if (personObject != null)
                        return personObject.AIOrder;
                }

                return OrderType.None;
            }
        }

        public float ForceSumWithoutProphet
        {
            get { return _squadList.Where(member => !member.IsProphet).Sum(member => member.CurrentThreat()); }
        }

        /// <summary>
        /// Primitive fields are written before map-object references, and Load reads them back in
        /// the same order.
        /// </summary>
        public void Save(ES3File writer)
        {
            SaveGameManager.Instance.SavePrimitiveData(writer, this);
            SaveGameManager.Instance.SaveAllMapObjectReferencesData(writer, this);
        }

        /// <summary>
        /// Members restored here do not pass through TryToAdd, so the dominants and the event
        /// subscriptions on each member are rebuilt after the data is read.
        /// </summary>
        public void Load(ES3File reader)
        {
            SaveGameManager.Instance.LoadPrimitiveData(reader, this);
            SaveGameManager.Instance.LoadAllMapObjectReferencesData(reader, this);
            RecalculateDominants();
            foreach (OnMapObject squadMember in _squadList)
            {
                RegisterNewSquadMember(squadMember);
            }
        }

        /// <summary>
        /// Iterates from the end so that, if joining the other squad removes a member from this
        /// list, the remaining indices stay valid.
        /// </summary>
        internal void MergeInto(AiSquad squadToMergeInto)
        {
            for (int i = _squadList.Count - 1; i >= 0; i--)
            {
                squadToMergeInto.TryJoinAndMoveToSquad(_squadList[i]);
            }
        }


        /// <summary>
        /// Adds several objects at once. Rejected objects are removed from the caller's list, and
        /// the index steps back so that RemoveAt does not skip entries. Accepted objects are
        /// registered, selected and put into _squadList at once, in list order, so later entries
        /// are checked against them.
        /// </summary>
        internal void TryToAdd(List<OnMapObject> onMapObjects)
        {
            var atLeastOneAdded = false;
            for (var i = 0; i < onMapObjects.Count; i++)
            {
                OnMapObject mapObject = onMapObjects[i];
                if (ValidateNewMember(mapObject))
                {
                    RegisterNewSquadMember(mapObject);
                    mapObject.Select();
                    _squadList.Add(mapObject);
                    atLeastOneAdded = true;
                }
                else
                {
                    onMapObjects.RemoveAt(i--);
                }
            }

            if (atLeastOneAdded)
            {
                RecalculateDominants();
                OnSquadChanged(null);
            }
        }


        /// <summary>
        /// Iterates backwards and, unlike the single-object overload, deselects each removed
        /// member; dominants and the change callback run once for the whole batch.
        /// </summary>
        internal void TryToRemove(List<OnMapObject> onMapObjects)
        {
            var atLeastOneRemoved = false;
            for (var i = onMapObjects.Count - 1; i >= 0; i--)
            {
                OnMapObject mapObject = onMapObjects[i];
                if (_squadList.Contains(mapObject))
                {
                    Remove(mapObject);
                    mapObject.Deselect();
                    atLeastOneRemoved = true;
                }
            }

            if (atLeastOneRemoved)
            {
                RecalculateDominants();
                OnSquadChanged(null);
            }
        }

        /// <summary>
        /// Sums rather than averages member threat, so the result grows with squad size; ForceSum
        /// computes the same total.
        /// </summary>
        public float CurrentThreat()
        {
            var meandForce = 0f;
            foreach (OnMapObject member in _squadList)
            {
                meandForce += member.CurrentThreat();
            }

            return meandForce;
        }


        /// <summary>
        /// Acts as a set comparison: equal counts plus each of the other squad's members present
        /// here. This holds because ValidateNewMember keeps duplicates out of _squadList.
        /// </summary>
        internal bool Compare(Squad squad)
        {
            if (Count == squad.Count)
            {
                for (var i = 0; i < Count; i++)
                {
                    if (!_squadList.Contains(squad._squadList[i]))
                        return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike the list overload, this adds to the list before registering and does not select
        /// the object. Dominants are recalculated before the callback, so the callback already sees
        /// the new Dominant; passing false for invokeSquadChangedEvent lets a caller batch several
        /// adds.
        /// </summary>
        internal bool TryToAdd(OnMapObject mapObjectToAdd, Action<OnMapObject> callbackBeforeOnSquadChanged = null,
            bool invokeSquadChangedEvent = true)
        {
            var added = false;
            if (ValidateNewMember(mapObjectToAdd))
            {
                _squadList.Add(mapObjectToAdd);
                RegisterNewSquadMember(mapObjectToAdd);
                added = true;
                RecalculateDominants();
                if (callbackBeforeOnSquadChanged != null)
                    callbackBeforeOnSquadChanged(mapObjectToAdd);
                
                if (invokeSquadChangedEvent)
                    OnSquadChanged(mapObjectToAdd);
            }

            return added;
        }

        /// <summary>
        /// The checks short-circuit in order, so CheckAndAdjustTypes, which can clear the squad,
        /// runs only for a live object that is not already a member.
        /// </summary>
        protected bool ValidateNewMember(OnMapObject mapObjectToAdd)
        {
            return
                mapObjectToAdd != null
                && !mapObjectToAdd.IsDead()
                && !_squadList.Contains(mapObjectToAdd)
                && CheckAndAdjustTypes(mapObjectToAdd);
        }

        /// <summary>
        /// An empty squad accepts anything. A non-empty squad rejects any building, and a person
        /// joining a building selection deselects and clears the building first, so validation can
        /// change the squad.
        /// </summary>
        private bool CheckAndAdjustTypes(OnMapObject mapObjectToAdd)
        {
            if (IsAnySelected)
            {
                if (mapObjectToAdd is Building)
                    return false;
                
                if (mapObjectToAdd is PersonObject && IsBuildingSelected)
                {
                    DeselectAll();

                    return true;
                }
            }


            return true;
        }

        /// <summary>
        /// Each subscription here must be undone in UnregisterSquadMember; otherwise a removed
        /// object would keep removing itself from, or raising events on, this squad.
        /// </summary>
        protected void RegisterNewSquadMember(OnMapObject mapObjectToAdd)
        {
            // Death and a change of cult both remove the member through the single-object
            // TryToRemove, which recalculates dominants and raises the change callback.
            mapObjectToAdd.RegisterOnDeath(RemoveUnitFromSquad);
            mapObjectToAdd.OnCultChanged += RemoveUnitFromSquad;

            mapObjectToAdd.RegisterOnPromoted(OnMemberPromoted);
            mapObjectToAdd.RegisterOnLevelUp(OnSquadChanged);

            mapObjectToAdd.OnStateChanged += OnStateChanged;
        }

        /// <summary>
        /// A promotion can change sortPriority, so the dominant candidates are rebuilt before
        /// listeners hear of the change.
        /// </summary>
        private void OnMemberPromoted(OnMapObject member)
        {
            RecalculateDominants();

            OnSquadChanged(member);
        }

        /// <summary>
        /// The list is rebuilt from scratch: candidates are members with sortPriority of at least
        /// SPIRAL_ID_LIMIT, or all members when none reach it, sorted by descending priority, and
        /// the first member of each person type wins. The index then follows the remembered type
        /// when it is still present. For example, with candidates of types X and Y and Y
        /// remembered, the index becomes 1; if Y has left and the index is 1 with one candidate, it
        /// resets to 0.
        /// </summary>
        protected void RecalculateDominants()
        {
            _dominants.Clear();

            // A building selection has no person dominants; Dominant returns First instead.
            if (IsBuildingSelected)
                return;

            List<OnMapObject> membersToCalculate = _squadList.Where(x => x.sortPriority >= SPIRAL_ID_LIMIT).ToList();
            membersToCalculate = membersToCalculate.Count == 0
                ? _squadList.OrderByDescending(x => x.sortPriority).ToList()
                : membersToCalculate.OrderByDescending(x => x.sortPriority).ToList();

            foreach (OnMapObject member in membersToCalculate)
            {
                PersonObject memberPersonObject = member as PersonObject;
                if (!_dominants.Any(dominant => dominant.PersonType == memberPersonObject.PersonType))
                {
                    _dominants.Add(memberPersonObject);
                }
            }

            if (_dominants.Any(person => person.PersonType == _actualDominantType))
                ActualDominantIndex = _dominants.FindIndex(person => person.PersonType == _actualDominantType);
            else if (ActualDominantIndex >= _dominants.Count)
                ActualDominantIndex = 0;
            else
                ActualDominantIndex = _actualDominantIndex;
        }

        /// <summary>
        /// The changed unit is not passed on; listeners of _onSquadChanged get no arguments.
        /// </summary>
        protected void OnSquadChanged(OnMapObject changedUnit)
        {
            if (_onSquadChanged != null)
                _onSquadChanged();
        }

        private void OnStateChanged(OnMapObject member)
        {
            IsStateChanged = true;
            OnSquadChanged(member);
        }

        private void RemoveUnitFromSquad(OnMapObject unitToRemove)
        {
            TryToRemove(unitToRemove);
        }


        /// <summary>
        /// Stores each member's current offset from the dominant, so a move order keeps the squad's
        /// present shape around the new destination.
        /// </summary>
        private void RememberSpacing()
        {
            foreach (OnMapObject member in _squadList)
            {
                member.deltaDestinationInSquad = PositionInSquad(member);
            }
        }

        /// <summary>
        /// Maps index n to a grid cell on a square spiral around the origin, with y always 0. Index
        /// 0 is (0,0,0), indices 1 to 8 fill the ring one cell out, and 9 to 24 fill the next ring.
        /// Tracing: n=1 becomes 2, k=1, t=3, m=9, and the last branch gives (1,0,0); n=2 gives
        /// (1,0,1); n=3 gives (0,0,1); n=8 gives (1,0,-1).
        /// </summary>
        private static Vector3 NthSpiralPosition(int n)
        {
            Vector3 position;
            n++;
            // k is the ring number: the smallest k for which (2k+1)^2 is at least n, after n has
            // been shifted to start at 1.
            float k = Mathf.Ceil((Mathf.Sqrt(n) - 1) / 2);
            float t = 2 * k + 1;
            float m = t * t;
            // From here t is the side length of ring k, and m steps back one side at a time to
            // find which of the four sides holds n.
            t--;
            if (n >= m - t)
                position = new Vector3(k - (m - n), 0f, -k);
            else
            {
                m -= t;
                if (n >= m - t)
                    position = new Vector3(-k, 0f, -k + (m - n));
                else
                {
                    m -= t;
                    if (n >= m - t)
                        position = new Vector3(-k + (m - n), 0f, k);
                    else
                        position = new Vector3(k, 0f, k - (m - n - t));
                }
            }

            return position;
        }

        /// <summary>
        /// The dominant keeps offset zero. Spiral slots are filled from the highest index down to
        /// 1, and each slot goes to the remaining member whose current offset from the dominant is
        /// nearest to it, so Count minus 1 slots cover Count minus 1 members. Needs a non-empty
        /// squad, since it reads Dominant.
        /// </summary>
        private void SetSpiralSpacing()
        {
            List<OnMapObject> membersForSpiralSpace = new List<OnMapObject>(_squadList);
            membersForSpiralSpace.Remove(Dominant);
            Dominant.deltaDestinationInSquad = Vector3.zero;

            for (int i = _squadList.Count - 1; i > 0; i--)
            {
                Vector3 nthSpiralPositionSpaced = NthSpiralPosition(i) * SPIRAL_SPACING;
                var minId = 0;
                // Squared distances are compared, which avoids square roots and gives the same
                // nearest member.
                float minMagnitude = (nthSpiralPositionSpaced - PositionInSquad(membersForSpiralSpace[0])).sqrMagnitude;
                for (int id = 1; id < membersForSpiralSpace.Count; id++)
                {
                    float magnitude = (nthSpiralPositionSpaced - PositionInSquad(membersForSpiralSpace[id])).sqrMagnitude;
                    if (magnitude < minMagnitude)
                    {
                        minMagnitude = magnitude;
                        minId = id;
                    }
                }

                membersForSpiralSpace[minId].deltaDestinationInSquad = nthSpiralPositionSpaced;
                membersForSpiralSpace.RemoveAt(minId);
            }
        }

        private Vector3 PositionInSquad(OnMapObject mapObject)
        {
            return mapObject.transform.position - CenterOfSquad;
        }

        /// <summary>
        /// Does not deselect the object; Deselect(member) deselects and then calls this.
        /// </summary>
        internal bool TryToRemove(OnMapObject mapObjectToRemove)
        {
            var removed = false;
            if (_squadList.Contains(mapObjectToRemove))
            {
                Remove(mapObjectToRemove);
                removed = true;
                RecalculateDominants();
                OnSquadChanged(mapObjectToRemove);
            }

            return removed;
        }

        /// <summary>
        /// Does not recalculate dominants or raise any event; callers that use it directly must do
        /// both once they finish.
        /// </summary>
        protected void Remove(OnMapObject mapObjectToRemove)
        {
            UnregisterSquadMember(mapObjectToRemove);

            _squadList.Remove(mapObjectToRemove);
        }

        protected void UnregisterSquadMember(OnMapObject mapObjectToRemove)
        {
            mapObjectToRemove.UnregisterOnDeath(RemoveUnitFromSquad);
            mapObjectToRemove.OnCultChanged -= RemoveUnitFromSquad;
            mapObjectToRemove.UnregisterOnPromoted(OnMemberPromoted);
            mapObjectToRemove.UnregisterOnLevelUp(OnSquadChanged);
            mapObjectToRemove.OnStateChanged -= OnStateChanged;
        }


        /// <summary>
        /// Clear drops the member subscriptions but raises no change callback.
        /// </summary>
        internal void DeselectAll()
        {
            foreach (OnMapObject squadMember in _squadList)
            {
                squadMember.Deselect();
            }
            
            Clear();
        }
        
        internal void Deselect(OnMapObject member)
        {
            member.Deselect();
            TryToRemove(member);
        }
        

        /// <summary>
        /// Each member is re-added through the single-object TryToAdd, so dead members are skipped
        /// and the change callback fires once per added member.
        /// </summary>
        internal void CopyFrom(Squad squad)
        {
            Clear();
            CopyElementsFrom(squad);
        }

        private void CopyElementsFrom(Squad squad)
        {
            foreach (OnMapObject squadMember in squad._squadList)
            {
                TryToAdd(squadMember);
            }
        }

        #region Move

        /// <summary>
        /// Controllable members with a non-blank interaction toward the target are ordered to act
        /// on it; the rest follow it.
        /// </summary>
        internal void OrderTarget(OnMapObject target)
        {
            foreach (OnMapObject member in _squadList)
            {
                if (member.IsControlable())
                {
                    if (member.WhatShouldIDoToYou(target) != Interaction.Interactions.BlankInteraction)
                        member.OrderTarget(target);
                    else
                        member.TryToFollow(target);
                }
            }
        }

        /// <summary>
        /// Offsets are chosen first: a diffuse squad is reshaped into the spiral, a fully stopped
        /// squad keeps its present layout, and a moving squad reuses its previous offsets. A member
        /// whose spot is unwalkable, or is cut off from the destination by a blocking collider,
        /// gets a zero offset and is placed in the second pass.
        /// </summary>
        internal void OrderMoveToDestination(Vector3 destination)
        {
            _squadDestination = destination;
            if (IsSquadTooDiffuse)
            {
                SetSpiralSpacing();
            }
            else if (IsSquadFullyStoped)
            {
                RememberSpacing();
            }

            // Shared by all failed members, so each one continues searching from the slot after
            // the one the previous member used.
            var spiralId = 1;
            var failedGroupToOrder = new List<OnMapObject>();

            for (var i = 0; i < _squadList.Count; i++)
            {
                OnMapObject member = _squadList[i];
                Vector3 deltaDestinationInSquad = DeltaDestinationInSquad(member);
                Vector3 newDestination = destination + deltaDestinationInSquad;
                if (MovementCommander.IsWalkable(newDestination) &&
                    IsDestinationNotSeparatedFromSquadCenter(deltaDestinationInSquad, destination))
                {
                    member.OrderMoveToDestinationForce(newDestination);
                }
                else
                {
                    failedGroupToOrder.Add(member);
                    // Resetting the offset to zero here means the pending member sits at the
                    // destination in the overlap check below, rather than at its rejected spot.
                    member.deltaDestinationInSquad = Vector3.zero;
                }
            }

            // Each failed member walks spiral slots until one is walkable, unobstructed and at
            // least SPIRAL_SPACING from every other member's offset. Slot 1 is (3,0,0); its
            // squared distance from a zero offset is exactly 9, which is not below 9, so it does
            // not count as overlapping.
            for (var i = 0; i < failedGroupToOrder.Count; i++)
            {
                OnMapObject failedMember = failedGroupToOrder[i];
                if (spiralId < SPIRAL_ID_LIMIT)
                {
                    bool intersects;
                    do
                    {
                        failedMember.deltaDestinationInSquad = NthSpiralPosition(spiralId) * SPIRAL_SPACING;
                        Vector3 newDestination = destination + failedMember.deltaDestinationInSquad;
                        spiralId++;
                        if (MovementCommander.IsWalkable(newDestination) &&
                            IsDestinationNotSeparatedFromSquadCenter(failedMember.deltaDestinationInSquad, destination))
                        {
                            intersects = false;
                            for (var j = 0; j < _squadList.Count; j++)
                            {
                                OnMapObject otherMember = _squadList[j];
                                if (otherMember != failedMember &&
                                    (otherMember.deltaDestinationInSquad - failedMember.deltaDestinationInSquad).sqrMagnitude
                                    < SPIRAL_SPACING * SPIRAL_SPACING)
                                {
                                    intersects = true;
                                    break;
                                }
                            }
                        }
                        else
                            intersects = true;

                        // Once the slots run out, the member gets a zero offset and goes to the
                        // destination itself; later failed members skip the search, since spiralId
                        // stays at the limit.
                        if (spiralId >= SPIRAL_ID_LIMIT)
                        {
                            failedMember.deltaDestinationInSquad = Vector3.zero;
                            break;
                        }
                    } while (intersects);
                }

                Vector3 finalDestination = destination + failedMember.deltaDestinationInSquad;
                failedMember.OrderMoveToDestinationForce(finalDestination);
            }
        }

        /// <summary>
        /// Casts a ray from the new center along the offset for exactly the offset's length against
        /// the blocking layers; a hit means a wall stands between the destination and the member's
        /// spot.
        /// </summary>
        private bool IsDestinationNotSeparatedFromSquadCenter(Vector3 deltaDestinationInSquad, Vector3 newCenterOfSquad)
        {
            return !Physics.Raycast(newCenterOfSquad, deltaDestinationInSquad, deltaDestinationInSquad.magnitude,
                (int) GameFlowController.i.GameMechanicsParameters.layers.blockingLayers);
        }

        private Vector3 DeltaDestinationInSquad(OnMapObject mapObject)
        {
            return mapObject.deltaDestinationInSquad;
        }

        /// <summary>
        /// Always rebuilds the spiral formation around the dominant, then runs the normal move,
        /// which may reshape it again if the squad is diffuse.
        /// </summary>
        internal void OrderMoveToDestinationForce(Vector3 destination)
        {
            SetSpiralSpacing();
            OrderMoveToDestination(destination);
        }

        #endregion

        #region CollectionImplementation
        internal bool Contains(OnMapObject value)
        {
            return _squadList.Contains(value);
        }

        /// <summary>
        /// Iterates from the end so the callback can remove the current member without skipping
        /// others.
        /// </summary>
        public void UseOnAll(Action<OnMapObject> functionToInvoke)
        {
            for (var i = _squadList.Count - 1; i >= 0; i--)
            {
                OnMapObject squadMember = _squadList[i];
                functionToInvoke(squadMember);
            }
        }

        /// <summary>
        /// Unsubscribes before clearing so that members no longer in the list cannot call back into
        /// this squad; objects stay selected.
        /// </summary>
        internal void Clear()
        {
            foreach (OnMapObject squadMember in _squadList)
            {
                UnregisterSquadMember(squadMember);
            }

            _squadList.Clear();
            _dominants.Clear();
        }
        #endregion

        internal bool OnlyContains(OnMapObject onMapObject)
        {
            return IsSingle && First == onMapObject;
        }

        /// <summary>
        /// Prefers the first member whose action is off cooldown and affordable. Otherwise it
        /// returns the action with the least cooldown time left, and finally the building's or
        /// dominant's action, which may be null.
        /// </summary>
        internal ActionBase GetActionWithShortestCooldown(ActionBase.PossibleActions act)
        {
            ActionBase action;
            var playersToAction = _squadList.FindAll(member =>
            {
                ActionBase memberAction = member.GetAction(act);
                return memberAction != null && !memberAction.IsOnCooldown && memberAction.HasSufficientResourcesToExecute();
            });
            if (playersToAction.Count > 0)
            {
                action = playersToAction[0].GetAction(act);
            }
            else
            {
                Cooldown cooldown = GetShortestCooldown(act);
                action = cooldown != null ? cooldown.forAction : GetAction(act);
            }

            return action;
        }

        private Cooldown GetShortestCooldown(ActionBase.PossibleActions act)
        {
            Cooldown cooldown = null;
            foreach (OnMapObject member in _squadList)
            {
                Cooldown possibleCooldown = member.cooldownsList.Find(x => x.forAction.actionType == act);
                if (possibleCooldown != null)
                {
                    // The strict comparison keeps the earlier member when two cooldowns have equal
                    // time left.
                    if (cooldown == null || cooldown.timeLeft > possibleCooldown.timeLeft)
                    {
                        cooldown = possibleCooldown;
                    }
                }
            }

            return cooldown;
        }

        /// <summary>
        /// Only persons are checked, so an empty squad or a lone building counts as idle.
        /// </summary>
        internal bool IsIdle()
        {
            foreach (OnMapObject member in _squadList)
            {
                if (member is PersonObject person)
                {
                    if (person.IsPersonDoingAnything())
                        return false;
                }
            }

            return true;
        }

        private ActionBase GetAction(ActionBase.PossibleActions type)
        {
            if (IsAnySelected)
                return First is Building ? First.GetAction(type) : Dominant.GetAction(type);

            return null;
        }

        /// <summary>
        /// Group actions run on every member's own instance; other actions run on the given
        /// instance alone. The returned action is non-null only when it was activated and is not
        /// instant, so the caller treats it as still waiting for a target.
        /// </summary>
        public ActionBase SelectAction(ActionBase action, out bool wasActivated)
        {
            ActionBase activeAction = null;

            if (action != null)
            {
                activeAction = action.shouldBeCastByGroup
                    ? TryToUseActionForAllMembers(action, out wasActivated)
                    : TryToUseAction(action, out wasActivated);
            }
            else
            {
                wasActivated = false;
            }

            return activeAction;
        }

        private ActionBase TryToUseActionForAllMembers(ActionBase action, out bool wasActivated)
        {
            ActionBase activeAction = null;
            var actionWasActivated = false;
            for (var i = 0; i < _squadList.Count; i++)
            {
                OnMapObject member = _squadList[i];
                var memberActivated = false;
                ActionBase memberAction = member.GetAction(action.actionType);
                if (memberAction != null)
                {
                    memberActivated = memberAction.TryToActivate();
                    if (memberActivated)
                        actionWasActivated = true;
                }

                // A member outside the local player's faction executes right away whether or not
                // activation succeeded; a local member executes only an instant action it has just
                // activated.
                if (memberAction != null && (memberActivated && memberAction.isInstantAction || !member.IsLocalPlayerFaction))
                {
                    memberAction.TryToExecute();
                }
            }

            if (actionWasActivated && !action.isInstantAction)
            {
                activeAction = action;
            }

            wasActivated = actionWasActivated;
            return activeAction;
        }

        private ActionBase TryToUseAction(ActionBase action, out bool wasActivated)
        {
            ActionBase activeAction = null;
            var actionWasActivated = action.TryToActivate();
            // Same rule as the group path, with the dominant's faction deciding; this needs a
            // non-empty squad.
            if (actionWasActivated && action.isInstantAction || !Dominant.IsLocalPlayerFaction)
            {
                action.TryToExecute();
            }

            if (actionWasActivated && !action.isInstantAction)
            {
                activeAction = action;
            }

            wasActivated = actionWasActivated;
            return activeAction;
        }

        internal ActionBase DominantAction(ActionBase.PossibleActions actionType)
        {
            OnMapObject dominantExecutingMapObject = WhoShouldExecuteAction(actionType);
            return dominantExecutingMapObject != null ? dominantExecutingMapObject.GetAction(actionType) : null;
        }

        /// <summary>
        /// Each member picks its own target from the same mouse target and position, skipping
        /// members that lack this action.
        /// </summary>
        private void PickTargetForAction(ActionBase.PossibleActions actionType, OnMapObject mouseTarget, Vector3? position)
        {
            foreach (OnMapObject member in _squadList)
            {
                ActionBase action = member.GetAction(actionType);
                action?.PickTarget(mouseTarget, position);
            }
        }


        /// <summary>
        /// Reports true if at least one member executed. In the single-caster path the instance
        /// used is the chosen member's own action, not the one passed in.
        /// </summary>
        public bool TryToExecuteAction(ActionBase action, OnMapObject mouseTarget, Vector3? position)
        {
            var executed = false;
            if (action.shouldBeCastByGroup)
            {
                PickTargetForAction(action.actionType, mouseTarget, position);
                foreach (OnMapObject mapObject in _squadList)
                {
                    if (mapObject != null && TryToExecute(mapObject, action))
                        executed = true;
                }
            }
            else
            {
                OnMapObject execMapObject = WhoShouldExecuteAction(action.actionType);
                if (execMapObject != null)
                {
                    ActionBase mapObjectAction = execMapObject.GetAction(action.actionType);
                    mapObjectAction?.PickTarget(mouseTarget, position);
                    executed = TryToExecute(execMapObject, mapObjectAction);
                }
            }

            return executed;
        }

        private bool TryToExecute(OnMapObject mapObject, ActionBase action)
        {
            var executed = false;
            ActionBase mapObjectAction = mapObject.GetAction(action.actionType);
            if (mapObjectAction != null && mapObjectAction.IsUsable)
            {
                // The action receives the member's offset from the dominant before it executes.
                mapObjectAction.SetActorPositionInSquad(PositionInSquad(mapObject));
                executed = mapObjectAction.TryToExecute();
            }

            return executed;
        }

        /// <summary>
        ///     Figure out who's action instance will be executed.
        /// </summary>
        /// <param name="actionType">For this action will be used.</param>
        /// <returns>Map object which's action will be executed</returns>
        private OnMapObject WhoShouldExecuteAction(ActionBase.PossibleActions actionType)
        {
            // Returns the first member in list order whose action of this type is not locked, not
            // on cooldown, and not already approaching or executing an action; null when none
            // qualifies.
            OnMapObject execMapObject = null;
            foreach (OnMapObject mapObject in _squadList)
            {
                bool mapObjectHasCapableAction =
                    mapObject.MyActions.Any(action => action.actionType == actionType);

                if (mapObjectHasCapableAction)
                {
                    bool mapObjectActionOnCooldown =
                        mapObject.cooldownsList.Exists(
                            cooldown => cooldown.forAction.actionType == actionType);

                    bool isIsMapObjectGoingToMakeAction = mapObject.approachedAction != null;
                    bool isMapObjectIsDuringAction = mapObject.IsDuringActionExecution;
                    bool isActionLocked = mapObject.MyActions.Find(a => a.actionType == actionType).IsLocked;
                    if (!isActionLocked && !mapObjectActionOnCooldown && !isIsMapObjectGoingToMakeAction &&
                        !isMapObjectIsDuringAction)
                    {
                        execMapObject = mapObject;
                        break;
                    }
                }
            }

            return execMapObject;
        }

        /// <summary>
        /// An empty squad returns false rather than true.
        /// </summary>
        public bool IsEachMemberInLocalPlayerCult()
        {
            bool result = true;
            if (IsAnySelected)
            {
                foreach (OnMapObject mapObject in _squadList)
                {
                    if (mapObject.Cult != CGC.i.PlayersControler.localPlayer.Cult)
                    {
                        result = false;
                        break;
                    }
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        public enum EDominantChangeType
        {
            Increment,
            Decrement
        }

        /// <summary>
        /// Steps cyclically through _dominants: with three entries, incrementing from index 2 wraps
        /// to 0 and decrementing from 0 wraps to 2. It does nothing for an empty squad or a
        /// building.
        /// </summary>
        public void ChangeDominant(EDominantChangeType changeType)
        {
            if (IsAnySelected && First is PersonObject)
            {
                if (changeType == EDominantChangeType.Increment)
                {
                    if (ActualDominantIndex + 1 >= _dominants.Count)
                        ActualDominantIndex = 0;
                    else
                        ActualDominantIndex += 1;
                }
                else
                {
                    if (ActualDominantIndex - 1 < 0)
                        ActualDominantIndex = _dominants.Count - 1;
                    else
                        ActualDominantIndex -= 1;
                }


                OnSquadChanged(Dominant);

                // Raised after the general squad callback, so listeners of both see the new
                // Dominant.
                OnDominantChanged(Dominant);
            }
        }


        private void OnDominantChanged(OnMapObject dominant)
        {
            if (_onDominantChanged != null)
                _onDominantChanged(dominant);
        }

        internal List<OnMapObject> GetPersonTypeUnits(EPersonType personType)
        {
            var result = new List<OnMapObject>();
            foreach (OnMapObject mapObject in _squadList)
            {
                if (mapObject is PersonObject person && person.PersonType == personType)
                    result.Add(person);
            }

            return result;
        }

        /// <summary>
        /// Returns a delegate that removes the same handler, so the caller can unsubscribe without
        /// a reference to this squad's events.
        /// </summary>
        public Action RegisterOnSquadChanged(Action onSquadChanged)
        {
            _onSquadChanged += onSquadChanged;

            return () => _onSquadChanged -= onSquadChanged;
        }

        public Action RegisterOnDominantChanged(Action<OnMapObject> onDominantChanged)
        {
            _onDominantChanged += onDominantChanged;

            return () => _onDominantChanged -= onDominantChanged;
        }

        /// <summary>
        /// Asks the current dominant first; while the answer is blank, the other dominant types are
        /// tried in list order, skipping the current index.
        /// </summary>
        public Interaction.Interactions GetSquadInteraction(OnMapObject target)
        {
            OnMapObject _dominant = Dominant;
            Interaction.Interactions result = Interaction.Interactions.BlankInteraction;
            if (_dominant != null)
            {
                result = _dominant.WhatShouldIDoToYou(target);
            
                for(int i = 0; result == Interaction.Interactions.BlankInteraction && i < _dominants.Count; i++)
                {
                    if(i != ActualDominantIndex)
                        result = _dominants[i].WhatShouldIDoToYou(target);
                }
            }
            
            return result;
        }

        internal List<OnMapObject> MembersApproachingToAction()
        {
            return _squadList.FindAll(member => member.approachedAction != null);
        }

        /// <summary>
        /// Does nothing when no dominant has the requested type.
        /// </summary>
        internal void SelectDominant(EPersonType newDominantType)
        {
            for (int i = 0; i < _dominants.Count; i++)
            {
                if (_dominants[i].PersonType == newDominantType)
                {
                    ActualDominantIndex = i;
                    OnSquadChanged(Dominant);
                    OnDominantChanged(Dominant);
                    CGC.i.PersonManager.GotoPersonPositionButDontChoose(Dominant.gameObject);
                    return;
                }
            }
        }

        protected static IEnumerable<OnMapObject> GetCleanedSquadList(Squad newSquad)
        {
            return newSquad._squadList.Where(member => member != null && !member.IsDead());
        }

        /// <summary>
        /// Removes matching persons without deselecting them, recalculating dominants or raising
        /// the change callback, and returns them in reverse list order.
        /// </summary>
        internal List<OnMapObject> RemoveUnitsFromSquad(EPersonType personDescriptorType)
        {
            var unitsToRemove = new List<OnMapObject>();
            for (int i = _squadList.Count - 1; i >= 0; i--)
            {
                OnMapObject member = _squadList[i];
                if (member is PersonObject person && person.PersonType == personDescriptorType)
                {
                    Remove(member);
                    unitsToRemove.Add(member);
                }
            }

            return unitsToRemove;
        }

        /// <summary>
        /// Non-person members are ignored, so a squad holding only a building returns false.
        /// </summary>
        protected bool HasAnyUnitOtherThen(EPersonType personDescriptorType)
        {
            return _squadList.Any(o => o is PersonObject && !((PersonObject) o).PersonType.Equals(personDescriptorType));
        }

        internal void ForceUpdateSquad()
        {
            OnSquadChanged(null);
        }

        public int HowManyUnitsOfTypeContains(EPersonType personType)
        {
            return _squadList.FindAll(member => member is PersonObject personObject && personObject.PersonType == personType)
                .Count;
        }

        /// <summary>
        /// Records the attack position as the squad destination, so SpotInSquadDestination builds
        /// on it, but no formation offsets are computed.
        /// </summary>
        public void OrderAttackToPosition(Vector3 attackPosition)
        {
            _squadDestination = attackPosition;
            if (IsAnySelected)
            {
                foreach (OnMapObject unit in _squadList)
                {
                    unit.ExecuteAttackOrConvertToPosition(attackPosition);
                }
            }
        }

        
        #region Methods-For-AI


        /// <summary>
        /// Takes list of new selection and checks if all its elements are present in the squad
        /// </summary>
        /// <param name="onMapObjects">New selection to check</param>
        /// <returns>True if all elements are contained, false otherwise</returns>
        public bool Contains(List<OnMapObject> onMapObjects)
        {
            // An empty list returns true, since no element of it is missing from the squad.
            return !onMapObjects.Any(member => !_squadList.Contains(member));
        }

        internal int CountActorsForAction(ActionBase.PossibleActions actionType)
        {
            return _squadList.Count(member => member.GetAction(actionType) != null);
        }

        /// <summary>
        /// Replaces only the stored destination; no member is given a new order.
        /// </summary>
        public void UpdateSquadDestination(Vector3 partialDestination)
        {
            _squadDestination = partialDestination;
        }

        public OnMapObject ClosestToDestination(Vector3 finalDestination)
        {
            return IsAnySelected ? Calculator.WithClosestPositionTo(_squadList, finalDestination) : null;
        }

        #endregion

        /// <summary>
        /// Only members flagged ShouldBeCountedToSquadCenter are summed. If none are, the result
        /// stays Vector3.zero.
        /// </summary>
        internal Vector3 RecalculateMassCenter()
        {
            Vector3 massCenter = Vector3.zero;

            if (IsAnySelected)
            {
                int countedMembers = 0;
                foreach (OnMapObject member in _squadList)
                {
                    if (member != null && member.ShouldBeCountedToSquadCenter)
                    {
                        massCenter += member.transform.position;
                        countedMembers++;
                    }
                }

                // Divides by the number of members included in the sum. With 3 members of which
                // one is not counted, the center is the mean of the two counted positions.
                if (countedMembers > 0)
                    massCenter /= countedMembers;
                // The closest member is searched among all members, including those left out of
                // the average, and is cached with its position until the next recalculation.
                _closestMemberToMassCenter = Calculator.WithClosestPositionTo(_squadList, massCenter);
                _closestMemberPositionToMassCenter = _closestMemberToMassCenter.Position;
            }

            return massCenter;
        }

        /// <summary>
        /// Calls UseAction on each member with a null second argument; the extra parameters play no
        /// part in the call.
        /// </summary>
        public void UseActionOnAll(ActionBase.PossibleActions action, OnMapObject onMapObject = null, Vector3? targetPosition = null)
        {
            foreach (OnMapObject member in _squadList)
            {
                member.UseAction(action, null);
            }
        }

        /// <summary>
        /// Written only by RecalculateMassCenter, so it keeps its last value while the squad is
        /// empty.
        /// </summary>
        private OnMapObject _closestMemberToMassCenter;
        private Vector3 _closestMemberPositionToMassCenter;
    }
}
