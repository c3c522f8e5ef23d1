/*
 * Keeps one persistent controller alive across scene loads. It holds shared settings objects,
 * shows the titles splash in production builds and a feedback popup in skirmish-only builds, and
 * tears a match down back to the network lobby. The exit path in GoToMyMenu first loads the
 * Loading scene. It then clears match systems in steps separated by end-of-frame waits, lets only
 * the master client or offline play destroy networked objects, and finally unloads inactive scenes
 * and loads the lobby. Callbacks registered for the lobby build up in one delegate and fire once,
 * a frame after DelayedEvent sees the scene at build index 0 load.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using Cult;
using UnityEngine.SceneManagement;
using Lean.Pool;
using Sirenix.OdinInspector;
using Steamworks;
using UnityEngine.Timeline;

namespace Cult {
    public class GameFlowController : MonoBehaviour {
        /// <summary>
        /// Singleton assigned by the first instance to run Awake; any later instance destroys its
        /// own game object.
        /// </summary>
        public static GameFlowController i { get; private set; }

        [SerializeField] private GameObject _viewCover;

        /// <summary>
        /// Multicast delegate that RegisterDelaedNetworkLobbyEvent adds to and
        /// DelayedNetworkLobbyLauncher clears after invoking, so each registration runs at most
        /// once.
        /// </summary>
        private Action _delayedNetworkLobbyLoadedEvents;
        public PirateVersionController pirateVersionController;

        public bool titlesSplashScreenShown;        // true, if was showed Titles Splash Screen.
        public SplashScreenDisplayer splashScreenDisplayer;
        public SubtitlesController subtitlesController;
        public VersionSettings versionSettings;
        public GameMechanicsParameters GameMechanicsParameters;
        public PrefabsManager PrefabsManager;
        public UserSettings userSettings;
        public TranslationTool translationTool;

        // private test

        public static bool duringGameExit;

        [SerializeField] private bool _testSplashScreen; // Use this only for Splash Screen Test! Else - should be false!

        // end of private tests

        // new skirmish:


        internal SkirmishSettingController.PlayerSkirmishSetting[] playerSkirmishSettings;
        public SkirmishSettingController skirmishSettingController;

        public bool LoadedFromSaveFile { get; set; }

        /// <summary>
        /// Set from its argument at the start of GoToMyMenu and kept until the next exit sets it
        /// again.
        /// </summary>
        internal bool GoOnlyToMainMenu { get; private set; }

        private void Awake() {
            // Only the surviving singleton is kept across scene loads and raises shouldInitialize
            // on the user settings, prefabs manager and mechanics parameters; a duplicate is
            // destroyed.
            if (i == null) {
                i = this;
                DontDestroyOnLoad(gameObject);

                // initialize static classes
                userSettings.shouldInitialize = true;
                PrefabsManager.shouldInitialize = true;
                GameMechanicsParameters.shouldInitialize = true;
            } else {
                Destroy(gameObject);
            }

            // Only production builds show the titles splash automatically on wake.
            if (versionSettings.BuildType == EBuildType.ProductionBuild) {
               ShowTitlesSplash();
            }
        }

        private void Start() {
           ShowClosedBetaPopup();
        }

        private void ShowClosedBetaPopup() {
           // Shown only in skirmish-only builds: the OK button has no action, and the cancel
           // button opens a feedback discussion page in the browser.
           if (versionSettings.BuildType == EBuildType.SkirmishOnlyBuild) {
              string title = "SKIRMISH CLOSED BETA";
              string message = PrefabsManager.BetaPopupContent; 
              string okText = "CLOSE";
              string cancelText = "LEAVE FEEDBACK";
              Action cancelAction = () => { Application.OpenURL("https://steamcommunity.com/app/782140/discussions/2/"); };
              var popupData = new Popup.PopupData(title, message, okText, null, cancelText, cancelAction);
              CGC.i.persistentUI.ShowPopup(popupData);
           }
        }

        /// <summary>
        /// Has the parameter list of SceneManager.sceneLoaded; only a scene at build index 0 starts
        /// the delayed launcher.
        /// </summary>
        private void DelayedEvent(Scene scene, LoadSceneMode mode) {
            if (scene.buildIndex == 0) {
                StartCoroutine(DelayedNetworkLobbyLauncher());
            }
        }

        public void CoverView() {
            _viewCover.SetActive(true);
        }

        public void UnCoverView() {
            _viewCover.SetActive(false);
        }

        /// <summary>
        /// Keeps the cover object active until the end of the frame, then hides it and fires the
        /// queued callbacks.
        /// </summary>
        IEnumerator DelayedNetworkLobbyLauncher() {
            CoverView();
            yield return new WaitForEndOfFrame();
            UnCoverView();

            if (_delayedNetworkLobbyLoadedEvents != null) {
                _delayedNetworkLobbyLoadedEvents();
            }

            // Clearing after the call means callbacks registered later wait for the next load of
            // scene 0.
            _delayedNetworkLobbyLoadedEvents = null;
        }

        public void RegisterDelaedNetworkLobbyEvent(Action callBackEvent) {
            _delayedNetworkLobbyLoadedEvents += callBackEvent;
        }

        /// <summary>
        /// The flag makes the splash initialize at most once per controller instance.
        /// </summary>
        internal void ShowTitlesSplash() {
            if (!titlesSplashScreenShown) {
                splashScreenDisplayer.Initialize(false);
                titlesSplashScreenShown = true;
            }
        }

        /// <summary>
        /// Coroutine that leaves a match for the network lobby. It resets the time scale to 1 and
        /// keeps duringGameExit true until the lobby is loaded and one realtime second has passed.
        /// A null mapSettings makes the loading screen use CGC's current map settings. With
        /// goOnlyToMainMenu the Loading scene is unloaded after the callback; otherwise it stays
        /// loaded for other code to remove.
        /// </summary>
        internal IEnumerator GoToMyMenu(Action callBackEvent, MapSettings mapSettings = null, bool goOnlyToMainMenu = false) {
            GoOnlyToMainMenu = goOnlyToMainMenu;
            duringGameExit = true;
            Time.timeScale = 1f;

            yield return SceneHelper.LoadSceneAsyncAndSetActive("Loading");
            // The Loading scene is now active; its handle is kept so it can be unloaded at the end
            // when going only to the main menu.
            var loading = SceneManager.GetActiveScene();

            CGC.i.loadingController.SetScreenForExit(mapSettings == null ? CGC.i.mapSettings : mapSettings, goOnlyToMainMenu);
            yield return new WaitForEndOfFrame();
            // Teardown runs in frame-separated groups: revealers and person initializers with the
            // server disconnect, then players, then quests, buildings and fog display.
            CGC.i.StoryControler.RemoveRevealers();
            CGC.i.PersonManager.SetInitializersActive(false);
            CGC.i.server.DisconnectAll();
            yield return new WaitForEndOfFrame();
            CGC.i.PlayersControler.DestroyPlayers();
            yield return new WaitForEndOfFrame();
            // Resets the static lobby slot counter so the next lobby counts from zero.
            LobbyPlayerUIPanel.slotsCount = 0;
            DestroyPersonRelatedObjects();
            CGC.i.levelInitializer.DisableFOW();

            Destroy(CGC.i.mapPointerController.gameObject);
            Destroy(CGC.i.mainCamera.gameObject);

            AudioController.StopAllEvents();

            // References are taken here because CGC's object is destroyed below, before the loops
            // that use them.
            var cults = CGC.i.PlayersControler.cultObjects;
            var teams = CGC.i.PlayersControler.teams;

            yield return new WaitForEndOfFrame();

            CGC.i.ClearDontDestroyOnLoads();
            Destroy(CGC.i.gameObject);

            yield return new WaitForEndOfFrame();

            // Only the master client or offline play destroys the match's persons and networked
            // objects. Every client then loads the lobby.
            if (PhotonNetwork.isMasterClient || PhotonNetwork.offlineMode) {
                // Deinitialization FOW
                DeinitializeFogOfWar();

                // Clear clears pool of all instances of objs
                LeanGameObjectPool.Instances.Clear();
                Lean.LeanClassPool<LeanGameObjectPool.Delay>.cache.Clear();
                Debug.Log("person destroying begins");

                DestroyPersons();
                Debug.Log("persons destroyed");
                // Walks backwards and skips entries that are already null.
                for (int i = cults.Count - 1; i >= 0; i--) {
                    var cultObject = cults[i];
                    if (cultObject != null) {
                        PhotonNetwork.Destroy(cultObject.gameObject);
                    }
                }
                yield return new WaitForEndOfFrame();

                for (int i = teams.Length - 1; i >= 0; i--) {
                    var team = teams[i];
                    if (team != null) {
                        PhotonNetwork.Destroy(team.gameObject);
                    }
                }
                yield return new WaitForEndOfFrame();
            }

            Debug.Log("Unloading assets completed successfully!");
            // Unloads the inactive scenes before the lobby is loaded and made active.
            yield return SceneHelper.UnloadAllInactive();
            yield return SceneHelper.LoadSceneAsyncAndSetActive("networklobby");
            // Keeps duringGameExit true for one realtime second after the lobby is active, before
            // the callback runs.
            yield return new WaitForSecondsRealtime(1f);
            duringGameExit = false;
            if (callBackEvent != null)
                callBackEvent();
            if (goOnlyToMainMenu) {
                yield return SceneHelper.UnloadAsync(loading);
            }
        }

        /// <summary>
        /// Destroys quests, the story and apex deactivators, attacking waves and buildings. A
        /// missing story deactivator is passed over silently, while a missing apex deactivator is
        /// logged as an error.
        /// </summary>
        private void DestroyPersonRelatedObjects() {
            if (CGC.i.StoryControler != null) {
                CGC.i.StoryControler.DestroyActiveQuests();
            }

            if (CGC.i.storyDeactivator != null) {
                Destroy(CGC.i.storyDeactivator.gameObject);
            }

            if (CGC.i.apexDeactivator != null) {
                Destroy(CGC.i.apexDeactivator.gameObject);
            } else {
                Debug.LogError("There is no apex deactivator");
            }

            foreach (var attackingWave in CGC.i.PersonManager.attackingWaves) {
                if (attackingWave != null) {
                    Destroy(attackingWave.gameObject);
                }
            }

            foreach (var building in CGC.i.PersonManager.Buildings) {
                if (building != null) {
                    Destroy(building.gameObject);
                }
            }
        }

        /// <summary>
        /// Empties the static fog-of-war registries, stops its worker and marks it uninitialized,
        /// so the next match must set fog of war up again.
        /// </summary>
        private static void DeinitializeFogOfWar() {
            FogOfWar.Factions.Clear();
            FogOfWar.FogOfWarRevealer.Clear();
            FogOfWar.FogOfWarRevealerPositions.Clear();
            FogOfWar.FogOfWarVisionBlocker.Clear();
            FogOfWar.FogOfWarVisionBlockerPositions.Clear();
            FogOfWar.dubuggedGameobjs.Clear();

            FogOfWar.fowWorker.Terminate();
            FogOfWar.initialized = false;
        }

        /// <summary>
        /// Destroys every person over the network, walking backwards over the list.
        /// </summary>
        private void DestroyPersons() {
            for (int i = CGC.i.PersonManager.Persons.Count - 1; i >= 0; i--) {
                var person = CGC.i.PersonManager.Persons[i];
                PhotonNetwork.Destroy(person.gameObject);
            }
        }

        /// <summary>
        /// Waits the given number of realtime seconds, unaffected by time scale, then unloads the
        /// Loading scene.
        /// </summary>
        public void UnloadLoadingAfterTime(float time) {
            StartCoroutine(UnloadLoading(time));
        }

        private IEnumerator UnloadLoading(float time) {
            yield return new WaitForSecondsRealtime(time);
            yield return SceneHelper.UnloadAsync("Loading");
        }
    }
}
