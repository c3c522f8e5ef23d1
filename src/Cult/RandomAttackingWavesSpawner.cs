/*
 * Spawns waves of attacking units for one owner and sends them along a path of waypoints and
 * targets. Update waits until the level reports it is initialized, then starts a wave after
 * timeToFirstWave and again every _spawningInterval. SpawnWave only arms a wave; Update then
 * spawns one unit at a time until the rounded amount is reached. Each spawned initializer reports
 * back through OnUnitSpawned, and once all have reported, OnAllUnitsSpawned picks a target, gives
 * every unit a path-attack strategy and grows the next wave. Inspector-only methods tidy spawn
 * chances and path points, and Save and Load either keep the spawner or destroy it.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Cult
{
    public class RandomAttackingWavesSpawner : SerializedMonoBehaviour, ISavable
    {
        /// <summary>
        /// When false, Update starts no new waves, but a wave that is already spawning still
        /// finishes, because the per-unit branch is checked separately.
        /// </summary>
        [FormerlySerializedAs("active")] 
        public bool isActive = true;
        /// <summary>
        /// Delay in CGC.time units, counted from when the later initialization ran, not from Start.
        /// </summary>
        public int timeToFirstWave;
        /// <summary>
        /// Limit per wave; once this many priests have been picked, RandomUnitToSpawnData drops
        /// priests from its choices.
        /// </summary>
        public int maxPriestAmountInWave = 1;
        /// <summary>
        /// Base unit count per wave. It may be fractional, is scaled by owned buildings and is
        /// rounded when spawning, and it grows after each completed wave.
        /// </summary>
        public float amount = 5;
        [FormerlySerializedAs("riseOfamount")] 
        public float riseOfAmount = 1;
        /// <summary>
        /// Time between wave starts when waves are independent of difficulty. Otherwise Start adds
        /// 100 minus the map difficulty level, so 10 at level 70 gives 40.
        /// </summary>
        public float howOftenToSpawn = 10;
        [SerializeField] private float _intervalBetweenSpawningUnits = 0.7f;
        /// <summary>
        /// When true, waves grow by riseOfAmount and spawning ignores minimalDifficultyLevel; when
        /// false, the internal _difficulty counter drives both.
        /// </summary>
        public bool independentFromDifficultyLevel = true;
        public bool unitsSpawnOnlyIfOwnerHasCorrectBuilding = true;
        /// <summary>
        /// Scales each wave by the owner's current building count relative to its count at
        /// initialization.
        /// </summary>
        public bool amountOfSpawnedUnitsIsDependingOnOwnedBuildingCount = true;
        public Placement.Owner owner;

        [Space(10)]
        [BoxGroup("Spawning")]
        public List<GameObject> spawningPoints = new List<GameObject>();
        [BoxGroup("Spawning")] [PropertyOrder(2)]
        [SerializeField, ReadOnly] private int _spawnChanceSum;
        [ReadOnly] [BoxGroup("Spawning")] [PropertyOrder(2)] [SerializeField] 
        private int _spawnChanceFreePoints;
        [BoxGroup("Spawning")] [PropertyOrder(2)]
        public List<PossibleSpawn> spawningPossibilities;

        [BoxGroup("Path")] [PropertyOrder(9)] [FormerlySerializedAs("aliveMembers")] [SerializeField, ReadOnly] 
        private List<PersonObject> _aliveMembers = new List<PersonObject>();
        [BoxGroup("Path")] [PropertyOrder(2)]
        public List<PathPoint> wavePath;
        /// <summary>
        /// Read only by PopulateWavePathFromCurrentTargets, which copies these into wavePath when
        /// wavePath is empty.
        /// </summary>
        [Obsolete("Use wavePath with type Target"), BoxGroup("Path"), PropertyOrder(2)]
        [InfoBox("Targets are Obsolete List, left only to read old targets set in inspector")]
        public List<OnMapObject> targets;

        /// <summary>
        /// Attempts made in the current wave, including picks that produced no unit.
        /// </summary>
        private int _unitCounter;
        private float _timeToSpawnUnit;
        /// <summary>
        /// Baseline for the building ratio, taken once in AttackingWavesLaterInitialization.
        /// </summary>
        private int _startBuildingsCount;
        private Cult _ownersCult;
        private Player _enemyPlayer;
        private float _amountToSpawn;
        private int _priestCounter;
        /// <summary>
        /// Starts at 30 and climbs by 1 per completed wave, up to 100, when waves depend on
        /// difficulty; SpawnUnit compares it with minimalDifficultyLevel.
        /// </summary>
        private float _difficulty = 30f;
        /// <summary>
        /// wavePath filtered to waypoints and to targets not owned by the owner's cult; it is
        /// rebuilt before each wave is launched.
        /// </summary>
        private List<PathPoint> _validatedPath;
        /// <summary>
        /// Initializers created for the current wave. Their count is compared with
        /// _currentlySpawnedUnits to tell when every unit has reported.
        /// </summary>
        private List<PersonObjectInitializer> _spawnedInitializers = new List<PersonObjectInitializer>();
        private List<PersonObject> _currentlySpawnedUnits = new List<PersonObject>();
        private bool _initialized;
        private float _initializedTime;
        private bool _firstWaveSpawned;
        private float _spawningInterval;
        private float _lastWaveSpawnTime;
        /// <summary>
        /// Choices for the current wave. It is the same list object as spawningPossibilities when
        /// no building filter applies.
        /// </summary>
        private List<PossibleSpawn> _spawnDataPool = new List<PossibleSpawn>();
        /// <summary>
        /// One spawning point is picked per wave; it serves all of that wave's units and the
        /// closest-target search.
        /// </summary>
        private Vector3 _actualSpawnPointPosition;
        private bool _hasTimeToFirstWaveElapsed;
        /// <summary>
        /// Spawners that are activated when RemoveSpawningPoint removes this spawner's last
        /// spawning point.
        /// </summary>
        public List<RandomAttackingWavesSpawner> enableWavesAfterDisablingThis = new List<RandomAttackingWavesSpawner>();
        /// <summary>
        /// True while units of the current wave are still being spawned; it blocks the next wave
        /// from starting.
        /// </summary>
        private bool _spawnWave;

        /// <summary>
        /// Recomputed from owner on every read and cached in _ownersCult; the enemy case depends on
        /// EnemyPlayer.
        /// </summary>
        private Cult OwnersCult
        {
            get
            {
                switch (owner)
                {
                    case Placement.Owner.localPlayer:
                        OwnersCult = CGC.i.PlayersControler.localPlayer.Cult;
                        break;
                    case Placement.Owner.neutralPlayer:
                        OwnersCult = Cult.NeutralCult();
                        break;
                    case Placement.Owner.enemyPlayer:
                        OwnersCult = EnemyPlayer.Cult;
                        break;
                }
                return _ownersCult;
            }
            set => _ownersCult = value;
        }

        /// <summary>
        /// First player whose cult is neither neutral nor the local player's. It is cached once
        /// found and searched again on each read while none is found.
        /// </summary>
        private Player EnemyPlayer
        {
            get
            {
                if (_enemyPlayer == null)
                {
                    _enemyPlayer = CGC.i.PlayersControler.players.ToList().FirstOrDefault(x => x.Cult != Cult.NeutralCult() && x.Cult != CGC.i.PlayersControler.localPlayer.Cult);
                }
                return _enemyPlayer;
            }
        }

        /// <summary>
        /// Latches to true once the delay has passed, so later reads skip the time check.
        /// </summary>
        private bool HasTimeToFirstWaveElapsed
        {
            get
            {
                if (!_hasTimeToFirstWaveElapsed)
                {
                    _hasTimeToFirstWaveElapsed = CGC.time - _initializedTime >= timeToFirstWave;
                }

                return _hasTimeToFirstWaveElapsed;
            }
        }

        /// <summary>
        /// Replaces person initializers on the path with their person views, so path targets refer
        /// to the objects on the map.
        /// </summary>
        private void OnEnable()
        {
            foreach (var wayPoint in wavePath)
            {
                var personInitializer = wayPoint.target as PersonObjectInitializer;
                if (personInitializer != null)
                {
                    wayPoint.target = personInitializer.PersonView;
                }
            }
        }

        /// <summary>
        /// Registers the wave, migrates old targets into wavePath, moves waypoints to height zero,
        /// and adds a default spawning point and spawn possibility when either list is empty.
        /// </summary>
        void Start()
        {
            CGC.i.PersonManager.RegisterWave(this);
            PopulateWavePathFromCurrentTargets();
            ResetWayPointsHeight();

            if (spawningPoints.Count == 0)
            {
                CreateDefaultSpawningPoint();
            }
            if (spawningPossibilities.Count == 0)
            {
                var newSpawningPossibility = CreateDefaultPossibleSpawn();
                spawningPossibilities.Add(newSpawningPossibility);
            }
            if (independentFromDifficultyLevel)
            {
                _spawningInterval = howOftenToSpawn;
            }
            else
            {
                _spawningInterval = howOftenToSpawn + 100 - CGC.i.mapSettings.dificultyLevel;
            }
        }

        void Update()
        {
            if (!_initialized)
            {
                // Nothing starts until the level reports it is initialized; the later
                // initialization then runs once and starts the first-wave delay.
                if (CGC.i != null && CGC.i.NetworkSceneLauncher != null && CGC.i.NetworkSceneLauncher.LevelInitialized)
                {
                    AttackingWavesLaterInitialization();
                }
            }
            else if (isActive && HasTimeToFirstWaveElapsed)
            {
                // The first wave spawns as soon as the delay passes; later waves follow every
                // _spawningInterval once the previous wave has finished spawning.
                if (!_spawnWave && (!_firstWaveSpawned || CGC.time - _lastWaveSpawnTime >= _spawningInterval))
                {
                    SpawnWave();
                    _lastWaveSpawnTime = CGC.time;
                    _firstWaveSpawned = true;
                }
            }
            
            if (_spawnWave && CGC.time - _timeToSpawnUnit > _intervalBetweenSpawningUnits)
            {
                SpawnUnit();
                _unitCounter++;
                // Example with an interval of 0.7: a wave armed at t=10 spawns its first unit
                // after 10.7, then this becomes 11.4, and the next unit comes after 12.1, so later
                // units are 1.4 apart.
                _timeToSpawnUnit = CGC.time + _intervalBetweenSpawningUnits;

                // Wave size is the scaled amount rounded, so 7.5 gives 8 attempts. If every
                // created initializer has already reported, the wave launches here; otherwise
                // OnUnitSpawned launches it on the last report.
                if (_unitCounter >= Mathf.RoundToInt(_amountToSpawn))
                {
                    _spawnWave = false;
                    if (_spawnedInitializers.Count == _currentlySpawnedUnits.Count)
                    {
                        OnAllUnitsSpawned();
                    }
                }
            }
        }

        /// <summary>
        /// Picks a unit type and instantiates the spawn prefab at the wave's spawning point. When
        /// no type is picked, or its minimal difficulty is above _difficulty, no unit is created,
        /// but Update still counts the attempt.
        /// </summary>
        private void SpawnUnit()
        {
            var spawnData = RandomUnitToSpawnData(_spawnDataPool);
            if (spawnData != null)
            {
                if (independentFromDifficultyLevel || spawnData.minimalDifficultyLevel <= _difficulty)
                {
                    var networkPrefab = GameFlowController.i.PrefabsManager.Other.spawnUnitsModePersonPrefab;
                    var networkObject = networkPrefab.GetComponent<PersonObjectInitializer>();
                    // The prefab's own initializer list is rewritten before Instantiate, so the
                    // copy carries this spawner's owner and scene entry.
                    networkObject.onWhichMissionsToAppear.Clear();
                    networkObject.onWhichMissionsToAppear.Add(new OnWhichLevels(owner, CGC.i.mapSettings.sceneName, false));
                    var unit = Instantiate(networkObject, _actualSpawnPointPosition, Quaternion.identity);
                    // OnUnitSpawned runs when this instance reports its PersonObject; the instance
                    // is counted in _spawnedInitializers right after.
                    unit.RegisterOnInitialized(OnUnitSpawned);
                    unit.OwnersCult = OwnersCult;
                    unit.personType = spawnData.type;
                    // Units start with a move-to-position strategy; InitializeWave sets their
                    // order strategy later.
                    unit.overrideToStrategy = Strategy.PossibleStrategies.MoveToPositionStrategy;
                    if (spawnData.type == EPersonType.Confessor)
                    {
                        unit.confessorFromWavesSpawner = true;
                    }
                    unit.onWhichMissionsToAppear[0].dontSpawnImmediately = false;
                    _spawnedInitializers.Add(unit);
                }
            }
        }

        /// <summary>
        /// Runs once after the level is ready. It makes sure the local team's HQ is a target,
        /// validates the path, records the building baseline, and swaps placement and initializer
        /// targets for their map objects.
        /// </summary>
        private void AttackingWavesLaterInitialization()
        {
            InitializePossibleTargets();
            _startBuildingsCount = OwnersCult.buildings.Count;
            foreach (var pathPoint in _validatedPath)
            {
                // _validatedPath holds the same PathPoint objects as wavePath, so these swaps also
                // change wavePath.
                if (pathPoint.target is BuildingStoryPlacement)
                {
                    pathPoint.target = (pathPoint.target as BuildingStoryPlacement).onMapObject;
                }
                else if (pathPoint.target is PersonObjectInitializer)
                {
                    pathPoint.target = (pathPoint.target as PersonObjectInitializer).PersonView;
                }
            }
            
            _initializedTime = CGC.time;
            _initialized = true;
        }

        /// <summary>
        /// Runs only when wavePath is empty, so points that already exist are not duplicated.
        /// </summary>
        private void PopulateWavePathFromCurrentTargets()
        {
            if (wavePath.Count == 0 && targets.Count > 0)
            {
                foreach (var target in targets)
                {
                    wavePath.Add(new PathPoint(EMovementPoint.Target, target));
                }
            }
        }

        private void ResetWayPointsHeight()
        {
            foreach (var wayPoint in wavePath)
            {
                if (wayPoint.type == EMovementPoint.WayPoint)
                {
                    var pos = wayPoint.target.transform.position;
                    pos.y = 0;
                    wayPoint.target.transform.position = pos;
                }
            }
        }

        /// <summary>
        /// Creates an empty child at the spawner's own position to act as the only spawning point.
        /// </summary>
        private void CreateDefaultSpawningPoint()
        {
            var spawningPoint = new GameObject();
            spawningPoint.transform.parent = transform;
            spawningPoint.transform.localPosition = Vector3.zero;
            spawningPoints.Add(spawningPoint);
        }

        /// <summary>
        /// Appends the local team's HQ as a Target when it is not already one, so the path ends at
        /// that HQ when it was missing.
        /// </summary>
        private void InitializePossibleTargets()
        {
            var team = CGC.i.PlayersControler.localPlayer.Team;
            var hqIsKnown =
                wavePath.Any(pathPoint => pathPoint.type == EMovementPoint.Target && pathPoint.target == team.Hq);
            if (!hqIsKnown)
            {
                wavePath.Add(new PathPoint(EMovementPoint.Target, team.Hq));
            }
            _validatedPath = ValidateTargetsOnPath();
        }

        /// <summary>
        /// Keeps waypoints and those Target points whose cult differs from the owner's, so targets
        /// the owner has captured drop out. It is called again before each launch.
        /// </summary>
        private List<PathPoint> ValidateTargetsOnPath()
        {
            return wavePath.FindAll(x =>
                x != null && x.target != null &&
                (x.type == EMovementPoint.WayPoint || (x.type == EMovementPoint.Target && x.target.Cult != OwnersCult)));
        }

        /// <summary>
        /// Fallback possibility: GodsWarrior with a spawn chance of 100 and no difficulty
        /// requirement.
        /// </summary>
        private PossibleSpawn CreateDefaultPossibleSpawn()
        {
            return new PossibleSpawn
            {
                type = EPersonType.GodsWarrior,
                spawnChance = 100,
                minimalDifficultyLevel = 0
            };
        }

        /// <summary>
        /// Scales the wave by buildings held now against at start: 5 units with 6 of 4 buildings
        /// gives 7.5. A start count of zero leaves the amount unscaled.
        /// </summary>
        private void CalculateAmountOfUnitsToSpawn()
        {
            if (amountOfSpawnedUnitsIsDependingOnOwnedBuildingCount)
            {
                float unitsAmountModificator = _startBuildingsCount > 0 ? (float)OwnersCult.buildings.Count / (float)_startBuildingsCount : 1f;
                _amountToSpawn = amount * unitsAmountModificator;
            }
            else
            {
                _amountToSpawn = amount;
            }
        }

        /// <summary>
        /// Independent waves grow by riseOfAmount, capped at 100. Otherwise _difficulty steps by 1
        /// up to 100, and amount grows only on multiples of 3 + (100 - level) / 30. At level 70
        /// that is every 4th step (32, 36, and so on), adding max(1, riseOfAmount * 70 / 20), which
        /// is 3.5 for a rise of 1.
        /// </summary>
        private void IncreaseAmountOfUnitsToSpawn()
        {
            if (independentFromDifficultyLevel)
            {
                amount += riseOfAmount;
                amount = Mathf.Min(amount, 100);
            }
            else
            {
                if (_difficulty < 100)
                {
                    _difficulty += 1;

                    if (_difficulty % (3 + (100 - CGC.i.mapSettings.dificultyLevel) / 30) == 0)
                    {
                        amount += Mathf.Max(1f, riseOfAmount * CGC.i.mapSettings.dificultyLevel / 20f);
                    }
                }
            }
        }

        /// <summary>
        /// Resets per-wave state, picks a random spawning point, computes the wave size and filters
        /// the choices; Update then spawns the units.
        /// </summary>
        private void SpawnWave()
        {
            _currentlySpawnedUnits.Clear();
            _spawnedInitializers.Clear();
            _priestCounter = 0;
            var spawnPoint = spawningPoints[Random.Range(0, spawningPoints.Count)];
            _actualSpawnPointPosition = spawnPoint.transform.position;
            CalculateAmountOfUnitsToSpawn();
            _spawnDataPool = spawningPossibilities;
            if (unitsSpawnOnlyIfOwnerHasCorrectBuilding)
            {
                // Keeps only types whose unlocking building the owner holds. An empty result means
                // this wave creates no units, although the attempts still run to the full amount.
                _spawnDataPool = spawningPossibilities.FindAll(spawnData => OwnersCult.OwnsBuildingUnlockingUnit(spawnData.type));
            }

            _timeToSpawnUnit = CGC.time;
            _unitCounter = 0;
            _spawnWave = true;
        }

        /// <summary>
        /// The wave is launched once spawning has ended and every created unit has reported in.
        /// </summary>
        private void OnUnitSpawned(PersonObject spawnedUnit)
        {
            _currentlySpawnedUnits.Add(spawnedUnit);

            if (!_spawnWave && _spawnedInitializers.Count == _currentlySpawnedUnits.Count)
            {
                OnAllUnitsSpawned();
            }
        }

        /// <summary>
        /// Revalidates the path and launches the wave if any point remains. The amount grows even
        /// when nothing is launched.
        /// </summary>
        private void OnAllUnitsSpawned()
        {
            _validatedPath = ValidateTargetsOnPath();
            var firstTarget = _validatedPath.FirstOrDefault();
            if (firstTarget != null)
            {
                var actualTarget = firstTarget.target;
                // True when the path has any waypoint; a path made only of Target points aims at
                // the nearest target instead of the first point.
                var targetExists = _validatedPath.Any(pathPoint => pathPoint.type == EMovementPoint.WayPoint);
                if (!targetExists)
                {
                    actualTarget = FindClosestTarget(_actualSpawnPointPosition);
                }
                InitializeWave(actualTarget);
            }

            IncreaseAmountOfUnitsToSpawn();
        }

        /// <summary>
        /// Draws random entries until one is kept, so a chance of 100 always passes and 0 passes
        /// one time in 101. Once maxPriestAmountInWave priests are reached, priests are filtered
        /// out of a local copy only. It returns null when the pool is empty or only priests remain.
        /// </summary>
        private PossibleSpawn RandomUnitToSpawnData(List<PossibleSpawn> spawnDataPool)
        {
            PossibleSpawn spawnData = null;
            while (spawnData == null && spawnDataPool.Count > 0)
            {
                if (_priestCounter == maxPriestAmountInWave)
                {
                    spawnDataPool = spawnDataPool.FindAll(possibleSpawn => possibleSpawn.type != EPersonType.Priest);
                    if (spawnDataPool.Count == 0)
                    {
                        break;
                    }
                }
                
                spawnData = spawnDataPool[Random.Range(0, spawnDataPool.Count)];
                int roll = Random.Range(0, 101);
                if (roll > spawnData.spawnChance)
                {
                    spawnData = null;
                }
                if (spawnData != null && spawnData.type == EPersonType.Priest)
                {
                    _priestCounter++;
                }
            }
            return spawnData;
        }

        /// <summary>
        /// Starts from the first Target point whatever its relation, then moves to any closer
        /// Target that the enemy player's cult marks with the ENEMY relation flag, comparing
        /// squared distances. With no enemy player, the first target is kept.
        /// </summary>
        private OnMapObject FindClosestTarget(Vector3 spawnPointPosition)
        {
            OnMapObject foundTarget = null;
            var startTarget = _validatedPath.FirstOrDefault(pathPoint => pathPoint.type == EMovementPoint.Target);
            if (startTarget != null)
            {
                foundTarget = startTarget.target;
                float minDistance = (spawnPointPosition - foundTarget.transform.position).sqrMagnitude;
                foreach (var pathPoint in _validatedPath)
                {
                    if (pathPoint.type == EMovementPoint.Target)
                    {
                        var testedTarget = pathPoint.target;
                        bool isEnemy = EnemyPlayer != null && (EnemyPlayer.Cult.cultObject.GetRelation(testedTarget.Cult.cultObject) & CultObject.CultRelation.ENEMY) != 0;
                        if ((testedTarget.transform.position - spawnPointPosition).sqrMagnitude < minDistance && isEnemy)
                        {
                            foundTarget = testedTarget;
                            minDistance = (spawnPointPosition - foundTarget.transform.position).sqrMagnitude;
                        }
                    }
                }
            }
            return foundTarget;
        }

        /// <summary>
        /// Gives each spawned unit its interaction and a path-attack strategy aimed at the target's
        /// position, with confessors using the stealth variant, and tracks the unit until it dies
        /// or changes cult.
        /// </summary>
        private void InitializeWave(OnMapObject target)
        {
            foreach (var personInitializer in _spawnedInitializers)
            {
                var personObject = personInitializer.PersonView;
                SetOrderInteraction(personObject);
                if (personObject.PersonType == EPersonType.Confessor)
                {
                    personObject.person.OrderStrategy = new StealthAttackOnPathStrategy(personObject.person, target.transform.position) { wavePath = _validatedPath };
                }
                else
                {
                    personObject.person.OrderStrategy = new AttackOnPathStrategy(personObject.person, target.transform.position) { wavePath = _validatedPath };
                }

                _aliveMembers.Add(personObject);
                personObject.RegisterOnDeath(UnitRemovedFromAttackingWave);
                personObject.OnCultChanged += UnitRemovedFromAttackingWave;
            }
        }

        private void SetOrderInteraction(PersonObject personObject)
        {
            // Units with auto-heal on get a Heal interaction; the rest get their default
            // interaction.
            personObject.person.OrderInteraction = personObject.IsAutoHealOn ? new Heal(personObject.person) : personObject.defaultInteraction;
        }

        /// <summary>
        /// Removes the reporting unit and sweeps destroyed members, which compare equal to null in
        /// Unity. The loop runs backward so that RemoveAt skips no entry.
        /// </summary>
        private void UnitRemovedFromAttackingWave(OnMapObject mapView)
        {
            var unit = mapView as PersonObject;
            if (unit != null)
            {
                _aliveMembers.Remove(unit);
            }

            for (int i = _aliveMembers.Count - 1; i >= 0; i--)
            {
                if (_aliveMembers[i] == null)
                {
                    _aliveMembers.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Runs while the inspector draws. It drops null entries and trims chances in list order so
        /// their total stays at 100 or below; for example, 60 then 50 becomes 60 then 40, leaving 0
        /// free points.
        /// </summary>
        [OnInspectorGUI]
        private void RecalculateSpawnChances()
        {
            _spawnChanceSum = 0;
            for (int i = spawningPossibilities.Count - 1; i >= 0; i--)
            {
                if (spawningPossibilities[i] == null)
                {
                    spawningPossibilities.RemoveAt(i);
                }
            }

            foreach (var spawnData in spawningPossibilities)
            {
                if (spawnData.spawnChance + _spawnChanceSum > 100)
                {
                    var difference = spawnData.spawnChance + _spawnChanceSum - 100;
                    spawnData.spawnChance -= difference;
                }
                _spawnChanceSum += spawnData.spawnChance;
            }

            _spawnChanceFreePoints = 100 - _spawnChanceSum;
        }

        /// <summary>
        /// Inspector pass that migrates old targets, removes points without a target, renames
        /// waypoint objects "WayPoint 0", "WayPoint 1" and so on in path order, then destroys
        /// unreferenced child waypoints.
        /// </summary>
        [OnInspectorGUI]
        private void UpdateWavePathPoints()
        {
            PopulateWavePathFromCurrentTargets();
            int number = 0;
            for (int i = wavePath.Count - 1; i >= 0; i--)
            {
                if (wavePath[i] == null || wavePath[i].target == null)
                {
                    wavePath.RemoveAt(i);
                }
            }
            foreach (var pathPoint in wavePath)
            {
                if (pathPoint.type == EMovementPoint.WayPoint)
                {
                    pathPoint.target.name = string.Format("{0} {1}", pathPoint.type, number);
                    number++;
                }
            }
            ClearWayPointsWithoutReference();
        }

        /// <summary>
        /// Checks only WayPoint components under this spawner; any that no path point targets loses
        /// its whole GameObject.
        /// </summary>
        private void ClearWayPointsWithoutReference()
        {
            var wayPoints = transform.GetComponentsInChildren<WayPoint>();
            for (int i = 0; i < wayPoints.Length; i++)
            {
                var wayPoint = wayPoints[i];
                if (!wavePath.Any(pathPoint => pathPoint.target == wayPoint))
                {
                    DestroyImmediate(wayPoint.gameObject);
                }
            }
        }

        /// <summary>
        /// Draws red debug lines from every spawning point to the first path point, then between
        /// each pair of consecutive points.
        /// </summary>
        [OnInspectorGUI]
        private void DrawAttackPath()
        {
            if (wavePath.Count > 0)
            {
                foreach (var spawnPoint in spawningPoints)
                {
                    Debug.DrawLine(spawnPoint.transform.position, wavePath[0].target.Position, Color.red);
                }
            }

            if (wavePath.Count > 1)
            {
                for (int i = 0; i < wavePath.Count - 1; i++)
                {
                    Debug.DrawLine(wavePath[i].target.Position, wavePath[i + 1].target.Position, Color.red);
                }
            }
        }

        /// <summary>
        /// When the last spawning point is removed, this spawner's GameObject is deactivated and
        /// each non-null follow-up spawner is activated.
        /// </summary>
        public void RemoveSpawningPoint(GameObject spawningPoint)
        {
            spawningPoints.Remove(spawningPoint);
            if (spawningPoints.Count == 0)
            {
                gameObject.SetActive(false);
                foreach (var randomAttackingWavesSpawner in enableWavesAfterDisablingThis)
                {
                    if (randomAttackingWavesSpawner != null)
                    {
                        randomAttackingWavesSpawner.gameObject.SetActive(true);
                    }
                }
            }
        }

        #region Save and Load methods

        /// <summary>
        /// The name followed by the integer-truncated x and y position, so "Wave" at (12.7, 0.3)
        /// gives "Wave120"; the setter ignores assignments.
        /// </summary>
        public string SavingID 
        {
            get => $"{gameObject.name}{(int)transform.position.x}{(int)transform.position.y}"; 
            set {} 
        }
        public List<string> PrimitiveFields { get; }

        /// <summary>
        /// Writes a marker that this wave still exists, then its primitive fields through
        /// SaveGameManager.
        /// </summary>
        public void Save(ES3File writer)
        {
            writer.Save($"{SavingID}waveExists", true);
            SaveGameManager.Instance.SavePrimitiveData(writer, this);
        }

        public void Load(ES3File reader)
        {
            // A save without the marker reads as false and destroys this spawner, so waves that
            // were absent at save time are removed on load.
            bool thisWaveExists = reader.Load($"{SavingID}waveExists", false);
            if (!thisWaveExists)
            {
                Destroy(gameObject);
            }
            else
            {
                SaveGameManager.Instance.LoadPrimitiveData(reader, this);
            }
        }

        #endregion
    }
}
