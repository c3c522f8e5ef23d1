/*
 * A computer-controlled player that records what it sees on the map, runs its AI squads and
 * decides whether faith and money can be spent on actions. Awake creates the scenario tracker only
 * on skirmish maps. InitializeSkirmishSettings then picks difficulty, cult, squad container and
 * scenario. StartAi finds the map middle and builds the grid and defence cells, then a coroutine
 * waits one frame, enables the utility AI, registers the first observations and sets
 * AiInitialized, which lets Update drive the scenario tracker. Observations sit in three lists:
 * everything seen, enemies only, and enemy combat units only, which all the add and remove paths
 * keep in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Apex.AI.Components;
using Cult.AI;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Cult
{
    /// <summary>
    /// Serves as its own AI memory and context provider; GetContext hands the utility AI the
    /// ComputerPlayerContext built in StartAfterFrame.
    /// </summary>
    public class ComputerPlayer : NonHumanPlayer, global::Cult.AI.AIMemory, IContextProvider
    {
        /// <summary>
        /// The current stance lives in computerState, which starts at GatheringArmy; DuringAttack
        /// is true only for Attack.
        /// </summary>
        public enum ComputerState
        {
            Retreat,
            Attack,
            GatheringArmy,
            Harass,
            Defend
        }

        /// <summary>
        /// CurrentGameState in this class only ever yields Early or Mid, and stage parameters are
        /// looked up by that value.
        /// </summary>
        public enum EGameState
        {
            Early,
            Mid,
            Late
        }

        /// <summary>
        /// Save writes the difficulty as its integer value and Load casts it back, so the order of
        /// these members is part of the save format.
        /// </summary>
        public enum EDifficulty
        {
            Easy,
            Medium,
            Hard,
            Nightmare
        }

        /// <summary>
        /// Factors used by CanBeUsedWithFaithLimiter: each observed enemy preacher and each unit
        /// lost to conversion adds half a percentage point to the faith buffer, and those extras
        /// together are capped at 30 points.
        /// </summary>
        private const float FAITH_LIMITER_UNITS_LOST_FACTOR = 0.5f;
        private const float ADDITIONAL_FAITH_LIMITER_LIMIT = 30f;
        private const float FAITH_LIMITER_PREACHERS_FACTOR = 0.5f;

        /// <summary>
        /// Raised by AddNewAiSquad after the squad's specialization is chosen, including squads
        /// rebuilt after a load; the solo prophet squad does not raise it.
        /// </summary>
        public event Action<AiSquad> OnAiSquadCreated;

        private Vector3 _aiMapOffset;
        private float _aiMapScale;

        /// <summary>
        /// Filled lazily by the AIParameters property on first read.
        /// </summary>
        private GameMechanicsParameters.AIParameters _aiParameters;

        [ShowInInspector]
        [ReadOnly]
        private ArmyComposition _armyComposition;

        [ShowInInspector]
        [ReadOnly]
        private ScenarioProgression _scenarioProgression;

        private int _baseAttackWaveNumber;
        private List<MapGridCell> _bestDefenceCells;
        private bool _doneOnce;
        private float _lastBoostPersonTime;
        private float _lastTimeDangerMapChecked;

        /// <summary>
        /// Stays null until StartAfterFrame runs, so GetContext returns null before then.
        /// </summary>
        private ComputerPlayerContext _nonHumanPlayerContext;

        /// <summary>
        /// Position in ArmyComposition's specialization list; the AiScenario setter resets it to 0
        /// and NextSquadSpecialization advances it.
        /// </summary>
        private int _specializationIndex;
        private UtilityAIComponent _utilityAiComponent;

        /// <summary>
        /// Passed to MapGrid as the cell size when StartAi builds the grid.
        /// </summary>
        [SerializeField] [Range(0.5f, 20f)]
        [Tooltip("How large each map grid cell is.")]
        private float _mapGridCellSize = 5f;

        /// <summary>
        /// Window in seconds used by IsHqUnderAttack and IsAnyOfPersonsUnderAttack. For example,
        /// with 10 and an HQ hit at 100 s, the HQ counts as under attack until 110 s.
        /// </summary>
        [SerializeField] [Range(0.1f, 60f)]
        private float _underAttackHQThreshold = 10f;
        public bool AiInitialized { get; private set; }
        public bool scenariosShouldBeChanged = true;
        /// <summary>
        /// Target number of units that convert on their own; HasEnoughAutoConvertingUnits compares
        /// against it.
        /// </summary>
        protected int _desiredautoConvertingUnitsCount = 2;

        public ComputerState computerState = ComputerState.GatheringArmy;

        /// <summary>
        /// Absolute CGC.time value written by BanSoloProphetSquadFor as now plus the ban length.
        /// </summary>
        protected float _timeStampWhenProphetCanSoloSquad;

        private AiDifficulty _aiDifficulty;
        private AiScenario _aiScenario;

        private float _allyForceSum;
        private float _enemyThreatSum;
        public AiSquads aiSquads;

        /// <summary>
        /// Taken from the skirmish setting and exposed through IsControlledByAi.
        /// </summary>
        private bool _controlledByAi;

        public List<FlashPoint> flashPoints = new List<FlashPoint>();
        public UnityEngine.Vector3 middleOfMap = new UnityEngine.Vector3(0f, 0f, 0f);
        internal Vector3 mostEndangeredPosition = Vector3.zero;
        /// <summary>
        /// Compared against Time.timeSinceLevelLoad, so it must be written in that time base.
        /// </summary>
        internal float lastHqAttack;
        internal float lastTimeAttacked;
        public UnityEngine.Vector3 predictedEnemyBasePosition = new UnityEngine.Vector3(0f, 0f, 0f);
        public AiSquad targetSquad;
        public float threatingEnemyHQScore;
        public float threatingHQScore;

        /// <summary>
        /// Capacities are preset to avoid regrowth. _observations holds every observation, own
        /// units included; the other two hold only enemy entries and enemy combat units.
        /// </summary>
        private List<OnMapObjectObservation> _observations = new List<OnMapObjectObservation>(400);
        private List<OnMapObjectObservation> _enemyObservations = new List<OnMapObjectObservation>(200);
        private List<OnMapObjectObservation> _fightingEnemyUnitsObservations = new List<OnMapObjectObservation>(200);
        private AiSquad _soloProphetSquad;
        private float _joinSoloProphetSquadTimeStamp;
        private List<MapGridCell> _cellsWithThreat = new List<MapGridCell>();

        /// <summary>
        /// Built on first access. CreateAiSquad also adds a new plain Squad to Squads, but the AI
        /// squad itself is never put into aiSquads.
        /// </summary>
        internal AiSquad SoloProphetSquad
        {
            get
            {
                if (_soloProphetSquad == null)
                {
                    _soloProphetSquad = CreateAiSquad();
                    _soloProphetSquad.name = "AiSquad: Prophet";
                    // Tagging it as Harass makes it count among the specializations in use.
                    _soloProphetSquad.ChooseSquadSpecialization(
                        ESquadSpecialization.Harass); //so prophet squad also counts to specializations, to comply with current squad count
                    _soloProphetSquad.RequestedThreatValue = 0f; //this is not in use in solo prophet squad
                }

                return _soloProphetSquad;
            }
        }

        public MapGrid mapGrid { get; private set; }

        internal float JoinSoloProphetSquadTimeStamp
        {
            get { return _joinSoloProphetSquadTimeStamp; }
        }

        public override bool IsControlledByAi
        {
            get { return _controlledByAi; }
        }

        /// <summary>
        /// Early for the first 300 seconds after the level loads, Mid from then on.
        /// </summary>
        public EGameState CurrentGameState
        {
            get
            {
                return Time.timeSinceLevelLoad <
                       300f //= 5 minutes
                    ? EGameState.Early
                    : EGameState.Mid;
            }
        }

        /// <summary>
        /// Falls back to 0 when no scenario is set, so callers reserve no faith before a scenario
        /// is picked.
        /// </summary>
        public override int SkillUseFaithBufferPercent
        {
            get
            {
                int faithPercent = 0;
                if (AiScenario != null)
                {
                    faithPercent = AiScenario.stageParameters[CurrentGameState].skillUnitFaithBufferPercent;
                }

                return faithPercent;
            }
        }

        /// <summary>
        /// On first read without a difficulty it tries to select Hard. If no Hard entry exists, the
        /// field stays null and null is returned.
        /// </summary>
        public override AiDifficulty AiDifficulty
        {
            get
            {
                if (_aiDifficulty == null)
                {
                    PickDifficulty(EDifficulty.Hard);
                }

                return _aiDifficulty;
            }
            protected set { _aiDifficulty = value; }
        }

        /// <summary>
        /// The setter's order matters: the composition is chosen first, so the reset index and
        /// UpdateSquadsSpecializations already see the new composition. aiSquads must exist before
        /// this is set, which is why InitializeSkirmishSettings and Load create it before picking a
        /// scenario.
        /// </summary>
        [OdinSerialize]
        public AiScenario AiScenario
        {
            get { return _aiScenario; }
            private set
            {
                _aiScenario = value;
                ChooseComposition();
                _specializationIndex = 0;
                aiSquads.UpdateSquadsSpecializations(this);
            }
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so any index from 0 to count-1 can come
        /// out. With an empty list the indexer throws.
        /// </summary>
        private void ChooseComposition()
        {
            var count = AiScenario.armyCompositions.Count;
            var item = AiScenario.armyCompositions[Random.Range(0, count)];
            ArmyComposition = item;
        }

        /// <summary>
        /// True on campaign maps and false in skirmish.
        /// </summary>
        public override bool CanAlwaysConvertEnemies
        {
            get { return CGC.i.mapSettings.isSkirmish ? false : true; }
        }

        public Squad SquadForUnassignedUnits
        {
            get { return aiSquads.squadForUnassignedUnits; }
        }

        /// <summary>
        /// Uses the base player's LastPersonAttackedTimeStamp with the same window as the HQ check.
        /// </summary>
        public bool IsAnyOfPersonsUnderAttack
        {
            get { return Time.timeSinceLevelLoad - LastPersonAttackedTimeStamp < _underAttackHQThreshold; }
        }

        public ArmyComposition ArmyComposition
        {
            get { return _armyComposition; }
            set { _armyComposition = value; }
        }

        internal float skillUsageFrequency
        {
            get { return DifficultyParameters.computerPlayer.skillUsageFrequency; }
        }

        internal bool DuringAttack
        {
            get { return computerState == ComputerState.Attack; }
        }

        /// <summary>
        /// Read from GameFlowController once and then served from the cached field.
        /// </summary>
        private GameMechanicsParameters.AIParameters AIParameters
        {
            get
            {
                if (_aiParameters == null)
                {
                    _aiParameters = GameFlowController.i.GameMechanicsParameters.aiParameters;
                }

                return _aiParameters;
            }
        }

        public bool IsHqUnderAttack
        {
            get { return Time.timeSinceLevelLoad - lastHqAttack < _underAttackHQThreshold; }
        }

        public int FightingEnemyUnitObservationsCount
        {
            get { return FightingEnemyUnitObservations.Count; }
        }

        /// <summary>
        /// Scales the enemy threat and clamps it into the scenario's range. For example, threat 200
        /// with modifier 0.5 gives 100; with min 20 and max 80 the base squad threat becomes 80.
        /// </summary>
        public void SetBaseSquadThreatValue(float enemyThreatSum)
        {
            float score = enemyThreatSum * AiScenario.squadThreatModifier;
            aiSquads.BaseSquadThreatValue = Mathf.Clamp(score, AiScenario.minSquadThreat, AiScenario.maxSquadThreat);
        }

        [ShowInInspector]
        [ReadOnly]
        public List<OnMapObjectObservation> Observations
        {
            get { return _observations; }
            private set { _observations = value; }
        }

        [ShowInInspector]
        [ReadOnly]
        public List<OnMapObjectObservation> EnemyObservations
        {
            get { return _enemyObservations; }
            private set { }
        }

        [ShowInInspector]
        [ReadOnly]
        public List<OnMapObjectObservation> FightingEnemyUnitObservations
        {
            get { return _fightingEnemyUnitsObservations; }
            private set { _fightingEnemyUnitsObservations = value; }
        }

        /// <summary>
        /// Compares the base class's promoted-hacker count with the time-based cap; reaching the
        /// cap exactly already counts as reached.
        /// </summary>
        public bool ReachedMaxHackers
        {
            get
            {
                int max = ComputeMaxHackers();

                return _promotedHackers >= max;
            }
        }

        /// <summary>
        /// Same value as SkillUseFaithBufferPercent, but it reads AiScenario directly, so a
        /// scenario must already be set.
        /// </summary>
        public int MinimalSquadFaithPercent
        {
            get { return AiScenario.stageParameters[CurrentGameState].skillUnitFaithBufferPercent; }
        }

        /// <summary>
        /// Both score properties read from _scenarioProgression, which exists only on skirmish
        /// maps.
        /// </summary>
        public WrappedScenarioScores ScenarioScores
        {
            get { return _scenarioProgression.ScenarioScores; }
        }

        public WrappedEconomyScores EconomyScores
        {
            get { return _scenarioProgression.EconomyScores; }
        }

        public float AllyForceSum
        {
            get { return _allyForceSum; }
            set { _allyForceSum = value; }
        }

        public float EnemyThreatSum
        {
            get { return _enemyThreatSum; }
            set { _enemyThreatSum = value; }
        }

        /// <summary>
        /// True only when the prophet is dead and has been dead longer than the difficulty's
        /// resurrection lag timer.
        /// </summary>
        public bool IsProphetReadyForResurrection
        {
            get
            {
                var lagTimerResurrectProphet =
                    AiDifficulty.GetLagTimer(EDifficultyLagTimer.ProphetResurrection);
                return prophet.IsDead() && prophet.TimeFromDeath > lagTimerResurrectProphet;
            }
        }

        /// <summary>
        /// Returns true once CGC.time has passed the timestamp set by BanSoloProphetSquadFor, that
        /// is, after the ban period has run out.
        /// </summary>
        public bool IsProphetSoloSquadBanned
        {
            get { return CGC.time > _timeStampWhenProphetCanSoloSquad; }
        }

        public float ReadySquadsForceSum
        {
            get { return aiSquads.ReadySquadsForceSum; }
        }

        private int ComputeMaxHackers()
        {
            // The hacker cap grows over the match by 2 every 5 minutes. Example: at 137 s it is 4;
            // at 16 minutes 16 / 5 gives 3, so the cap is 4 + 2 * 3 = 10.
            double minutes = CGC.i.SecondsSinceLevelStarted / 60d;
            // The int cast truncates, so the cap rises only at each full five minutes.
            int maxDivided = (int)(minutes / 5);
            int hackerCount = 2 * maxDivided;
            int max = 4 + hackerCount;
            return max;
        }

        /// <summary>
        /// Wraps the object in a fresh observation and routes it through the filtering overload.
        /// </summary>
        public void AddObservation(OnMapObject entity)
        {
            AddObservation(new OnMapObjectObservation(entity));
        }

        public void AddObservation(OnMapObjectObservation observation)
        {
            //Add the observation in a list containig both the computer players owner units a the enemy observations 
            AddOrReplaceIfNewer(Observations, observation);

            // An observation without an object still stays in the master list, but it cannot be
            // sorted into the enemy lists.
            OnMapObject entity = observation.OnMapObject;
            if (entity == null)
            {
                return;
            }

            // Own and neutral objects stop here, so they appear only in Observations.
            if (Cult == observation.OnMapObject.Cult || observation.OnMapObject.Cult == Cult.NeutralCult())
            {
                return;
            }

            //If we reach this IF statement then we have a Unit on the map with an different cult as the AI so this is a enemy
            AddOrReplaceIfNewer(EnemyObservations, observation);


            //now if the on map observation is also a fighting unit then we want to add its state to other list so we have them separeted
            if (entity.IsCombatUnit)
            {
                AddOrReplaceIfNewer(FightingEnemyUnitObservations, observation);
            }
        }

        /// <summary>
        /// The same context is returned whatever aiId is asked for.
        /// </summary>
        public Apex.AI.IAIContext GetContext(Guid aiId)
        {
            return _nonHumanPlayerContext;
        }

        /// <summary>
        /// Only skirmish maps get a scenario tracker. When debug scenes are loaded, the default
        /// player settings are applied here, since no other initialization call is shown for that
        /// case.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (CGC.i.mapSettings.isSkirmish)
            {
                _scenarioProgression = new ScenarioProgression(this);
                if (CGC.i.DebugModeScenesLoaded)
                {
                    InitializeSkirmishSettings(GameFlowController.i.GameMechanicsParameters.aiParameters
                        .defaultPlayerSettings);
                }
            }

            _utilityAiComponent = GetComponent<UtilityAIComponent>();
            CGC.i.PlayersControler.RegisterComputerPlayer(this);
        }

        /// <summary>
        /// Hands the game object to CGC.DontDestroyOnLoadRecorded so it is kept across scene loads.
        /// </summary>
        private void Start()
        {
            CGC.DontDestroyOnLoadRecorded(gameObject);
        }

        /// <summary>
        /// Walks the scenario's priority list in order and returns the first building type the cult
        /// has none of. For example, with priorities [Temple, Barracks] and only a Temple built, it
        /// returns Barracks. It returns Unknown when every type exists or the list is empty.
        /// </summary>
        internal BuildingTypeDescriptor.TypesOfBuildings NeededPriorityBuilding()
        {
            var buildings = Cult.buildings;
            var priorityBuildings = AiScenario.priorityBuildings;
            foreach (var priorityBuilding in priorityBuildings)
            {
                var building = buildings.Find(x => x.BuildingType == priorityBuilding);
                if (building == null)
                {
                    return priorityBuilding;
                }
            }

            return BuildingTypeDescriptor.TypesOfBuildings.Unknown;
        }


        /// <summary>
        /// Creates one plain Squad without an AI wrapper; after a load,
        /// AssignSquadsToAiSquadsAfterLoad treats the first entry of Squads as the unassigned-units
        /// squad.
        /// </summary>
        public override void DefaultSquadsInitialization()
        {
            NewSquadCreation();
        }

        //same as in original, but without setting a specific position
        private Squad NewSquadCreation()
        {
            Squad newSquad = new Squad(Cult);

            Squads.Add(newSquad);

            return newSquad;
        }

        /// <summary>
        /// Handler for aiSquads.OnAllSquadsFilled, so a new AI squad is created each time the
        /// existing ones are full.
        /// </summary>
        public void AddNewAiSquad()
        {
            AddNewAiSquad(null);
        }

        /// <summary>
        /// _AI : add a new AI controlled squad, as we can't rely on squads order since AI call for new squad before existion squad start for its UI.
        /// </summary>
        private void AddNewAiSquad(Squad squad)
        {
            // The squad is added to aiSquads before taking a specialization. Each call uses up one
            // step of _specializationIndex.
            AiSquad item = CreateAiSquad(squad);
            aiSquads.Add(item);

            ESquadSpecialization specialization = NextSquadSpecialization();
            item.ChooseSquadSpecialization(specialization);

            if (OnAiSquadCreated != null)
            {
                OnAiSquadCreated(item);
            }
        }

        /// <summary>
        /// Wraps either a given squad or a newly created one. The index passed is aiSquads.Count
        /// before any Add, so with two squads the next one gets index 2.
        /// </summary>
        private AiSquad CreateAiSquad(Squad squad = null)
        {
            var normalSquad = squad == null ? NewSquadCreation() : squad;
            AiSquad prefab = GameFlowController.i.PrefabsManager.objectsToCreateIfNeeded.aiSquad;
            // Instantiated as a child of this player's transform.
            AiSquad aiSquad = Instantiate(prefab, transform);
            aiSquad.Initialize(normalSquad, aiSquads.Count, this);
            return aiSquad;
        }

        private IEnumerator StartAfterFrame()
        {
            // Waits for the end of the current frame before it turns on the utility AI.
            yield return new WaitForEndOfFrame();

            GetComponent<UtilityAIComponent>().enabled = true;
            _nonHumanPlayerContext = new ComputerPlayerContext(this);

            //Update existing squads ai
            foreach (var person in CGC.i.PersonManager.Persons)
            {
                person.UpdateAi();
            }

            // Register all buildings in the beginning
            foreach (var building in CGC.i.PersonManager.Buildings)
            {
                AddObservation(new OnMapObjectObservation(building));
            }

            if (!GameFlowController.i.GameMechanicsParameters.gameMechanics.FogOfWar)
            {
                // Register all units on the map if there is no fog of war
                foreach (var onMapObject in CGC.i.PersonManager.OnMapObjects)
                {
                    // The && binds tighter than ||, so the test means an HQ, or a person that is a
                    // prophet. Only neutral HQs and neutral prophets are skipped, and other
                    // neutral objects are still recorded.
                    if (onMapObject is HQ || onMapObject is PersonObject && (onMapObject as PersonObject).IsProphet)
                    {
                        if (onMapObject.Cult == Cult.NeutralCult())
                        {
                            continue;
                        }
                    }

                    // An object already recorded above replaces its earlier entry as long as the
                    // new timestamp is not older.
                    AddObservation(new OnMapObjectObservation(onMapObject));
                }
            }

            // Ensures at least one AI squad exists before the AI counts as initialized.
            if (aiSquads.HasNoSquads)
            {
                AddNewAiSquad();
            }

            // From here on Update advances the scenario tracker.
            AiInitialized = true;
        }


        /// <summary>
        /// Needs _scenarioProgression, so it runs only after the skirmish setup in Awake. The map
        /// grid must be built before the defence cells are worked out, and the coroutine finishes
        /// the setup one frame later.
        /// </summary>
        public void StartAi()
        {
            int numberOfEnemies = 0;
            StartNewAiDecisionLog();
            _scenarioProgression.EventsInitialization();
            // Averages the HQ positions of computer and network players, this player included. For
            // example, HQs at (0,0,0) and (100,0,50) give (50,0,25). With no such player the
            // division is by zero and the components become NaN.
            foreach (var player in CGC.i.PlayersControler.players)
            {
                if (player is ComputerPlayer || player is NetworkPlayer)
                {
                    numberOfEnemies++;
                    middleOfMap += player.Team.Hq.transform.position;
                }
            }

            middleOfMap /= numberOfEnemies;

            // When several network players exist, the HQ of the last one in list order wins; with
            // none, the position keeps its previous value.
            foreach (var player in CGC.i.PlayersControler.players)
            {
                if (player is NetworkPlayer)
                {
                    predictedEnemyBasePosition = player.Team.Hq.transform.position;
                }
            }

            mapGrid = new MapGrid(CGC.i.mapSettings.mapCenter,
                CGC.i.mapSettings.mapSize, 0f, _mapGridCellSize);

            CalculateBestDefenceCells();

            StartCoroutine(StartAfterFrame());
        }


        /// <summary>
        /// Each map defence point is mapped to its grid cell, which gets this player's defence
        /// modifier. Two points in one cell both add the cell, and the later modifier is the one
        /// kept. Without map properties the list stays empty.
        /// </summary>
        private void CalculateBestDefenceCells()
        {
            _bestDefenceCells = new List<MapGridCell>();
            var properties = CGC.i.mapProperties;
            if (properties != null)
            {
                var defencePoints = properties.defencePoints;
                foreach (var defencePoint in defencePoints)
                {
                    var cell = mapGrid.GetMapGridCellFromPosition(defencePoint.Position, defencePoint.transform);
                    cell.defence = defencePoint.DefenceModifier(this);
                    _bestDefenceCells.Add(cell);
                }
            }
        }

        /// <summary>
        /// A linear scan over the list. An entry counts as a match when it has the same object and
        /// the new timestamp is equal or newer, and it is then replaced in place. If no entry
        /// matches, the observation is appended.
        /// </summary>
        private void AddOrReplaceIfNewer(IList<OnMapObjectObservation> list, OnMapObjectObservation observation)
        {
            var count = list.Count;
            for (int i = 0;
                 i < count;
                 i++)
            {
                OnMapObjectObservation knownObservation = list[i];
                if (knownObservation.OnMapObject == observation.OnMapObject &&
                    observation.Timestamp >= knownObservation.Timestamp)
                {
                    list[i] = observation;
                    return;
                }
            }

            list.Add(observation);
        }

        /// <summary>
        /// Removes by object from all three lists.
        /// </summary>
        internal void RemoveFromAllObservations(OnMapObject onMapObject)
        {
            Observations.RemoveAll(x => x.OnMapObject == onMapObject);
            RemoveFromEnemyUnitObservations(onMapObject);
        }

        /// <summary>
        /// Removes by observation reference, which is how expired observations are cleaned up in
        /// RemoveOutdatedObservations.
        /// </summary>
        internal void RemoveFromAllObservations(OnMapObjectObservation observation)
        {
            Observations.RemoveAll(x => x == observation);
            EnemyObservations.RemoveAll(x => x == observation);
            RemoveFromEnemyUnitObservations(observation);
        }

        internal void RemoveFromEnemyUnitObservations(OnMapObject onMapObject)
        {
            // Every enemy entry for the object is removed, but only the first matching combat-unit
            // entry.
            EnemyObservations.RemoveAll(enemyObservation => enemyObservation.OnMapObject == onMapObject);

            OnMapObjectObservation observation =
                FightingEnemyUnitObservations.Find(obs => obs.OnMapObject == onMapObject);
            if (observation != null)
            {
                FightingEnemyUnitObservations.Remove(observation);
            }
        }

        internal void RemoveFromEnemyUnitObservations(OnMapObjectObservation observation)
        {
            FightingEnemyUnitObservations.RemoveAll(x => x == observation);
        }

        public void EnableAI()
        {
            _utilityAiComponent.enabled = true;
        }

        /// <summary>
        /// Returns the specialization at the current index, then moves forward and clamps at the
        /// last one. With three specializations, successive calls give items 0, 1, 2, 2, 2.
        /// </summary>
        public ESquadSpecialization NextSquadSpecialization()
        {
            var specialization = ArmyComposition.GetSpecializationAt(_specializationIndex);
            _specializationIndex++;
            _specializationIndex = Mathf.Clamp(_specializationIndex, 0, ArmyComposition.SpecializationsCount - 1);
            return specialization;
        }


        //for now, this serves both for setting up maps with computer players, and setting up skirmish AI
        //parameters should be given by the map for the maps
        //skirmish has predefined default or dedicated prefab
        public override void SelectProperCult()
        {
            if (CGC.i.mapSettings.isSkirmish)
            {
                DefaultProperCultSelection();
            }
            else
            {
                SelectCult(CGC.i.mapSettings.enemysCult);
            }
        }

        /// <summary>
        /// Lets a caller's scoring function pick from the precomputed defence cells, using the
        /// squad context as the AI context.
        /// </summary>
        public MapGridCell ExecuteGetBestOnDefenceCells(
            Func<Apex.AI.IAIContext, IList<MapGridCell>, MapGridCell> getBest,
            AiSquadContext aiSquadContext)
        {
            return getBest((Apex.AI.IAIContext)aiSquadContext, _bestDefenceCells);
        }

        /// <summary>
        /// Counts units executing Convert, plus promoting preachers if asked, and removes one when
        /// the prophet must be excluded but is converting. For example, 2 converting including the
        /// prophet, plus 1 promoting, with the prophet excluded, gives 2 + 1 - 1 = 2, which meets a
        /// target of 2.
        /// </summary>
        public bool HasEnoughAutoConvertingUnits(bool includePromotingUnits, bool includeProphet)
        {
            var promotingUnitsCount = includePromotingUnits ? PromotingCount(EPersonType.Preacher) : 0;
            var prophetModifier = !includeProphet && prophet.AIOrder == OrderType.Convert ? -1 : 0;
            var units = ExecutingAiOrderPersonCount(OrderType.Convert) + promotingUnitsCount + prophetModifier;
            return units >= _desiredautoConvertingUnitsCount;
        }

        public int EnemyUnitObservationsCountOfType(EPersonType counteractingType)
        {
            // Only observations carrying a person object are counted, so buildings never match.
            return EnemyObservations.Count(obs => obs.PersonObject != null && obs.PersonType == counteractingType);
        }

        /// <summary>
        /// The order matters: the squad container and its handler must exist before PickScenario,
        /// whose AiScenario setter updates squad specializations.
        /// </summary>
        public void InitializeSkirmishSettings(SkirmishSettingController.PlayerSkirmishSetting
            playerSkirmishSetting)
        {
            PickDifficulty(playerSkirmishSetting.difficulty);

            //Sets up the AI preferences for playing style and unit composition
            SelectCult(playerSkirmishSetting.creed);
            aiSquads = new AiSquads(this);
            aiSquads.OnAllSquadsFilled += AddNewAiSquad;

            PickScenario(playerSkirmishSetting.scenario);

            scenariosShouldBeChanged = playerSkirmishSetting.scenarioShouldChange;

            _controlledByAi = playerSkirmishSetting.controlledByAi;
        }

        /// <summary>
        /// The loop does not break, so the last entry with a matching difficulty wins. With no
        /// match, the current difficulty is kept.
        /// </summary>
        public void PickDifficulty(EDifficulty difficulty)
        {
            var aiDifficulties = GameFlowController.i.GameMechanicsParameters.aiParameters.aiDifficulties;
            foreach (AiDifficulty aiDiff in aiDifficulties)
            {
                if (aiDiff.difficulty == difficulty)
                    AiDifficulty = aiDiff;
            }
        }

        /// <summary>
        /// Random picks any configured scenario; otherwise the first entry with a matching enum is
        /// used. With no match nothing changes and nothing is logged.
        /// </summary>
        public void PickScenario(EComputerScenario scenario)
        {
            var aiScenarios = GameFlowController.i.GameMechanicsParameters.aiParameters.aiScenario;
            AiScenario activeScenario = null;
            if (scenario == EComputerScenario.Random)
            {
                activeScenario = aiScenarios[Random.Range(0, aiScenarios.Length)];
            }
            else
            {
                foreach (AiScenario t in aiScenarios)
                {
                    if (t.scenario == scenario)
                    {
                        activeScenario = t;
                        break;
                    }
                }
            }

            if (activeScenario != null)
            {
                AiScenario = activeScenario;

                // Selecting a scenario resets the tracker's scores to their defaults before they
                // are logged.
                _scenarioProgression.SetDefaultScores();
                string scenarioScoreLog = LogScenarioScores();
                string economyScoreLog = LogEconomyScores();
                LogAiDecision(String.Format("Picked scenario {0}; {1}; {2}", activeScenario.scenario, scenarioScoreLog,
                    economyScoreLog));
            }
        }

        private bool CanUseFaithForEconomyUnitConstruction(int faithCost)
        {
            int percentHold = AiScenario.stageParameters[CurrentGameState].economyUnitConstructingFaithBufferPercent;
            // Can be increased via factors, such as number of enemies or lost units
            return CanBeUsedWithFaithLimiter(faithCost, percentHold);
        }

        private bool CanUseFaithForFightingUnitConstruction(int faithCost)
        {
            int percentHold = AiScenario.stageParameters[CurrentGameState].fightingUnitConstructingFaithBufferPercent;
            return CanBeUsedWithFaithLimiter(faithCost, percentHold);
        }

        private bool CanUseFaithForUnlock(int faithCost)
        {
            int percentHold = AiScenario.stageParameters[CurrentGameState].unlockFaithBufferPercent;
            return CanBeUsedWithFaithLimiter(faithCost, percentHold);
        }

        private bool CanUseFaithForEconomyUpgrade(int faithCost)
        {
            int percentHold = AiScenario.stageParameters[CurrentGameState].economyUpgradeFaithBufferPercent;
            return CanBeUsedWithFaithLimiter(faithCost, percentHold);
        }

        /// <summary>
        /// Reserves a percentage of MaxFaithOfUnits that must stay after paying. For example, 4
        /// enemy preachers give 2 and 10 units lost give 5, so 7 extra points; with a base of 20
        /// that makes 27% of 200, which is 54. A cost of 30 then needs at least 84 faith. The
        /// percentage is capped at 100.
        /// </summary>
        private bool CanBeUsedWithFaithLimiter(int faithCost, int modifier)
        {
            int enemyPreachers = EnemyUnitObservationsCountOfType(EPersonType.Preacher);
            float limiterFromPreachers = enemyPreachers * FAITH_LIMITER_PREACHERS_FACTOR;
            float limiterFromLostUnits = Cult.unitsLostToConversion * FAITH_LIMITER_UNITS_LOST_FACTOR;
            float modifierFactor = Mathf.Min(ADDITIONAL_FAITH_LIMITER_LIMIT,
                limiterFromPreachers + limiterFromLostUnits);
            float faithHoldLimit = Cult.MaxFaithOfUnits * Mathf.Min(100f, modifier + modifierFactor) / 100f;

            return Cult.cultObject.Faith >= faithCost + faithHoldLimit;
        }

        /// <summary>
        /// Free actions skip the faith checks, but money is always checked. Promoting to prayer
        /// only needs the raw faith, with no buffer. The Skill category logs an error and leaves
        /// the result false, while unlisted categories count as affordable.
        /// </summary>
        public bool CanAffordAction(ActionDescriptor actionDescriptor)
        {
            var hasFreeFaith = actionDescriptor.faithCost == 0;
            if (!hasFreeFaith)
            {
                switch (actionDescriptor.aiActionCategory)
                {
                    case ActionDescriptor.EAiActionCategory.EconomyUnit:
                        if (actionDescriptor.actionType == ActionBase.PossibleActions.PromoteToPrayerAction)
                        {
                            hasFreeFaith = Cult.cultObject.Faith >= actionDescriptor.faithCost;
                        }
                        else
                        {
                            hasFreeFaith = CanUseFaithForEconomyUnitConstruction(actionDescriptor.faithCost);
                        }

                        break;

                    case ActionDescriptor.EAiActionCategory.FightingUint:
                        hasFreeFaith = CanUseFaithForFightingUnitConstruction(actionDescriptor.faithCost);
                        break;

                    case ActionDescriptor.EAiActionCategory.Skill:
                        Debug.LogError("ERROR! Checked if can use faith for skill");
                        break;

                    case ActionDescriptor.EAiActionCategory.Unlock:
                        hasFreeFaith = CanUseFaithForUnlock(actionDescriptor.faithCost);
                        break;

                    case ActionDescriptor.EAiActionCategory.EconomyUpgrade:
                        hasFreeFaith = CanUseFaithForEconomyUpgrade(actionDescriptor.faithCost);
                        break;

                    default:
                        hasFreeFaith = true;
                        break;
                }
            }

            return hasFreeFaith &&
                   Cult.cultObject.Money >= actionDescriptor.moneyCost;
        }

        /// <summary>
        /// Checks only faith against the unlock buffer; money is not considered.
        /// </summary>
        public bool CanAffordDogma(Dogma.PossibleDogmas dogma)
        {
            var dogmaDescriptor = GameFlowController.i.PrefabsManager.dogmaDescriptors.FindByType(dogma);
            return CanUseFaithForUnlock(dogmaDescriptor.FaithCost);
        }

        /// <summary>
        /// The score methods below forward to _scenarioProgression, so they need the skirmish
        /// setup.
        /// </summary>
        public void AddProgressScoreToScenario(EComputerScenario scenario, float score)
        {
            _scenarioProgression.AddScore(scenario, score);
        }

        public void AddEconomyScore(EEconomySpending economy, float score)
        {
            _scenarioProgression.AddScore(economy, score);
        }

        public float GetEconomyScore(EEconomySpending scenarioScoreType)
        {
            return _scenarioProgression.EconomyScores[scenarioScoreType];
        }

        /// <summary>
        /// Drives the scenario tracker only after StartAfterFrame has set AiInitialized; Load
        /// clears the flag again.
        /// </summary>
        protected void Update()
        {
            if (AiInitialized)
            {
                _scenarioProgression.CustomUpdate();
            }
        }

        public void InvokeRule(EAIRule rule)
        {
            _scenarioProgression.InvokeRule(rule);
        }

        public void NoActionShouldBeUnlocked()
        {
            _scenarioProgression.InvokeRule(EAIRule.NoActionShouldBeUnlocked);
        }

        public void NoEconomyUpgradeCanBeMade()
        {
            _scenarioProgression.InvokeRule(EAIRule.NoEconomyUpgradeCanBeMade);
        }

        /// <summary>
        /// Writes only when the build type is the enum's default value and decision logging is on.
        /// Each call opens the file named after this game object in persistentDataPath and appends
        /// a line of the form "time; log".
        /// </summary>
        public void LogAiDecision(string log)
        {
            if (GameFlowController.i.versionSettings.BuildType !=
                default(EBuildType))
            {
                return;
            }

            if (GameFlowController.i.GameMechanicsParameters.gameMechanics.shouldLogAIDecisions)
            {
                File.AppendAllText(string.Format("{0}/{1}.log", Application.persistentDataPath, name),
                    string.Format("{0}; {1}\n", Time.time, log));
            }
        }

        /// <summary>
        /// Overwrites the log file with a header, whose column order matches the scenario and
        /// economy score logs, and a start line.
        /// </summary>
        public void StartNewAiDecisionLog()
        {
            if (GameFlowController.i.versionSettings.BuildType !=
                default(EBuildType))
            {
                return;
            }

            if (GameFlowController.i.GameMechanicsParameters.gameMechanics.shouldLogAIDecisions)
            {
                string scenarioScoreLog = "Time;" + " Event;" + " Conquer;" + " Defensive;" + " Harass;" +
                                          " Aggressive;" + " Units;" + " UnitSkills; " + "Resources;" + " Dogmas\n";
                scenarioScoreLog += String.Format("{0}; Game started\n", Time.time);
                File.WriteAllText(string.Format("{0}/{1}.log", Application.persistentDataPath, name),
                    scenarioScoreLog);
            }
        }

        /// <summary>
        /// Skirmish only: squads, scenario and difficulty are stored as integers under keys
        /// prefixed with SavingID, followed by the tracker's own data.
        /// </summary>
        public override void Save(ES3File writer)
        {
            base.Save(writer);

            if (CGC.i.mapSettings.isSkirmish)
            {
                aiSquads.Save(writer);
                writer.Save(string.Format("{0}scenario", SavingID), (int)AiScenario.scenario);
                writer.Save(string.Format("{0}difficulty", SavingID), (int)AiDifficulty.difficulty);
                _scenarioProgression.Save(writer);
            }
        }

        /// <summary>
        /// A missing scenario key loads as -1, which marks a save without skirmish AI data. Squads
        /// are rebuilt before PickScenario so the setter can respecialize them. The tracker loads
        /// last so saved scores overwrite the defaults PickScenario sets.
        /// </summary>
        public override void Load(ES3File reader)
        {
            base.Load(reader);
            //only executed on skirmish load - there is no skirmish information for campaign ai player, its no longer computed
            int aiScenario = reader.Load<int>(String.Format("{0}scenario", SavingID), -1);
            if (aiScenario != -1)
            {
                AiInitialized = false;
                //scenario should be the only thing needed to reinitialize the AI player
                aiSquads = new AiSquads(this);
                aiSquads.OnAllSquadsFilled += AddNewAiSquad;

                aiSquads.Load(reader);
                AssignSquadsToAiSquadsAfterLoad();

                PickScenario((EComputerScenario)aiScenario);

                EDifficulty diff = (EDifficulty)reader.Load<int>(String.Format("{0}difficulty", SavingID));
                PickDifficulty(diff);
                _scenarioProgression.Load(reader);
            }
        }

        /// <summary>
        /// Squads[0] becomes the unassigned-units squad and each later squad gets a new AI wrapper
        /// with the next specialization, raising OnAiSquadCreated.
        /// </summary>
        private void AssignSquadsToAiSquadsAfterLoad()
        {
            //load is executed after player is already loaded
            if (Squads.Any())
            {
                aiSquads.squadForUnassignedUnits = Squads[0];
                //first squad is always added for UI -> _squadForUnassignedUnits
                for (int i = 1; i < Squads.Count; i++)
                {
                    Squad squad = Squads[i];
                    AddNewAiSquad(squad);
                }
            }
        }

        public void TryInvokeFrequencyRule(EAIRule rule)
        {
            _scenarioProgression.TryInvokeFrequencyRule(rule);
        }

        public void BanSoloProphetSquadFor(float banDuration)
        {
            _timeStampWhenProphetCanSoloSquad = CGC.time + banDuration;
        }

        /// <summary>
        /// Adds the prophet to the solo squad, creating it on first use, and records when that
        /// happened.
        /// </summary>
        public void AddToSoloProphetSquad(PersonObject personObject)
        {
            SoloProphetSquad.TryToAdd(prophet);
            _joinSoloProphetSquadTimeStamp = CGC.time;
        }

        /// <summary>
        /// The order of these values follows the Conquer, Defensive, Harass and Aggressive columns
        /// of the log header.
        /// </summary>
        public string LogScenarioScores()
        {
            return String.Format("{0}; {1}; {2}; {3};",
                ScenarioScores[EComputerScenario.Conquer],
                ScenarioScores[EComputerScenario.Defensive],
                ScenarioScores[EComputerScenario.Harass],
                ScenarioScores[EComputerScenario.Aggressive]);
        }

        public List<MapGridCell> CellsWithThreat
        {
            get { return _cellsWithThreat; }
        }

        /// <summary>
        /// Cells pile up, duplicates included, until ClearCellsWithThreat empties the list.
        /// </summary>
        public void AddToCellsWithThreat(MapGridCell cell)
        {
            _cellsWithThreat.Add(cell);
        }

        internal void ClearCellsWithThreat()
        {
            _cellsWithThreat.Clear();
        }

        public string LogEconomyScores()
        {
            return String.Format("{0}; {1}; {2}; {3}",
                EconomyScores[EEconomySpending.Units],
                EconomyScores[EEconomySpending.UnitSkills],
                EconomyScores[EEconomySpending.Resources],
                EconomyScores[EEconomySpending.Dogmas]);
        }

        /// <summary>
        /// Walks backwards because the removal shrinks _observations, and going backwards keeps the
        /// remaining indices valid. Expired entries are taken out of all three lists by reference.
        /// </summary>
        public void RemoveOutdatedObservations()
        {
            int index = _observations.Count;
            while (--index >= 0)
            {
                OnMapObjectObservation observation = _observations[index];
                if (!observation.IsExpired)
                {
                    continue;
                }

                RemoveFromAllObservations(observation);
            }
        }
    }
}
