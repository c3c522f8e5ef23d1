/*
 * Central controller for the in-game UI. Awake registers it as CGC.i.uiController, and code
 * reaching it through that field can use it to pause or resume time, hide or show the HUD, queue
 * notification windows, and open dogma, choice and splash windows. It also handles leaving,
 * restarting or advancing a mission through confirmation popups and GameFlowController coroutines.
 * Pause is gated by CanPause, while Resume always unpauses game time. Player stats, dogma tree,
 * persistent UI, post-processing profile and person manager are looked up lazily on first use and
 * cached. Start must run before the post-processing toggles, because it captures the colour
 * grading settings they write back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cult.LevelBuilding;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.Serialization;
using ColorBlock = UnityEngine.UI.ColorBlock;
using Object = UnityEngine.Object;

namespace Cult
{
    using UnityEngine.UI;
    using UnityEngine.Video;

    public class MainUIControler : MonoBehaviour
    {
        // Canvases
        [SerializeField] internal PointersParent pointersParent;
        public Canvas mainCanvas;
        public CanvasScaler canvasScaler;

        // Parents
        public Transform minimapParent;
        /// <summary>
        /// Every object in this list is switched on or off together by ToggleCheatObjects.
        /// FormerlySerializedAs keeps values saved under the old underscore field name.
        /// </summary>
        [FormerlySerializedAs("_objectsToActivateIfCheatsEnabled")]
        [SerializeField]
        private List<GameObject> objectsToActivateIfCheatsEnabled;
        /// <summary>
        /// Within this class it is driven through the fadeBool and DisableFade bools, set by
        /// LoadingFade and DisableLoadingFade.
        /// </summary>
        public Animator loadingScreen;
        public GameObject fadeScreen;
        public Transform descriptors;
        public Transform mapPointers;
        public Transform additionalWorldInfo;
        public Transform offScreenIndicators;
        public Transform typesPanel;


        /// <summary>
        /// Seconds a notification stays counted in notificationQueue after it first becomes active;
        /// see RemoveFromQueue.
        /// </summary>
        public float removeFromQueueDelay = 5f;

        // Prefabs
        public GameObject worldDescriptor;
        public Image progressImg;
        public Text gainTotal;
        public GameObject portraitsPanel;


        // Fixed Descriptors
        public GameObject fixedDescriptor;
        public Text fixedDescriptorName;
        public Text fixedDescriptorText;

        // private
        private string _lastSceneName;
        public List<GameObject> disableAfterFinish;
        private bool _showingAllDescriptors;


        public bool droneCameraActive = false;

        public bool levelUpClicked = false;

        internal MinionInfo minionHeld = null;
        internal SquadInfo squadHeld = null;

        public GameObject pauseWindow;

        [FormerlySerializedAs("LoadingBlackPlane")]
        public GameObject loadingBlackPlane;

        public GameObject cutsceneWindow;

        public GameObject portraitLock;
        public GameObject portraitUnlock;

        public LevelSummaryPanelController levelSummaryPanelController;

        public ChoiceWindowController choiceWindowController;

        public TutorialSplashWindowController tutorialSplashWindowController;

        public ChooseMainDogmaWindowController chooseMainDogmaController;

        public GameObject statisticsChangeController;

        public GameObject animationSpeedChangeWindow;

        /// <summary>
        /// Recreated in Awake. Its Count at the moment a notification is added sets that
        /// notification's display delay.
        /// </summary>
        public List<GameObject> notificationQueue;

        public bool cutSceneActivated = false;

        public GameObject spawningUnitsWindow;
        public GameObject fightingArmiesWindow;

        internal DetailPanel detailPanel;

        /// <summary>
        /// Reads the local player's stats on first access and keeps them. Within this class, only
        /// RestartGameWithoutPopup uses it.
        /// </summary>
        private PlayerStatsHolder PlayerStatsHolder
        {
            get
            {
                if (_playerStatsHolder == null)
                {
                    _playerStatsHolder = CGC.i.PlayersControler.localPlayer.playerStats;
                }

                return _playerStatsHolder;
            }
        }
        
        /// <summary>
        /// The true argument includes inactive children, so a hidden tree is still found before
        /// ShowDogmasWindow activates it. The setter lets other code replace the cached instance.
        /// </summary>
        internal DogmaTree DogmaTree
        {
            get
            {
                if (_dogmaTree == null)
                {
                    _dogmaTree = PersistentUi.GetComponentInChildren<DogmaTree>(true);
                }

                return _dogmaTree;
            }
            set { _dogmaTree = value; }
        }

        /// <summary>
        /// FindObjectOfType scans the scene on each access until an instance is found; after that
        /// the result is reused.
        /// </summary>
        internal PersistentUIController PersistentUi
        {
            get
            {
                if (_persistentUi == null)
                {
                    _persistentUi = FindObjectOfType<PersistentUIController>();
                }

                return _persistentUi;
            }
        }

        /// <summary>
        /// The profile is cached only when the main camera has a PostProcessingBehaviour. Otherwise
        /// it stays null, every access repeats the GetComponent call, and the colour grading
        /// methods apply nothing.
        /// </summary>
        private PostProcessingProfile PostProcessingProfile
        {
            get
            {
                if (_postProcessingProfile == null)
                {
                    var profile = CGC.i.mainCamera.GetComponent<PostProcessingBehaviour>();
                    if (profile != null)
                    {
                        _postProcessingProfile = profile.profile;
                    }
                }

                return _postProcessingProfile;
            }
        }

        public PersonManager PersonManager
        {
            get
            {
                if (_personManager == null)
                {
                    _personManager = CGC.i.PersonManager;
                }

                return _personManager;
            }
        }

        /// <summary>
        /// Gates Pause and ShowDogmasWindow. Resume ignores it, so time can be unpaused even while
        /// pausing is disabled.
        /// </summary>
        internal bool CanPause
        {
            get { return isShowingPauseMenuEnabled; }
            set { isShowingPauseMenuEnabled = value; }
        }

        
        /// <summary>
        /// Hash of the UI_Hide animator parameter, computed in Awake and used by SetHudUi. ActiveUi
        /// reads the same parameter by its name instead.
        /// </summary>
        private int _uiHideHash;

        public void ExitGame()
        {
            CGC.i.networkUI.exitGame();
        }

        /// <summary>
        /// When the current map has a cutscene clip, it is loaded into the first VideoPlayer under
        /// cutsceneWindow and the window is shown. cutSceneActivated records this, and nothing in
        /// this class clears it.
        /// </summary>
        private void OnEnable()
        {
            if (CGC.i.mapSettings.cutsceneClip != null)
            {
                cutsceneWindow.GetComponentInChildren<VideoPlayer>().clip = CGC.i.mapSettings.cutsceneClip;
                cutsceneWindow.SetActive(true);
                cutSceneActivated = true;
            }
        }

        protected bool isShowingPauseMenuEnabled = true;
        private PlayerStatsHolder _playerStatsHolder;
        private int _rowsCount;
        private EBarsMode _previousBarsMode;
        /// <summary>
        /// Set by HideUi and cleared by ShowUi; calling HideHudUi or ShowHudUi alone leaves it
        /// unchanged.
        /// </summary>
        internal bool isUiHiden;

        /// <summary>
        /// Awake runs before any Start in the scene, so registering here lets other components
        /// reach this instance from their own Start.
        /// </summary>
        private void Awake()
        {
            notificationQueue = new List<GameObject>();
            _uiHideHash = Animator.StringToHash("UI_Hide");
            CGC.i.uiController = this;
        }

        private void Start()
        {
            // The three lists are recreated before CreateButtons, which iterates buttons to
            // destroy old entries and so needs a non-null list.
            CGC.i.PersonPanelControl.buttons = new List<CultButton>();
            CGC.i.PersonPanelControl.activeButtons = new List<CultButton>();
            CGC.i.PersonPanelControl.buffInfoList = new List<BuffInfo>();
            CreateButtons();

            if (PostProcessingProfile != null)
            {
                // Both fields read the same settings. Only _colorGradingSettings is edited, by
                // GrayscalePostProcessing, and NormalPostProcessing writes back
                // _tempColorGradingSettings.
                _colorGradingSettings = PostProcessingProfile.colorGrading.settings;
                _tempColorGradingSettings = PostProcessingProfile.colorGrading.settings;
            }
        }
        

        /// <summary>
        /// Spawns a pooled circle under minimapParent, then moves it to the given world position.
        /// The pool takes the returned object back after POINTING_CIRCLE_DESPAWN_TIME, which is 2
        /// seconds.
        /// </summary>
        public GameObject ShowNotificationCircle(Vector3 position)
        {
            Transform parentTransform = CGC.i.uiController.minimapParent;

            GameObject pointingCircle = SpawnNotificationCircle(parentTransform);

            pointingCircle.transform.position = position;
            return pointingCircle;
        }
        
        private const float POINTING_CIRCLE_DESPAWN_TIME = 2f;
        private PostProcessingProfile _postProcessingProfile;

        private GameObject SpawnNotificationCircle(Transform parent)
        {
            GameObject pointingCirclePrefab = GameFlowController.i.PrefabsManager.UI.pointingCircle.gameObject;

            GameObject pointingCircle = CGC.i.poolManager.SpawnAndDespawnAfter(pointingCirclePrefab,
                parent, POINTING_CIRCLE_DESPAWN_TIME);

            return pointingCircle;
        }

        /// <summary>
        /// This overload spawns the circle under parent without moving it and without returning it.
        /// </summary>
        public void ShowNotificationCircle(Transform parent)
        {
            SpawnNotificationCircle(parent);
        }

        /// <summary>
        /// Each notification waits 3 seconds for every entry already counted in the queue; with two
        /// entries counted, a third is shown after 6 seconds. Entries leave the queue
        /// removeFromQueueDelay seconds after they become active, which shortens the wait for later
        /// additions. The name and delay are also written to the error log.
        /// </summary>
        public void AddToNotificationQueue(GameObject notification)
        {
            Debug.LogError(notification.name + " " + notificationQueue.Count * 3);
            StartCoroutine(ShowWindowAfter(notification, 3 * notificationQueue.Count));
            // The entry is added after its delay is computed, so a notification never counts
            // itself; one added to an empty queue gets a zero delay.
            notificationQueue.Add(notification);
            StartCoroutine(RemoveFromQueue(notification, removeFromQueueDelay));
        }

        private IEnumerator ShowWindowAfter(GameObject window, float delay)
        {
            yield return new WaitForSeconds(delay);
            window.SetActive(true);
        }

        /// <summary>
        /// Polls every frame until the notification is active in the hierarchy, so the removal
        /// timer starts when it appears, not when it was queued. If it never becomes active, the
        /// entry is never removed.
        /// </summary>
        private IEnumerator RemoveFromQueue(GameObject notification, float delay)
        {
            while (!notification.activeInHierarchy)
            {
                yield return null;
            }
            
            yield return new WaitForSeconds(delay);
            notificationQueue.Remove(notification);
        }
        
        /// <summary>
        /// Pause runs first and does nothing when CanPause is false, but the window is activated
        /// either way.
        /// </summary>
        public void ShowChoiceWindow(GameObject window)
        {
            Pause();
            window.SetActive(true);
        }

        /// <summary>
        /// Checks activeSelf, so a window whose own flag is on is switched off even if its parent
        /// is inactive.
        /// </summary>
        public void ToggleWindow(GameObject window)
        {
            if (window.activeSelf)
            {
                window.SetActive(false);
            }
            else
            {
                window.SetActive(true);
            }
        }

        /// <summary>
        /// After pausing, each call instantiates a new copy of the prefab as a child of this
        /// object.
        /// </summary>
        public void ShowMainDogmatWindow()
        {
            Pause();
            var window = GameObject.Instantiate(GameFlowController.i.PrefabsManager.UI.chooseMainDogmatWindow,
                this.transform);
        }

        /// <summary>
        /// Rebuilds the ability buttons. It destroys the existing ones, then creates one inactive
        /// button per action descriptor under the abilities panel, each named after its action
        /// type. InitializeAdvancedButtonEvents is called only after every button has been added.
        /// </summary>
        public void CreateButtons()
        {
            foreach (var button in CGC.i.PersonPanelControl.buttons)
            {
                Destroy(button.gameObject);
            }

            CGC.i.PersonPanelControl.buttons.Clear();
            foreach (var actionDescriptor in GameFlowController.i.PrefabsManager.actionDescriptors.ListOfDescriptors)
            {
                var cultButton = Instantiate(GameFlowController.i.PrefabsManager.UI.cultButton,
                    CGC.i.PersonPanelControl.abilities.transform);

                cultButton.gameObject.name = actionDescriptor.actionType.ToString();
                cultButton.gameObject.SetActive(false);
                cultButton.actionDesc = actionDescriptor;
                cultButton.SetInfo(actionDescriptor.icon, actionDescriptor.actionType);

                CGC.i.PersonPanelControl.AddToButtons(cultButton);
            }

            CGC.i.PersonPanelControl.InitializeAdvancedButtonEvents();
        }

        /// <summary>
        /// The flag is flipped first and then applied to every Descriptor found at that moment.
        /// FindObjectsOfType skips inactive objects, and descriptors created later are not
        /// affected.
        /// </summary>
        public void ToggleAllDescriptors()
        {
            _showingAllDescriptors = !_showingAllDescriptors;
            Descriptor[] descriptorsOnMap = FindObjectsOfType<Descriptor>();
            foreach (var descriptor in descriptorsOnMap)
            {
                if (_showingAllDescriptors)
                {
                    descriptor.CreateDescription();
                }
                else
                {
                    descriptor.HideDescription();
                }
            }
        }

        public void SwitchSkillpointsSpending()
        {
            levelUpClicked = !levelUpClicked;
        }

        internal void ShowObjectsIfCheatsAreEnabled()
        {
            ToggleCheatObjects(true);
        }

        internal void HideObjectOnCheatsDisabled()
        {
            ToggleCheatObjects(false);

        }

        /// <summary>
        /// Shared by both cheat methods, so every listed object is set to the same state.
        /// </summary>
        private void ToggleCheatObjects(bool show)
        {
            foreach (var cheatObject in objectsToActivateIfCheatsEnabled)
            {
                cheatObject.SetActive(show);
            }
        }

        /// <summary>
        /// Working settings edited by GrayscalePostProcessing, filled in Start when a profile
        /// exists.
        /// </summary>
        private ColorGradingModel.Settings _colorGradingSettings;
        private ColorGradingModel.Settings _tempColorGradingSettings;

        // sets the temperature and saturation of the post processing preset to 0
        public void GrayscalePostProcessing()
        {
            // Every other colour grading value keeps what Start captured. The result reaches the
            // profile only when a profile exists.
            _colorGradingSettings.basic.temperature = 0;
            _colorGradingSettings.basic.saturation = 0;
            if (PostProcessingProfile != null)
            {
                PostProcessingProfile.colorGrading.settings = _colorGradingSettings;
            }
        }

        /// <summary>
        /// Writes back the settings captured in Start, undoing GrayscalePostProcessing.
        /// </summary>
        public void NormalPostProcessing()
        {
            if (PostProcessingProfile != null)
            {
                PostProcessingProfile.colorGrading.settings = _tempColorGradingSettings;
            }
        }

        private PersonManager _personManager;
        private DogmaTree _dogmaTree;

        /// <summary>
        /// Does nothing when pausing is disabled, so the tree is not opened without time being
        /// paused.
        /// </summary>
        public void ShowDogmasWindow()
        {
            if (CanPause)
            {
                DogmaTree.headerWindowControler.gameObject.SetActive(true);
                DogmaTree.gameObject.SetActive(true);
                Pause();
            }
        }


        /// <summary>
        /// Saves the current bars mode before disabling the bars, and ShowUi restores it. Calling
        /// HideUi twice before ShowUi saves Disabled, which ShowUi would then restore. With
        /// hideEverything false, the quest window and talking head are left as they are.
        /// </summary>
        public void HideUi(bool hideEverything = true)
        {
            isUiHiden = true;
            HideHudUi();
            this.PersonManager.ToggleSelectionCircles(false);

            if (hideEverything)
            {
                CGC.i.QuestsUIControler.receivedWindowParent.gameObject.SetActive(false);
                CGC.i.talkingHeadManager.gameObject.SetActive(false);
            }

            _previousBarsMode = this.PersonManager.BarsMode;
            this.PersonManager.SetBarsMode(EBarsMode.Disabled);
        }

        /// <summary>
        /// Reads only the first animator, by parameter name. It needs at least one entry in
        /// uiAnimators and matches the others only when they were set together through SetHudUi.
        /// </summary>
        public bool ActiveUi()
        {
            return !uiAnimators[0].GetBool("UI_Hide");
        }

        /// <summary>
        /// Mirror of HideUi; with showEverything false, the quest window and talking head are left
        /// as they are.
        /// </summary>
        public void ShowUi(bool showEverything = true)
        {
            isUiHiden = false;
            ShowHudUi();
            CGC.i.PersonManager.ToggleSelectionCircles(true);

            if (showEverything)
            {
                CGC.i.QuestsUIControler.receivedWindowParent.gameObject.SetActive(true);
                CGC.i.talkingHeadManager.gameObject.SetActive(true);
            }
            
            this.PersonManager.SetBarsMode(_previousBarsMode);
        }

        private PersistentUIController _persistentUi;
        

        /// <summary>
        /// Removes the same delegate that Pause registers when it shows the pause window.
        /// </summary>
        public void DisablePauseWindow()
        {
            pauseWindow.SetActive(false);
            CGC.i.escapeMenuStack.UnRegisterEscapeWindow(DisablePauseWindow);
        }

        /// <summary>
        /// Acts only when CanPause is true: it stops the story timer and game time. With
        /// showPauseWindow it also shows the pause window, registers it for escape handling, pauses
        /// story voice-over and forces a full garbage collection while play is stopped.
        /// </summary>
        public void Pause(bool showPauseWindow = false)
        {
            if (CanPause)
            {
                CGC.i.StoryControler.timePaused = true;
                CGC.i.timeController.PauseTime();
                if (showPauseWindow)
                {
                    pauseWindow.SetActive(true);
                    CGC.i.escapeMenuStack.RegisterEscapeWindow(DisablePauseWindow);
                    AudioController.AudioVOPauseStoryVO();
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Always unpauses game time, but the story timer stays paused while a cutscene is running.
        /// </summary>
        public void Resume()
        {
            CGC.i.timeController.UnPauseTime();
            if (!CutsceneController.instance.duringCutscene)
            {
                CGC.i.StoryControler.timePaused = false;
            }
        }

        /// <summary>
        /// Runs Resume, closes the given window if one is passed, and closes the pause window in
        /// every case.
        /// </summary>
        public void ResumeWithoutTime(GameObject windowToClose = null)
        {
            Resume();
            if (windowToClose)
            {
                windowToClose.SetActive(false);
            }

            CGC.i.uiController.pauseWindow.SetActive(false);
        }

        public void ShowControlsWindow()
        {
            CGC.i.persistentUI.controlsWindow.ShowWindow();
        }

        public void ShowSettingsWindow()
        {
            CGC.i.persistentUI.settingsWindow.ShowWindow();
        }

        // use in main menu to fix opening windows
        public void ShowLevelSelectionInMainMenu()
        {
            // The coroutine is started on GameFlowController rather than on this component, so it
            // is not stopped if this component is disabled or destroyed. GoToMyMenu receives the
            // level-selection callback.
            GameFlowController.i.StartCoroutine(GameFlowController.i.GoToMyMenu(NetworkLobbyWithLevelSelectionEvent));
        }

        public void ShowLevelSelectionWindow()
        {
            CGC.i.persistentUI.levelSelectionWindow.ShowWindow();
        }

        public void ShowSkirmishLobbyInMainMenu()
        {
            // Same pattern as above, with the skirmish lobby as the callback.
            GameFlowController.i.StartCoroutine(GameFlowController.i.GoToMyMenu(ShowSkirmishLobbyWindow));
        }

        public void ShowSkirmishLobbyWindow()
        {
            CGC.i.persistentUI.skirmishWindow.ShowWindow();
        }

        /// <summary>
        /// Does nothing when MissionNext returns null for the current scene; otherwise it loads the
        /// saved beginning of the next mission.
        /// </summary>
        public void PlayNextMission()
        {
            MapSettings nextMapSettings = CGC.i.missionsControler.MissionNext(CGC.i.mapSettings.sceneName);
            if (nextMapSettings != null)
            {
                SaveGameManager.Instance.LoadLastBeginningSaveOfMission(nextMapSettings.sceneName);
            }
        }

        public void ShowGlossaryWindow()
        {
            CGC.i.persistentUI.glossaryWindow.ShowWindow();
        }

        public void Save()
        {
            SaveGameManager.Instance.Save();
        }

        public void ShowLoadWindow()
        {
            CGC.i.persistentUI.loadWindow.ShowWindow();
        }

        /// <summary>
        /// Only shows the confirmation popup from translation keys; GoToMainMenuWithoutPopup is the
        /// callback that actually leaves.
        /// </summary>
        public void GoToMainMenu()
        {
            string title = "ConfirmationPopup|MainMenu|Name1";
            string desc = "ConfirmationPopup|MainMenu|Desc1";
            CGC.i.persistentUI.ShowPopupWithTranslationKeys(title, desc, GoToMainMenuWithoutPopup);
        }

        /// <summary>
        /// Resets the time scale, mutes the SFX and both voice buses, stops gameplay music, then
        /// starts GoToMyMenu with no callback.
        /// </summary>
        internal void GoToMainMenuWithoutPopup()
        {
            ResetTimeScale();
            AudioController.MuteSFXVCA();
            AudioController.MuteStoryVOVCA();
            AudioController.MuteVOVCA();
            AudioController.StopGameplayMusic2();
            GameFlowController.i.StartCoroutine((GameFlowController.i.GoToMyMenu(null)));
        }

        private void ResetTimeScale()
        {
            CGC.i.timeController.ForceResetTimeScale();
        }

        public void RestartGame()
        {
            string title = "ConfirmationPopup|Reset|Name1";
            string desc = "ConfirmationPopup|Reset|Desc1";
            CGC.i.persistentUI.ShowPopupWithTranslationKeys(title, desc, RestartGameWithoutPopup);
        }

        /// <summary>
        /// Stores the scene name in _lastSceneName because RestartGameEvent reads it later, marks
        /// the mission as left in progress, and records stats. If the mission has no saved
        /// beginning, it goes to the menu and RestartGameEvent selects and starts the mission
        /// again; otherwise it loads that save.
        /// </summary>
        private void RestartGameWithoutPopup()
        {
            CGC.i.savedData.showSummarizationWindow = false;
            _lastSceneName = CGC.i.mapSettings.sceneName;
            ResetTimeScale();
            PlayerStatsHolder.playerLeftMissionInProgress = true;
            PlayerStatsHolder.lastPlayedMissionName = _lastSceneName;
            PlayerStatsHolder.RememberStats();
            if (SaveGameManager.Instance.LastBeginningSaveOfMission(_lastSceneName) == null)
            {
                GameFlowController.i.StartCoroutine(GameFlowController.i.GoToMyMenu(RestartGameEvent, null, false));
            }
            else
            {
                SaveGameManager.Instance.LoadLastBeginningSaveOfMission(_lastSceneName);
            }
        }

        /// <summary>
        /// Resumes, then goes to the menu with the next mission's settings, which are null when
        /// there is no next mission.
        /// </summary>
        public void AfterEndScreen()
        {
            Resume();
            MapSettings nextMapSettings = CGC.i.missionsControler.MissionNext(CGC.i.mapSettings.sceneName);
            GameFlowController.i.StartCoroutine((GameFlowController.i.GoToMyMenu(null, nextMapSettings, false)));
        }

        private void NetworkLobbyWithLevelSelectionEvent()
        {
            ShowLevelSelectionWindow();
        }

        /// <summary>
        /// Callback passed to GoToMyMenu by RestartGameWithoutPopup; it relies on _lastSceneName
        /// having been set there.
        /// </summary>
        private void RestartGameEvent()
        {
            CGC.i.missionsControler.SelectMission(_lastSceneName);
            CGC.i.networkUI.StartLocalGame();
        }

        public void GoToMyProphet()
        {
            CGC.i.PersonManager.goToProphet();
        }

        public void GoToThisOnMapObject()
        {
            // Uses the first member of the local player's selected squad.
            CGC.i.PersonManager.GotoPersonPositionButDontChoose(CGC.i.PlayersControler.localPlayer.SelectedSquad.First
                .gameObject);
        }

        public void OpenMenu()
        {
            // Shows the restart confirmation popup.
            RestartGame();
        }

        /// <summary>
        /// Neither fade method resets its animator bool afterwards.
        /// </summary>
        public void LoadingFade()
        {
            loadingScreen.SetBool("fadeBool", true);
        }

        public void DisableLoadingFade()
        {
            loadingScreen.SetBool("DisableFade", true);
        }

        private bool _controlPanelVisible = true;

        /// <summary>
        /// _controlPanelVisible starts true, so the first call fires Hide and the next fires Show.
        /// </summary>
        public void ShowControlPanel()
        {
            CGC.i.PersonPanelControl.controlPanelAnimator.SetTrigger(_controlPanelVisible ? "Hide" : "Show");
            _controlPanelVisible = !_controlPanelVisible;
        }

        public void SetFixedDescriptor(string title, string description)
        {
            fixedDescriptor.SetActive(true);
            fixedDescriptorName.text = title;
            fixedDescriptorText.text = description;
        }

        public void HideFixedDescriptor()
        {
            fixedDescriptor.SetActive(false);
        }

        public void UpgradeIntoThisType(EPersonType type)
        {
            for (int i = 0; i < CGC.i.ListVisualizer.typesList[15].peopleList.Count; i++)
            {
                PersonObject person = CGC.i.ListVisualizer.typesList[15].peopleList[i].GetComponent<PersonObject>();
            }
        }

        /// <summary>
        /// Ratio of the canvas reference resolution to the screen size. For example, a 1920x1080
        /// reference on a 3840x2160 screen gives (0.5, 0.5); without a CanvasScaler the result is
        /// (1, 1).
        /// </summary>
        public Vector2 ScreenScale
        {
            get
            {
                if (canvasScaler)
                    return new Vector2(canvasScaler.referenceResolution.x / Screen.width,
                        canvasScaler.referenceResolution.y / Screen.height);
                return Vector2.one;
            }
        }

        /// <summary>
        /// SetHudUi sets the UI_Hide bool on every animator here, while ActiveUi reads only the
        /// first.
        /// </summary>
        [SerializeField] private Animator[] uiAnimators;

        internal void ShowHudUi()
        {
            SetHudUi(false);
        }

        internal void HideHudUi()
        {
            SetHudUi(true);
        }

        /// <summary>
        /// A value of true hides: HideHudUi passes true and ShowHudUi passes false.
        /// </summary>
        private void SetHudUi(bool value)
        {
            foreach (Animator uiAnimator in uiAnimators)
            {
                uiAnimator.SetBool(_uiHideHash, value);
            }
        }

        /// <summary>
        /// ShowChoiceWindow pauses and activates the splash window before SetInfo fills it; the job
        /// is passed on along with its message.
        /// </summary>
        public void ShowSplashWindow(ShowTutorialSplashWindowJob showTutorialSplashWindowJob)
        {
            ShowChoiceWindow(CGC.i.uiController.tutorialSplashWindowController.gameObject);
            tutorialSplashWindowController.SetInfo(showTutorialSplashWindowJob.message, showTutorialSplashWindowJob);
        }

        /// <summary>
        /// This message-only overload passes null in place of a job.
        /// </summary>
        public void ShowSplashWindow(string message)
        {
            ShowChoiceWindow(CGC.i.uiController.tutorialSplashWindowController.gameObject);
            tutorialSplashWindowController.SetInfo(message, null);
        }
    }
}
