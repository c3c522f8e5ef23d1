/*
 * Keeps scene-wide lists of map objects (buildings, temples, mines, persons and non-physical
 * objects) and is the hub other systems call when those objects appear, die or are removed.
 * Removal walks every person so that scanners and targets stop pointing at the object that went
 * away. Each CustomUpdate it glides the camera toward a chosen point, sets music intensity from
 * recent fighting, and runs the registered IUpdateable callbacks. It also handles unit-cycling and
 * quick-select commands and the health-bar display mode. Save writes buildings, a person count,
 * each person and then cross-references; Load respawns that many persons before resolving
 * references by saving ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace Cult
{
    /// <summary>
    /// Registers itself on CGC.i in Awake, so it must exist before other code reads
    /// CGC.i.PersonManager; its CustomUpdate is called from outside rather than from a Unity
    /// Update.
    /// </summary>
    public class PersonManager : MonoBehaviour, ISavable
    {
        public List<Building> Buildings = new List<Building>();
        public List<Temple> Temples = new List<Temple>();
        public List<Mine> Mines = new List<Mine>();
        public List<BoundPoint> BoundPoints = new List<BoundPoint>();
        public List<OnMapObject> OnMapObjects = new List<OnMapObject>();
        /// <summary>
        /// Objects tracked apart from OnMapObjects; FindOnMapObjectBySavingId searches this list
        /// after the main one.
        /// </summary>
        public List<OnMapObject> nonPhisicalOnMapObjects = new List<OnMapObject>();
        /// <summary>
        /// Callbacks run by UpdateUpdateables on each CustomUpdate; AddUpdateable keeps entries
        /// unique.
        /// </summary>
        private List<IUpdateable> _updateables = new List<IUpdateable>();

        public float minDistance = 10f;
        /// <summary>
        /// Fraction of the camera's up vector subtracted from its forward vector in FindNextPerson,
        /// so the floor ray points slightly lower than the view direction.
        /// </summary>
        public float oIlePomnozycMainCamTransformUp = 0.25f;
        /// <summary>
        /// When true the camera snaps or lerps to nextPosition; when false it first moves at a
        /// fixed speed and switches this back to true once within 10 units.
        /// </summary>
        public bool lerping = true;
        internal bool showSelectionCircles = true;
        /// <summary>
        /// Offset from the camera to the floor point it looks at. It is kept between calls, so a
        /// raycast that misses reuses the last offset, or zero before any hit.
        /// </summary>
        private Vector3 _differVector = new Vector3(0, 0, 0);
        private List<PersonObjectInitializer> _personInitializers = new List<PersonObjectInitializer>();

        internal List<RandomAttackingWavesSpawner> attackingWaves = new List<RandomAttackingWavesSpawner>();
        /// <summary>
        /// Only the waves that DisableAttackingWaves switched off, so EnableAttackingWaves turns
        /// back on just those and leaves waves that were already inactive alone.
        /// </summary>
        private List<RandomAttackingWavesSpawner> _deactivatedWaves = new List<RandomAttackingWavesSpawner>();

        /// <summary>
        /// Seconds since a person's last fight during which CountFightingUnits still counts it as
        /// fighting.
        /// </summary>
        private const float TIME_STAMP_FROM_FIGHT = 2f;

        public List<PersonObject> Persons;
        public List<PersonObject> specialsList;

        /// <summary>
        /// Camera target computed by FindNextPerson; CustomUpdate moves the camera toward it while
        /// goingToObject is set.
        /// </summary>
        public Vector3 nextPosition;
        /// <summary>
        /// World position of the thing the camera should frame; FindNextPerson reads it to compute
        /// nextPosition.
        /// </summary>
        public Vector3 perspos;
        public int totalBelieversCount;
        /// <summary>
        /// Speed factor for the non-lerping camera move: each step covers fixedDeltaTime / 3 *
        /// distance units.
        /// </summary>
        public float distance;
        public int currentTypeIndex;
        internal bool goingToObject;

        private GameObject _mainCamera;
        private Vector3 _newPos;
        private Vector3 _hitv;
        /// <summary>
        /// Running 30-second countdown that lowers the music after fighting stops; null when none
        /// is running, so only one is started at a time.
        /// </summary>
        private Coroutine _delayedChange;
        /// <summary>
        /// Set once fighting has raised the music, so the calm-down path in CountFightingUnits runs
        /// only after there has been combat.
        /// </summary>
        private bool _musicBool;
        private float _lastTimeCount;
        private float _lastTimeQuadTree;
        private float _lastTimeGridUpdate;
        /// <summary>
        /// Cursor shared by NextPerson, NextEnemy and NextAlly, so cycling continues from wherever
        /// the last of them stopped.
        /// </summary>
        private int _currentPersonIndex;
        private List<PersonObject> _notUnderProphet;
        /// <summary>
        /// Position in the local cult's believers where PickNextBlank starts its next search.
        /// </summary>
        private int _currentBlankIndex;

        private UserSettings _userSettings;

        private int _interactableBuildingsCount;

        private GameMechanicsParameters.Distances _distances;

        public event Action OnBarsModeChanged;
        private event UnityAction<PersonObject> _onPersonSelected;
        private event UnityAction<PersonObject> _onPersonDeselected;
        private event UnityAction<PersonObject> _onPersonDeath;
        private event UnityAction<PersonObject> _onPersonCultChange;
        private event UnityAction<PersonObject> _onPersonPromote;
        private event UnityAction<OnMapObject> _onMapObjectBeingSeen;
        private event UnityAction<float> _onPersonHealthChange;
        private event UnityAction<float> _onPersonFaithChange;
        private IList<Building> _undergroundSpawners;

        /// <summary>
        /// Read from GameFlowController on first access and cached after that.
        /// </summary>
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

        public UserSettings UserSettings
        {
            get
            {
                if (_userSettings == null)
                {
                    _userSettings = GameFlowController.i.userSettings;
                }

                return _userSettings;
            }
        }

        internal EBarsMode BarsMode { get; private set; }

        /// <summary>
        /// Resolved from the mouse camera on first access and cached; the camera-movement code all
        /// works through this object.
        /// </summary>
        public GameObject MainCam
        {
            get
            {
                if (_mainCamera == null)
                {
                    _mainCamera = CGC.i.mouseCamera.gameObject;
                }

                return _mainCamera;
            }
        }

        public string SavingID { get; set; }
        public List<string> PrimitiveFields { get; }

        /// <summary>
        /// Counts interactable buildings and caches the result; while the count is zero it is
        /// recomputed on every access.
        /// </summary>
        public int InteractableBuildingsCount
        {
            get
            {
                if (_interactableBuildingsCount == 0)
                {
                    _interactableBuildingsCount = Buildings.Count(building => building.IsInteractable);
                }

                return _interactableBuildingsCount;
            }
        }

        public List<HQ> Hqs
        {
            get => _hqs;
        }

        /// <summary>
        /// Built on first access by filtering Buildings for UndergroundEntranceSpawner, and the
        /// same list is returned after that.
        /// </summary>
        public IList<Building> UndergroundSpawners
        {
            get
            {
                if (_undergroundSpawners == null)
                {
                    _undergroundSpawners = Buildings.Where(building => building is UndergroundEntranceSpawner).ToList();
                }

                return _undergroundSpawners;
            }
        }

        /// <summary>
        /// Replaces the serialized OnMapObjects and Persons with empty lists and publishes this
        /// instance on CGC.i before other objects' Start methods run.
        /// </summary>
        private void Awake()
        {
            OnMapObjects = new List<OnMapObject>();
            Persons = new List<PersonObject>();
            CGC.i.PersonManager = this;
            _notUnderProphet = new List<PersonObject>();
            BarsMode = GameFlowController.i.GameMechanicsParameters.barsSettings.barsMode;
            CGC.i.persistentUI.InitializeGlossary();
        }

        private void Start()
        {
            specialsList = new List<PersonObject>();
            // Any change to the default bar display or cutoff distance settings resets BarsMode;
            // OnDestroy removes this handler.
            UserSettings.OnSettingsChanged += OnSettingsChanged;
            SetDefaultBarMode();
            // Unity's overloaded null check also matches destroyed objects, so this drops entries
            // left behind by destroyed persons and buildings.
            Persons.RemoveAll(x => x == null);
            Buildings.RemoveAll(x => x == null);
            // Specials cannot be built until the network scene reports all players ready, so a
            // coroutine waits for that.
            StartCoroutine(CreateLists());
        }

        private void OnSettingsChanged(ESetting setting)
        {
            if (setting == ESetting.DefaultUnitBarsDisplay || setting == ESetting.CutoffMemberBarsDistance)
            {
                SetDefaultBarMode();
            }
        }

        private void SetDefaultBarMode()
        {
            BarsMode = UserSettings.defaultBarsMode;
            BarsModeChanged();
        }

        /// <summary>
        /// Throttled fight counting runs first, then the camera glide and the squad-list refresh,
        /// and the IUpdateable callbacks run last.
        /// </summary>
        internal void CustomUpdate()
        {
            CountFightingUnits();

            // Middle-mouse drag or any scroll cancels an automatic glide, so the player's own
            // camera input wins.
            if (Input.GetMouseButton(2) || Input.mouseScrollDelta.y != 0)
                goingToObject = false;

            if (goingToObject)
            {
                if (lerping)
                {
                    // Used as a squared distance: within it the camera closes in by a
                    // Time.deltaTime fraction of the gap each frame, and beyond it the camera
                    // jumps straight to the target.
                    var distanceSQR = Distances.lerpingCameraMovementDistance;

                    if ((MainCam.transform.position - nextPosition).sqrMagnitude < distanceSQR)
                    {
                        MainCam.transform.position = Vector3.Lerp(MainCam.transform.position, nextPosition, Time.deltaTime);
                    }
                    else
                        MainCam.transform.position = nextPosition;
                }
                else
                {
                    // 100 is 10 squared: the camera moves at constant speed until within 10 units,
                    // then snaps and goes back to lerping for the next glide.
                    if ((MainCam.transform.position - nextPosition).sqrMagnitude > 100)
                    {
                        MainCam.transform.position = Vector3.MoveTowards(MainCam.transform.position, nextPosition, Time.fixedDeltaTime / 3 * distance);
                    }
                    else
                    {
                        lerping = true;
                        MainCam.transform.position = nextPosition;
                    }
                }

                // Once the camera is within minDistance the glide ends, and name labels are turned
                // to face the new view direction.
                if ((MainCam.transform.position - nextPosition).magnitude < minDistance)
                {
                    AllPeopleLookAtCamera();
                    goingToObject = false;
                }
            }

            if (CGC.i.NetworkSceneLauncher != null && CGC.i.NetworkSceneLauncher.AllReady)
                CreateSquadsList();

            UpdateUpdateables();
        }

        private void UpdateUpdateables()
        {
            // Iterating backwards lets a callback remove itself from _updateables during its own
            // CustomUpdate without skipping the entry after it.
            for (var i = _updateables.Count - 1; i >= 0; i--)
            {
                try
                {
                    _updateables[i].CustomUpdate();
                }
                catch (Exception ex)
                {
                    // The exception is logged and the loop goes on, so one failing callback does
                    // not stop the rest for this frame.
                    Debug.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Starts a glide toward the local prophet and also selects it; does nothing if the prophet
        /// is null.
        /// </summary>
        public void goToProphet()
        {
            var prophet = CGC.i.PlayersControler.localPlayer.prophet;
            if (prophet != null)
            {
                perspos = prophet.transform.position;
                nextPosition = FindNextPerson();
                goingToObject = true;
                CGC.i.PlayersControler.localPlayer.SelectProphet();
            }
        }

        /// <summary>
        /// Changes the selection particles only on believers that are already selected; the flag
        /// also applies to later selections through showSelectionCircles.
        /// </summary>
        public void ToggleSelectionCircles(bool show)
        {
            showSelectionCircles = show;

            foreach (var person in CGC.i.PlayersControler.localPlayer.Cult.belivers)
            {
                if (person.isSelected)
                {
                    person.SetSelectParticle(show);
                }
            }
        }

        /// <summary>
        /// Cleans up after a death without taking the object out of OnMapObjects or Persons: the
        /// person is removed from every player's cult, and other units' scanners and targets are
        /// updated.
        /// </summary>
        internal void RemoveOnMapObjectFromListWhenDead(OnMapObject deadObject)
        {
            var person = deadObject as PersonObject;
            if (person != null)
            {
                foreach (var player in CGC.i.PlayersControler.players)
                {
                    player.Cult.RemoveBeliever(person);

                    // AI observation lists are cleared only when fog of war is off or the object
                    // was visible to the local player's opponent.
                    if (!FogOfWar.initialized || deadObject.IsShownForLocalPlayerOpponent)
                    {
                        if (player is ComputerPlayer playerAi)
                        {
                            playerAi.RemoveFromAllObservations(deadObject);
                        }
                    }
                }

                _notUnderProphet.Remove(person);
            }

            foreach (PersonObject per in Persons)
            {
                // The unit-scanner cleanup applies only when the dead object is a person; the
                // retarget check below runs for any object.
                if (person != null && per.TargetChooser.scanner != null && per.TargetChooser.scanner.units != null)
                {
                    per.TargetChooser.scanner.RemoveFromUnits(person.MovementCommander.unit);
                }

                if (per.Target == deadObject)
                {
                    // Units that were aimed at the dead object pick a new strategy and target.
                    per.RefreshStrategyAndReTarget();
                }
            }
        }

        /// <summary>
        /// Runs its body at most once per game second. It counts persons that fought within
        /// TIME_STAMP_FROM_FIGHT seconds and maps that count to a music intensity.
        /// </summary>
        public void CountFightingUnits()
        {
            if (CGC.time - _lastTimeCount < 1f)
            {
                return;
            }

            _lastTimeCount = CGC.time;
            int countFight = 0;
            foreach (PersonObject pers in Persons)
            {
                if (CGC.time - pers.lastTimeFight <= TIME_STAMP_FROM_FIGHT)
                {
                    countFight++;
                }
            }

            // No fighting after earlier combat: intensity drops to 2.5 and a single 30-second
            // timer is started; any fight in a later check cancels that timer.
            if (countFight == 0 && _musicBool)
            {
                AudioController.ChangeMusicIntensity(2.5f);
                if (_delayedChange == null)
                {
                    _delayedChange = StartCoroutine(DelayedChangeMusicIntensity());
                }
            }
            else
            {
                if (_delayedChange != null)
                {
                    StopCoroutine(_delayedChange);
                    _delayedChange = null;
                }
            }

            // 1 to 29 fighters give intensity 5 and mark that combat has happened; more than 30
            // give 3.5.
            if (countFight > 0 && countFight < 30)
            {
                AudioController.ChangeMusicIntensity(5);
                _musicBool = true;
            }

            if (countFight > 30)
            {
                AudioController.ChangeMusicIntensity(3.5f);
            }
        }

        /// <summary>
        /// Runs only if no fighting resumes for 30 seconds; it then lowers the music to 0, clears
        /// the combat flag and clears its own handle so a new countdown can start.
        /// </summary>
        private IEnumerator DelayedChangeMusicIntensity()
        {
            yield return new WaitForSeconds(30f);
            _musicBool = false;
            AudioController.ChangeMusicIntensity(0f);
            _delayedChange = null;
        }

        /// <summary>
        /// Fully unregisters an object: its fog revealer is removed when fog of war is enabled, it
        /// leaves OnMapObjects, Persons and every building sub-list that applies, and units
        /// targeting it call ReTarget.
        /// </summary>
        internal void RemoveOnMapObject(OnMapObject removedObject)
        {
            if (GameFlowController.i.GameMechanicsParameters.gameMechanics.FogOfWar && removedObject.HasFowRevealer)
                removedObject.RemoveFowRevealer();
            OnMapObjects.Remove(removedObject);

            var person = removedObject as PersonObject;
            if (person != null)
            {
                Persons.Remove(person);
                _notUnderProphet.Remove(person);
            }

            // Observation lists are cleared only when fog of war is off or the object was shown to
            // the local player's opponent.
            if (!FogOfWar.initialized || removedObject.IsShownForLocalPlayerOpponent)
            {
                CGC.i.PlayersControler.RemoveFromAllObservations(removedObject);
            }

            foreach (PersonObject per in Persons)
            {
                if (person != null && per.TargetChooser.scanner != null && per.TargetChooser.scanner.units != null)
                {
                    per.TargetChooser.scanner.RemoveFromUnits(person.MovementCommander.unit);
                }

                if (per.Target == removedObject)
                {
                    per.ReTarget();
                }
            }

            // Temples and mines are also Buildings, so they are removed from Buildings and from
            // their own list.
            var building = removedObject as Building;
            if (building != null)
            {
                Buildings.Remove(building);

                var temple = removedObject as Temple;
                if (temple != null)
                {
                    Temples.Remove(temple);
                }

                var mine = removedObject as Mine;
                if (mine != null)
                {
                    Mines.Remove(mine);
                }
            }
        }

        /// <summary>
        /// Linear search by storyId that returns the first match, or null when no person has that
        /// ID.
        /// </summary>
        internal PersonObject getPersonWithStoryID(string iD)
        {
            for (int i = 0; i < Persons.Count; i++)
            {
                if (Persons[i].storyId == iD)
                {
                    return Persons[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Same glide as goToProphet but reads the prophet without a null check and leaves the
        /// selection as it is.
        /// </summary>
        public void goToMyProphetPosition()
        {
            perspos = CGC.i.PlayersControler.localPlayer.prophet.transform.position;
            nextPosition = FindNextPerson();
            goingToObject = true;
        }

        /// <summary>
        /// Frames the first unit of the selected squad without changing the selection; ignored
        /// while the camera is deactivated.
        /// </summary>
        public void GotoChosenPersonPositionButDontChoose()
        {
            if (CGC.i.mouseCamera.cameraDeactivated) return;
            var chosed = CGC.i.PlayersControler.localPlayer.SelectedSquad.First;
            if (chosed != null)
            {
                perspos = chosed.transform.position;
                nextPosition = FindNextPerson();
                goingToObject = true;
            }
        }

        public void GotoPersonPositionButDontChoose(GameObject obj)
        {
            if (!CGC.i.mouseCamera.cameraDeactivated)
            {
                perspos = obj.transform.position;
                nextPosition = FindNextPerson();
                goingToObject = true;
            }
        }
        
        public void MoveCameraToPosition(Vector3 position)
        {
            if (!CGC.i.mouseCamera.cameraDeactivated)
            {
                perspos = position;
                nextPosition = FindNextPerson();
                goingToObject = true;
            }
        }

        /// <summary>
        /// Turns each label to face along the camera's forward direction, so text reads straight-on
        /// after the camera has moved.
        /// </summary>
        public void AllPeopleLookAtCamera()
        {
            foreach (PersonObject pers in Persons)
            {
                if (pers != null && pers.descriptions != null)
                    pers.descriptions.transform.LookAt(pers.transform.position + MainCam.transform.forward);
            }
        }

        /// <summary>
        /// Polls once per frame until the network scene launcher exists and reports all ready, then
        /// builds the specials list once.
        /// </summary>
        IEnumerator CreateLists()
        {
            while (CGC.i.NetworkSceneLauncher == null || !CGC.i.NetworkSceneLauncher.AllReady)
            {
                yield return null;
            }

            CreateSpecialsList();
        }

        /// <summary>
        /// Keeps the local prophet at index 0, then appends special units and persons flagged for
        /// the story panel, skipping any already listed.
        /// </summary>
        public void CreateSpecialsList()
        {
            if (!specialsList.Contains(CGC.i.PlayersControler.localPlayer.prophet))
            {
                specialsList.Add(CGC.i.PlayersControler.localPlayer.prophet);
                // Inserts at the front by appending and then shifting: [A,B] becomes [A,B,P], then
                // [A,A,B], and then [P,A,B] once slot 0 is written.
                for (int i = specialsList.Count - 1; i >= 1; i--)
                {
                    specialsList[i] = specialsList[i - 1];
                }

                specialsList[0] = CGC.i.PlayersControler.localPlayer.prophet;
            }

            foreach (PersonObject u in CGC.i.PlayersControler.localPlayer.Cult.specialUnits)
            {
                if (!specialsList.Contains(u))
                {
                    specialsList.Add(u);
                }
            }

            foreach (PersonObject personObject in CGC.i.PersonManager.Persons)
            {
                if (personObject.shouldBeDisplayedOnStoryUnitsPanel && !specialsList.Contains(personObject))
                {
                    specialsList.Add(personObject);
                }
            }
        }

        public void CreateSquadsList()
        {
            CGC.i.ListVisualizer.VisualizeSquads(CGC.i.PlayersControler.localPlayer.Squads);
        }
        
        /// <summary>
        /// Moves the cursor to the next living person, wrapping at the end of Persons, and leaves
        /// it one past the person found.
        /// </summary>
        public void NextPerson()
        {
            goingToObject = true;
            if (_currentPersonIndex == Persons.Count)
                _currentPersonIndex = 0;
            while (Persons[_currentPersonIndex].GetComponent<PersonObject>().person.IsDead || Persons[_currentPersonIndex] == null)
            {
                _currentPersonIndex++;
                if (Persons.Count == _currentPersonIndex)
                    _currentPersonIndex = 0;
            }
            _currentPersonIndex++;
        }
        /// <summary>
        /// Advances past the current index to the next living person outside the local player's
        /// cult, then NextPerson moves the cursor one past that person.
        /// </summary>
        public void NextEnemy()
        {
            _currentPersonIndex++;
            if (Persons.Count <= _currentPersonIndex)
                _currentPersonIndex = 0;
            while (CGC.i.PlayersControler.localPlayer.Cult == Persons[_currentPersonIndex].GetComponent<PersonObject>().person.pObj.Cult ||
                   (Persons[_currentPersonIndex].GetComponent<PersonObject>().person.IsDead || Persons[_currentPersonIndex] == null))
            {
                _currentPersonIndex++;
                if (Persons.Count <= _currentPersonIndex)
                    _currentPersonIndex = 0;
            }
            NextPerson();
        }

        /// <summary>
        /// Mirror of NextEnemy that stops on a living person in the local player's cult.
        /// </summary>
        public void NextAlly()
        {
            _currentPersonIndex++;
            if (Persons.Count <= _currentPersonIndex)
                _currentPersonIndex = 0;
            while (CGC.i.PlayersControler.localPlayer.Cult != Persons[_currentPersonIndex].GetComponent<PersonObject>().person.pObj.Cult ||
                   (Persons[_currentPersonIndex].GetComponent<PersonObject>().person.IsDead || Persons[_currentPersonIndex] == null))
            {
                _currentPersonIndex++;
                if (Persons.Count <= _currentPersonIndex)
                    _currentPersonIndex = 0;
            }
            NextPerson();
        }


        /// <summary>
        /// Keeps the camera's current view offset and height while moving it over perspos. Example:
        /// camera (0,20,0) looking at floor point (0,0,20) gives offset (0,-20,20); for perspos
        /// (10,0,50) the result is (10,0,50) minus (0,-32,32) = (10,32,18), and with y reset to 20
        /// it becomes (10,20,18).
        /// </summary>
        public Vector3 FindNextPerson()
        {
            _newPos = new Vector3(0, 0, 0);
            // The ray is limited to 500 units and to the floor layer, so units and buildings do
            // not cut the ray short.
            if (Physics.Raycast(MainCam.transform.position, (MainCam.transform.forward - oIlePomnozycMainCamTransformUp * MainCam.transform.up), out RaycastHit hit, 500, 
                GameFlowController.i.GameMechanicsParameters.layers.floor))
            {
                _differVector = (hit.point - MainCam.transform.position);
            }

            // Scaling the offset by 1.6 puts the target nearer the lower part of the view than the
            // floor point the tilted ray hit.
            _newPos = perspos - _differVector * 1.6f;
            _newPos.y = MainCam.transform.position.y;
            return _newPos;
        }

        /// <summary>
        /// The being-seen handler is attached only when the building is first added, so adding the
        /// same building twice does not subscribe it twice.
        /// </summary>
        internal void AddBuilding(Building building)
        {
            AddOnMapObject(building);
            if (!Buildings.Contains(building))
            {
                building.RegisterOnBeingSeen(OnMapObjectBeingSeen);
                Buildings.Add(building);
            }
        }

        internal void AddOnMapObject(OnMapObject onMapObject)
        {
            if(!OnMapObjects.Contains(onMapObject))
                OnMapObjects.Add(onMapObject);
        }

        internal void AddNonPhysicalOnMapObject(OnMapObject onMapObject)
        {
            if (!nonPhisicalOnMapObjects.Contains(onMapObject))
                nonPhisicalOnMapObjects.Add(onMapObject);
        }

        /// <summary>
        /// Routes an object's select, deselect, death, cult-change, promotion and being-seen events
        /// into this manager's person-level events.
        /// </summary>
        private void RegisterEvents(OnMapObject onMapObject)
        {
            onMapObject.RegisterOnSelect(OnMapObjectSelected);
            onMapObject.RegisterOnDeselect(OnMapObjectDeselected);
            onMapObject.RegisterOnDeath(OnMapObjectDeath);
            onMapObject.OnCultChanged += OnMapObjectCultChange;
            onMapObject.RegisterOnPromoted(OnMapObjectPromoted);
            onMapObject.RegisterOnBeingSeen(OnMapObjectBeingSeen);
        }

        private void UnregisterEvents(OnMapObject onMapObject)
        {
            onMapObject.UnregisterOnDeath(OnMapObjectDeath);
            onMapObject.OnCultChanged -= OnMapObjectCultChange;
            onMapObject.UnregisterOnPromoted(OnMapObjectPromoted);
            onMapObject.UnregisterOnBeingSeen(OnMapObjectBeingSeen);
        }

        /// <summary>
        /// Registers the person in OnMapObjects and Persons without duplicates and hooks its
        /// events.
        /// </summary>
        internal void AddPerson(PersonObject person)
        {
            AddOnMapObject(person);
            RegisterEvents(person);
            if (!Persons.Contains(person))
                Persons.Add(person);
        }

        /// <summary>
        /// Removes the person from its cult first, then from every registry and from the targeting
        /// of other units, and finally unhooks its events.
        /// </summary>
        internal void DeletePerson(PersonObject person)
        {
            person.RemoveBeliver();
            RemoveOnMapObject(person);
            UnregisterEvents(person);
        }

        /// <summary>
        /// Order matters: nulls are pruned and IDs "Person0", "Person1" and so on are given out by
        /// list index before anything is written, so references saved in the last pass point at IDs
        /// that already exist.
        /// </summary>
        public void Save(ES3File writer)
        {
            Persons.RemoveAll(x => x == null);
            for (int i = 0; i < Persons.Count; i++)
            {
                Persons[i].SavingID = $"Person{i}";
            }
            for (int i = 0; i < Buildings.Count; i++)
            {
                Buildings[i].Save(writer);
            }

            writer.Save("countOfPersons", Persons.Count);

            for (int i = 0; i < Persons.Count; i++)
            {
                Persons[i].Save(writer);
            }

            // References are written only after every person's own data, so each referenced ID
            // belongs to a person already in the file.
            for (int i = 0; i < Persons.Count; i++)
            {
                Persons[i].SaveReferences(writer);
            }

            // Person initializers are saved only outside skirmish maps; Load reads them under the
            // same condition.
            if (!CGC.i.mapSettings.isSkirmish)
            {
                _personInitializers.RemoveAll(x => x == null);
                for (int i = 0; i < _personInitializers.Count; i++)
                {
                    _personInitializers[i].Save(writer);
                }
            }
        }

        /// <summary>
        /// Respawns as many persons as the save recorded, each named "Person" plus its index to
        /// match Save, then loads each one's data and, once all exist, their references.
        /// </summary>
        public void Load(ES3File reader)
        {
            for (int i = 0; i < Buildings.Count; i++)
            {
                Buildings[i].Load(reader);
            }

            var amount = reader.Load<int>("countOfPersons");
            for (int i = 0; i < amount; i++)
            {
                // Persons are spawned at the origin; their saved state is applied in the passes
                // below.
                var p = CGC.i.LevelControl.SpawnPerson(Vector3.zero, false, false);
                p.GetComponent<PersonObject>().SavingID = "Person" + i;
            }

            for (int i = 0; i < Persons.Count; i++)
            {
                Persons[i].Load(reader);
            }

            // References are resolved only after every person has loaded, so
            // FindOnMapObjectBySavingId can find any saved ID.
            for (int i = 0; i < Persons.Count; i++)
            {
                Persons[i].LoadReferences(reader);
            }

            if (!CGC.i.mapSettings.isSkirmish)
            {
                for (int i = 0; i < _personInitializers.Count; i++)
                {
                    _personInitializers[i].Load(reader);
                }
            }
            
            // Buildings should be loaded after units to correctly update ispowered status when constructing building
            for (int i = 0; i < Buildings.Count; i++)
            {
                Buildings[i].Load(reader);
            }

            BarsModeChanged();
        }

        /// <summary>
        /// Runs the death cleanup and death listeners for each person, then destroys it; iterating
        /// backwards keeps indices valid while cleanup runs.
        /// </summary>
        public void ClearData()
        {
            for (int i = Persons.Count - 1; i >= 0; i--)
            {
                RemoveOnMapObjectFromListWhenDead(Persons[i]);
                OnMapObjectDeath(Persons[i]);
                Destroy(Persons[i].gameObject);
            }
            Persons.Clear();
        }

        /// <summary>
        /// An empty string or the literal "null" means no object. IDs with the "Person" prefix go
        /// to an index lookup; other IDs are found by a linear scan of OnMapObjects and then the
        /// non-physical list.
        /// </summary>
        public OnMapObject FindOnMapObjectBySavingId(string ID)
        {
            if (ID.Length == 0 || ID == "null")
                return null;
            if (ID.StartsWith("Person", StringComparison.Ordinal))
                return FindPersonBySavingId(ID);
            for (int i = 0; i < OnMapObjects.Count; i++)
            {
                if (OnMapObjects[i].SavingID == ID)
                    return OnMapObjects[i];
            }
            for (int i = 0; i < nonPhisicalOnMapObjects.Count; i++)
            {
                if (nonPhisicalOnMapObjects[i].SavingID == ID)
                    return nonPhisicalOnMapObjects[i];
            }
            return null;
        }

        public OnMapObject FindPersonBySavingId(string ID)
        {
            try
            {
                if (ID == null || ID == "null")
                    return null;

                // Substring(6) drops the six letters of "Person", so "Person3" gives Persons[3]; a
                // bad number or an index out of range is caught and returns null.
                return Persons[int.Parse(ID.Substring(6))];
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal void PickAllNonUpgradingFollowers()
        {
            PickAll(EPersonType.ModelCitizen, false);
        }

        /// <summary>
        /// A null type or null isUpgrading means no filter on that attribute; otherwise only
        /// matching believers of the local cult go into the new squad, which then becomes the
        /// chosen squad.
        /// </summary>
        private void PickAll(EPersonType? ofType, bool? isUpgrading = null)
        {
            Cult cult = CGC.i.PlayersControler.localPlayer.Cult;
            Squad squad = new Squad(cult);
            List<PersonObject> persons = cult.belivers;
            foreach (var personObject in persons)
            {
                bool isInUpgrading = !isUpgrading.HasValue || ((personObject.IsUpgrading == isUpgrading.GetValueOrDefault()) && isUpgrading.HasValue);
                if ((!ofType.HasValue || ofType.Value == personObject.PersonType) && isInUpgrading)
                {
                    squad.TryToAdd(personObject);
                }
            }
            CGC.i.SquadManager.ChooseSpecificSquad(squad);
        }

        /// <summary>
        /// Builds a squad of the local cult's selectable, controllable attacking units, limited to
        /// units visible on screen when asked.
        /// </summary>
        public void PickAllAttacking(bool onlyVisibleOnScreen = false)
        {
            Cult cult = CGC.i.PlayersControler.localPlayer.Cult;

            List<PersonObject> persons = cult.belivers;
            Squad squadOfAllAttackingUnits = new Squad(cult);
            foreach (var personObject in persons)
            {
                if (personObject.CanBeSelected && personObject.IsControlable() && personObject.IsAttackingUnit)
                {
                    if (!onlyVisibleOnScreen || personObject.IsVisibleOnScreen())
                        squadOfAllAttackingUnits.TryToAdd(personObject);
                }
            }

            // The squad is applied only if the mechanics allow unselecting the chosen unit or the
            // new squad reports a selected unit.
            if (GameFlowController.i.GameMechanicsParameters.gameMechanics.canUnselectChoosenUnit || squadOfAllAttackingUnits.IsAnySelected)
            {
                CGC.i.SquadManager.ChooseSpecificSquad(squadOfAllAttackingUnits);
            }
        }

        /// <summary>
        /// Selects the next ModelCitizen believer after the last one picked. Example: believers
        /// [X,M,M] select index 1, then index 2, and after that the cursor equals the count and
        /// wraps to 0.
        /// </summary>
        public void PickNextBlank()
        {
            List<PersonObject> cultBelivers = CGC.i.PlayersControler.localPlayer.Cult.belivers;

            bool isFolowerPicked = false;

            for (int i = _currentBlankIndex; !isFolowerPicked && i < cultBelivers.Count; i++)
            {
                PersonObject unit = cultBelivers[i];
                if (unit.PersonType == EPersonType.ModelCitizen)
                {
                    _currentBlankIndex = i + 1;
                    CGC.i.PlayersControler.localPlayer.TryToSelect(unit);
                    isFolowerPicked = true;
                }
            }

            // The cursor also resets when nothing was found, so the next call scans from the
            // start.
            if (_currentBlankIndex == cultBelivers.Count || !isFolowerPicked)
            {
                _currentBlankIndex = 0;
            }
        }

        public void FreezePeople()
        {
            foreach (PersonObject pers in Persons)
            {
                pers.Freeze();
            }
        }

        /// <summary>
        /// Forwards a building's or person's being-seen event to listeners added with
        /// RegisterOnMapObjectBeingSeen.
        /// </summary>
        internal void OnMapObjectBeingSeen(OnMapObject mapObject)
        {
            if (_onMapObjectBeingSeen != null)
                _onMapObjectBeingSeen(mapObject);
        }

        /// <summary>
        /// These handlers pass on only PersonObject events; events from buildings and other objects
        /// are dropped.
        /// </summary>
        private void OnMapObjectDeath(OnMapObject mapObject)
        {
            var person = mapObject as PersonObject;
            if (person != null && _onPersonDeath != null)
                _onPersonDeath(person);
        }

        private void OnMapObjectSelected(OnMapObject mapObject)
        {
            var person = mapObject as PersonObject;
            if (person != null && _onPersonSelected != null)
                _onPersonSelected(person);
        }

        private void OnMapObjectDeselected(OnMapObject mapObject)
        {
            var person = mapObject as PersonObject;
            if (person != null && _onPersonDeselected != null)
                _onPersonDeselected(person);
        }

        private void OnMapObjectCultChange(OnMapObject mapObject)
        {
            var person = mapObject as PersonObject;
            if (person != null && _onPersonCultChange != null)
                _onPersonCultChange(person);
        }

        private void OnMapObjectPromoted(OnMapObject mapObject)
        {
            var person = mapObject as PersonObject;
            if (person != null && _onPersonPromote != null)
                _onPersonPromote(person);
        }

        private void OnHealthChange(float healthChange)
        {
            if (_onPersonHealthChange != null)
                _onPersonHealthChange(healthChange);
        }

        private void OnFaithChange(float faithChange)
        {
            if (_onPersonHealthChange != null)
                _onPersonHealthChange(faithChange);
        }

        internal void RegisterOnPersonDeath(UnityAction<PersonObject> onPersonDeath)
        {
            _onPersonDeath += onPersonDeath;
        }

        internal void UnRegisterOnPersonDeath(UnityAction<PersonObject> onPersonDeath)
        {
            _onPersonDeath -= onPersonDeath;
        }

        internal void RegisterOnPersonCultChange(UnityAction<PersonObject> onPersonCultChange)
        {
            _onPersonCultChange += onPersonCultChange;
        }

        internal void RegisterOnPersonPromote(UnityAction<PersonObject> onPersonPromote)
        {
            _onPersonPromote += onPersonPromote;
        }

        internal void RegisterOnPersonSelected(UnityAction<PersonObject> onMapObjectSelected)
        {
            _onPersonSelected += onMapObjectSelected;
        }

        internal void RegisterOnPersonDeselected(UnityAction<PersonObject> onMapObjectDeselected)
        {
            _onPersonDeselected += onMapObjectDeselected;
        }

        internal void RegisterOnMapObjectBeingSeen(UnityAction<OnMapObject> onMapObjectBeingSeen)
        {
            _onMapObjectBeingSeen += onMapObjectBeingSeen;
        }

        /// <summary>
        /// Initializers listed here are saved and loaded with persons on non-skirmish maps and are
        /// switched by the two methods below.
        /// </summary>
        internal void AddToInitializersList(PersonObjectInitializer personObjectInitializer)
        {
            _personInitializers.Add(personObjectInitializer);
        }

        internal void RemoveFromInitializersList(PersonObjectInitializer personObjectInitializer)
        {
            _personInitializers.Remove(personObjectInitializer);
        }

        /// <summary>
        /// Marks each initializer as already run and deactivates it.
        /// </summary>
        internal void BlockAllInitializers()
        {
            foreach (PersonObjectInitializer initializer in _personInitializers)
            {
                initializer.alreadyInitialized = true;
                initializer.gameObject.SetActive(false);
            }
        }

        internal void SetInitializersActive(bool active)
        {
            foreach (PersonObjectInitializer initializer in _personInitializers)
            {
                initializer.gameObject.SetActive(active);
            }
        }

        public void SetNextBarMode()
        {
            BarsMode = GetNextBarMode();
            BarsModeChanged();
        }

        /// <summary>
        /// When the bars are at the user's default, this toggles between Enabled and Disabled; from
        /// any other mode it returns to the default. With default Enabled: Enabled gives Disabled,
        /// then Disabled gives Enabled.
        /// </summary>
        private EBarsMode GetNextBarMode()
        {
            EBarsMode defaultBarMode = UserSettings.defaultBarsMode;
            return BarsMode == defaultBarMode ? BarsMode == EBarsMode.Enabled ? EBarsMode.Disabled : EBarsMode.Enabled : defaultBarMode;
        }

        internal void SetBarsMode(EBarsMode mode)
        {
            BarsMode = mode;
            BarsModeChanged();
        }

        private void BarsModeChanged()
        {
            OnBarsModeChanged?.Invoke();
        }

        public void AddUpdateable(IUpdateable updateable)
        {
            if (!_updateables.Contains(updateable))
            {
                _updateables.Add(updateable);
            }
        }
        public void RemoveUpdateable(IUpdateable updateable)
        {
            _updateables.Remove(updateable);
        }

        /// <summary>
        /// Waves added here are the ones the methods below turn off and on.
        /// </summary>
        public void RegisterWave(RandomAttackingWavesSpawner randomAttackingWavesSpawner)
        {
            attackingWaves.Add(randomAttackingWavesSpawner);
        }

        /// <summary>
        /// Only waves active right now are switched off and remembered; calling this twice without
        /// enabling in between keeps the first set.
        /// </summary>
        internal void DisableAttackingWaves()
        {
            foreach (var wave in attackingWaves)
            {
                if (wave != null && wave.isActive)
                {
                    _deactivatedWaves.Add(wave);
                    wave.isActive = false;
                }
            }
        }

        internal void EnableAttackingWaves()
        {
            foreach (var wave in _deactivatedWaves)
            {
                if (wave != null)
                    wave.isActive = true;
            }

            _deactivatedWaves.Clear();
        }

        /// <summary>
        /// Filled through AddToHqList and read through Hqs.
        /// </summary>
        private List<HQ> _hqs = new List<HQ>();
        public void AddToHqList(HQ hq)
        {
            _hqs.Add(hq);
        }

        /// <summary>
        /// Unsubscribes from settings changes so the shared UserSettings no longer calls into this
        /// destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            UserSettings.OnSettingsChanged -= OnSettingsChanged;
        }
    }
}
