/*
 * Sets up a level for the current scene. Awake registers this component on CGC.i, and offline it
 * disables the fog initializer and may destroy this object when the scene name is not in
 * onWhichMissionsInitialize. Start either turns on the matching lights, fog maps and camera and
 * launches ThingsAfterLevelReady, or destroys itself and its children. That coroutine uses
 * reflection to swap person-initializer references inside StoryObject fields for spawned person
 * views, then sets personsReady. It waits for every Placement to report worksFinished, then
 * applies the camera rotation and sets initialized. The minimap methods forward to a converter
 * that only exists after Start.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.PostProcessing;

namespace Cult
{
    /// <summary>
    /// Pairs a scene name with a light root; Start activates the root whose missionName equals the
    /// current scene and deactivates the rest.
    /// </summary>
    [System.Serializable]
    public class LightSettings
    {
        public string missionName;
        public GameObject lightParent;
    }
  
    [RequireComponent(typeof(FogOfWarInitializer))]
    public class LevelInitializer : MonoBehaviour
    {
        /// <summary>
        /// Scene names this setup serves; an empty list or a missing current scene makes Start
        /// destroy this object, and offline Awake may destroy it sooner.
        /// </summary>
        public List<string> onWhichMissionsInitialize;
        public bool overrideCameraRotation;
        public float cameraYpos;
        public bool overrideCameraPosition;
        public Vector3 cameraPosition;
        public GameObject cameraCollisionMesh;
        public string cacheFileName;

        private FogOfWarInitializer fogOfWarInitializer;
        public List<LightSettings> lights;
        public PostProcessingProfile profile;
        /// <summary>
        /// Becomes true only at the end of ThingsAfterLevelReady, after all collected placements
        /// report worksFinished.
        /// </summary>
        internal bool initialized = false;

        private List<Placement> Replacers;

        /// <summary>
        /// Batch size for the reflection pass: the coroutine yields to the end of the frame after
        /// every fifth counted field of a StoryObject.
        /// </summary>
        private const int HOW_MANY_INITIALIZATIONS_FOR_FRAME = 5;
        
        private MinimapScaleConverter _minimapScaleConverter;
        private FogOfWarManager _fowManager;
        private MapSettings _mapSettings;

        /// <summary>
        /// Cached on the first non-null lookup; this lookup skips inactive children, while Start's
        /// own search includes them.
        /// </summary>
        internal FogOfWarManager FowManager
        {
            get
            {
                if (_fowManager == null)
                {
                    _fowManager = GetComponentInChildren<FogOfWarManager>();
                }
                    
                return _fowManager;
            }
        }

        private MapSettings MapSettings
        {
            get
            {
                if (_mapSettings == null)
                {
                    _mapSettings = CGC.i.mapSettings;
                }

                return _mapSettings;
            }
        }

        /// <summary>
        /// Registers itself before the offline check, so CGC.i.levelInitializer is set in online
        /// games too, where the rest of Awake is skipped.
        /// </summary>
        private void Awake()
        {
            CGC.i.levelInitializer = this;
            if (!PhotonNetwork.offlineMode)
            {
                return;
            }

            fogOfWarInitializer = GetComponent<FogOfWarInitializer>();
            if(fogOfWarInitializer == null)
            {
                Debug.LogError("Nie ma fog of war Initilizera");
            }
            else if (onWhichMissionsInitialize.Count == 0 || !onWhichMissionsInitialize.Exists(x => x == CGC.i.mapSettings.sceneName))
            {
                fogOfWarInitializer.enabled = false;
            }

            if (FowManager != null)
            {
                // The non-short-circuit & also runs Exists on an empty list, which gives the same
                // result as && here.
                if (onWhichMissionsInitialize.Count > 0 & onWhichMissionsInitialize.Exists(x => x == CGC.i.mapSettings.sceneName))
                {
                    FogOfWar.Origin = FowManager.Origin;
                }
                else if (gameObject.scene.name!="MultiplayerScene")
                {
                    // In offline, unlisted scenes other than MultiplayerScene, the fog manager is
                    // told to idle and this object is destroyed at once, so Start never runs for
                    // it.
                    FowManager.dontDoAnything = true;
                    DestroyImmediate(gameObject);
                    return;
                }

                FowManager.FogOfWarDynamicBlockers = GameFlowController.i.GameMechanicsParameters.gameMechanics.FogOfWarDynamicBlockers;
                // Spaces become underscores, so the scene "Mission 7" gives mapName "Mission_7".
                FowManager.mapName = CGC.i.mapSettings.sceneName.Replace(" ", "_");
            }
        }

        /// <summary>
        /// Re-runs the mouse camera's Awake and Start by direct call. It then applies the optional
        /// overrides: cameraYpos is passed to SimpleRotate, and cameraPosition is set as the
        /// position.
        /// </summary>
        public void SetCamera()
        {
            CGC.i.mouseCamera.Awake();
            CGC.i.mouseCamera.Start();
            if (overrideCameraRotation)
            {
                CGC.i.mouseCamera.SimpleRotate(cameraYpos);
            }
            if (overrideCameraPosition)
            {
                CGC.i.mouseCamera.transform.position = cameraPosition;
            }
        }

        public void Start()
        {            
            var minimapLimiter = GetComponent<MinimapLimiter>();
            // The converter is created here, so the minimap conversion methods must not be called
            // before Start.
            _minimapScaleConverter = new MinimapScaleConverter(minimapLimiter);

            if (onWhichMissionsInitialize.Count > 0)
            {          
                if (onWhichMissionsInitialize.Exists(x => x == CGC.i.mapSettings.sceneName))
                {
                    // SetCamera runs only in offline mode; the light and fog setup below runs in
                    // both modes.
                    if (PhotonNetwork.offlineMode)
                    {
                        SetCamera();
                    }

                    foreach (var element in lights)
                    {
                        // Entries without a light root are left untouched.
                        if (element.lightParent)
                        {
                            if (element.missionName == CGC.i.mapSettings.sceneName)
                            {
                                element.lightParent.gameObject.SetActive(true);
                            }
                            else
                            {
                                element.lightParent.gameObject.SetActive(false);
                            }
                        }
                    }
                    // This search includes inactive children. It enables the manager, then copies
                    // Origin and PatchScale to the static FogOfWar before InitializeMaps.
                    var fogManager = GetComponentInChildren<FogOfWarManager>(true);
                    if (fogManager)
                    {
                        fogManager.enabled = true;
                        FogOfWar.Origin = fogManager.Origin;
                        FogOfWar.PatchScale = fogManager.PatchScale;
                        fogManager.InitializeMaps();
                    }
                   
                    StartCoroutine(ThingsAfterLevelReady());
                    return;
                }
            }

            // For an unlisted scene, the children and this object are destroyed; Destroy takes
            // effect at the end of the frame.
            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }
            Destroy(gameObject);
        }

        private IEnumerator ThingsAfterLevelReady()
        {
            // Polls once per real-time second, unaffected by timeScale, until the global
            // controller and its scene launcher exist.
            while(CGC.i == null || CGC.i.NetworkSceneLauncher ==null)
            {
                yield return new WaitForSecondsRealtime(1.0f);
            }


            GameObject thisMissionStory = null;

            // The story root is the first active MissionDescriptor whose GameObject name equals
            // the scene name; when none is found, the swap pass is skipped.
            MissionDescriptor[] missions = FindObjectsOfType<MissionDescriptor>();

            foreach(MissionDescriptor element in missions)
            {
                if (element.name == CGC.i.mapSettings.sceneName)
                {
                    thisMissionStory = element.gameObject;
                    break;
                }
            }

            if (thisMissionStory!=null)
            {
                StoryObject[] lista = thisMissionStory.GetComponentsInChildren<StoryObject>();

                foreach (StoryObject element in lista)
                {
                    // Reads every instance field of the StoryObject's runtime type, public and
                    // private, and swaps references to person initializers for the spawned person
                    // views in place.
                    var fieldInfos = (element as object).GetType().GetFields(
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

                    int personsCount = 0;

                    foreach (var fi in fieldInfos)
                    {

                        // Fields declared as PersonObjectInitializer are skipped and not counted,
                        // so the next branch only sees such values through fields of a broader
                        // declared type.
                        if (fi.FieldType == typeof(PersonObjectInitializer))
                        {
                            continue;
                        }

                        // By precedence this reads (initializer value listed for this scene and
                        // not dontSpawnImmediately) || (OnMapObject array or list). An initializer
                        // value that fails its mission test falls through every branch and is only
                        // counted.
                        if(fi.GetValue(element) is PersonObjectInitializer &&
                            ((fi.GetValue(element) as PersonObjectInitializer).onWhichMissionsToAppear.Find(x => x.levelName == CGC.i.mapSettings.sceneName)!=null
                            && !(fi.GetValue(element) as PersonObjectInitializer).onWhichMissionsToAppear.Find(x=>x.levelName == CGC.i.mapSettings.sceneName).dontSpawnImmediately)
                            || fi.GetValue(element) is OnMapObject[] | fi.GetValue(element) is List <OnMapObject>)
                        {
                            if(fi.GetValue(element) is PersonObjectInitializer)
                            {
                                fi.SetValue(element, (fi.GetValue(element) as PersonObjectInitializer).PersonView);
                            }
                            else if(fi.GetValue(element) is OnMapObject[])
                            {
                                // Arrays and lists are edited in place, so the field keeps the
                                // same collection and needs no SetValue.
                                OnMapObject[] objects = (fi.GetValue(element) as OnMapObject[]);
                                for(int i=0; i<objects.Length;i++)
                                {
                                    if(objects[i] is PersonObjectInitializer)
                                    {
                                        objects[i] = (objects[i] as PersonObjectInitializer).PersonView;
                                    }
                                }
                            }
                            else if (fi.GetValue(element) is List<OnMapObject>)
                            {
                                List<OnMapObject> objects = (fi.GetValue(element) as List<OnMapObject>);
                                for (int i = 0; i < objects.Count; i++)
                                {
                                    if (objects[i] is PersonObjectInitializer)
                                    {
                                        objects[i] = (objects[i] as PersonObjectInitializer).PersonView;
                                    }
                                }
                            }
                        }
                        else if (fi.GetValue(element) is GameObject && (fi.GetValue(element) as GameObject) != null && (fi.GetValue(element) as GameObject).GetComponent<PersonObjectInitializer>() != null)
                        {
                            // The GameObject is swapped only when its initializer lists the current
                            // scene and is not marked dontSpawnImmediately.
                            var missionEntry = (fi.GetValue(element) as GameObject).GetComponent<PersonObjectInitializer>().onWhichMissionsToAppear.Find(x => x.levelName == CGC.i.mapSettings.sceneName);
                            if (missionEntry != null && !missionEntry.dontSpawnImmediately)
                            {
                                PersonObjectInitializer objectInitializer = (fi.GetValue(element) as GameObject).GetComponent<PersonObjectInitializer>();
                                fi.SetValue(element, objectInitializer.PersonView.gameObject);
                            }
                        }
                        else if(fi.GetValue(element) is GameObject[])
                        {
                            // Unlike the single GameObject case, array and list entries are
                            // swapped without a mission check; empty collections skip to the next
                            // field without being counted.
                            if (!(fi.GetValue(element) is GameObject[]) || (fi.GetValue(element) as GameObject[]).Length ==0)
                            {
                                continue;
                            }

                            var objects = fi.GetValue(element) as GameObject[];

                            for(int i = 0; i < objects.Length; i++)
                            {
                                if(objects[i] != null && objects[i].GetComponent<PersonObjectInitializer>()!=null)
                                {
                                    objects[i] = objects[i].GetComponent<PersonObjectInitializer>().PersonView.gameObject;
                                }
                            }
                        }
                        else if (fi.GetValue(element) is List<GameObject>)
                        {
                            if (!(fi.GetValue(element) is List<GameObject>)|| (fi.GetValue(element) as List<GameObject>).Count == 0)
                            {
                                continue;
                            }

                            var objects = fi.GetValue(element) as List<GameObject>;

                            for (int i = 0; i < objects.Count; i++)
                            {
                                if (objects[i] != null && objects[i].GetComponent<PersonObjectInitializer>() != null)
                                {
                                    objects[i] = objects[i].GetComponent<PersonObjectInitializer>().PersonView.gameObject;
                                }
                            }
                        }
                        // Counts every field that reaches this point, whether or not anything was
                        // swapped. For example, 12 counted fields yield after the 5th and the
                        // 10th, and the count restarts at zero for the next StoryObject.
                        personsCount++;

                        if(personsCount % HOW_MANY_INITIALIZATIONS_FOR_FRAME ==0)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                    }

                }
            }

            // StoryPersonPlacement waits for this flag before it searches for persons.
            CGC.i.NetworkSceneLauncher.personsReady = true;
            
            Replacers = new List<Placement>();
            // Only placements that are active at this moment are waited on.
            Replacers.AddRange(FindObjectsOfType<Placement>());
            
            yield return new WaitForEndOfFrame();
            // Re-checks every 0.1 real-time seconds until every collected placement sets
            // worksFinished; one that never does keeps this loop running.
            while (Replacers.Exists(x => !x.worksFinished))
            {
                Debug.Log("waiting...");
                yield return new WaitForSecondsRealtime(0.1f);
            }

            CGC.i.mainCamera.transform.rotation = GameFlowController.i.GameMechanicsParameters.playerOptionalVariables.CameraRotation;
            
            initialized = true;

            // Skirmish maps also instantiate the skirmish story prefab.
            if (MapSettings.isSkirmish)
            {
                Instantiate(GameFlowController.i.PrefabsManager.Other.skirmishStory);                
            }

            // Disabling comes last; the minimap methods only use the converter and still work
            // afterwards.
            enabled = false;
        }

        /// <summary>
        /// Deactivates the whole GameObject that holds the fog manager, found through the cached
        /// lookup, or logs an error if there is none.
        /// </summary>
        internal void DisableFOW()
        {
            if (FowManager != null)
            {
                FowManager.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogError("There is no fowManager yo disable!!!");
            }
        }

        /// <summary>
        /// All three minimap methods forward to the converter built in Start.
        /// </summary>
        internal Vector3? TryConvertWorldPositionToMinimapPosition(Vector3 worldPosition)
        {
            return _minimapScaleConverter.TryConvertWorldPositionToMinimapPosition(worldPosition);
        }

        public Vector3 TransformMinimapPositionToWorldPosition(Vector2 minimapPosition)
        {
            return _minimapScaleConverter.ConvertMinimapPositionToWorldPosition(minimapPosition);
        }

        public Vector2 ConvertWorldPositionToMinimapPosition(Vector3 worldPosition)
        {
            return _minimapScaleConverter.ConvertWorldPositionToMinimapPosition(worldPosition);
        }
    }
}
