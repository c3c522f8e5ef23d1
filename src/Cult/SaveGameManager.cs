/*
 * Keeps the game's save slots on disk and moves game state between those files and the running
 * systems. The files are ES3 files under persistentDataPath. Each save's file name is built as
 * date-type-mission, and ReloadSlotsList splits those names back into SaveGameSlot entries, so the
 * name format is the slot index. Each save or load entry point first sets the shared chosenSlot
 * field, then a writer (SaveCoroutine or AutoSaveWork) or a reader (LoadingCoroutine or
 * AutoLoadWork) uses it. Loading hands the reader to the other systems in a fixed order and waits
 * on readiness flags that other code sets. The reflection helpers at the end let other systems
 * write their fields under keys built from their SavingID, with reference fields stored as the
 * target object's SavingID.
 */
using Cult.LevelBuilding;
using DarkTonic.MasterAudio;
using ES3Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace Cult
{
    /// <summary>
    /// Acts as a singleton that survives scene loads. Update runs the save and load shortcuts and
    /// the timed autosave countdown.
    /// </summary>
    public class SaveGameManager : MonoBehaviour
    {
        /// <summary>
        /// Describes one save on disk. Its three name parts, date, type and mission, are joined by
        /// '-' into both the save path and the screenshot path.
        /// </summary>
        public class SaveGameSlot
        {
            /// <summary>
            /// slotName holds the raw type text taken from a parsed file name. _dateTime is set
            /// only by SetCurrentDate, so it stays at its default for slots parsed from disk.
            /// </summary>
            public string slotName;
            public string missionName;
            public string dateTimeString;
            public DateTime _dateTime;
            public SaveType saveType;
			
			
			/// <summary>
			/// Expects the pieces of a file name split on '-', in date, type, mission order. For
			/// example, "yyyy_MM_dd_HH_mm_ss-Normal-level3" gives type Normal and mission "level3".
			/// Enum.Parse throws if the middle part is not exactly one of the SaveType names.
			/// </summary>
			public SaveGameSlot(string[] parts)
            {
                missionName = parts[2];
                slotName = parts[1];
                saveType = (SaveType)Enum.Parse(typeof(SaveType), slotName);
                dateTimeString = parts[0];
            }
            
            /// <summary>
            /// Creates a slot that has no date yet. SaveFileName gives an empty date part until
            /// SetCurrentDate is called.
            /// </summary>
            public SaveGameSlot(string missionName, SaveType saveType)
            {
                this.missionName = missionName;
                this.saveType = saveType;
            }

            /// <summary>
            /// Only Auto slots count as non-user saves. Timed AutoSave slots and manual Normal
            /// saves both appear in UserSaveSlots.
            /// </summary>
            public bool IsUserSave { get { return saveType != SaveType.Auto; } }

            /// <summary>
            /// AutoSave marks the rotating timed saves that AutoSave() trims. Auto marks the fixed
            /// main autosave and the saves made at the start of a mission. LoadingCoroutine
            /// restores only progress and players for Auto slots.
            /// </summary>
            public enum SaveType
            {
                AutoSave,
                Normal,
                Auto
            }

            /// <summary>
            /// The underscore format keeps '-' out of the date part, so the name still splits into
            /// exactly three pieces. The fixed-width, year-first layout also makes an ordinal sort
            /// of the names put them in time order.
            /// </summary>
            public void SetCurrentDate()
            {
                _dateTime = DateTime.Now;
                dateTimeString = _dateTime.ToString("yyyy_MM_dd_HH_mm_ss");
			}

			/// <summary>
			/// The path is relative. Other methods add the persistentDataPath prefix when they
			/// touch the file directly. The name has no extension, and it is the exact name
			/// ReloadSlotsList later parses.
			/// </summary>
			public string SaveFileName() {
				return $"{SAVE_INNER_FOLDER}/{dateTimeString}-{saveType.ToString()}-{missionName}";
			}
			
			/// <summary>
			/// Uses the same three parts as the save file but sits in a separate folder, so the
			/// screenshots never show up in the slot listing.
			/// </summary>
			public string PictureSaveFileName() {
				return $"{SAVE_SCREENSHOT_FOLDER}/{dateTimeString}-{saveType.ToString()}-{missionName}.png";
			}
        }

		/// <summary>
		/// Counts down in Update. It is refilled from the user's interval each time SaveCoroutine
		/// gets past its checks.
		/// </summary>
		private float _autoSaveTimer;

		public const string SAVE_INNER_FOLDER = "Elion Saves";

		public const string SAVE_SCREENSHOT_FOLDER = "save screens";
		/// <summary>
		/// Written into every save. When loading, a file that stores exactly this value uses
		/// PersonLoader12, and any other or missing value uses PersonLoader11.
		/// </summary>
		private const int CURRENT_SAVE_GAME_MECHANISM_VERSION = 12;
        /// <summary>
        /// Shared target of every save and load. Save, AutoSave, AutoSaveMain,
        /// AutoSaveAfterFinishingMission and the LoadLast… methods set it themselves. A bare Load()
        /// uses whatever SetChosenSaveSlot set last.
        /// </summary>
        SaveGameSlot chosenSlot;

		private string activeSaveFile = "test";
		
		
		public static SaveGameManager Instance { get; private set; }
		
		/// <summary>
		/// Returns the last entry of the sorted listing, which is the newest date. This getter
		/// requires at least one slot: with none, the index is -1 and the list indexer throws.
		/// </summary>
		public SaveGameSlot LastSaveSlot
        {
            get
            {
                return AllSaveSlots[AllSaveSlots.Count - 1];
            }
        }
        
        /// <summary>
        /// The backing list is reused. ReloadSlotsList clears and refills it instead of replacing
        /// it, so the getter always returns the same list object.
        /// </summary>
        private List<SaveGameSlot> _allSaveSlots;
        public List<SaveGameSlot> AllSaveSlots {
            get {
                TryRefreshSaveSlots();
                return _allSaveSlots;
            }
        }
        
        /// <summary>
        /// Rescans the folder at most once for each unit that passes on CGC.time. The first access
        /// always rescans, because the list starts null.
        /// </summary>
        private void TryRefreshSaveSlots() {
            if (CGC.time - _lastTimeSaveSlotsReloaded > 1 || _allSaveSlots == null) {
                if (_allSaveSlots == null) {
                    _allSaveSlots = new List<SaveGameSlot>();
                }
                _lastTimeSaveSlotsReloaded = CGC.time;
                ReloadSlotsList();
            }
        }

        public GameObject networkLobbyUICover;

        /// <summary>
        /// Filled only when the save folder exists. Before the first successful listing this stays
        /// null.
        /// </summary>
        private IList<SaveGameSlot> _userSaveSlots;
        public IList<SaveGameSlot> UserSaveSlots {
            get {
                TryRefreshSaveSlots();
                return _userSaveSlots;
            }
        }

        private float _lastTimeSaveSlotsReloaded;
        
        /// <summary>
        /// Walks from newest to oldest and returns the newest Auto slot for that mission. These are
        /// the slots AutoSaveAfterFinishingMission writes. Returns null if there is no match.
        /// </summary>
        public SaveGameSlot LastBeginningSaveOfMission(string missionName)
        {
            
			for (int i = AllSaveSlots.Count-1; i >= 0; i--) {
				if (AllSaveSlots[i].missionName == missionName && AllSaveSlots[i].saveType == SaveGameSlot.SaveType.Auto) {
                    return AllSaveSlots[i];
                }
            }
            return null;
        }

    
        public void SetChosenSaveSlot(SaveGameSlot slot) {
            chosenSlot = slot;
        }

        /// <summary>
        /// Rebuilds the slot lists from the file names alone. No file contents are read, so a file
        /// that cannot be opened still gets a slot.
        /// </summary>
        public void ReloadSlotsList() {

            var settings = new ES3Settings();
			// Clearing first means a missing folder leaves an empty list, not stale entries.
			_allSaveSlots.Clear();
			string path = $"{Application.persistentDataPath}/{SAVE_INNER_FOLDER}";
			if (Directory.Exists(path)) {
				var files = Directory.GetFiles($"{Application.persistentDataPath}/{SAVE_INNER_FOLDER}");
				// The listing has no set order; the names lead with the date, so sorted they run oldest first.
				Array.Sort(files, StringComparer.Ordinal);
				foreach (var file in files) {
					
					var name = Path.GetFileName(file);
					var parts = name.Split('-');
					// A mission name that contains '-' splits into more than three parts, so that
					// file is not listed as is.
					if (parts.Length == 3) {
						_allSaveSlots.Add(new SaveGameSlot(parts));
					} else {
						// Names with a different number of parts are tried again with '+' turned
						// into '-', and on success the file is renamed on disk. A name with no '+'
						// gives back the same name, which already exists, so nothing is moved and
						// the file is skipped.
						var newName = name.Replace('+', '-');
						if (!File.Exists($"{path}/{newName}")) {
							File.Move($"{path}/{name}", $"{path}/{newName}");
							parts = newName.Split('-');
							if (parts.Length == 3) {
								_allSaveSlots.Add(new SaveGameSlot(parts));
							}							
						}
					}
				}
				// The main autosave "-Auto-autosave" splits into an empty date, Auto and
				// "autosave". It is listed, but it is left out here because it is an Auto slot.
				_userSaveSlots = _allSaveSlots.Where(saveSlot => saveSlot.IsUserSave).ToList();
			}

        }


        /// <summary>
        /// A second manager that appears in a later scene destroys itself, so Instance always
        /// points at the first one.
        /// </summary>
        void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }            
        }

        void Start()
        {
            LoadUserSettings();
        }

        /// <summary>
        /// Saving is refused during a cutscene or an open dialog. SaveCoroutine checks this again
        /// after the coroutine starts, and Update checks it before running the autosave countdown.
        /// </summary>
        public bool GameCanBeSavedNow()
        {
            if (CutsceneController.instance.duringCutscene)
            {
                return false;
            }

            if (CGC.i.talkingHeadManager.IsDialogInProgress)
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Each manual save gets a new Normal slot, so it never overwrites an earlier file. The
        /// date is stamped inside the coroutine.
        /// </summary>
        public void Save()
        {
            chosenSlot = new SaveGameSlot(CGC.i.mapSettings.saveSceneName, SaveGameSlot.SaveType.Normal);
            StartCoroutine(SaveCoroutine());
        }

        /// <summary>
        /// Rotates the timed autosaves so that, once the new one is written, at most
        /// autosaveSlotsNumber of them exist. This reads the cached _allSaveSlots directly, so it
        /// relies on the list having been loaded already.
        /// </summary>
        public void AutoSave()
        {
			int autoSavesCount = 0;

			

			// The walk runs from newest to oldest, so the newest ones are counted first and kept.
			// For example, with autosaveSlotsNumber 3 and four existing autosaves, counts 1 and 2
			// are kept, counts 3 and 4 are deleted, and the new save brings the total back to 3.
			for (int i = _allSaveSlots.Count - 1; i >= 0; i--) {
				var save = _allSaveSlots[i];

				if (save.saveType == SaveGameSlot.SaveType.AutoSave) {
					autoSavesCount++;

					if (autoSavesCount > GameFlowController.i.GameMechanicsParameters.gameMechanics.autosaveSlotsNumber - 1) {
						RemoveSaveFile(save);
					}
				}
			}

			// Rescans right away so the deleted slots drop out of the cached lists without waiting
			// for the one-unit throttle.
			ReloadSlotsList();

			chosenSlot = new SaveGameSlot(CGC.i.mapSettings.saveSceneName, SaveGameSlot.SaveType.AutoSave);
            StartCoroutine(SaveCoroutine());
        }

		/// <summary>
		/// Each delete has its own try, so a failure on the save file still lets the screenshot
		/// delete run. Any errors are dropped.
		/// </summary>
		void RemoveSaveFile(SaveGameSlot saveGameSlot) {

			try {
				File.Delete($"{Application.persistentDataPath}/{saveGameSlot.SaveFileName()}");
			} catch (Exception e) { }

			try {
				File.Delete($"{Application.persistentDataPath}/{saveGameSlot.PictureSaveFileName()}");
			} catch (Exception ç) { }
		}

        /// <summary>
        /// Writes a full in-mission snapshot into chosenSlot. It shows a failed status when saving
        /// is blocked or when any step throws.
        /// </summary>
        IEnumerator SaveCoroutine()
        {
			if (!GameCanBeSavedNow()) {
				CGC.i.savingStatusWindow.ShowStatusFailedWindow();
				Debug.Log("Game can't be saved now by design");
				yield break;
            }

            // Runs before the first yield, that is, during the StartCoroutine call. So the timer
            // is already refilled when Update checks it on the next frame, and only one autosave
            // starts per countdown.
            ResetAutoSaveTimer();
            CGC.i.savingStatusWindow.ShowSaveInProgress();
            // Yielding lets at least one frame pass after the in-progress status is shown.
            yield return new WaitForSecondsRealtime(0.1f);
			ES3File writer = null;
            try {
                DateTime nextProfileTime = DateTime.Now;
                // The date must be set before SaveFileName and PictureSaveFileName are built,
                // because it forms their first part.
                chosenSlot.SetCurrentDate();
                var settings = new ES3Settings();
                settings.path = chosenSlot.SaveFileName();

                Directory.CreateDirectory($"{Application.persistentDataPath}/{SAVE_SCREENSHOT_FOLDER}");
				var screenshotFile = $"{Application.persistentDataPath}/{chosenSlot.PictureSaveFileName()}";
				// CaptureScreenshot writes the image at the end of the frame, so the PNG may
				// appear after this method returns.
				ScreenCapture.CaptureScreenshot(screenshotFile);
				
                // ES3File gathers keys in memory. Nothing reaches disk until Sync below, so an
                // exception before that point leaves no new save file.
                writer = new ES3File(settings);
				
				// fileExists is a marker. Readers load it with the default "not" to tell a real
				// save from an empty or missing file.
				writer.Save($"CURRENTSAVEGAMEMECHANISMVERSION", CURRENT_SAVE_GAME_MECHANISM_VERSION);
                writer.Save("fileExists", "exists");
                writer.Save("saveType", "duringMission");

                writer.Save("time", CGC.time);
                writer.Save("levelStartedTimestamp", CGC.i.LevelStartedTimestamp);

                CGC.i.mouseCamera.Save(writer);
                CGC.i.PersonManager.Save(writer);
                CGC.i.PlayersControler.Save(writer);
                CGC.i.userProgress.Save(writer);
                
                // Skirmish saves store the skirmish settings in place of story state.
                // LoadingCoroutine makes the same choice from mapSettings.isSkirmish.
                if (CGC.i.mapSettings.isSkirmish) {
                    GameFlowController.i.skirmishSettingController.Save(writer);
                } else {
                    CGC.i.StoryControler.Save(writer);
                }
				
                Debug.Log($"SaveTime: {DateTime.Now - nextProfileTime}");
				nextProfileTime = DateTime.Now;
				writer.Sync();
				Debug.Log($"SaveFileTime: {DateTime.Now - nextProfileTime}");

				
                CGC.i.savingStatusWindow.ShowStatusSucceededWindow();
            } catch (Exception exc)
            {
                CGC.i.savingStatusWindow.ShowStatusFailedWindow();
                Debug.LogError($"Error during savegame: {exc}");
            }
        }

        /// <summary>
        /// A value of 0 means autosave is off. Update does not count down when the interval is 0.
        /// </summary>
        public void ResetAutoSaveTimer()
        {
            _autoSaveTimer = GameFlowController.i.userSettings.autoSaveInterval;
        }

        /// <summary>
        /// The main autosave always uses the same slot object and therefore the same file, so each
        /// call overwrites the previous one.
        /// </summary>
        internal void AutoSaveMain()
        {
            chosenSlot = mainAutoSave;
            AutoSaveWork();
        }

        /// <summary>
        /// Built lazily with no date. Its file name is therefore always "Elion
        /// Saves/-Auto-autosave". Because '-' sorts before digits, it comes first in the ordinal
        /// listing.
        /// </summary>
        public SaveGameSlot mainAutoSave {
            get {
                if (_mainAutoSave == null) {
                    _mainAutoSave = new SaveGameSlot("autosave", SaveGameSlot.SaveType.Auto);
                }
                return _mainAutoSave;
            }
        }

        private SaveGameSlot _mainAutoSave;

        public bool IsNetworkPlayerReadyForLoading { get; set;}
        public bool IsNeutralPlayerReadyForLoading { get; set;}
        public bool IsSaveingReadyForLoadingScenes { get; set;}

        public bool IsLoadInProgress {get; set;}

        public IPersonLoader PersonObjectLoader {get; private set;}

        /// <summary>
        /// Writes a between-mission save at the start of the mission that follows sceneName. When
        /// MissionNext returns null, nothing is written.
        /// </summary>
        internal void AutoSaveAfterFinishingMission(string sceneName)
        {
            var mission = CGC.i.missionsControler.MissionNext(sceneName);

            if (mission != null)
            {
                chosenSlot = new SaveGameSlot(mission.saveSceneName, SaveGameSlot.SaveType.Auto);
                chosenSlot.SetCurrentDate();
                AutoSaveWork();
            }
        }

        /// <summary>
        /// Writes only between-mission state: user progress and the local player's dogma manager,
        /// marked with the "betwenMission" type. No world, camera or person data is written.
        /// </summary>
        void AutoSaveWork()
        {
            var settings = new ES3Settings();
            settings.path = chosenSlot.SaveFileName();
            ES3File writter = new ES3File(settings);


            writter.Save($"CURRENTSAVEGAMEMECHANISMVERSION", CURRENT_SAVE_GAME_MECHANISM_VERSION);
            writter.Save("fileExists", "exists");
            writter.Save("saveType", "betwenMission");
            CGC.i.userProgress.Save(writter);

            // Gives the dogma manager a fixed SavingID before saving, so its key prefix is the
            // same in every such file.
            CGC.i.PlayersControler.localPlayer.DogmaManager.SavingID = "Player1 dogmaManager";
            CGC.i.PlayersControler.localPlayer.DogmaManager.Save(writter);
            writter.Sync();
            // The main autosave is never stamped, which keeps its file name fixed across calls.
            if (chosenSlot != _mainAutoSave)
            {
                chosenSlot.SetCurrentDate();
            }
        }

        internal void LoadMainAutoSave()
        {
            chosenSlot = mainAutoSave;
            AutoLoadWork();
        }

        /// <summary>
        /// Loads only user progress from the main autosave. If that file has no fileExists marker,
        /// a fresh main autosave is written from the current state instead, and nothing is loaded.
        /// </summary>
        void AutoLoadWork()
        {
            var settings = new ES3Settings();
            settings.path = chosenSlot.SaveFileName();
            ES3File reader = new ES3File(settings);
            if (reader != null)
            {
                var fileExists = reader.Load<string>("fileExists", "not");
                if (fileExists == "not")
                {
                    AutoSaveMain();
                    return;
                }
            }
            else
            {
				ClearSaveFiles();
				Debug.Log("wrong loading slot");
                return;
            }
            CGC.i.userProgress.Load(reader);
        }

		/// <summary>
		/// Removes both save folders along with everything in them, and also the settings file.
		/// </summary>
		void ClearSaveFiles() {
			if (Directory.Exists($"{Application.persistentDataPath}/{SAVE_INNER_FOLDER}")) {
				Directory.Delete($"{Application.persistentDataPath}/{SAVE_INNER_FOLDER}", true);
			}		
			
			if (Directory.Exists($"{Application.persistentDataPath}/{SAVE_SCREENSHOT_FOLDER}")) {
				Directory.Delete($"{Application.persistentDataPath}/{SAVE_SCREENSHOT_FOLDER}", true);
			}

			if (File.Exists($"{Application.persistentDataPath}/gameSettings.dat")) {
				File.Delete($"{Application.persistentDataPath}/gameSettings.dat");
			}
		}

        /// <summary>
        /// IsLoadInProgress blocks a second load until LoadingCoroutine clears it at its end. When
        /// a UI controller exists, the load goes through GoToMyMenu, which receives LoadGameEvent
        /// as its callback. Otherwise the coroutine starts at once.
        /// </summary>
        public void Load()
        {
            if (!IsLoadInProgress) 
            {
                IsLoadInProgress = true;
                
                if (CGC.i.uiController != null)
                {
                    var missionMap = CGC.i.missionsControler.GetMissionByName(chosenSlot.missionName);
                    GameFlowController.i.StartCoroutine(GameFlowController.i.GoToMyMenu(LoadGameEvent, missionMap, false));
                }
                else
                {
                    StartCoroutine(LoadingCoroutine());
                }
            }
        }

        void LoadGameEvent()
        {
            StartCoroutine(LoadingCoroutine());
        }

        /// <summary>
        /// Restores state in dependency order. Skirmish settings and user progress come first, then
        /// players once the network side signals readiness. For non-Auto slots it then waits for
        /// the scene launcher and loads the camera, persons, players, progress and story from the
        /// same reader.
        /// </summary>
        IEnumerator LoadingCoroutine()
        {                    
            CGC.i.missionsControler.SelectMission(chosenSlot.missionName);
            var settings = new ES3Settings();
            settings.path = chosenSlot.SaveFileName();
            ES3File reader = new ES3File(settings);

            if (CGC.i.mapSettings.isSkirmish)
            {
                GameFlowController.i.skirmishSettingController = new SkirmishSettingController();
                GameFlowController.i.skirmishSettingController.Load(reader);
            }
            
            CGC.i.networkUI.StartLocalGame();
            networkLobbyUICover.SetActive(false);
                
            CGC.i.userProgress.Load(reader);

            // The loop continues only while both flags are false, so it ends as soon as either the
            // network player or the neutral player reports ready.
            while (!IsNetworkPlayerReadyForLoading && !IsNeutralPlayerReadyForLoading)
            {
                yield return new WaitForEndOfFrame();
            }

            CGC.i.PlayersControler.Load(reader);
            
            IsSaveingReadyForLoadingScenes = true;

            // Auto slots stop here with progress and players restored. Only other save types
            // restore the world snapshot that SaveCoroutine writes.
            if (chosenSlot.saveType != SaveGameSlot.SaveType.Auto)
            {
                GameFlowController.i.LoadedFromSaveFile = true;
                
                while (CGC.i.NetworkSceneLauncher == null)
                {
                    yield return new WaitForEndOfFrame();
                }

                // The saved time is loaded with no default, so the file must contain it.
                // levelStartedTimestamp falls back to 0 when it is absent.
                CGC.SynchronizeTime(reader.Load<float>("time"));
                CGC.i.LevelStartedTimestamp = reader.Load<double>("levelStartedTimestamp", 0);

                // Set while the world is being restored and cleared again after the load finishes.
                CGC.i.NetworkSceneLauncher.waitForSaveGame = true;

                CGC.i.glossaryWindowController.Initialize();
                
                var fileExists = reader.Load<string>("fileExists", "not");
                if (fileExists == "not")
                {
                    Debug.Log("wrong loading slot");
                }
                else
                {
                    // Polls once per real-time second until the scene launcher reports it is
                    // ready.
                    while (! CGC.i.NetworkSceneLauncher.ReadyForLoading)
                    {
                        yield return new WaitForSecondsRealtime(1.0f);
                    }

                    CGC.i.mouseCamera.Load(reader);
                    // Existing person data is cleared, and a short real-time pause follows before
                    // anything is loaded from the file.
                    CGC.i.PersonManager.ClearData();
                    yield return new WaitForSecondsRealtime(0.1f);
                    // A file without the version key counts as version 11. The loader is assigned
                    // before PersonManager.Load runs.
                    var saveGameVersion = reader.Load<int>("CURRENTSAVEGAMEMECHANISMVERSION", 11);
                    
                    if (saveGameVersion == CURRENT_SAVE_GAME_MECHANISM_VERSION)
                    {
                        PersonObjectLoader = new PersonLoader12();
                    }
                    else
                    {
                        PersonObjectLoader = new PersonLoader11();
                    }
                    CGC.i.PersonManager.Load(reader);

                    // Players and user progress are loaded a second time, after the persons.
                    CGC.i.PlayersControler.Load(reader);

                    CGC.i.userProgress.Load(reader);
                    CGC.i.PlayersControler.localPlayer.Deselect();
                    
                    if (!CGC.i.mapSettings.isSkirmish)
                    {
                        CGC.i.StoryControler.Load(reader);
                    }
                }

                
                // Clears the wait and the three readiness flags, so the next load waits for fresh
                // signals.
                CGC.i.NetworkSceneLauncher.waitForSaveGame = false;

                IsSaveingReadyForLoadingScenes = false;
                IsNetworkPlayerReadyForLoading = false;
                IsNeutralPlayerReadyForLoading = false;
            }

            CGC.i.persistentUI.loadWindow.CloseWindow();
            IsLoadInProgress = false;
		}

        

		/// <summary>
		/// Deletes the old file before creating the ES3File. Because ES3File reads an existing file
		/// when it is created, this keeps keys from the old file out of the rewritten settings. The
		/// settings file is not encrypted.
		/// </summary>
		public void SaveUserSettings() {
			var settings = new ES3Settings();
			settings.encryptionType = ES3.EncryptionType.None;
			settings.path = "gameSettings.dat";
			if (File.Exists($"{Application.persistentDataPath}/gameSettings.dat")) {
				File.Delete($"{Application.persistentDataPath}/gameSettings.dat");
			}
			var writer = new ES3File(settings);

            writer.Save("fileExists", "exists");
			GameFlowController.i.userSettings.Save(writer);
			writer.Sync();
        }

		/// <summary>
		/// On a missing marker, this writes the current settings and calls itself again. The second
		/// call finds the marker and loads. Any exception resets the settings to defaults and
		/// rewrites the file.
		/// </summary>
		public void LoadUserSettings() {
            try {
                var settings = new ES3Settings();
                settings.encryptionType = ES3.EncryptionType.None;
                settings.path = "gameSettings.dat";
                var reader = new ES3File(settings);

                var fileExists = reader.Load("fileExists", "not");
                if (fileExists == "not") {
                    SaveUserSettings();
                    LoadUserSettings();
                    return;
                }

                GameFlowController.i.userSettings.Load(reader);
            }
            catch (Exception e)
            {
				Debug.LogError("Invalid settings file, restoring default settings and rewriting file");
                Debug.LogException(e);
				GameFlowController.i.userSettings.SetDefaultSettings();
				SaveUserSettings();
            }
		}
        

        #region ObjectsSavings

        /// <summary>
        /// Reads values for every public and non-public instance field of type float, bool, int,
        /// string or enum, optionally limited to fieldNames. Each key is SavingID followed by the
        /// field name; for example, SavingID "unit7" and field "health" give "unit7health". The
        /// field's current value is the default, so a missing key leaves the field unchanged.
        /// </summary>
        public void LoadPrimitiveData<T>(ES3File reader, T obj, List<string> fieldNames = null) where T : ISavable
        {
            var fields = obj.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            foreach (var field in fields)
            {
                if (fieldNames == null || fieldNames.Contains(field.Name))
                {
                    if (field.FieldType == typeof(float))
                    {
                        var currentValue = (float) field.GetValue(obj);
                        var newValue = reader.Load($"{obj.SavingID}{field.Name}", currentValue);
                        field.SetValue(obj, newValue);
                    }
                    if (field.FieldType == typeof(bool))
                    {
                        var currentValue = (bool) field.GetValue(obj);
                        var newValue = reader.Load($"{obj.SavingID}{field.Name}", currentValue);
                        field.SetValue(obj, newValue);
                    }
                    if (field.FieldType == typeof(int))
                    {
                        var currentValue = (int) field.GetValue(obj);
                        var newValue = reader.Load($"{obj.SavingID}{field.Name}", currentValue);
                        field.SetValue(obj, newValue);
                    }
                    if (field.FieldType == typeof(string))
                    {
                        var currentValue = (string) field.GetValue(obj);
                        var newValue = reader.Load($"{obj.SavingID}{field.Name}", currentValue);
                        field.SetValue(obj, newValue);
                    }
                    if (field.FieldType.IsEnum)
                    {
                        var currentValue = (int) field.GetValue(obj);
                        var newValue = reader.Load($"{obj.SavingID}{field.Name}", currentValue);
                        field.SetValue(obj, newValue);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors LoadPrimitiveData with the same key scheme and type checks. Keys are matched by
        /// field name, so the order of the fields does not matter.
        /// </summary>
        public void SavePrimitiveData<T>(ES3File writter, T obj, List<string> fieldNames = null) where T : ISavable
        {
            var fields = GetFields(obj);
            foreach (var field in fields)
            {
                if (fieldNames == null || fieldNames.Contains(field.Name))
                {
                    if (field.FieldType == typeof(float))
                    {
                        writter.Save($"{obj.SavingID}{field.Name}", (float) field.GetValue(obj));
                    }
                    if (field.FieldType == typeof(bool))
                    {
                        writter.Save($"{obj.SavingID}{field.Name}", (bool) field.GetValue(obj));
                    }
                    if (field.FieldType == typeof(int))
                    {
                        writter.Save($"{obj.SavingID}{field.Name}", (int) field.GetValue(obj));
                    }
                    if (field.FieldType == typeof(string))
                    {
                        writter.Save($"{obj.SavingID}{field.Name}", (string) field.GetValue(obj));
                    }
                    if (field.FieldType.IsEnum)
                    {
                        writter.Save($"{obj.SavingID}{field.Name}", (int) field.GetValue(obj));
                    }
                }
            }
        }
        
        /// <summary>
        /// Caches fields per runtime type, so reflection runs once per type. A subclass gets its
        /// own entry.
        /// </summary>
        private static readonly Dictionary<Type, FieldInfo[]> _cachedFields = new Dictionary<Type, FieldInfo[]>();
        
        private static FieldInfo[] GetFields<T>(T obj) where T : ISavable
        {
            FieldInfo[] fields;
            var type = obj.GetType();
            if (!_cachedFields.TryGetValue(type, out fields)) {
                fields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                _cachedFields.Add(type, fields);
            }
            return fields;
        }

        /// <summary>
        /// Turns saved SavingIDs back into references using
        /// PersonManager.FindOnMapObjectBySavingId. The id keys are loaded with no default, so
        /// every reference key that SaveAllMapObjectReferencesData wrote must be present. A field
        /// is changed only when the lookup returns an object, including for the literal "null"
        /// written for empty references.
        /// </summary>
        public void LoadAllMapObjectReferencesData<T>(ES3File reader, T obj) where T : ISavable
        {
            var fields = obj.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            foreach (var field in fields)
            {
                // The single-reference check accepts any OnMapObject subclass. The collection
                // checks below match only the exact types listed.
                if (typeof(OnMapObject).IsAssignableFrom(field.FieldType))
                {
                    var savedId = reader.Load<string>($"{obj.SavingID}{field.Name}");
                    var newValue = CGC.i.PersonManager.FindOnMapObjectBySavingId(savedId);
                    if (newValue != null)
                    {
                        field.SetValue(obj, newValue);
                    }
                }
                
                if (field.FieldType == typeof(GameObject))
                {
                    var savedId = reader.Load<string>($"{obj.SavingID}{field.Name}");
                    var newValue = CGC.i.PersonManager.FindOnMapObjectBySavingId(savedId);
                    if (newValue != null)
                    {
                        field.SetValue(obj, newValue.gameObject);
                    }
                }
                
                if (field.FieldType == typeof(Transform))
                {
                    var savedId = reader.Load<string>($"{obj.SavingID}{field.Name}");
                    var newValue = CGC.i.PersonManager.FindOnMapObjectBySavingId(savedId);
                    if (newValue != null)
                    {
                        field.SetValue(obj, newValue.transform);
                    }
                }
                
                // Builds a new array of the saved length. Ids that do not resolve leave null at
                // their index, so positions are kept.
                if (field.FieldType == typeof(OnMapObject[]))
                {
                    var length = reader.Load<int>($"{obj.SavingID}length{field.Name}");
                    var newValue = new OnMapObject[length];
                    
                    for (var i = 0; i < length; i++)
                    {
                        var savedId = reader.Load<string>($"{obj.SavingID}ind{i}{field.Name}");
                        var foundObject = CGC.i.PersonManager.FindOnMapObjectBySavingId(savedId);
                        if (foundObject != null)
                        {
                            newValue[i] = foundObject;
                        }
                    }
                    field.SetValue(obj, newValue);
                }
                
                // Writes into the array already in the field, so that array must hold at least the
                // saved length. Slots that do not resolve keep their old entries.
                if (field.FieldType == typeof(GameObject[]))
                {
                    var length = reader.Load<int>($"{obj.SavingID}length{field.Name}");
                    var existingArray = (GameObject[]) field.GetValue(obj);
                    for (var i = 0; i < length; i++)
                    {
                        var savedId = reader.Load<string>($"{obj.SavingID}ind{i}{field.Name}");
                        var foundObject = CGC.i.PersonManager.FindOnMapObjectBySavingId(savedId);
                        if (foundObject != null)
                        {
                            existingArray[i] = foundObject.gameObject;
                        }
                    }
                    field.SetValue(obj, existingArray);
                }
                
                if (field.FieldType == typeof(Transform[]))
                {
                    var length = reader.Load<int>($"{obj.SavingID}length{field.Name}");
                    var existingArray = (Transform[]) field.GetValue(obj);
                    for (var i = 0; i < length; i++)
                    {
                        var savedId = reader.Load<string>($"{obj.SavingID}ind{i}{field.Name}");
                        var foundObject = CGC.i.PersonManager.FindOnMapObjectBySavingId(savedId);
                        if (foundObject != null)
                        {
                            existingArray[i] = foundObject.transform;
                        }
                    }
                    field.SetValue(obj, existingArray);
                }
                
                // Builds a new list. Ids that do not resolve are left out, so later items move
                // down. For example, saved ids a, x, c with x unresolved give [a, c].
                if (field.FieldType == typeof(List<OnMapObject>))
                {
                    var length = reader.Load<int>($"{obj.SavingID}length{field.Name}");
                    var newValue = new List<OnMapObject>();
                    
                    for (var i = 0; i < length; i++)
                    {
                        var savedId = reader.Load<string>($"{obj.SavingID}ind{i}{field.Name}");
                        var foundObject = CGC.i.PersonManager.FindOnMapObjectBySavingId(savedId);
                        if (foundObject != null)
                        {
                            newValue.Add(foundObject);
                        }
                    }
                    field.SetValue(obj, newValue);
                }
                
                // Updates the existing list in place, replacing by index or adding once the index
                // reaches Count. Entries beyond the saved length are kept.
                if (field.FieldType == typeof(List<GameObject>))
                {
                    var length = reader.Load<int>($"{obj.SavingID}length{field.Name}");
                    var existingList = (List<GameObject>) field.GetValue(obj);
                    for (var i = 0; i < length; i++)
                    {
                        var savedId = reader.Load<string>($"{obj.SavingID}ind{i}{field.Name}");
                        var foundObject = CGC.i.PersonManager.FindOnMapObjectBySavingId(savedId);
                        if (foundObject != null)
                        {
                            if (i >= existingList.Count)
                            {
                                existingList.Add(foundObject.gameObject);
                            }
                            else
                            {
                                existingList[i] = foundObject.gameObject;
                            }
                        }
                    }
                    field.SetValue(obj, existingList);
                }
                
                if (field.FieldType == typeof(List<Transform>))
                {
                    var length = reader.Load<int>($"{obj.SavingID}length{field.Name}");
                    var existingList = (List<Transform>) field.GetValue(obj);
                    for (var i = 0; i < length; i++)
                    {
                        var savedId = reader.Load<string>($"{obj.SavingID}ind{i}{field.Name}");
                        var foundObject = CGC.i.PersonManager.FindOnMapObjectBySavingId(savedId);
                        if (foundObject != null)
                        {
                            if (i >= existingList.Count)
                            {
                                existingList.Add(foundObject.transform);
                            }
                            else
                            {
                                existingList[i] = foundObject.transform;
                            }
                        }
                    }
                    field.SetValue(obj, existingList);
                }
            }
        }
        
        /// <summary>
        /// Stores each reference as the target's SavingID. Single references go under SavingID plus
        /// field name. Collections store a count under "length" plus field name, and one key per
        /// element under "ind", index, field name. For example, SavingID "A", field "targets" with
        /// two items writes "Alengthtargets", "Aind0targets" and "Aind1targets".
        /// </summary>
        public void SaveAllMapObjectReferencesData<T>(ES3File writter, T obj) where T : ISavable
        {
            var fields = GetFields(obj);
            foreach (var field in fields)
            {
                OnMapObject oldMapObject = null;
                var proccessed = false;
                var islist = false;

                if (typeof(OnMapObject).IsAssignableFrom(field.FieldType))
                {
                    oldMapObject = (OnMapObject) field.GetValue(obj);
                    proccessed = true;
                }
                
                // GameObject and Transform references are stored through their OnMapObject
                // component. A target without one is written as "null".
                if (field.FieldType == typeof(GameObject))
                {
                    if ((GameObject)field.GetValue(obj) != null)
                    {
                        oldMapObject = ((GameObject) field.GetValue(obj)).GetComponent<OnMapObject>();
                    }

                    proccessed = true;
                    islist = true;
                }
                
                if (field.FieldType == typeof(Transform))
                {
                    if ((Transform)field.GetValue(obj) != null)
                    {
                        oldMapObject = ((Transform) field.GetValue(obj)).GetComponent<OnMapObject>();
                    }
                    proccessed = true;
                }
                
                // Single references end here with continue, so the collection checks below never
                // see these fields.
                if (proccessed)
                {
                    if (oldMapObject != null)
                    {
                        writter.Save($"{obj.SavingID}{field.Name}", oldMapObject.SavingID);
                    }
                    else
                    {
                        writter.Save($"{obj.SavingID}{field.Name}", "null");
                    }
                    continue;
                }

                List<OnMapObject> referencedObjects = null;

                // From here on, every collection is first converted to a list of OnMapObject. Null
                // elements become "null" entries, so indices match the arrays when they are
                // loaded.
                if (field.FieldType == typeof(OnMapObject[]))
                {
                    referencedObjects = new List<OnMapObject>((OnMapObject[]) field.GetValue(obj));
                    proccessed = true;
                    islist = true;
                }
                
                if (field.FieldType == typeof(List<OnMapObject>))
                {
                    referencedObjects = (List<OnMapObject>) field.GetValue(obj);
                    proccessed = true;
                    islist = true;
                }

                if (field.FieldType == typeof(GameObject[]))
                {
                    var tempGOs = (GameObject[]) field.GetValue(obj);
                    referencedObjects = new List<OnMapObject>();
                    foreach (var tempGo in tempGOs)
                    {
                        if (tempGo == null)
                        {
                            referencedObjects.Add(null);
                        }
                        else
                        {
                            referencedObjects.Add(tempGo.GetComponent<OnMapObject>());
                        }
                    }

                    proccessed = true;
                }
                
                if (field.FieldType == typeof(List<GameObject>))
                {
                    var tempGos = (List<GameObject>) field.GetValue(obj);
                    referencedObjects = new List<OnMapObject>();
                    foreach (var tempGo in tempGos)
                    {
                        if (tempGo == null)
                        {
                            referencedObjects.Add(null);
                        }
                        else
                        {
                            referencedObjects.Add(tempGo.GetComponent<OnMapObject>());
                        }
                    }

                    proccessed = true;
                }
                
                if (field.FieldType == typeof(Transform[]))
                {
                    var tempTos = (Transform[]) field.GetValue(obj);
                    referencedObjects = new List<OnMapObject>();
                    foreach (var tempTo in tempTos)
                    {
                        if (tempTo == null)
                        {
                            referencedObjects.Add(null);
                        }
                        else
                        {
                            referencedObjects.Add(tempTo.GetComponent<OnMapObject>());
                        }
                    }

                    proccessed = true;
                }
                
                if (field.FieldType == typeof(List<Transform>))
                {
                    var tempTos = (List<Transform>) field.GetValue(obj);
                    referencedObjects = new List<OnMapObject>();
                    foreach (var tempTo in tempTos)
                    {
                        if (tempTo == null)
                        {
                            referencedObjects.Add(null);
                        }
                        else
                        {
                            referencedObjects.Add(tempTo.GetComponent<OnMapObject>());
                        }
                    }

                    proccessed = true;
                }
                
                if (proccessed)
                {
                    writter.Save($"{obj.SavingID}length{field.Name}", referencedObjects.Count);
                    for (var i = 0; i < referencedObjects.Count; i++)
                    {
                        if (referencedObjects[i] != null)
                        {
                            writter.Save($"{obj.SavingID}ind{i}{field.Name}", referencedObjects[i].SavingID);
                        }
                        else
                        {
                            writter.Save($"{obj.SavingID}ind{i}{field.Name}", "null");
                        }
                    }
                }
            }
        }
        
        #endregion

        /// <summary>
        /// Goes through AllSaveSlots, so calling it can trigger a rescan of the folder.
        /// </summary>
        internal int SavesCount()
        {
            return AllSaveSlots.Count;
        }

        // Update is called once per frame
        void Update()
        {
            // The save and load shortcuts are ignored in a SkirmishOnlyBuild.
            if (GameFlowController.i.userSettings.shortcuts.saveGame.GetKeyDown()
                && GameFlowController.i.versionSettings.BuildType != EBuildType.SkirmishOnlyBuild) {
                Save();
			}

            if (GameFlowController.i.userSettings.shortcuts.loadGame.GetKeyDown() &&
                GameFlowController.i.versionSettings.BuildType != EBuildType.SkirmishOnlyBuild)
            {
                LoadLastSaveSlot();
            }

            // The countdown runs only while a launched game can be saved and autosave is enabled.
            // It pauses during cutscenes and dialogs.
            if (CGC.i.NetworkSceneLauncher != null && CGC.i.NetworkSceneLauncher.gameLaunched &&
                GameCanBeSavedNow() && GameFlowController.i.userSettings.autoSaveInterval != 0)
            {
                // Time.deltaTime is scaled time, so a time scale of 0 stops the countdown.
                _autoSaveTimer -= Time.deltaTime;
				if (_autoSaveTimer < 0) {
                    AutoSave();
                }
            }
        }

        /// <summary>
        /// Loads the newest slot of any type, including timed autosaves and mission-start saves.
        /// </summary>
        public void LoadLastSaveSlot()
        {
            chosenSlot = LastSaveSlot;
            Load();
        }

        /// <summary>
        /// If the mission has no Auto slot, chosenSlot becomes null before Load runs.
        /// </summary>
        public void LoadLastBeginningSaveOfMission(string selectedMapSceneName)
        {
            chosenSlot = LastBeginningSaveOfMission(selectedMapSceneName);
            Load();
        }

        /// <summary>
        /// Writes a count key "{id}count" and elements under "{id}ID{i}". LoadList reads the count
        /// with no default, so that key must exist.
        /// </summary>
        public void SaveList<T>(ES3File writer, List<T> list, string listSavingID)
        {
            writer.Save($"{listSavingID}count", list.Count);
            for (var i = 0; i < list.Count; i++)
            {
                writer.Save($"{listSavingID}ID{i}", list[i]);
            }
        }

        public void LoadList<T>(ES3File reader, out List<T> list, string listSavingID)
        {
            var count = reader.Load<int>($"{listSavingID}count");
            
            list = new List<T>();
            
            for (var i = 0; i < count; i++)
            {
                list.Add(reader.Load<T>($"{listSavingID}ID{i}"));
            }
        }

        /// <summary>
        /// Uses the same length and ind key scheme as the map-object reference fields.
        /// </summary>
        public static void SaveIntList(ES3File writer, List<int> list, string parentSavingId, string savingName)
        {
            writer.Save($"{parentSavingId}length{savingName}", list.Count);
            for (var i = 0; i < list.Count; i++)
            {
                writer.Save($"{parentSavingId}ind{i}{savingName}", list[i]);
            }
        }

        public static List<int> LoadIntList(ES3File reader, string parentSavingId, string savingName)
        {
            var values = new List<int>();
            // Both reads default to 0. A missing list loads as empty, and a missing element loads
            // as 0.
            var length = reader.Load($"{parentSavingId}length{savingName}", 0);
            for (var i = 0; i < length; i++)
            {
                var value = reader.Load($"{parentSavingId}ind{i}{savingName}", 0);
                values.Add(value);
            }
            
            return values;
        }
    }

}
