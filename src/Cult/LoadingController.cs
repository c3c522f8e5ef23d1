/*
 * Runs the loading screen from its start until play begins. On Awake it registers with CGC and
 * fills the screen: a lore text, a random loading image, hints that change on a timer and a
 * progress bar that grows on its own. GameReady switches the screen to a press-any-key prompt,
 * prepares the fog of war resistance map, and updates AI and dogmas. Update then waits for a key.
 * It either plays the mission video and finishes after it, or finishes at once. FinishLoading sets
 * up squads, AI and fog of war visibility and marks the game as launched. _finishedAlready stops
 * it from running twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Cult
{
    public class LoadingController : MonoBehaviour
    {
        [Header("Settings")]
        [SerializeField]
        [FormerlySerializedAs("changeHints")]
        private bool _changeHints = true;

        [SerializeField]
        [FormerlySerializedAs("hintChangeTime")]
        private float _hintChangeTime = 10f;

        [SerializeField]
        [FormerlySerializedAs("loreChangeTime")]
        private float _loreChangeTime = 30f;

        [SerializeField]
        [FormerlySerializedAs("hintTextUI")]
        private Text _hintTextUI;

        [FormerlySerializedAs("loreTextUI")]
        [SerializeField]
        private Text _loreTextUI;

        [FormerlySerializedAs("progressSlider")]
        [SerializeField]
        private Slider _progressSlider;

        [FormerlySerializedAs("systemTextUI")]
        [SerializeField]
        private Text _systemTextUI;

        [SerializeField]
        [FormerlySerializedAs("pressAnyKeyText")]
        private Text _pressAnyKeyText;

        [FormerlySerializedAs("progressAll")]
        [SerializeField]
        private GameObject _progressAll;

        [SerializeField]
        [FormerlySerializedAs("loadingTimeText")]
        private Text _loadingTimeText;

        /// <summary>
        /// Set by GameReady and cleared by FinishLoading. Update reacts to a key press only while
        /// it is true.
        /// </summary>
        internal bool waitForAnyKey;
        /// <summary>
        /// Set outside this class. GameReady subtracts it from the real time since startup to show
        /// the loading duration.
        /// </summary>
        public float loadingTimeStart;
        
        private SplashScreenDisplayer _splashScreenDisplayer;
        private Image _loadingImage;
        private bool _playVideoClipAfterLoading;
        /// <summary>
        /// Set once FinishLoading has run, after which Update does nothing.
        /// </summary>
        private bool _finishedAlready;
        private FogOfWarManager _fowManager;

        /// <summary>
        /// Looks up the scene's FogOfWarManager on first use and caches it. It searches again if
        /// the cached object has been destroyed, because Unity's null comparison treats a destroyed
        /// object as null.
        /// </summary>
        private FogOfWarManager FowManager
        {
            get
            {
                if (_fowManager == null)
                {
                    _fowManager = FindObjectOfType<FogOfWarManager>();
                }
                return _fowManager;
            }
        }
        /// <summary>
        /// Registers this controller with CGC before Initialize, so code that reads
        /// CGC.i.loadingController can reach it from here on.
        /// </summary>
        private void Awake()
        {
            CGC.i.loadingController = this;
            _loadingImage = GetComponent<Image>();

            _splashScreenDisplayer = GameFlowController.i.splashScreenDisplayer;

            Initialize();
        }
        
        /// <summary>
        /// Also public so the same screen can be filled again for another map. Picks a first hint
        /// right away, because the hint coroutine only changes the hint after the first full
        /// interval.
        /// </summary>
        public void Initialize()
        {
            MapSettings mapSettings = CGC.i.mapSettings;
            
            RandHint();
            
            SetUiFor(mapSettings);
            
            StartChanging();
            
            StartProgressMonitor();

            // Only records whether the map has a video. Update checks the game settings and the
            // load source again before playing it.
            if (mapSettings.missionVideoClip_VP8 != null)
            {
                _playVideoClipAfterLoading = true;
            }
            
            _pressAnyKeyText.gameObject.SetActive(false);
            
            _hintTextUI.gameObject.SetActive(true);
            _loreTextUI.gameObject.SetActive(true);
            _progressSlider.gameObject.SetActive(true);
        }

        private void SetUiFor(MapSettings mapSettings)
        {
            SetLoreFor(mapSettings);
            SetLoadingScreenFor(mapSettings);
        }

        private void SetLoreFor(MapSettings mapSettings)
        {
            _loreTextUI.text = GameFlowController.i.translationTool.GetText(mapSettings.missionBriefingShort);
        }

        Sprite loadingSprite;
        /// <summary>
        /// Random.Range with ints excludes the upper bound, so with 3 sprites the index is 0, 1 or
        /// 2. An empty or null list, or a null entry, leaves the image's current sprite in place.
        /// </summary>
        private void SetLoadingScreenFor(MapSettings mapSettings)
        {
            List<Sprite> assignedSprites = mapSettings.loadingScreenSprites;
            if(assignedSprites is not null && assignedSprites.Any())
            {
                int index = Random.Range(0, assignedSprites.Count);
                loadingSprite = assignedSprites[index];
                if (loadingSprite != null)
                {
                    _loadingImage.sprite = loadingSprite;
                }
            }
        }
        
        /// <summary>
        /// Undoes GameReady's swap, so reactivating the screen shows the progress bar again and
        /// hides the prompt.
        /// </summary>
        private void OnEnable()
        {
            _progressSlider.gameObject.SetActive(true);
            _pressAnyKeyText.gameObject.SetActive(false);
        }

        private void RandHint()
        {
            _hintTextUI.text = GameFlowController.i.translationTool.GetRandomHint();
        }
        
        private void StartChanging()
        {
            if (_changeHints)
            {
                StartCoroutine(ChangeHints());
            }
        }

        private void StartProgressMonitor()
        {
            _progressSlider.value = 0;
            StartCoroutine(ProgressMonitor());
        }
        
        /// <summary>
        /// Adds 0.002 every 0.1 seconds of real time, which is 0.02 per second. On a slider that
        /// runs from 0 to 1, the bar fills in about 50 seconds unless other ChangeProgress calls
        /// add more. Real time keeps it moving even when the time scale is zero.
        /// </summary>
        private IEnumerator ProgressMonitor()
        {
            while (gameObject.activeSelf)
            {
                yield return new WaitForSecondsRealtime(0.1f);
                ChangeProgress(0.002f);
            }
        }

        /// <summary>
        /// Reads the interval each round, so a change to _hintChangeTime takes effect at the next
        /// wait. Setting _changeHints to false ends the loop after the current wait.
        /// </summary>
        private IEnumerator ChangeHints()
        {
            while (_changeHints)
            {
                yield return new WaitForSecondsRealtime(_hintChangeTime);
                RandHint();
            }
        }
        
        /// <summary>
        /// Reactivates the loading screen if it is hidden, so a status message is always visible
        /// when it is set.
        /// </summary>
        public void ChangeStatus(string givenStatus)
        {
            if (gameObject.activeSelf == false)
            {
                gameObject.SetActive(true);
            }

            _systemTextUI.text = givenStatus;
        }

        /// <summary>
        /// Adds to the slider's current value rather than setting it, so callers pass increments.
        /// The slider clamps the result to its own range.
        /// </summary>
        public void ChangeProgress(float givenProgress)
        {
            if (gameObject.activeSelf == false)
            {
                gameObject.SetActive(true);
            }

            _progressSlider.value += givenProgress;
        }
        
        /// <summary>
        /// Loads a texture resource named after the scene, with spaces turned into underscores. For
        /// example, "Dark Forest" loads "FogOfWar_ResistanceMaps/Dark_Forest_ResistenceMap". The
        /// texture is then given to the fog of war manager and its pixel data is copied to
        /// FogOfWar.
        /// </summary>
        private void FoWResistanceMapPreparation()
        {
            string mapNameReplace = CGC.i.mapSettings.sceneName.Replace(" ", "_");

            string nameOfResource = @"FogOfWar_ResistanceMaps/" + mapNameReplace + "_ResistenceMap";
            Texture2D resistenceTexture = Resources.Load(nameOfResource) as Texture2D;

            // With fog of war turned off in the game mechanics, every pixel of the texture is
            // overwritten with one uniform color before it is handed over.
            if (!GameFlowController.i.GameMechanicsParameters.gameMechanics.FogOfWar)
            {
                Color32[] pixelColors = new Color32[resistenceTexture.height * resistenceTexture.width];
                for (int pixelColorsIdx = 0; pixelColorsIdx < resistenceTexture.height * resistenceTexture.width; pixelColorsIdx++)
                {
                    pixelColors[pixelColorsIdx] = new Color(0, 0, 255, 255);
                }
                
                resistenceTexture.SetPixels32(pixelColors);
                resistenceTexture.Apply();
                
                FowManager.Resistence = resistenceTexture;
                FogOfWar.ResistenceMapData = resistenceTexture.GetPixels();
            }
            else
            {
                FowManager.ShowFaction((int)CGC.i.PlayersControler.localPlayer.PlayerColor);
                FowManager.Resistence = resistenceTexture;
                FogOfWar.ResistenceMapData = resistenceTexture.GetPixels();
                
                // Stores each building's fog of war cell index on the building, using the index
                // that the reveal check returns through its out parameter.
                foreach (Building building in CGC.i.PersonManager.Buildings)
                {
                    int fowCoordinate = 0;
                    FogOfWar.IsPositionRevealedByFaction(building.transform.position, FogOfWar.RevealFactionInt, out fowCoordinate);
                    building.fogOfWarCoordinate = fowCoordinate;
                }
            }
        }
        
        /// <summary>
        /// Expected to be called once the scene has finished loading. It hides the progress UI and
        /// the parent of the status text, shows the key prompt, and arms Update through
        /// waitForAnyKey. It then prepares fog of war and updates every person's AI.
        /// </summary>
        public void GameReady()
        {
            
            _loadingTimeText.text = (Time.realtimeSinceStartup - loadingTimeStart).ToString();
            
            _progressAll.SetActive(false);
            _pressAnyKeyText.gameObject.SetActive(true);

            _systemTextUI.gameObject.transform.parent.gameObject.SetActive(false);

            waitForAnyKey = true;
            
            FoWResistanceMapPreparation();
            
            foreach (PersonObject personObject in CGC.i.PersonManager.Persons)
            {
                personObject.UpdateAi();
            }

            if (CGC.i.mapSettings.aiHasFullControll && GameFlowController.i.GameMechanicsParameters.gameMechanics.AiHasUnlockedDogmas)
            {
                AIDogmasUnlocking();
            }
        }
        
        /// <summary>
        /// The return stops after the first player in list order that is a ComputerPlayer and not
        /// the neutral cult. Only that one player gets all dogmas unlocked.
        /// </summary>
        private void AIDogmasUnlocking()
        {
            foreach (Player player in CGC.i.PlayersControler.players)
            {
                if (player.Cult !=  Cult.NeutralCult() && player is ComputerPlayer)
                {
                    ComputerPlayer cp = (ComputerPlayer)player;
                    cp.UnlockAllDogmas();
                    return;
                }
            }
        }
        
        private void Update()
        {
            if (_finishedAlready)
                return;
            
            // Deactivating this object stops coroutines running on it. That is why the wait for
            // the video is started on CGC.i instead.
            if (waitForAnyKey && Input.anyKeyDown)
            {
                gameObject.SetActive(false);
                
                // The video plays only for a new game, not one loaded from a save, and only when
                // video clips are enabled and the map has a VP8 clip.
                if (!GameFlowController.i.LoadedFromSaveFile
                    && GameFlowController.i.GameMechanicsParameters.gameMechanics.playVideoClips
                    && _playVideoClipAfterLoading
                    && CGC.i.mapSettings.missionVideoClip_VP8 != null)
                {
                    PlayVideoClipIfAvailable();
                    CGC.i.StartCoroutine(ProceedWithLoadingAfterVideoClip());
                    CGC.i.uiController.DisableLoadingFade();
                }
                else
                {
                    FinishLoading();
                    CGC.i.uiController.LoadingFade();
                }
                
                // Hands the loading scene to GameFlowController to unload after a one-second
                // delay.
                GameFlowController.i.UnloadLoadingAfterTime(1f);
            }
        }

        /// <summary>
        /// Stops the lobby music and unmutes the voice, effects and story voice audio before the
        /// splash screen displayer starts the mission video.
        /// </summary>
        private void PlayVideoClipIfAvailable()
        {
            AudioController.StopLobbyMusic2();
            AudioController.UnMuteVOVCA();
            AudioController.UnMuteSFXVCA();
            AudioController.UnMuteStoryVOVCA();

            _splashScreenDisplayer.SetVideoClip(CGC.i.mapSettings.missionVideoClip_VP8,
                CGC.i.mapSettings.missionVideoClip_H264,
                CGC.i.mapSettings.missionAudioClip,
                CGC.i.mapSettings.missionVideoClipHaveSubtitles,
                10);
            _splashScreenDisplayer.playInLoop = CGC.i.mapSettings.missionVideoClipPlayInLoop;
            _splashScreenDisplayer.Initialize(true);
        }

        /// <summary>
        /// Checks once per frame and calls FinishLoading on the first frame the splash screen is no
        /// longer active.
        /// </summary>
        private IEnumerator ProceedWithLoadingAfterVideoClip()
        {
            while (_splashScreenDisplayer.IsActive)
            {
                yield return null;
            }

            FinishLoading();
        }

        /// <summary>
        /// Every player initializes default squads. When the map gives AI full control, computer
        /// players also start their AI.
        /// </summary>
        private void FinishLoading()
        {
            foreach (Player player in CGC.i.PlayersControler.players)
            {
                player.DefaultSquadsInitialization();

                if (CGC.i.mapSettings.aiHasFullControll && player is ComputerPlayer)
                {
                    (player as ComputerPlayer).StartAi();
                }
            }

            // With fog of war on, every map object is first hidden and its renderers are turned
            // off. ShowFaction is then called with the reveal faction. With fog of war off, the
            // fog is turned off and every renderer is turned back on.
            if (GameFlowController.i.GameMechanicsParameters.gameMechanics.FogOfWar)
            {
                foreach (OnMapObject oO in CGC.i.PersonManager.OnMapObjects)
                {
                    oO.IsShownForLocalPlayer = false;
                    foreach (Renderer r in oO.renderers)
                    {
                        r.enabled = false;
                    }
                }

                FowManager.ShowFaction(FogOfWar.RevealFactionInt);
            }
            else
            {
                FowManager.TurnOffFogOfWar();
                
                foreach (OnMapObject oO in CGC.i.PersonManager.OnMapObjects)
                {
                    foreach (Renderer r in oO.renderers)
                    {
                        r.enabled = true;
                    }
                }
            }

            CGC.i.NetworkSceneLauncher.StartGameServerFinish();

            waitForAnyKey = false;
            _finishedAlready = true;
            
            SaveGameManager.Instance.ResetAutoSaveTimer();
            CGC.i.NetworkSceneLauncher.gameLaunched = true;
            
            // The level start timestamp is set only for new games, so a loaded save keeps its own.
            // The flag is reset at the end, so the next load counts as new unless it is set again.
            if (!GameFlowController.i.LoadedFromSaveFile)
            {
                CGC.i.UpdateLevelStartedTimeStamp();
            }

            if (CGC.i.mapSettings.aiHasFullControll)
            {
                CGC.i.PlayersControler.EnableAI();
            }
            
            GameFlowController.i.LoadedFromSaveFile = false;
        }

        /// <summary>
        /// Reuses the loading screen when leaving a map. It activates the parent object and shows
        /// the hint text and progress bar. The lore text appears only when goOnlyToMainMenu is
        /// false.
        /// </summary>
        internal void SetScreenForExit(MapSettings mapSettings, bool goOnlyToMainMenu)
        {
            SetUiFor(mapSettings);
            
            transform.parent.gameObject.SetActive(true);
            _hintTextUI.gameObject.SetActive(true);
            _progressSlider.gameObject.SetActive(true);

            _loreTextUI.gameObject.SetActive(goOnlyToMainMenu == false);
        }
    }
}
