/*
 * Holds the player's audio, graphics, control and general settings, saves and loads them through
 * the ISavable Save and Load methods with an ES3File, and broadcasts each change with an ESetting
 * category. When shouldInitialize is set, Awake first copies the current field values as defaults.
 * It then detects the keyboard layout, builds the settings, quality and sound controllers around
 * this object, and registers the shortcuts. SetDefaultSettings later writes those copied defaults
 * back. The nested Shortcuts class keeps key bindings in a fixed order, which is used to save,
 * load and restore them, and it also holds copies of their starting keys. AddShortcuts must run
 * before the shortcut Save, Load or RestoreDefault, or those loops see an empty list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
    public class UserSettings : MonoBehaviour, ISavable
    {
        /// <summary>
        /// Raised through SettingsChanged: with ESetting.All after a load or a reset to defaults,
        /// and with ESetting.Controls after the controls are restored.
        /// </summary>
        public event Action<ESetting> OnSettingsChanged;

        /// <summary>
        /// Update copies the active resolution toggle's name into res only while this canvas exists
        /// and is active.
        /// </summary>
        public Canvas settingsCanvas;

        public bool muteAllSoundsExceptMusic;
        public bool muteMusic;

        [Space(10)]
        public Shortcuts shortcuts;

        [Space(10)]
        public int postProcessID;
        public int droneCameraPostProcessID;

        public string language;
        internal string languageFromSteam;
        internal string lastSteamLang;
        private SettingsTranslations _settingsTranslations;

        internal bool mission3Enabled;

        /// <summary>
        /// Created in Awake only when shouldInitialize is set. SetDefaultSettings calls it, so it
        /// must exist before defaults are restored.
        /// </summary>
        internal QualitySettingsController qualitySettingsController;
        /// <summary>
        /// GetTileActions delegates to this controller, which Awake creates under the same
        /// condition.
        /// </summary>
        private SettingsController _settingsController;

        [Range(0f, 1f)]
        public float masterVolume;
        [Range(0f, 1f)]
        public float musicVolume;
        [Range(0f, 1f)]
        public float gameplaySfxVolume;
        [Range(0f, 1f)]
        public float voiceVolume;
        [Range(0f, 1f)]
        public float voiceDialogueVolumeTEST;
        [Range(0f, 1f)]
        public float interfaceVolume;

        /// <summary>
        /// Overwritten every frame by Update while the settings canvas is open.
        /// </summary>
        public string res = "HiRes";
        public int windowedResolutionIndex = 5;

        [SerializeField]
        private int _graphicsQuality;
        public int shadowsQuality;
        public int textureQuality = 1;
        public int lightningQuality = 1;

        public int verticalSync;
        public int antiAliasing;
        public float brightness;
        public float contrast;
        
        public bool ambientOcclusion;
        public bool bloom;
        public bool anamorphicFlare;

        public bool azertyKeyboardLayout;

        #region Classes and logic

        /// <summary>
        /// The setter records the outgoing value in lastGraphicsQuality unless that value is 5, so
        /// 5 is never recorded here. Going 2 to 5 sets lastGraphicsQuality to 2, and a later change
        /// from 5 to 3 leaves it at 2.
        /// </summary>
        public int GraphicsQuality
        {
            get { return _graphicsQuality; }
            set
            {
                if (_graphicsQuality != 5)
                {
                    lastGraphicsQuality = _graphicsQuality;
                }
                _graphicsQuality = value;
            }
        }

        public string SavingID
        {
            // Fixed storage key for these settings; the setter discards assigned values.
            get { return "userSetings"; }
            set { }
        }

        internal SettingsTranslations SettingsTranslations
        {
            // Created lazily on first access and reused after that.
            get
            {
                if (_settingsTranslations == null)
                {
                    _settingsTranslations = new SettingsTranslations();
                }

                return _settingsTranslations;
            }
        }

        #region Setting clamp

        /// <summary>
        /// The private *Default fields below hold copies made by CreateDefaultSettings, and
        /// SetDefaultSettings writes them back to the matching public fields.
        /// </summary>
        private bool _cameraEdgeScrollDefault;
        private float _mouseEdgeScrollingSpeedDefault;

        public bool cameraEdgeScroll = true;
        public float mouseEdgeScrollingSpeed = 2f;
        
        private EBarsMode _defaultBarsModeDefault;
        public EBarsMode defaultBarsMode = EBarsMode.Intervals;

        //Volume

        [Range(0f, 1f)]
        private float _masterVolumeDefault;
        [Range(0f, 1f)]
        private float _musicVolumeDefault;
        [Range(0f, 1f)]
        private float _gameplaySfxVolumeDefault;
        [Range(0f, 1f)]
        private float _voiceVolumeDefault;
        [Range(0f, 1f)]
        private float _interfaceVolumeDefault;
        [Range(0f, 1f)]
        private float _voiceDialogueVolumeDefault;

        //Graphics

        private int _graphicsQualityDefault;

        /// <summary>
        /// Starts at 3 and changes only through the GraphicsQuality setter.
        /// </summary>
        internal int lastGraphicsQuality = 3;

        private float _brightnessDefault;
        private float _contrastDefault;
        private bool _ambientOcclusionDefault;
        private bool _bloomDefault;
        private bool _anamorphicFlareDefault;

        #endregion

        #endregion

        private void Awake()
        {
            // When shouldInitialize is false, none of this runs: defaults are not captured, the
            // controllers stay null and the shortcut list stays empty.
            if (shouldInitialize)
            {
                // Must run before anything changes the fields, because whatever values they hold
                // at this point become the values that SetDefaultSettings restores.
                CreateDefaultSettings();

                azertyKeyboardLayout = AzertyKeyboardLayoutDetector.IsFrenchKeyboard();
                _settingsController = new SettingsController(this);
                qualitySettingsController = new QualitySettingsController(this);

                // This class keeps no reference to the sound controller; only this object is
                // handed to it.
                new SoundsController(this);

                // Builds the ordered binding list and its default copies, which the shortcut Save,
                // Load and RestoreDefault depend on.
                shortcuts.AddShortcuts();
            }
        }

        /// <summary>
        /// Awake does nothing unless this is set.
        /// </summary>
        public bool shouldInitialize;

        /// <summary>
        /// Only the fields copied here can be reset. res, windowedResolutionIndex, shadowsQuality,
        /// textureQuality, lightningQuality, verticalSync, antiAliasing, language and the shortcuts
        /// are left alone by SetDefaultSettings.
        /// </summary>
        private void CreateDefaultSettings()
        {
            _cameraEdgeScrollDefault = cameraEdgeScroll;
            _mouseEdgeScrollingSpeedDefault = mouseEdgeScrollingSpeed;
            _defaultBarsModeDefault = defaultBarsMode;

            _masterVolumeDefault = masterVolume;
            _musicVolumeDefault = musicVolume;
            _gameplaySfxVolumeDefault = gameplaySfxVolume;
            _voiceVolumeDefault = voiceVolume;
            _voiceDialogueVolumeDefault = voiceDialogueVolumeTEST;
            _interfaceVolumeDefault = interfaceVolume;

            _graphicsQualityDefault = _graphicsQuality;

            _brightnessDefault = brightness;
            _contrastDefault = contrast;
            _ambientOcclusionDefault = ambientOcclusion;
            _bloomDefault = bloom;
            _anamorphicFlareDefault = anamorphicFlare;
        }

        internal void SetDefaultSettings()
        {
            cameraEdgeScroll = _cameraEdgeScrollDefault;
            mouseEdgeScrollingSpeed = _mouseEdgeScrollingSpeedDefault;
            defaultBarsMode = _defaultBarsModeDefault;

            masterVolume = _masterVolumeDefault;
            musicVolume = _musicVolumeDefault;
            gameplaySfxVolume = _gameplaySfxVolumeDefault;
            voiceVolume = _voiceVolumeDefault;
            voiceDialogueVolumeTEST = _voiceDialogueVolumeDefault;
            interfaceVolume = _interfaceVolumeDefault;

            // Unlike the other values, graphics quality goes through the quality controller rather
            // than being assigned directly.
            qualitySettingsController.SetGraphicsQuality(_graphicsQualityDefault);

            brightness = _brightnessDefault;
            contrast = _contrastDefault;
            ambientOcclusion = _ambientOcclusionDefault;
            bloom = _bloomDefault;
            anamorphicFlare = _anamorphicFlareDefault;

            // The keyboard layout is detected again instead of being restored from a copy.
            azertyKeyboardLayout = AzertyKeyboardLayoutDetector.IsFrenchKeyboard();

            // Sent once, after every field has been reset, so listeners see one consistent state
            // rather than partial updates.
            SettingsChanged(ESetting.All);
        }

        private void Update()
        {           
            if ((settingsCanvas != null) && settingsCanvas.isActiveAndEnabled)
            {
                // Reads a static toggle from GraphicOptions, so that toggle must be set whenever
                // the settings canvas is active.
                res = GraphicOptions.activeToggle.name;
            }
        }

        internal Dictionary<ESetting, SettingData> GetTileActions()
        {
            return _settingsController.GetTileActions();
        }


        /// <summary>
        /// With no subscribers the event is null and nothing is raised.
        /// </summary>
        internal void SettingsChanged(ESetting settingType)
        {
            if (OnSettingsChanged != null)
                OnSettingsChanged(settingType);
        }

        #region Save/Load

        /// <summary>
        /// The order matters: stored primitive values are read first, then the shortcuts, then the
        /// freshly loaded language is applied, and only then are listeners told that everything
        /// changed.
        /// </summary>
        public void Load(ES3File reader)
        {
            SaveGameManager.Instance.LoadPrimitiveData(reader, this);
            shortcuts.Load(reader);
            // Uses the language value just read by LoadPrimitiveData.
            GameFlowController.i.translationTool.SetLanguage(language, false);
            
            SettingsChanged(ESetting.All);
        }

        public List<string> PrimitiveFields { get; }

        public int autoSaveInterval;

        private int _autoSaveIntervalOption;

        /// <summary>
        /// Maps the option to autoSaveInterval: 0 to 0, 1 to 300, 2 to 600 and 3 to 1200, so option
        /// 2 gives 600. Any other value leaves autoSaveInterval unchanged but is still stored as
        /// the option.
        /// </summary>
        public int AutoSaveIntervalOption
        {
            get { return _autoSaveIntervalOption; }
            set
            {
                switch (value)
                {
                    case 0:
                        autoSaveInterval = 0;
                        break;
                    case 1:
                        autoSaveInterval = 300;
                        break;
                    case 2:
                        autoSaveInterval = 600;
                        break;
                    case 3:
                        autoSaveInterval = 1200;
                        break;
                }

                // Runs for every assignment, even an unmatched option, so SaveGameManager.Instance
                // must exist whenever this property is set.
                SaveGameManager.Instance.ResetAutoSaveTimer();

                _autoSaveIntervalOption = value;
            }
        }

        /// <summary>
        /// Mirrors Load: primitive values are written first, then the shortcuts.
        /// </summary>
        public void Save(ES3File writer)
        {
            SaveGameManager.Instance.SavePrimitiveData(writer, this);
            shortcuts.Save(writer);
        }

        #endregion


        /// <summary>
        /// Restores the bindings, notifies listeners with the Controls category, and writes the
        /// settings to storage immediately.
        /// </summary>
        public void RestoreDefaultControlls()
        {
            shortcuts.RestoreDefault();
            SettingsChanged(ESetting.Controls);
            SaveGameManager.Instance.SaveUserSettings();
        }

        [Serializable]
        public class Shortcuts : ISavable
        {
            /// <summary>
            /// The position of each binding in this list is its identity: it pairs the binding with
            /// its default copy and fixes the save and load order.
            /// </summary>
            private List<KeyShortcut> _shortcuts = new List<KeyShortcut>();

            [Header("Camera")]
            public KeyShortcut moveCameraUp;
            public KeyShortcut moveCameraDown;
            public KeyShortcut moveCameraLeft;
            public KeyShortcut moveCameraRight;
            public KeyShortcut rotateCameraLeft;
            public KeyShortcut rotateCameraRight;
            public KeyShortcut centerOnHQ;

            public KeyShortcut centerOnAttackedEntity;
            public KeyShortcut centerOnSelectedUnit;

            [Header("Skills")]
            public KeyShortcut selectSkillOne;
            public KeyShortcut selectSkillTwo;
            public KeyShortcut selectSkillThree;
            public KeyShortcut selectSkillFour;
            public KeyShortcut selectSkillFive;
            public KeyShortcut selectSkillSix;
            public KeyShortcut selectSkillSeven;
            public KeyShortcut selectSkillEight;
            public KeyShortcut selectSkillNine;
            
            public KeyShortcut castSelectedSkill;
            public KeyShortcut queueCastSkills;
            public KeyShortcut cancelSkillCast;


            [Header("Units/Buildings")]
            public KeyShortcut selectProphet;
            public KeyShortcut selectUnit;
            public KeyShortcut toggleSquadUnitType;
            public KeyShortcut toggleBackwardsSquadUnitType;

            public KeyShortcut moveUnit;

            public KeyShortcut createSquad;
            public KeyShortcut selectSquad;

            public KeyShortcut selectAllUnitsOfSameType;
            public KeyShortcut addUnitToSelection;
            public KeyShortcut removeUnitFromSelection;
            
            public KeyShortcut addVisibleUnitsOfTheSameType;

            public KeyShortcut selectVisibleAttackingUnits;
            public KeyShortcut selectAttackingUnits;

            public KeyShortcut selectAllAdepts;
            public KeyShortcut selectAnAdept;

            public KeyShortcut toggleHpAndFaithBars;

            [Header("Utilities")]
            public KeyShortcut saveGame;
            public KeyShortcut loadGame;

            public KeyShortcut pauseIngame;
            public KeyShortcut skipDialog;
            public KeyShortcut minimapControl;

            public KeyShortcut activePause;

            public KeyShortcut prophet;
            public KeyShortcut prophetConvertModeHardToggle;
            public KeyShortcut prophetConvertModeSoftToggle;

            [Space(10)]
            public KeyShortcut modifySquadMembers;
            
            [Header("Debug")]
            public KeyShortcut enableCheats;
            public KeyShortcut enableCheatsWindow;

            [Space(10)]
            public KeyShortcut pauseInGameCheat;

            [Space(10)]
            public KeyShortcut useFixedUpdateCamera;

            [Space(10)]
            public KeyShortcut showStatisticsChangeWindow;
            public KeyShortcut showAnimationSpeedWindow;
            public KeyShortcut spawnUnitsWindow;
            public KeyShortcut teleportChosenUnitsToLocation;
            public KeyShortcut killUnit;

            public KeyShortcut killAllEnemiesOnScreen;

            [Space(10)]
            public KeyShortcut increaseTimeScale;
            public KeyShortcut decreaseTimeScale;
            public KeyShortcut resetTimeScale;

            [Space(10)]
            public KeyShortcut showEnemyProphet;

            [Space(10)]
            public KeyShortcut disableUIButton;

            public KeyShortcut toggleCursor;

            [Space(10)]
            public KeyShortcut dealHalfOfHpDamageToUnit;
            public KeyShortcut godModeForAllies;
            public KeyShortcut godModeForEnemies;

            [Space(10)]
            public KeyShortcut increaseCameraSpeed;
            public KeyShortcut decreaseCameraSpeed;
            public KeyShortcut resetCameraSpeed;
            public KeyShortcut droneCamera;
            public KeyShortcut droneCameraNullifyLookingAt;
            /// <summary>
            /// Lets values serialized under the earlier field name load into this field.
            /// </summary>
            [FormerlySerializedAs("klekajDoMiecza")]
            public KeyShortcut kneelOnDemand;
            public KeyShortcut citizensCantMove;

            [Space(10)]
            public KeyShortcut muteAllSounds;
            public KeyShortcut muteAllMusic;
            public KeyShortcut changeMusicForward;
            public KeyShortcut changeMusicBackward;
            

            [Space(10)]
            public KeyShortcut unlockAllSkillsAndRemoveCooldowns;

            [Space(10)]
            public KeyShortcut switchPlayers;
            public KeyShortcut switchVision;

            [Space(10)]
            public KeyShortcut refreshFaith;
            public KeyShortcut convertUnit;

            [Space(10)]
            public KeyShortcut explodeMyUnit;

            [Space(10)]
            public KeyShortcut add1000Gold;
            public KeyShortcut add1000Faith;

            [Space(10)]
            public KeyShortcut selectPreviousBuilding;
            public KeyShortcut selectNextBuilding;

            [Space(10)]
            public KeyShortcut switchLights;

            [Space(10)]
            public KeyShortcut switchPostProcess;
            public KeyShortcut revertCameraToDefaultSettings;

            public KeyShortcut switchShadowsButton;

            public KeyShortcut selectComputerPlayer;

            [Space(10)]
            public KeyShortcut screenshot;

            [Header("Debug - Only On Build")]
            public KeyShortcut killAllNotImportantUnits;

            public KeyShortcut cropSceneToNearObjects;

            [Space(10)]
            public KeyShortcut switchTargetingOnUnit;

            [Space(10)]
            public KeyShortcut inGameFogParticle;
            public KeyShortcut revealFFOW;

            [Space(10)]
            public KeyShortcut winGame;
            public KeyShortcut loseGame;

            [Space(10)]
            public KeyShortcut enablePostProcessEffectDuringConquer;

            /// <summary>
            /// Entry j holds a copy of the key codes that _shortcuts[j] had when AddShortcuts ran.
            /// </summary>
            private List<KeyShortcut> _defaultShortcuts = new List<KeyShortcut>();

			/// <summary>
			/// Must run once. A second call appends every binding again, so Save and Load would
			/// process each one twice.
			/// </summary>
			internal void AddShortcuts()
			{
				_shortcuts.Add(moveCameraUp);
				_shortcuts.Add(moveCameraDown);
				_shortcuts.Add(moveCameraLeft);
				_shortcuts.Add(moveCameraRight);
				_shortcuts.Add(rotateCameraLeft);
				_shortcuts.Add(rotateCameraRight);
				_shortcuts.Add(centerOnHQ);
                _shortcuts.Add(centerOnAttackedEntity);
                _shortcuts.Add(centerOnSelectedUnit);

				_shortcuts.Add(selectSkillOne);
				_shortcuts.Add(selectSkillTwo);
				_shortcuts.Add(selectSkillThree);
				_shortcuts.Add(selectSkillFour);
				_shortcuts.Add(selectSkillFive);
				_shortcuts.Add(selectSkillSix);
				_shortcuts.Add(selectSkillSeven);
				_shortcuts.Add(selectSkillEight);
				_shortcuts.Add(selectSkillNine);
				_shortcuts.Add(castSelectedSkill);
				_shortcuts.Add(queueCastSkills);
				_shortcuts.Add(cancelSkillCast);

				_shortcuts.Add(selectProphet);
                _shortcuts.Add(toggleSquadUnitType);
				_shortcuts.Add(createSquad);
				_shortcuts.Add(selectSquad);
				_shortcuts.Add(selectVisibleAttackingUnits);
				_shortcuts.Add(selectAttackingUnits);
				_shortcuts.Add(selectAllAdepts);
				_shortcuts.Add(selectAnAdept);
				_shortcuts.Add(toggleHpAndFaithBars);
				_shortcuts.Add(selectUnit);
				_shortcuts.Add(moveUnit);
				_shortcuts.Add(selectAllUnitsOfSameType);
				_shortcuts.Add(addUnitToSelection);
				_shortcuts.Add(removeUnitFromSelection);
				_shortcuts.Add(addVisibleUnitsOfTheSameType);

				_shortcuts.Add(saveGame);
				_shortcuts.Add(loadGame);
				_shortcuts.Add(pauseIngame);
				_shortcuts.Add(skipDialog);
				_shortcuts.Add(minimapControl);
				_shortcuts.Add(prophetConvertModeHardToggle);
				_shortcuts.Add(prophetConvertModeSoftToggle);

				_shortcuts.Add(changeMusicForward);
				_shortcuts.Add(changeMusicBackward);

				_shortcuts.Add(pauseInGameCheat);
				_shortcuts.Add(disableUIButton);
				_shortcuts.Add(showEnemyProphet);
				_shortcuts.Add(godModeForAllies);
				_shortcuts.Add(godModeForEnemies);

				_shortcuts.Add(showStatisticsChangeWindow);
				_shortcuts.Add(showAnimationSpeedWindow);
				_shortcuts.Add(spawnUnitsWindow);
				_shortcuts.Add(teleportChosenUnitsToLocation);
				_shortcuts.Add(killUnit);
				_shortcuts.Add(increaseTimeScale);
				_shortcuts.Add(decreaseTimeScale);
				_shortcuts.Add(resetTimeScale);

				_shortcuts.Add(activePause);
				_shortcuts.Add(revealFFOW);
				_shortcuts.Add(droneCamera);
                _shortcuts.Add(muteAllSounds);
                _shortcuts.Add(muteAllMusic);
				_shortcuts.Add(kneelOnDemand);
                _shortcuts.Add(switchPostProcess);
				_shortcuts.Add(inGameFogParticle);
				_shortcuts.Add(enableCheats);
				_shortcuts.Add(killAllEnemiesOnScreen);
				_shortcuts.Add(refreshFaith);
                _shortcuts.Add(unlockAllSkillsAndRemoveCooldowns);
                _shortcuts.Add(citizensCantMove);

                _shortcuts.Add(switchPlayers);
                _shortcuts.Add(switchVision);

				_shortcuts.Add(increaseCameraSpeed);
				_shortcuts.Add(decreaseCameraSpeed);
				_shortcuts.Add(resetCameraSpeed);

				_shortcuts.Add(selectPreviousBuilding);
				_shortcuts.Add(selectNextBuilding);

				_shortcuts.Add(cropSceneToNearObjects);

				_shortcuts.Add(revertCameraToDefaultSettings);

				_shortcuts.Add(toggleCursor);
				_shortcuts.Add(explodeMyUnit);
				_shortcuts.Add(killAllNotImportantUnits);
				_shortcuts.Add(droneCameraNullifyLookingAt);
				_shortcuts.Add(dealHalfOfHpDamageToUnit);
				_shortcuts.Add(add1000Gold);
				_shortcuts.Add(add1000Faith);
                _shortcuts.Add(switchLights);

                _shortcuts.Add(convertUnit);
				_shortcuts.Add(switchTargetingOnUnit);

				_shortcuts.Add(winGame);
				_shortcuts.Add(loseGame);

				_shortcuts.Add(modifySquadMembers);

				_shortcuts.Add(selectComputerPlayer);

				_shortcuts.Add(enablePostProcessEffectDuringConquer);

				_shortcuts.Add(screenshot);

				_shortcuts.Add(useFixedUpdateCamera);

				// Copies each binding's key codes into a new KeyShortcut instead of storing the
				// same object, so rebinding a key later cannot change its default.
				for (int index = 0; index < _shortcuts.Count; index++)
				{
					var keyShortcut = new KeyShortcut();
					foreach (var shortcut in _shortcuts[index].keyCodes)
					{
						keyShortcut.keyCodes.Add(shortcut);
					}
					_defaultShortcuts.Add(keyShortcut);
				}
			}

			/// <summary>
			/// Returns 0 until AddShortcuts has run.
			/// </summary>
			internal int Count()
			{
				return _shortcuts.Count;
			}

			/// <summary>
			/// The index must be below Count(). Its order matches the order used for saving and
			/// restoring defaults.
			/// </summary>
			internal KeyShortcut GetShortcutAtIndex(int index)
			{
				return _shortcuts[index];
			}

			/// <summary>
			/// Slots 0 to 8 map to skills one to nine; slot 4, for example, returns
			/// selectSkillFive. Any other slot returns null.
			/// </summary>
			public KeyShortcut SkillButtonBySlotId(int slotId)
			{
				switch (slotId)
				{
					case 0:
						return selectSkillOne;
					case 1:
						return selectSkillTwo;
					case 2:
						return selectSkillThree;
					case 3:
						return selectSkillFour;
					case 4:
						return selectSkillFive;
					case 5:
						return selectSkillSix;
					case 6:
						return selectSkillSeven;
					case 7:
						return selectSkillEight;
					case 8:
						return selectSkillNine;
					default:
						return null;
				}
			}

			public string SavingID { get; set; }
			public List<string> PrimitiveFields { get; }

			public void Save(ES3File writer)
			{
				// Each binding writes itself, in the same order Load reads them back.
				for (int i = 0; i < _shortcuts.Count; i++)
				{
					_shortcuts[i].Save(writer);
				}
			}

			public void Load(ES3File reader)
			{
				for (int i = 0; i < _shortcuts.Count; i++)
				{
					_shortcuts[i].Load(reader);
				}
			}

			/// <summary>
			/// Clears and refills each binding's existing key list from the default at the same
			/// index, so code holding these KeyShortcut objects sees the restored keys.
			/// </summary>
			public void RestoreDefault()
			{
				for (int j = 0; j < _shortcuts.Count; j++)
				{
					_shortcuts[j].keyCodes.Clear();
					foreach (var keyCode in _defaultShortcuts[j].keyCodes)
					{
						_shortcuts[j].keyCodes.Add(keyCode);
					}
				}
			}
		}
    }
}
