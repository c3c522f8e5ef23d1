/*
 * Sets up a two-sided test battle. For each of two spawning windows it builds one number input per
 * named person type, then spawns that many units per type: enemy units at the first spawn point
 * and local-player units at the second. OnEnable rebuilds the inputs and maps each input to its
 * descriptor index, and SpawnUnits reads that map. SpawnUnits records the typed counts before
 * clearing the fields, so Attack can replay the last battle when nothing is alive. spawnedPersons
 * gathers every spawned PersonObject, and Attack and ClearSpawnedUnits work on it.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Cult{

    public class FightingArmiesWindow : MonoBehaviour {
        public SpawningWindow[] spawningWindows;
        public PersonObjectInitializer personPrefab;
        public Button spawnButton;
        public GameObject inputFieldPrefab;
        #region Texts
        public GameObject textPrefab;

        #endregion

        private PrefabsManager pbm;
        private Cult ownersCult;
        private FightingArmiesController controller;

        #region Spawned

        /// <summary>
        /// Can hold null entries for units destroyed elsewhere; every reader here skips them or
        /// removes them.
        /// </summary>
        private List<PersonObject> spawnedPersons;

        #endregion
        /// <summary>
        /// Holds one entry per input of the first window, in input order and including empty
        /// strings, so index i lines up with spawningWindows[0].inputs[i] when Attack replays them.
        /// </summary>
        private List<string> leftMenuValues;
        private List<string> rightMenuValues;
        private float timeClicked;
        RaycastHit hit;
        private IReadOnlyList<PersonTypeDescriptor> _personDescriptors;

        private Coroutine spawnLastGroup;
        /// <summary>
        /// Filled only by OnEnable. SpawnUnits looks up each input here, so it can only use inputs
        /// that OnEnable created.
        /// </summary>
        private Dictionary<InputField, int> inputDescriptorIndex = new Dictionary<InputField, int>();

        /// <summary>
        /// Cached from pbm on first read, so pbm must already be set, which OnEnable does before it
        /// reads this.
        /// </summary>
        private IReadOnlyList<PersonTypeDescriptor> PersonDescriptors {
            get {
                if(_personDescriptors == null) {
                    _personDescriptors = pbm.onMapObjectDescriptors.personDescriptors.ListOfDescriptors;
                }
                return _personDescriptors;
            }
        }
        void Awake() {
            spawnedPersons = new List<PersonObject>();
            controller = FindObjectOfType<FightingArmiesController>();
            leftMenuValues = new List<string>();
            rightMenuValues = new List<string>();
        }
        void OnEnable() {
            if(pbm == null) {
                pbm = FindObjectOfType<PrefabsManager>();
            }
            // Makes sure there is at least one descriptor by adding a default one when the list is
            // empty.
            if(pbm.onMapObjectDescriptors.personDescriptors.DescriptorsCount == 0) {
                pbm.onMapObjectDescriptors.personDescriptors.Add();
            }
            // Inputs are rebuilt on every enable, so links to the old, destroyed fields are
            // dropped first.
            inputDescriptorIndex.Clear();
            foreach(SpawningWindow sw in spawningWindows) {
                sw.inputs.Clear();

                // Destroy takes effect at the end of the frame, so childCount and child positions
                // stay the same while this loop runs, and each old child is reached.
                for(int a = 0; a < sw.inputsParent.transform.childCount; a++) {
                    Destroy(sw.inputsParent.transform.GetChild(a).gameObject);
                }
                
                for(int a = 0; a < sw.textsParent.transform.childCount; a++) {
                    Destroy(sw.textsParent.transform.GetChild(a).gameObject);
                }
                for(int a = 0; a < pbm.onMapObjectDescriptors.personDescriptors.DescriptorsCount; a++) {
                    PersonTypeDescriptor typedes = PersonDescriptors[a];
                    // Descriptors with an empty DisplayedName get no input, so an input's position
                    // can differ from its descriptor index; the map stores the real index.
                    if (typedes.DisplayedName != string.Empty) {
                        GameObject inputFieldObject = Instantiate(inputFieldPrefab, sw.inputsParent.transform);
                        GameObject labelObject = Instantiate(textPrefab, sw.textsParent.transform);
                        labelObject.GetComponentInChildren<Text>().text = typedes.DisplayedName;
                        sw.inputs.Add(inputFieldObject.GetComponent<InputField>());
                        inputDescriptorIndex[inputFieldObject.GetComponent<InputField>()] = a;
                    }
                }
            }
        }

        public void ButtonClicked() {
            StartCoroutine(SpawnUnits());
        }

        public void Attack() {
            if(spawnedPersons.Count == 0) {
                // A replay needs recorded values for both sides and no replay already running.
                // spawnLastGroup is only cleared at the end of a SpawnUnits(true) run.
                if(spawnLastGroup == null && rightMenuValues.Count > 0 && leftMenuValues.Count > 0) {
                    // Refills both windows position by position from the recorded lists. Both
                    // windows must still have as many inputs as they had when the values were
                    // recorded.
                    for(int i = 0; i < spawningWindows[0].inputs.Count;i++) {
                        spawningWindows[0].inputs[i].text = leftMenuValues[i];
                        spawningWindows[1].inputs[i].text = rightMenuValues[i];
                    }
                spawnLastGroup = StartCoroutine(SpawnUnits(true));
                }
            }
            else {
                // Units already on the field switch from their standing strategy to
                // SeekingStrategy and all head for the camera's starting position.
                foreach (PersonObject person in spawnedPersons) {
                    if (person != null) {
                        person.person.ActiveStrategy = new SeekingStrategy(person.person);
                        person.MovementCommander.NewDestination(controller.cameraStartingPosition.transform.position);
                    }
                }
            }
        }

        public void ClearSpawnedUnits() {
            // Walks backward over the list; null entries are units that were already destroyed and
            // are skipped.
            int counter = spawnedPersons.Count - 1;
            for(int a = counter; a >= 0; a--) {
                if (spawnedPersons[a] != null) {
                    Destroy(spawnedPersons[a].gameObject);
                }
            }
            spawnedPersons.Clear();
        }

        /// <summary>
        /// Runs as a coroutine over many frames. The two side loops are the same except for spawn
        /// point, window, owner and the list that records values.
        /// </summary>
        public IEnumerator SpawnUnits(bool sendAfterSpawn = false) {
            leftMenuValues.Clear();
            rightMenuValues.Clear();
            Vector3 startingPoint = controller.firstArmySpawnPoint.transform.position;
            SpawningWindow use = spawningWindows[0];
            Placement.Owner owner = Placement.Owner.enemyPlayer;
            // The prefab is changed before cloning, so each clone carries exactly one entry for
            // the current scene with this side's owner; the Find call below relies on that entry.
            personPrefab.onWhichMissionsToAppear.Clear();
            personPrefab.onWhichMissionsToAppear.Add(new OnWhichLevels(owner, CGC.i.mapSettings.sceneName, false));


            foreach (InputField a in use.inputs) {
                // Recorded before the field is cleared at the end of this group, which is what
                // lets Attack refill it later.
                leftMenuValues.Add(a.text);
                if (a.text != string.Empty) {
                    List<PersonObjectInitializer> initializers = new List<PersonObjectInitializer>();
                    // The count is parsed as a float and the loop runs while b < count, so "2.5"
                    // spawns 3 units and "0" or a negative number spawns none; non-numeric text
                    // makes float.Parse throw, which ends the coroutine here.
                    float personsCount = float.Parse(a.text);
                    for (int b = 0; b < personsCount; b++) {
                        PersonObjectInitializer ini = Instantiate(personPrefab, startingPoint, Quaternion.identity).GetComponent<PersonObjectInitializer>();
                        initializers.Add(ini);
                        ini.sidesSwitchingEnabled = false;
                        ini.OwnersCult = ownersCult;
                        // The descriptor index recorded for the input selects which type to spawn.
                        ini.personType = PersonDescriptors[inputDescriptorIndex[a]].type;
                        // Units stand still until Attack, or a SpawnUnits(true) run, switches them
                        // to SeekingStrategy.
                        ini.overrideToStrategy = Strategy.PossibleStrategies.StandStrategy;
                        ini.onWhichMissionsToAppear.Find(x => x.levelName == CGC.i.mapSettings.sceneName).dontSpawnImmediately = false;
                        // Spaces spawns 0.02 seconds apart instead of creating the whole group in
                        // one frame.
                        yield return new WaitForSeconds(0.02f);
                    }

                    // Polls every 0.1 seconds until every clone in this group reports
                    // alreadyInitialized, and only then reads PersonView.
                    while (initializers.Exists(x => !x.alreadyInitialized)) {
                        yield return new WaitForSeconds(0.1f);
                    }
                    // Drops units destroyed since the last group before adding new ones.
                    spawnedPersons.RemoveAll(x => x == null);
                    int counter = initializers.Count - 1;
                    for (int b = counter; b >= 0; b--) {
                        spawnedPersons.Add(initializers[b].PersonView);
                        // Removes only the initializer component; the unit's GameObject stays.
                        Destroy(initializers[b]);
                    }
                    // The field is emptied after spawning, so pressing spawn again without new
                    // input spawns nothing for this type.
                    a.text = string.Empty;
                }
            }
            // SECOND GROUP SPAWN  

            startingPoint = controller.secondArmySpawnPoint.transform.position;
            use = spawningWindows[1];
            // Second window: local-player units at the second spawn point.
            owner = Placement.Owner.localPlayer;
            personPrefab.onWhichMissionsToAppear.Clear();
            personPrefab.onWhichMissionsToAppear.Add(new OnWhichLevels(owner, CGC.i.mapSettings.sceneName, false));
            

            foreach (InputField a in use.inputs) {
                rightMenuValues.Add(a.text);
                if (a.text != string.Empty) {
                    List<PersonObjectInitializer> initializers = new List<PersonObjectInitializer>();
                    float personsCount = float.Parse(a.text);
                    for (int b = 0; b < personsCount; b++) {
                        PersonObjectInitializer ini = Instantiate(personPrefab, startingPoint, Quaternion.identity).GetComponent<PersonObjectInitializer>();
                        initializers.Add(ini);
                        ini.sidesSwitchingEnabled = false;
                        ini.OwnersCult = ownersCult;
                        ini.personType = PersonDescriptors[inputDescriptorIndex[a]].type;
                        ini.overrideToStrategy = Strategy.PossibleStrategies.StandStrategy;
                        ini.onWhichMissionsToAppear.Find(x => x.levelName == CGC.i.mapSettings.sceneName).dontSpawnImmediately = false;
                        yield return new WaitForSeconds(0.02f);
                    }

                    while (initializers.Exists(x => !x.alreadyInitialized)) {
                        yield return new WaitForSeconds(0.1f);
                    }
                    spawnedPersons.RemoveAll(x => x == null);
                    int counter = initializers.Count - 1;
                    for (int b = counter; b >= 0; b--) {
                        spawnedPersons.Add(initializers[b].PersonView);
                        Destroy(initializers[b]);
                    }
                    a.text = string.Empty;
                }
            }
            // Only a replay started by Attack sends the whole army at once; a normal spawn leaves
            // the units standing.
            if (sendAfterSpawn) {
                foreach (PersonObject person in spawnedPersons) {
                    if (person != null) {
                        person.person.ActiveStrategy = new SeekingStrategy(person.person);
                        person.MovementCommander.NewDestination(controller.cameraStartingPosition.transform.position);
                    }
                }
                // Clearing the handle allows Attack to start another replay.
                spawnLastGroup = null;
            }
        }

        /// <summary>
        /// Returns the world point under the mouse. Vector3.zero means no point: the pointer is
        /// over layer 5 as MousePointerUIChecker reports, the raycast against mask 33280 misses, or
        /// a coordinate is infinite. A real hit at the origin looks the same as no hit.
        /// </summary>
        public Vector3 findTheLocationOnNavmesh() {
            Vector3 answer = Vector3.zero;
            Ray ray = CGC.i.mainCamera.ScreenPointToRay(Input.mousePosition);
            if (EventSystem.current.gameObject.GetComponent<MousePointerUIChecker>().isMouseOverLayer(5)) {
                return new Vector3(0, 0, 0);
            }
            // The hit is kept in the hit field, so it can be read after this call returns.
            if (Physics.Raycast(CGC.i.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, 33280)) {
                answer = hit.point;
            }
            else return new Vector3(0, 0, 0);
            if (float.IsInfinity(answer.x) || float.IsInfinity(answer.y) || float.IsInfinity(answer.z)) {
                return new Vector3(0, 0, 0);
            }
            else return answer;
        }

    }
}
