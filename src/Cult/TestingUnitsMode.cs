/*
 * Runs a sandbox for spawning units of both sides and letting them fight. Start builds one
 * portrait button per person descriptor for each side, wires the start and clear buttons, and
 * registers two fog-of-war revealers at revealerPosition. Clicking a portrait instantiates person
 * initializers at that side's spawn point, and each initializer reports its PersonObject into
 * _spawnedUnits through a registered callback. StartFighting orders every spawned unit toward the
 * other side's spawn point, ClearUnits kills the units and empties the lists, and OnDestroy
 * unregisters the revealers.
 */
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang;
using System;


namespace Cult
{

    public class TestingUnitsMode : MonoBehaviour
    {

        #region Variables

        // GameObjects

        public GameObject enemyPortraitsParents;
        public GameObject allyPortraitsParent;
        public Button startButton;
        public Button clearButton;
        public GameObject enemySpawningPoint;
        public GameObject allySpawningPoint;
        public GameObject revealerPosition;


        // Serialized Variables

        [SerializeField] private GameObject _portraitPrefab;
        [SerializeField] private PersonObjectInitializer _personPrefab;


        // Private Variables

        private Revealer _localPlayerRevealer;
        private Revealer _enemyPlayerRevealer;
        private List<PersonObject> _spawnedUnits = new List<PersonObject>();
        private List<PersonObjectInitializer> _initializers = new List<PersonObjectInitializer>();
        /// <summary>
        /// Collects the delegates returned by RegisterOnInitialized; StartFighting and ClearUnits
        /// invoke them.
        /// </summary>
        private Action _deinitialize;

        #endregion

        #region Methods

        // Unity Standard Methods

        private void Start()
        {
            InitializePortraits(enemyPortraitsParents.transform, Placement.Owner.enemyPlayer, enemySpawningPoint.transform.position);
            InitializePortraits(allyPortraitsParent.transform, Placement.Owner.localPlayer, allySpawningPoint.transform.position);
            startButton.onClick.AddListener(() => StartFighting());
            clearButton.onClick.AddListener(() => ClearUnits());

            // The player values cast from Mathf.Pow evaluate to 2 for this revealer and to 4 for
            // the enemy one.
            _localPlayerRevealer = new Revealer(1000f / FogOfWar.PatchScale, (FogOfWar.Players)(int)Mathf.Pow(2f, 1f), 100, revealerPosition);
            _enemyPlayerRevealer = new Revealer(1000f / FogOfWar.PatchScale, (FogOfWar.Players)(int)Mathf.Pow(2f, 2f), 100, revealerPosition);

            FogOfWar.RegisterRevealer(_localPlayerRevealer);
            FogOfWar.RegisterRevealer(_enemyPlayerRevealer);
        }

        private void InitializePortraits(Transform parentTransform, Placement.Owner owner, Vector3 spawningPoint)
        {
            System.Collections.Generic.IReadOnlyList<PersonTypeDescriptor> unitsTypeInfo = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors.ListOfDescriptors;

            foreach (PersonTypeDescriptor ptd in unitsTypeInfo) {
                GameObject portrait = Instantiate(_portraitPrefab, parentTransform);
                portrait.GetComponent<Image>().sprite = ptd.face;
                // The lambda captures ptd, owner and spawningPoint per iteration, so each portrait
                // spawns its own type for its own side.
                portrait.GetComponent<Button>().onClick.AddListener(() => PortraitClicked(ptd, owner, spawningPoint));
                portrait.gameObject.name = ptd.DisplayedName;
            }

        }

        public void PortraitClicked(PersonTypeDescriptor descriptor, Placement.Owner owner, Vector3 spawningPoint)
        {
            // Modifiers are checked in order, so Shift wins over Control and Control wins over
            // Alt. For example, Shift+Alt spawns 5 units, not 50.
            if (Input.GetKey(KeyCode.LeftShift))
            {
                for (int i = 0; i < 5; i++)
                {
                    SpawnUnits(spawningPoint, descriptor.type, owner);
                }
            }
            else if (Input.GetKey(KeyCode.LeftControl))
            {
                for (int i = 0; i < 10; i++)
                {
                    SpawnUnits(spawningPoint, descriptor.type, owner);
                }
            }
            else if (Input.GetKey(KeyCode.LeftAlt))
            {
                for (int i = 0; i < 50; i++)
                {
                    SpawnUnits(spawningPoint, descriptor.type, owner);
                }
            }
            else
            {
                SpawnUnits(spawningPoint, descriptor.type, owner);
            }
        }

        public void SpawnUnits(Vector3 position, EPersonType personType, Placement.Owner owner)
        {
            // The prefab's own list is reset to a single entry for this owner and the current
            // scene before cloning, so each instance is set up for this side only.
            _personPrefab.onWhichMissionsToAppear.Clear();

            _personPrefab.onWhichMissionsToAppear.Add(new OnWhichLevels(owner, CGC.i.mapSettings.sceneName, false));

            var parent = CGC.i.parents.instantiateParent;
            PersonObjectInitializer po = Instantiate(_personPrefab, position, Quaternion.identity, parent);

            po.overrideToStrategy = Strategy.PossibleStrategies.StandStrategy;
            po.personType = personType;
            // The clone's entry for the current scene is looked up by name and set to spawn rather
            // than wait.
            po.onWhichMissionsToAppear.Find(x => x.levelName == CGC.i.mapSettings.sceneName).dontSpawnImmediately = false;

            // The person does not exist yet at this point; AddPersonToList receives it once the
            // initializer finishes.
            _deinitialize += po.RegisterOnInitialized(AddPersonToList);
            _initializers.Add(po);
        }

        private void AddPersonToList(PersonObject spawnedPerson) {
            _spawnedUnits.Add(spawnedPerson);
        }

        private void StartFighting ()
        {
            foreach (PersonObject unit in _spawnedUnits) {
                // The null check also skips units whose Unity objects have been destroyed, since
                // Unity overloads == for them.
                if (unit != null) { 
                    // Units of the local player's cult head to the enemy spawn point, and all
                    // others head to the ally spawn point.
                    Vector3 targetPosition = unit.Cult == CGC.i.PlayersControler.localPlayer.Cult ? enemySpawningPoint.transform.position : allySpawningPoint.transform.position;
                    unit.person.OrderInteraction = unit.defaultInteraction;
                    unit.person.OrderStrategy = new AttackToPositionStrategy(unit.person, targetPosition);
                    unit.person.movementCommander.NewDestination(targetPosition);
                }
            }
            if (_deinitialize != null) {
                _deinitialize.Invoke();
            }
        }

        private void ClearUnits ()
        {
            // Kills every unit still alive, then runs the registered delegates and empties both
            // lists so the next spawns start fresh.
            for (int i = _spawnedUnits.Count - 1; i >= 0; i--) {
                if (_spawnedUnits[i] != null) { 
                    _spawnedUnits[i].Die();
                }
            }
            if (_deinitialize != null) {
                _deinitialize.Invoke();
            }
            _initializers.Clear();
            _spawnedUnits.Clear();
        }

        private void OnDestroy()
        {
            FogOfWar.UnRegisterRevealer(_enemyPlayerRevealer, revealerPosition);
            FogOfWar.UnRegisterRevealer(_localPlayerRevealer, revealerPosition);
        }

        #endregion
    }
}
