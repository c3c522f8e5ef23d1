/*
 * Periodically releases neutral citizens from an unowned entrance building. Every second after
 * game launch, a countdown runs while spawning is allowed; when it reaches zero, a wave of
 * citizens starts and later citizens in the wave follow at short random delays. Only the master
 * client creates citizens, and each one walks to a random walkable point and stays tracked until
 * it dies or changes cult, which caps how many one entrance keeps nearby. A world-space text shows
 * the countdown, and Save/Load keep the tracked list and restore its event hooks.
 */
using Cult;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UndergroundEntranceSpawner : Building {
    [SerializeField]
    private Text _timer;

    [SerializeField]
    private Transform _spawnpoint;

    /// <summary>
    /// Static counter shared by all spawners; each Awake takes the next id, so after N spawners
    /// have awoken it equals N.
    /// </summary>
    private static int _metroMaxId         = 0;
    private int _metroId;

    private bool _spawnerBlocked           = false;
    private int _citizensToSpawn           = 0;

    private float _lastTimeChecked        = 0f;
    private int _timeToSpawn               = 0;

    private ColorCoding.Underground _undergroundColors                 = null;
    private NetworkSceneLauncher _networkSceneLauncher               = null;
    private MapSettings.UndergroundStatistics _statistics            = null;
    private LevelControl _levelControl                               = null;
    private Player _neutralPlayer                                    = null;

    /// <summary>
    /// Citizens released by this spawner that haven't died or changed cult yet.
    /// </summary>
    private List<OnMapObject> _nerbyCitizensList = new List<OnMapObject>();

    /// <summary>
    /// _lastSpawnTimeStamp and _spawnCitizenOffset pace the citizens within a wave.
    /// </summary>
    private float _lastSpawnTimeStamp;
    private float _spawnCitizenOffset;
    private StatisticsData _statisticsData;

    private LevelControl LevelControl {
        get {
            if (_levelControl == null) {
                _levelControl = CGC.i.LevelControl;
            }

            return _levelControl;
        }
    }

    private Player NeutralPlayer {
        get {
            if (_neutralPlayer == null) {
                _neutralPlayer = CGC.i.PlayersControler.Neutral;
            }

            return _neutralPlayer;
        }
    }

    public override bool CanBeSelected => false;

    private ColorCoding.Underground Colors {
        get {
            if (_undergroundColors == null) {
                _undergroundColors = CGC.i.colorCoding.underground;
            }

            return _undergroundColors;
        }
    }

    private NetworkSceneLauncher NetworkSceneLauncher {
        get {
            if (_networkSceneLauncher == null) {
                _networkSceneLauncher = CGC.i.NetworkSceneLauncher;
            }

            return _networkSceneLauncher;
        }
    }

    private MapSettings.UndergroundStatistics Statistics {
        get {
            if (_statistics == null) {
                _statistics = CGC.i.mapSettings.undergroundStatistics;
            }

            return _statistics;
        }
    }

    public override StatisticsData StatisticsData {
        get {
            if (_statisticsData == null) {
                _statisticsData = new StatisticsData(Statistics);
            }

            return _statisticsData;
        }
    }

    protected override void Awake() {
        base.Awake();

        BuildingType = BuildingTypeDescriptor.TypesOfBuildings.UndergroundEntranceSpawner;
        // No cult, so the entrance has no owner.
        Cult = null;
        _metroId = _metroMaxId++;
    }
    protected override void Start() {
        base.Start();

        // Staggers first waves by id using integer math. spawnInterval 60 with 3 spawners gives
        // 60, 40 and 20 seconds; interval 10 gives 10, 7 and 4, because 10 / 3 is 3.
        int offset = Statistics.spawnInterval / _metroMaxId * _metroId;
        _timeToSpawn = Statistics.spawnInterval - offset;
    }

    protected void Update() {
        // Wave continuation, checked every frame: spawns the next citizen after the random delay,
        // and drops the rest of the wave if a limit has been reached.
        if (_citizensToSpawn > 0 && CGC.time - _lastSpawnTimeStamp > _spawnCitizenOffset) {
            if (CanSpawn()) {
                SpawnCitizen();
            }

            else {
                _citizensToSpawn = 0;
            }
        }

        // Once-per-second tick after game launch. The countdown advances only while spawning is
        // allowed, so a blocked entrance pauses it rather than resetting it.
        if (CGC.time - _lastTimeChecked >= 1f && NetworkSceneLauncher.gameLaunched) {
            _lastTimeChecked = CGC.time;

            if (CanSpawn()) {
                _spawnerBlocked = false;
                _timeToSpawn--;

                if (_timeToSpawn <= 0f) {
                    _citizensToSpawn = Statistics.spawnQuantity;
                    // The first citizen of the wave spawns now, and the rest follow through the
                    // per-frame branch above.
                    SpawnCitizen();

                    _timeToSpawn = Statistics.spawnInterval;
                }
            }

            else {
                _spawnerBlocked = true;
            }

            UpdateTimer();
        }
    }

    private bool CanSpawn() {
        return _nerbyCitizensList.Count < Statistics.maxCitizensNearUnderground && CountGlobalCitizens() < Statistics.spawnLimit;
    }

    private int CountGlobalCitizens() {
        return NeutralPlayer.GetListOfUnitsOfType(EPersonType.ModelCitizen).Count;
    }

    private void SpawnCitizen() {
        // When no walkable point is found or the spawn returns nothing, no counter or timestamp
        // changes, so Update tries again next frame.
        if (PhotonNetwork.isMasterClient) { 
            Vector3? navmeshPosition = FindNearbyRandomNavmeshPosition();

            if (navmeshPosition.HasValue) {
                // The citizen appears at _spawnpoint and then walks to the sampled point.
                GameObject citizenObject = LevelControl.SpawnPerson(_spawnpoint.position);

                if (citizenObject != null) {
                    PersonObject citizenPerson = citizenObject.GetComponent<PersonObject>();
                    citizenPerson.Init();
                    citizenPerson.CreateOrUpdateModel();
                    citizenPerson.MovementCommander.NewDestination(navmeshPosition.Value);

                    UpdateNearbyCitizensCount(citizenPerson);

                    GenerateSpawnCitizenOffset();
                    _lastSpawnTimeStamp = CGC.time;

                    _citizensToSpawn--;
                }
            }
        }
    }

    private void GenerateSpawnCitizenOffset() {
        // The next delay falls between 0.4 and 0.6 s.
        _spawnCitizenOffset = 0.5f + Random.Range(-0.1f, 0.1f);
    }

    private Vector3? FindNearbyRandomNavmeshPosition() {
        Vector3? result = null;
        const int POSITIONS_CHECK = 100;

        for (int i = 0; i < POSITIONS_CHECK && result == null; ++i) {
            // Samples a sphere of radius undergroundSpawnRange and flattens it to y 0, giving a
            // point in a disc around the entrance; it makes up to 100 tries and returns null if
            // none is walkable.
            Vector3 position = transform.position + Random.insideUnitSphere * Distances.undergroundSpawnRange;
            position.y = 0f;
            if (MovementCommander.IsWalkable(position)) {
                result = position;
            }
        }

        return result;
    }

    /// <summary>
    /// Both events call DecrementNearbyCitizens, which unsubscribes from both, so the citizen
    /// leaves the list on whichever event happens first.
    /// </summary>
    private void UpdateNearbyCitizensCount(OnMapObject citizen) {
        citizen.OnCultChanged += DecrementNearbyCitizens;
        citizen.RegisterOnDeath(DecrementNearbyCitizens);
        _nerbyCitizensList.Add(citizen);
    }

    private void DecrementNearbyCitizens(OnMapObject citizen) {
        citizen.UnregisterOnDeath(DecrementNearbyCitizens);
        citizen.OnCultChanged -= DecrementNearbyCitizens;
        _nerbyCitizensList.Remove(citizen);
    }

    private void UpdateTimer() {
        string result;
        Color timerColor;

        // Shows "-- : --" in the blocked colour while CanSpawn failed on the last tick.
        if (_spawnerBlocked) {
            result = "-- : --";
            timerColor = Colors.blockedTimer;
        }

        else {
            // For example, 75 gives minutes 1 and seconds 15, shown as "01 : 15". secondString
            // holds the padded minutes and minutesString the padded seconds, so the text reads
            // minutes first.
            int minutes = _timeToSpawn / 60;
            int seconds = _timeToSpawn - minutes * 60;

            string secondString = AdjustTimeFormat(minutes);
            string minutesString = AdjustTimeFormat(seconds);

            result = string.Format("{0} : {1}", secondString, minutesString);
            timerColor = Colors.defaultTimer;
        }
        _timer.text = result;
        _timer.color = timerColor;
    }
    string AdjustTimeFormat(int time) {
        // Pads 0 to 9 with a leading zero: 7 becomes "07", and 15 stays "15".
        bool under10 = time / 10 == 0;
        string leftString = under10 ? "0": string.Empty;

        return leftString + time;
    }

    private void OnDrawGizmosSelected() {
        if (GameFlowController.i.GameMechanicsParameters != null) {
            Gizmos.color = Color.green;
            float range = GameFlowController.i.GameMechanicsParameters.distances.undergroundSpawnRange;
            // Shows the spawn sampling range around the entrance when it is selected.
            Gizmos.DrawWireSphere(transform.position, range);
        }
    }

    public override void Save(ES3File writer) {
        base.Save(writer);

        SaveGameManager.Instance.SaveAllMapObjectReferencesData(writer, this);
        SaveGameManager.Instance.SavePrimitiveData(writer, this);
    }

    public override void Load(ES3File reader) {
        base.Load(reader);

        SaveGameManager.Instance.LoadAllMapObjectReferencesData(reader, this);
        SaveGameManager.Instance.LoadPrimitiveData(reader, this);

        // Rehooks the cult-change and death handlers for each restored citizen, as
        // UpdateNearbyCitizensCount does for new ones.
        for (int i = 0; i < _nerbyCitizensList.Count; ++i) {
            _nerbyCitizensList[i].OnCultChanged += DecrementNearbyCitizens;
            _nerbyCitizensList[i].RegisterOnDeath(DecrementNearbyCitizens);
        }
    }
}
