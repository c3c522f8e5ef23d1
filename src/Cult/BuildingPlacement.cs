/*
 * Places a building from a prefab when the scene starts and sets it up from the settings chosen on
 * this object. Start removes the first child, spawns the prefab as a child at this object's pose,
 * and gives it a new network view ID. It then either hides the placement, strips a disabled
 * building down to its visuals, or finishes setup: owner, pre-conquest, per-mission conquerability
 * and gate state. Listeners added through Register are called with the building at the end of
 * Start. OnDrawGizmos draws one ring per story object that uses this placement.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Cult
{
    public class BuildingPlacement : MonoBehaviour
    {
        public bool isPreConquered;
        public string[] notConquerableOnMissions;
        
        public GameObject buildingPrefab;
        public OnMapObject.ELevel buildingLevel;

        public bool enabledOnStart = true;
        public Placement.Owner owner = Placement.Owner.neutralPlayer;

        public bool thisIsGate;
        public bool openable;
        public bool closedOnStart;

        [HideInInspector] public List<Color> usedColors;
        [HideInInspector] public bool drawGizmos;
        public List<OnWhichLevels> notToShowOn = new List<OnWhichLevels>();
        public List<string> usedInStoryObjects = new List<string>();

        [HideInInspector] public int minimalGizmoSize = 15;

        private Building _building;


        private UnityAction<OnMapObject> _onBuildingSpawned;
            
        /// <summary>
        /// Returns a delegate that removes this same handler, so a caller can unsubscribe without
        /// keeping the handler itself.
        /// </summary>
        public UnityAction Register(UnityAction<OnMapObject> onBuildingSpawned)
        {
            _onBuildingSpawned += onBuildingSpawned;

            return () => _onBuildingSpawned -= onBuildingSpawned;
        }

        public void Unregister(UnityAction<OnMapObject> onBuildingSpawned)
        {
            _onBuildingSpawned -= onBuildingSpawned;
        }


        private void Start()
        {
            _building = GetComponentInChildren<Building>();
                
            // Removes the first child (the building already nested in the scene) before the prefab
            // copy is added; Unity defers the actual destruction to the end of the frame.
            Destroy(gameObject.transform.GetChild(0).gameObject);

            if (buildingPrefab == null)
            {
                Debug.LogError(name + " couldnt find prefab", this);
                return;
            }

            _building = Instantiate(buildingPrefab, transform.position, transform.rotation, gameObject.transform)
                .GetComponent<Building>();

            _building.InitializeFromDescriptor();
            _building.GetComponent<PhotonView>().viewID = PhotonNetwork.AllocateViewID();

            if (_building != null)
            {
                _building.SetLevel(buildingLevel);

                // A scene listed in notToShowOn deactivates the whole placement, but this branch
                // does not return, so the spots manager is still initialized and listeners are
                // still notified below.
                if (notToShowOn.Count != 0 &&
                    notToShowOn.Find(x => x.levelName == CGC.i.mapSettings.sceneName) != null)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    _building.SetBuildingEnabled(enabledOnStart);

                    // A building disabled on start is reduced to its visuals: visibility checks,
                    // map pointer, selection visualization, sector and the Building component
                    // itself are removed. The early return also skips InitializeSpotsManager and
                    // the spawn callback.
                    if (!enabledOnStart)
                    {
                        var allOfCheckIfVisible = _building.GetComponentsInChildren<CheckIfVisible>();

                        for (var i = allOfCheckIfVisible.Length - 1; i >= 0; i--)
                        {
                            var singleScript = allOfCheckIfVisible[i];
                            Destroy(singleScript);
                        }

                        if (_building.mapPointer != null) _building.mapPointer.DestroyPointer();

                        Destroy(_building.GetComponentInChildren<ResourceBuildingSelectionVisualization>());
                        var sector = _building.GetComponent<Sector>();
                        if (sector != null) Destroy(sector);
                        Destroy(_building);

                        return;
                    }

                    // Any owner other than neutralPlayer counts as pre-conquered, and the owner is
                    // then passed through the players controller before being stored.
                    _building.isPreConquered = owner != Placement.Owner.neutralPlayer;
                    _building.owner = CGC.i.PlayersControler.SwitchOwnersIfNecesery(owner);

                    if (enabledOnStart && _building.isPreConquered) ConquerBuilding();

                    var shouldChange = false;
                    // For example, with notConquerableOnMissions = {"M1"} and the scene "M1", the
                    // map pointer and selection visualization are removed and shouldChange becomes
                    // true.
                    if (notConquerableOnMissions != null && notConquerableOnMissions.Length > 0)
                        for (var missionIndex = 0; missionIndex < notConquerableOnMissions.Length; missionIndex++)
                            if (CGC.i.mapSettings.sceneName == notConquerableOnMissions[missionIndex])
                            {
                                shouldChange = true;
                                Destroy(_building.GetComponent<MapPointer>());
                                Destroy(_building.GetComponentInChildren<ResourceBuildingSelectionVisualization>());
                            }


                    // Only a building that starts out conquerable is changed here, and bars are
                    // only attempted for such buildings, including ones that have just lost
                    // conquerability.
                    if (_building.conquerable)
                    {
                        _building.conquerable = !shouldChange;
                        _building.TryCreateBars();
                    }

                    HandleGate();
                }
            }

            _building.InitializeSpotsManager();
            _onBuildingSpawned?.Invoke(_building);
        }

        private void ConquerBuilding()
        {
            // ConquerBuilding maps localPlayer to Player1's cult and enemyPlayer to Player2's
            // cult, then converts instantly; a neutral owner returns before any of this.
            if (_building.owner == Placement.Owner.neutralPlayer) return;
            Cult continueTo;
            switch (_building.owner)
            {
                case Placement.Owner.localPlayer:
                    continueTo = CGC.i.PlayersControler.Player1.Cult;
                    break;
                case Placement.Owner.enemyPlayer:
                    continueTo = CGC.i.PlayersControler.Player2.Cult;
                    break;
                case Placement.Owner.neutralPlayer:
                default:
                    continueTo = Cult.NeutralCult();
                    break;
            }

            _building.ForceInstantConvert(continueTo, true, false);
        }

        private void HandleGate()
        {
            if (!thisIsGate) return;

            var gate = _building.GetComponent<Gate>();

            if (gate == null) return;

            // Copies the inspector settings onto the Gate and applies the matching open or close
            // call. A gate that cannot be opened also has every BoxCollider on its object
            // disabled.
            gate.openable = openable;
            gate.isClosed = closedOnStart;

            if (gate.isClosed)
                gate.close();
            else
                gate.open();

            if (!openable)
            {
                var boxColliders = gate.GetComponents<BoxCollider>();

                foreach (var boxCollider in boxColliders) boxCollider.enabled = false;
            }
        }

        public bool HasBuildingInChildren()
        {
            return GetComponentInChildren<Building>() != null;
        }

        public void AssignPrefab(GameObject prefab, Transform copiedTransform)
        {
            // Stores the prefab that Start will instantiate.
            buildingPrefab = prefab;
        }

        public void AddToStoryUsageList(string storyObjectName)
        {
            // Adds the name only if it is not already in the list.
            if (!usedInStoryObjects.Contains(storyObjectName)) usedInStoryObjects.Add(storyObjectName);
        }

        private void OnDrawGizmos()
        {
            if (!drawGizmos) return;

            // Each non-null story name draws a sphere whose radius grows by one per entry: 15, 16,
            // 17 with the default size. Colors are created at random only when needed and then
            // reused by index, so they stay the same between redraws. Null names are skipped
            // without advancing the index.
            var i = 0;
            foreach (var whichStory in usedInStoryObjects)
            {
                if (whichStory == null) continue;

                if (usedColors.Count < i + 1) usedColors.Add(Random.ColorHSV());

                Gizmos.color = usedColors[i];
                Gizmos.DrawWireSphere(transform.position, minimalGizmoSize + i);
                i++;
            }
        }
    }
}
