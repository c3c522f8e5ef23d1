/*
 * Reads the configurable keyboard shortcuts every frame once the level is initialized, and turns
 * them into unit, camera, helper and cheat actions. Update calls one handler per group in a fixed
 * order. The cheat handler acts only while the shared GameMechanicsParameters.enableCheats flag is
 * set. UpdateCheatsEnabler flips that flag directly in debug builds and after a typed password in
 * other builds. Most cheats are toggles that keep their current state in private fields, so a
 * field matches the real state only while changes go through this component. The component also
 * serves as the damage source for its own half-HP cheat and reports the amount it stored just
 * before each hit.
 */
using Cinemachine;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace Cult {
    /// <summary>
    /// Awake registers the instance as CGC.i.KeyShortcutsManager. IAtackable is implemented only
    /// through getDmg and getKiller at the end of the class.
    /// </summary>
    public class KeyShortcutsManager : MonoBehaviour, IAtackable {
        /// <summary>
        /// Index passed to AudioController.ChangeMusic2. Each press moves it by exactly one and
        /// passes it on as is, so starting at 1, two backward presses pass 0 and then -1.
        /// </summary>
        int _musicCounter = 1;
        /// <summary>
        /// Starts true. The first toggle writes false into
        /// gameMechanics.citizensCantMoveWhenNeutral, whatever that setting held before.
        /// </summary>
        bool _citizensCantMoveWhenNeutralEnable = true;
        /// <summary>
        /// The last state pushed to the lights. Because it starts true, the first press turns the
        /// lights off.
        /// </summary>
        bool _lightsEnabled = true;
        /// <summary>
        /// Current cursor visibility as set by ToggleCursor, read by others through
        /// IsCursorVisible.
        /// </summary>
        bool _isCursorVisible = true;
        /// <summary>
        /// Lowercase key symbols collected during the password procedure. It is cleared when the
        /// password completes or as soon as it stops being a prefix of the password.
        /// </summary>
        string _typedPassword = string.Empty;
        public GameObject droneCamera;
        public PostProcessProfile[] postProceses;
        internal UserSettings.Shortcuts shortcuts;
        float _lastTab = 0.0f;
        /// <summary>
        /// CGC.time of the last accepted enable. UpdateCheatsEnabler ignores the shortcut for one
        /// second afterwards, so holding the key does not flip the flag every frame.
        /// </summary>
        float _lastTimeCheatsEnabled = 0f;
        /// <summary>
        /// Fog level that cycles through 0, 1 and 2. Fog objects whose fogPriority is at least this
        /// value stay active.
        /// </summary>
        int _inGameFogOnIndex = 0;
        /// <summary>
        /// Starts from the saved user setting and advances modulo postProceses.Length.
        /// </summary>
        int _currentPostprocesId = 0;
        int _fogDistId = 0;
        /// <summary>
        /// These two flags and _gamePaused mirror only the changes made by this class's own
        /// toggles. Their first use always calls Enable or Pause.
        /// </summary>
        bool _alliesGodModeEnabled = false;
        bool _enemiesGodModeEnabled = false;
        bool _gamePaused = false;
        GameObject _fallinObject;
        GameObject _infidelsAreAttackingPosition;
        Coroutine _cameraChanging = null;
        KeyCode _lastNumkey = new KeyCode();
        /// <summary>
        /// The revealer created by RevealFow, kept so UnrevealFow can shrink and unregister the
        /// same instance.
        /// </summary>
        Revealer _revealer = null;
        /// <summary>
        /// Filled on the first fog toggle. Fog objects that appear later are not part of the array.
        /// </summary>
        InGameFog[] _fogs = null;
        /// <summary>
        /// Set to half of the target's HP just before each doDamage call from DealHalfOfHpToUnit,
        /// and returned by getDmg.
        /// </summary>
        float _currentlyDamageAmount = 0f;
        bool _pressedOnce = false;
        float _lastTimePressedSpace;
        Player _localPlayer = null;
        /// <summary>
        /// Resolved once and then cached. SwitchPlayers later reassigns
        /// PlayersControler.localPlayer, but this property still returns the earlier player, while
        /// code that reads CGC.i.PlayersControler.localPlayer directly sees the new one.
        /// </summary>
        Player LocalPlayer {
            get {
                if (_localPlayer == null) {
                    _localPlayer = CGC.i.PlayersControler.localPlayer;
                }
                return _localPlayer;
            }
        }
        Camera _mainCamera = null;
        PersonManager _personManager = null;
        /// <summary>
        /// Lazily cached reference to CGC.i.PersonManager. Other code in this class also reads
        /// CGC.i.PersonManager directly.
        /// </summary>
        PersonManager PersonManager {
            get {
                if (_personManager == null) {
                    _personManager = CGC.i.PersonManager;
                }
                return _personManager;
            }
        }
        internal bool IsCursorVisible {
            get {
                return _isCursorVisible;
            }
        }
        bool _fowRevealed = false;
        VersionSettings _versionSettings = null;
        /// <summary>
        /// Lazily read from the game mechanics parameters. UpdateCheatsEnabler uses its
        /// CheatsEnabled flag as the outer gate for every cheat toggle.
        /// </summary>
        public VersionSettings VersionSettings {
            get {
                if (_versionSettings == null) {
                    _versionSettings = GameFlowController.i.GameMechanicsParameters.versionSettings;
                }
                return _versionSettings;
            }
        }
        /// <summary>
        /// Once this is set, UpdateCheatsEnabler keeps polling typed keys every frame even after
        /// the enable shortcut is released. It is cleared only when the password completes or goes
        /// wrong.
        /// </summary>
        bool _typingProcedureActivated = false;
        GameMechanicsParameters _gameMechanicsParameters = null;
        GameMechanicsParameters GameMechanicsParameters {
            get {
                if (_gameMechanicsParameters == null) {
                    _gameMechanicsParameters = GameFlowController.i.GameMechanicsParameters;
                }
                return _gameMechanicsParameters;
            }
        }
        /// <summary>
        /// Time the password procedure began. Typed keys are counted only after 0.5 seconds have
        /// passed since then.
        /// </summary>
        float _timeProcedureStarted;
        SettingTile _shadowsButton = null;
        /// <summary>
        /// Last state applied to the shadows settings tile by the switchShadowsButton cheat.
        /// </summary>
        internal bool actualShadowsButtonState = false;
        /// <summary>
        /// Searches the settings window, including inactive children, for the tile whose option is
        /// ShadowsQuality. If the window or the tile is missing, the field stays null and the
        /// search runs again on the next access.
        /// </summary>
        SettingTile ShadowsButton {
            get {
                if (_shadowsButton == null) {
                    var settingsWindowController = UnityEngine.Object.FindObjectOfType<SettingsWindowController>();
                    if (settingsWindowController != null) {
                        var tiles = settingsWindowController.GetComponentsInChildren<SettingTile>(true).ToList();
                        _shadowsButton = tiles.Find(tile => tile.OptionType == ESetting.ShadowsQuality);
                    }
                }
                return _shadowsButton;
            }
        }
        PersonObject _enemyProphet = null;
        /// <summary>
        /// Picks the first player whose cult is neither neutral nor the local one. If no player
        /// matches, player1Id stays 0 and players[0]'s prophet is used. The result is cached after
        /// the first lookup.
        /// </summary>
        PersonObject EnemyProphet {
            get {
                if (_enemyProphet == null) {
                    int player1Id = 0;
                    for (int i = 0; i < CGC.i.PlayersControler.players.Length; i++) {
                        if (CGC.i.PlayersControler.players[i].Cult != Cult.NeutralCult() && CGC.i.PlayersControler.players[i].Cult != CGC.i.PlayersControler.localPlayer.Cult) {
                            player1Id = i;
                            break;
                        }
                    }
                    _enemyProphet = CGC.i.PlayersControler.players[player1Id].prophet;
                }
                return _enemyProphet;
            }
        }
        GameObject _computerPlayerObject;
        GameObject ComputerPlayerObject {
            get {
                if (_computerPlayerObject == null) {
                    _computerPlayerObject = FindObjectOfType<ComputerPlayer>().gameObject;
                }
                return _computerPlayerObject;
            }
        }
        /// <summary>
        /// Text that OnGUI draws once SwitchPostProces has set it. Nothing here clears it, so the
        /// label stays on screen from then on.
        /// </summary>
        string _postprocessDebugText;
        /// <summary>
        /// Raised with the new open or closed state each time the cheats window shortcut flips
        /// _cheatsWindowEnabled.
        /// </summary>
        public event Action<bool> OnCheatsWindowSwitched;
        bool _cheatsWindowEnabled = false;
        /// <summary>
        /// Which side the faction colors follow. SwitchVision flips it, and while it is
        /// VisionForComputerPlayer, UpdateFowVision reapplies the colors every 0.1 seconds.
        /// </summary>
        enum ControllSideState {
            ControllForPlayer1, VisionForComputerPlayer
        }
        ControllSideState _controllSideState = ControllSideState.ControllForPlayer1;
        float _lastFowVisionRefreshed;

        /// <summary>
        /// Captures the shortcut bindings and the saved post-process choice, finds the main camera,
        /// and makes the drone camera share the main camera's post-process profile.
        /// </summary>
        void Awake() {
            CGC.i.KeyShortcutsManager = this;
            shortcuts = GameFlowController.i.userSettings.shortcuts;

            _currentPostprocesId = GameFlowController.i.userSettings.postProcessID;

            _mainCamera = CGC.i.mainCamera;
            // A main camera reference whose name lacks an underscore is replaced by the active
            // camera named "_Main Camera". If no such camera exists, _mainCamera becomes null.
            if (!_mainCamera.name.Contains("_")) {
                _mainCamera = FindObjectsOfType<Camera>().FirstOrDefault(c => c.name == "_Main Camera");
            }

            var pp = _mainCamera.GetComponent<PostProcessVolume>();

            // Each lookup is checked, so a missing drone camera, child camera or volume simply
            // skips the copy. The same copy runs again after the revert-to-default shortcut.
            if (droneCamera != null && pp != null) {
                Camera droneCam = droneCamera.GetComponentInChildren<Camera>();
                if (droneCam != null) {
                    var droneCamPP = droneCam.GetComponent<PostProcessVolume>();
                    if (droneCamPP != null) {
                        droneCamPP.profile = pp.profile;
                    }
                }
            }
        }

        IEnumerator SmoothCameraChange(GameObject camObj, Transform targetTransform, GameObject lookingTarget, bool activateDroneCameraAfter = false, Transform oldTransform = null) {
            Vector3 normal = (targetTransform.position - camObj.transform.position).normalized;
            while ((camObj.transform.position - targetTransform.position).magnitude > 1f) {
                if (Input.anyKey && !Input.GetKey(KeyCode.F12))
                    break;
                yield return new WaitForSeconds(Time.deltaTime);
                camObj.transform.position += normal;
                camObj.transform.LookAt(lookingTarget.transform);
            }

            camObj.transform.position = targetTransform.position;

            if (activateDroneCameraAfter) {
                CGC.i.PersonManager.MainCam.transform.position = oldTransform.position;
                CGC.i.PersonManager.MainCam.transform.rotation = oldTransform.rotation;
                CGC.i.PersonManager.MainCam.SetActive(false);
                droneCamera.SetActive(true);
            }
        }

        /// <summary>
        /// Nothing runs until the network scene launcher exists and reports the level initialized.
        /// The cheat enabler runs before the cheat shortcuts, so a flag turned on this frame
        /// already gates UpdateCheatsShortcuts in the same frame.
        /// </summary>
        void Update() {
            if (CGC.i.NetworkSceneLauncher && CGC.i.NetworkSceneLauncher.LevelInitialized) {
                UpdateCheatsEnabler();
                UpdateSlowmotionShortcut();
                UpdateUnitControlShortcuts();
                UpdateHelperShortcuts();
                UpdateCameraShortcuts();
                UpdateCheatsShortcuts();
                UpdateFowVision();
            }
        }

        /// <summary>
        /// Uses GetKey, so the shortcut counts while it is held. In a debug build, holding it
        /// toggles cheats once per second because of the one-second spacing. In other builds,
        /// turning cheats on needs the typed password, while turning them off happens at once and
        /// does not restart the one-second spacing.
        /// </summary>
        void UpdateCheatsEnabler() {
            if (VersionSettings.CheatsEnabled && CGC.time - _lastTimeCheatsEnabled > 1f) {
                if (_typingProcedureActivated || shortcuts.enableCheats.GetKey()) {
                    if (!Debug.isDebugBuild) {
                        if (!GameMechanicsParameters.enableCheats) {
                            // The start time is recorded only on the frame the procedure starts,
                            // so holding the key does not keep pushing the 0.5 second window
                            // forward.
                            if (!_typingProcedureActivated) {
                                _timeProcedureStarted = CGC.time;
                            }
                            _typingProcedureActivated = true;
                            // GetKeyDown is true only on the frame of a press, so keys pressed
                            // during the first 0.5 seconds, including the shortcut itself, never
                            // reach the typed password.
                            if (CGC.time - _timeProcedureStarted > 0.5f) {
                                if (PasswordTypingProcedureCompleted()) {
                                    _lastTimeCheatsEnabled = CGC.time;
                                    GameMechanicsParameters.enableCheats = true;
                                    CGC.i.uiController.ShowObjectsIfCheatsAreEnabled();
                                }
                            }
                        }
                        else {
                            GameMechanicsParameters.enableCheats = false;
                            CGC.i.uiController.HideObjectOnCheatsDisabled();
                        }
                    }
                    else {
                        _lastTimeCheatsEnabled = CGC.time;
                        GameMechanicsParameters.enableCheats = !GameMechanicsParameters.enableCheats;
                        if (GameMechanicsParameters.enableCheats) {
                            CGC.i.uiController.ShowObjectsIfCheatsAreEnabled();
                        }
                        else {
                            CGC.i.uiController.HideObjectOnCheatsDisabled();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each press of the pause shortcut switches slow motion on or off, based on the time
        /// controller's own IsInSlowMotion state.
        /// </summary>
        void UpdateSlowmotionShortcut() {
            if (shortcuts.activePause.GetKeyDown()) {
                if (CGC.i.timeController.IsInSlowMotion) {
                    CGC.i.timeController.StopSlowMotion();
                }
                else {
                    CGC.i.timeController.StartSlowMotion();
                }
            }
        }

        /// <summary>
        /// Walks every KeyCode value and appends the lowercase name of each key pressed this frame.
        /// Names containing "alpha" or "keypad" are cut to their last character, so Alpha5 and
        /// Keypad5 both add "5". Any other key, such as a mouse button, adds its whole name, which
        /// usually breaks the prefix and ends the procedure. The user then has to hold the shortcut
        /// again to restart.
        /// </summary>
        bool PasswordTypingProcedureCompleted() {
            var keyCodes = Enum.GetValues(typeof(KeyCode));
            foreach (var keyCode in keyCodes) {
                if (Input.GetKeyDown((KeyCode)keyCode)) {
                    var symbol = keyCode.ToString().ToLower();
                    if (symbol.Contains("alpha") || symbol.Contains("keypad")) {
                        symbol = symbol[symbol.Length - 1].ToString();
                    }
                    _typedPassword += symbol;
                }
            }
            // An empty typed string passes as a prefix, so frames with no key press leave the
            // procedure waiting rather than resetting it.
            if (IsPasswordCorrect()) {
                if (IsPasswordCompleted()) {
                    _typedPassword = string.Empty;
                    _typingProcedureActivated = false;
                    return true;
                }
            }
            else {
                _typedPassword = string.Empty;
                _typingProcedureActivated = false;
            }
            return false;
        }

        bool IsPasswordCorrect() {
            string fullPassword = GameMechanicsParameters.passwordToUnlockCheats;
            // Prefix test. The length check keeps fullPassword[i] in range. With a password "abc",
            // the typed strings "ab" pass, "abd" fail on a character, and "abcd" fail on length. A
            // null or empty configured password never passes.
            return !fullPassword.IsNullOrEmpty() && fullPassword.Length >= _typedPassword.Length && !_typedPassword.Where((t, i) => !t.Equals(fullPassword[i])).Any();
        }

        bool IsPasswordCompleted() {
            string fullPassword = GameMechanicsParameters.passwordToUnlockCheats;
            // Same character comparison as the prefix test, but the lengths must match exactly, so
            // only the whole password completes the procedure.
            return !fullPassword.IsNullOrEmpty() && fullPassword.Length == _typedPassword.Length && !_typedPassword.Where((t, i) => !t.Equals(fullPassword[i])).Any();
        }

        /// <summary>
        /// The prophet shortcut selects the prophet on press. Once the selection holds only the
        /// prophet, holding the key moves the camera to the prophet every frame instead of
        /// selecting again.
        /// </summary>
        void UpdateUnitControlShortcuts() {
            if (shortcuts.selectProphet.GetKey() && LocalPlayer.SelectedSquad.OnlyContains(LocalPlayer.prophet)) {
                CGC.i.PersonManager.GotoPersonPositionButDontChoose(LocalPlayer.prophet.gameObject);
            }
            else if (shortcuts.selectProphet.GetKeyDown()) {
                LocalPlayer.SelectProphet();
            }
            if (shortcuts.selectAttackingUnits.GetKeyDown()) {
                PersonManager.PickAllAttacking();
            }
            if (shortcuts.selectVisibleAttackingUnits.GetKeyDown()) {
                PersonManager.PickAllAttacking(true);
            }
            if (shortcuts.selectAllAdepts.GetKeyDown()) {
                PersonManager.PickAllNonUpgradingFollowers();
            }
            if (shortcuts.selectAnAdept.GetKeyDown()) {
                PersonManager.PickNextBlank();
            }
            // When both squad-type keys go down in the same frame, the backward one wins because
            // of the else.
            if (shortcuts.toggleBackwardsSquadUnitType.GetKeyDown()) {
                LocalPlayer.SelectedSquad.ChangeDominant(Squad.EDominantChangeType.Decrement);
            }
            else if (shortcuts.toggleSquadUnitType.GetKeyDown()) {
                LocalPlayer.SelectedSquad.ChangeDominant(Squad.EDominantChangeType.Increment);
            }

            UpdateFightMode();
        }

        /// <summary>
        /// Only the local prophet as the dominant selected unit reacts. The hard toggle flips fight
        /// mode on press. The soft toggle flips it on both press and release, so holding that key
        /// switches mode only for as long as it is held.
        /// </summary>
        void UpdateFightMode() {
            OnMapObject dominant = LocalPlayer.SelectedSquad.Dominant;
            bool dominantIsProphet = dominant == LocalPlayer.prophet;
            if (shortcuts.prophetConvertModeHardToggle.GetKeyDown() || shortcuts.prophetConvertModeSoftToggle.GetKeyDown() || shortcuts.prophetConvertModeSoftToggle.GetKeyUp()) {
                if (dominantIsProphet) {
                    dominant.ChangeFightMode();
                }
            }
        }

        void UpdateHelperShortcuts() {
            if (shortcuts.toggleHpAndFaithBars.GetKeyDown()) {
                PersonManager.SetNextBarMode();
            }
            if (shortcuts.screenshot.GetKeyDown()) {
                // The invariant-culture date and time are turned into a file name by replacing
                // spaces, colons and slashes with underscores. Two captures within the same second
                // therefore produce the same path.
                string dateTime = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
                dateTime = dateTime.Replace(' ', '_').Replace(':', '_').Replace('/', '_');
                string screenShotFilePath = string.Format("{0}/ReLegionScreen_{1}.png", Application.persistentDataPath, dateTime);
                ScreenCapture.CaptureScreenshot(screenShotFilePath);
            }
        }

        void UpdateCameraShortcuts() {
            if (!CGC.i.StoryControler.timePaused && GameMechanicsParameters.gameMechanics.allowCameraRotations && CGC.i.mouseCamera.allowCameraRotation) {
                // Unscaled delta time keeps the rotation speed the same during slow motion or a
                // changed time scale. If both rotate keys are held, both rotations are applied in
                // the same frame.
                float wantedRotation = Time.unscaledDeltaTime;
                if (shortcuts.rotateCameraLeft.GetKey()) {
                    CGC.i.mouseCamera.RotateCamera(1f, wantedRotation);
                }
                if (shortcuts.rotateCameraRight.GetKey()) {
                    CGC.i.mouseCamera.RotateCamera(-1f, wantedRotation);
                }
            }
            if (shortcuts.centerOnAttackedEntity.GetKeyDown()) {
                CenterCameraOnAttackedEntity();
            }
            if (shortcuts.centerOnHQ.GetKeyDown()) {
                CenterCameraOnHq();
            }
            // GetKey keeps the camera following the selection for as long as the key is held.
            if (shortcuts.centerOnSelectedUnit.GetKey()) {
                CenterCameraOnSelectedUnit();
            }
        }

        /// <summary>
        /// Every cheat shortcut below is read only while cheats are enabled. Several can fire in
        /// the same frame if their keys are pressed together.
        /// </summary>
        void UpdateCheatsShortcuts() {
            if (GameFlowController.i.GameMechanicsParameters.enableCheats) {
                if (shortcuts.enableCheatsWindow.GetKeyDown()) {
                    _cheatsWindowEnabled = !_cheatsWindowEnabled;
                    OnCheatsWindowSwitched(_cheatsWindowEnabled);
                }
                if (shortcuts.winGame.GetKeyDown()) {
                    // Win passes players[2]'s HQ and lose passes players[1]'s HQ to CheckWhoWon,
                    // so these shortcuts need at least three entries in the players array.
                    CGC.i.GameEnder.CheckWhoWon(CGC.i.PlayersControler.players[2].Team.Hq, LevelSummaryPanelController.EDefeatReason.None);
                }
                if (shortcuts.loseGame.GetKeyDown()) {
                    CGC.i.GameEnder.CheckWhoWon(CGC.i.PlayersControler.players[1].Team.Hq, LevelSummaryPanelController.EDefeatReason.None);
                }
                if (shortcuts.switchLights.GetKeyDown()) {
                    SwitchLights();
                }
                if (shortcuts.toggleCursor.GetKeyDown()) {
                    ToggleCursor();
                }
                if (shortcuts.switchPlayers.GetKeyDown()) {
                    SwitchPlayers();
                }
                if (shortcuts.switchVision.GetKeyDown()) {
                    SwitchVision();
                }
                if (shortcuts.kneelOnDemand.GetKeyDown()) {
                    KneelOnDemand();
                }
                if (shortcuts.switchPostProcess.GetKeyDown()) {
                    SwitchPostProces();
                }
                if (shortcuts.revertCameraToDefaultSettings.GetKeyDown()) {
                    // The volume's profile may change after the revert, so the drone camera copies
                    // it again to keep both cameras rendering alike.
                    _mainCamera.GetComponent<PostProcessingManager>().RevertToDefaultProfile();
                    var pp = _mainCamera.GetComponent<PostProcessVolume>();
                    if (droneCamera != null && pp != null) {
                        Camera droneCam = droneCamera.GetComponentInChildren<Camera>();
                        if (droneCam != null) {
                            var droneCamPP = droneCam.GetComponent<PostProcessVolume>();
                            if (droneCamPP != null) {
                                droneCamPP.profile = pp.profile;
                            }
                        }
                    }
                }
                if (shortcuts.droneCameraNullifyLookingAt.GetKeyDown()) {
                    DroneCameraNullifyLookingAt();
                }
                if (shortcuts.droneCamera.GetKeyDown()) {
                    DroneCamera();
                }
                if (shortcuts.increaseTimeScale.GetKeyDown()) {
                    CGC.i.timeController.IncreaseTimeScale();
                }
                if (shortcuts.decreaseTimeScale.GetKeyDown()) {
                    CGC.i.timeController.DecreaseTimeScale();
                }
                if (shortcuts.resetTimeScale.GetKeyDown()) {
                    CGC.i.timeController.ResetTimeScale();
                }
                if (shortcuts.killUnit.GetKeyDown()) {
                    KillUnit();
                }
                if (shortcuts.convertUnit.GetKeyDown()) {
                    ConvertUnit();
                }
                if (shortcuts.pauseInGameCheat.GetKeyDown()) {
                    PauseGameButton();
                }
                if (shortcuts.disableUIButton.GetKeyDown()) {
                    DisableUiButton();
                }
                if (shortcuts.unlockAllSkillsAndRemoveCooldowns.GetKeyDown()) {
                    UnlockAllSkillsAndRemoveCooldownsShortcut();
                }
                if (shortcuts.godModeForAllies.GetKeyDown()) {
                    GodModeForAllies();
                }
                if (shortcuts.citizensCantMove.GetKeyDown()) {
                    CitizensCantMoveWhenNeutralSwitch();
                }
                if (shortcuts.godModeForEnemies.GetKeyDown()) {
                    GodModeForEnemies();
                }
                if (shortcuts.showStatisticsChangeWindow.GetKeyDown()) {
                    ShowStatisticsChangeWindow();
                }
                if (shortcuts.showAnimationSpeedWindow.GetKeyDown()) {
                    ShowAnimationSpeedWindow();
                }
                if (shortcuts.explodeMyUnit.GetKeyDown()) {
                    ExplodeMyUnit();
                }
                if (shortcuts.spawnUnitsWindow.GetKeyDown()) {
                    SpawnUnitsWindow();
                }
                if (shortcuts.teleportChosenUnitsToLocation.GetKeyDown()) {
                    TeleportChosenUnitsToLocation();
                }
                if (shortcuts.muteAllSounds.GetKeyDown()) {
                    MuteAllSounds();
                }
                if (shortcuts.muteAllMusic.GetKeyDown()) {
                    MuteAllMusic();
                }
                if (shortcuts.changeMusicForward.GetKeyDown()) {
                    ChangeMusicForward();
                }
                if (shortcuts.changeMusicBackward.GetKeyDown()) {
                    ChangeMusicBackward();
                }
                if (shortcuts.killAllEnemiesOnScreen.GetKeyDown()) {
                    KillAllEnemiesOnScreen();
                }
                if (shortcuts.refreshFaith.GetKeyDown()) {
                    RefreshFaith();
                }
                if (shortcuts.dealHalfOfHpDamageToUnit.GetKeyDown()) {
                    DealHalfOfHpToUnit();
                }
                if (shortcuts.add1000Faith.GetKeyDown()) {
                    // Both resource cheats add 1000 directly to the local cult object's Faith or
                    // Money field.
                    CGC.i.PlayersControler.localPlayer.Cult.cultObject.Faith += 1000;
                }
                if (shortcuts.add1000Gold.GetKeyDown()) {
                    CGC.i.PlayersControler.localPlayer.Cult.cultObject.Money += 1000;
                }
                // The tile is shown or hidden by flipping its current active state, and that new
                // state is stored for other code to read.
                if (shortcuts.switchShadowsButton.GetKeyDown() && ShadowsButton != null) {
                    actualShadowsButtonState = !ShadowsButton.gameObject.activeSelf;
                    ShadowsButton.gameObject.SetActive(actualShadowsButtonState);
                }
                // While the key is held, the camera is moved to the cached enemy prophet every
                // frame without selecting it.
                if (shortcuts.showEnemyProphet.GetKey() && EnemyProphet != null) {
                    PersonManager.GotoPersonPositionButDontChoose(EnemyProphet.gameObject);
                }
                if (shortcuts.enablePostProcessEffectDuringConquer.GetKeyDown()) {
                    EnablePostProcessEffectDuringConquer();
                }
                if (shortcuts.useFixedUpdateCamera.GetKeyDown()) {
                    bool isFixedUpdate = GameMechanicsParameters.gameMechanics.useFixedUpdateCamera;
                    GameMechanicsParameters.gameMechanics.useFixedUpdateCamera = !isFixedUpdate;
                }
                if (shortcuts.switchTargetingOnUnit.GetKeyDown()) {
                    SwitchTargetingOnUnit();
                }
                if (shortcuts.killAllNotImportantUnits.GetKeyDown()) {
                    KillAllNotImportantUnits();
                }
                if (shortcuts.cropSceneToNearObjects.GetKeyDown()) {
                    CropSceneToNearObjects();
                }
                // _fowRevealed chooses between revealing and unrevealing, so each press alternates
                // the two.
                if (shortcuts.revealFFOW.GetKeyDown()) {
                    if (_fowRevealed) {
                        UnrevealFow();
                        _fowRevealed = false;
                    }
                    else {
                        RevealFow();
                        _fowRevealed = true;
                    }
                }
                if (shortcuts.inGameFogParticle.GetKeyDown()) {
                    InGameFogParticle();
                }
            }
        }

        /// <summary>
        /// Flips the shared game mechanics flag. Reading that flag is left to other code.
        /// </summary>
        void EnablePostProcessEffectDuringConquer() {
            bool enablePostProcessEffectDuringConquer = GameMechanicsParameters.gameMechanics.enablePostProcessEffectDuringConquer;
            GameMechanicsParameters.gameMechanics.enablePostProcessEffectDuringConquer = !enablePostProcessEffectDuringConquer;
        }

        /// <summary>
        /// For each selected member, the TargetChooser's current enabled state is passed to
        /// SetTargeting. enabled is then read again, so the order that follows reflects the state
        /// SetTargeting left behind: no forced order when targeting is on, and a Hide order when it
        /// is off. Forcing the idle state of the active interaction afterwards makes the state
        /// machine pick up the new order.
        /// </summary>
        void SwitchTargetingOnUnit() {
            var squad = CGC.i.PlayersControler.localPlayer.SelectedSquad;
            squad.UseOnAll(member => {
                var targetChooser = member.GetComponent<TargetChooser>();
                targetChooser.SetTargeting(targetChooser.enabled);
                var person = member.GetComponent<PersonObject>();
                person.person.OrderInteraction = targetChooser.enabled ? null : new Hide(person.person);
                targetChooser.personObject.StateMachine.ChangeState(targetChooser.personObject.ActiveInteraction.GetIdleState());
            });
        }

        /// <summary>
        /// FindObjectsOfType returns only active objects, so lights on inactive objects keep their
        /// state. Lights that appear later are unaffected until the next press.
        /// </summary>
        void SwitchLights() {
            _lightsEnabled = !_lightsEnabled;
            Light[] lights = FindObjectsOfType<Light>();
            foreach (Light light in lights) {
                light.enabled = _lightsEnabled;
            }
        }

        void ToggleCursor() {
            _isCursorVisible = !_isCursorVisible;
            CGC.i.cursorManager.SetCursorVisibility(_isCursorVisible);
        }

        /// <summary>
        /// Only PlayersControler.localPlayer is swapped to the opponent. The cached LocalPlayer
        /// property keeps the earlier player.
        /// </summary>
        void SwitchPlayers() {
            var pc = CGC.i.PlayersControler;
            pc.localPlayer = pc.LocalPlayerOponent;
        }

        /// <summary>
        /// Flips the side and recolors all objects at once. After that, UpdateFowVision keeps
        /// recoloring while the computer-vision side is active.
        /// </summary>
        void SwitchVision() {
            _controllSideState = _controllSideState == ControllSideState.ControllForPlayer1 ? ControllSideState.VisionForComputerPlayer : ControllSideState.ControllForPlayer1;
            ChangeFowVisionInMapObjects();
        }

        /// <summary>
        /// Neutral civilians are skipped. With ControllForPlayer1, local-player units get the local
        /// player's team color and all others get the opponent's. With VisionForComputerPlayer this
        /// is reversed, so the two sides swap factions.
        /// </summary>
        void ChangeFowVisionInMapObjects() {
            foreach (var unit in CGC.i.PersonManager.OnMapObjects) {
                Player anotherPlayaForUnit = CGC.i.PlayersControler.localPlayer;
                if (!unit.IsNeutralCivilian) {
                    if (unit.Cult.player.IsLocal) {
                        if (_controllSideState != ControllSideState.ControllForPlayer1) {
                            anotherPlayaForUnit = CGC.i.PlayersControler.LocalPlayerOponent;
                        }
                    }
                    else {
                        if (_controllSideState == ControllSideState.ControllForPlayer1) {
                            anotherPlayaForUnit = CGC.i.PlayersControler.LocalPlayerOponent;
                        }
                    }
                    unit.ChangeFaction((int)anotherPlayaForUnit.Team.teamColor);
                }
            }
        }

        /// <summary>
        /// Each unit reads its own animator bool named after KneelOnDemand, so in a mixed squad
        /// kneeling units stand up and standing units kneel.
        /// </summary>
        void KneelOnDemand() {
            var squad = CGC.i.PlayersControler.localPlayer.SelectedSquad;
            squad.UseOnAll(squadUnit => {
                PersonObject squadPerson = squadUnit.GetComponent<PersonObject>();
                if (squadPerson != null) {
                    var isKneeled = squadPerson.MainAnimator.GetBool(EAnimationParameter.KneelOnDemand.ToString());
                    if (!isKneeled) {
                        squadPerson.StartAnimation(EAnimationParameter.KneelOnDemand);
                    }
                    else {
                        squadPerson.StopAnimation(EAnimationParameter.KneelOnDemand);
                    }
                }
            });
        }

        /// <summary>
        /// Applies the next profile to whichever camera is in use, the drone camera when its object
        /// is active and otherwise the main camera. With three profiles and an id of 2, the id
        /// wraps to 0. The label shows the id followed by the profile name.
        /// </summary>
        void SwitchPostProces() {
            Camera targetCamera = droneCamera.activeSelf ? droneCamera.GetComponentInChildren<Camera>() : CGC.i.mainCamera;
            _currentPostprocesId = (_currentPostprocesId + 1) % postProceses.Length;
            targetCamera.GetComponent<PostProcessVolume>().profile = postProceses[_currentPostprocesId];
            _postprocessDebugText = string.Format("{0} {1}", _currentPostprocesId, postProceses[_currentPostprocesId].name);
        }

        /// <summary>
        /// Draws the post-process label at a fixed screen rectangle once the text is set.
        /// </summary>
        void OnGUI() {
            if (!_postprocessDebugText.IsNullOrEmpty()) {
                GUI.Label(new Rect(20, 200, 150, 20), _postprocessDebugText);
            }
        }

        /// <summary>
        /// The index moves 0 to 1, 1 to 2, then 2 back to 0. At 0 every fog with priority of at
        /// least 0 shows. At 1 priority-0 fog hides, and at 2 fogs with priority 0 and 1 hide.
        /// </summary>
        void InGameFogParticle() {
            _inGameFogOnIndex = (_inGameFogOnIndex + 1) % 3;
            if (_fogs == null) {
                _fogs = FindObjectsOfType<InGameFog>();
            }
            for (int i = 0; i < _fogs.Length; i++) {
                _fogs[i].gameObject.SetActive(_fogs[i].fogPriority >= _inGameFogOnIndex);
            }
        }

        /// <summary>
        /// Clears the virtual camera's look target so the drone camera stops turning to follow a
        /// unit.
        /// </summary>
        void DroneCameraNullifyLookingAt() {
            CinemachineVirtualCamera cmVirtualCam = droneCamera.GetComponentInChildren<CinemachineVirtualCamera>();
            cmVirtualCam.LookAt = null;
        }

        /// <summary>
        /// A second press returns to the main camera. Activating needs a selected unit, otherwise
        /// nothing happens. The drone rig keeps its own height, moves to the unit's x and z, and is
        /// pushed 15 units along the unit's forward direction. The child camera's local x and z are
        /// zeroed so it sits directly over the rig.
        /// </summary>
        void DroneCamera() {
            if (droneCamera.activeSelf) {
                droneCamera.SetActive(false);
                CGC.i.PersonManager.MainCam.SetActive(true);
            }
            else {
                OnMapObject squadObjectForCameraToLookAt = CGC.i.PlayersControler.localPlayer.SelectedSquad.First;
                if (squadObjectForCameraToLookAt != null) {
                    CGC.i.PersonManager.MainCam.SetActive(false);
                    droneCamera.transform.position = new Vector3(squadObjectForCameraToLookAt.transform.position.x,
                                                                 droneCamera.transform.position.y, 
                                                                 squadObjectForCameraToLookAt.transform.position.z) + squadObjectForCameraToLookAt.transform.forward * 15f;

                    Camera childCam = droneCamera.GetComponentInChildren<Camera>();
                    childCam.transform.localPosition = new Vector3(0f, childCam.transform.localPosition.y, 0f);

                    CGC.i.uiController.HideUi(true);
                    droneCamera.SetActive(true);
                    var virtualCam = droneCamera.GetComponentInChildren<CinemachineVirtualCamera>();
                    virtualCam.LookAt = squadObjectForCameraToLookAt.transform;
                }
            }
        }

        void RevealFow() {
            // The vision range is 100000 divided by FogOfWar.PatchScale. The player value is the
            // bit 2 to the power playerId, so player id 2 becomes 4. The revealer is attached to
            // the first selected object, so a selection is required.
            _revealer = new Revealer(100000f / FogOfWar.PatchScale, (FogOfWar.Players)(int)Mathf.Pow(2, CGC.i.PlayersControler.localPlayer.playerId), 10, CGC.i.PlayersControler.localPlayer.SelectedSquad.First.gameObject);
            FogOfWar.RegisterRevealer(_revealer);
        }
        /// <summary>
        /// Does nothing if RevealFow has never run. The range is set to zero before unregistering,
        /// and this component's own GameObject is passed to UnRegisterRevealer.
        /// </summary>
        void UnrevealFow() {
            if (_revealer != null) {
                _revealer.VisionRange = 0f;
                FogOfWar.UnRegisterRevealer(_revealer, gameObject);
            }
        }

        /// <summary>
        /// Renderer.isVisible is true only while some camera renders the object. Every active
        /// renderer's GameObject that is currently off-screen is destroyed, and this cannot be
        /// undone.
        /// </summary>
        void CropSceneToNearObjects() {
            Renderer[] renderers = FindObjectsOfType<Renderer>();
            for (int i = 0; i < renderers.Length; i++) {
                if (renderers[i] != null && !renderers[i].isVisible) {
                    Destroy(renderers[i].gameObject);
                }
            }
        }

        /// <summary>
        /// Story units, those with a storyId, are spared. With nothing in the selected squad, the
        /// enemy units picked by the marquee selection die instead.
        /// </summary>
        void KillUnit() {
            var squad = CGC.i.PlayersControler.localPlayer.SelectedSquad;
            if (squad.IsAnySelected) {
                squad.UseOnAll(squadUnit => {
                    PersonObject squadPerson = squadUnit.GetComponent<PersonObject>();
                    if (squadPerson != null && string.IsNullOrEmpty(squadPerson.storyId)) {
                        squadPerson.Die();
                    }
                });
            }
            else {
                List<OnMapObject> enemyUnits = CGC.i.marqueeSelection.enemyUnitsSelected;
                if (GameFlowController.i.GameMechanicsParameters.enableCheats && enemyUnits.Count > 0) {
                    foreach (var unit in enemyUnits) {
                        unit.Die();
                    }
                }
            }
        }

        /// <summary>
        /// Only selected persons without a storyId are converted to the local cult. Nothing happens
        /// without a selection.
        /// </summary>
        void ConvertUnit() {
            var squad = CGC.i.PlayersControler.localPlayer.SelectedSquad;
            Cult localCult = CGC.i.PlayersControler.localPlayer.Cult;
            if (squad.IsAnySelected) {
                squad.UseOnAll(squadUnit => {
                    var person = squadUnit as PersonObject;
                    if (person != null && string.IsNullOrEmpty(person.storyId)) {
                        person.ForceInstantConvert(localCult, true, false);
                    }
                });
            }
        }

        /// <summary>
        /// Pause state comes from this class's own flag, not from the time controller.
        /// </summary>
        void PauseGameButton() {
            if (_gamePaused) {
                CGC.i.timeController.UnPauseTime();
            }
            else {
                CGC.i.timeController.PauseTime();
            }
            _gamePaused = !_gamePaused;
        }

        /// <summary>
        /// Unlike most toggles here, this one asks the UI controller whether the UI is active
        /// instead of keeping a flag.
        /// </summary>
        void DisableUiButton() {
            if (CGC.i.uiController.ActiveUi()) {
                CGC.i.uiController.HideHudUi();
            }
            else {
                CGC.i.uiController.ShowHudUi();
            }
        }

        /// <summary>
        /// Flips the global unlock flag. In both directions, every action of each local-faction
        /// person has its cooldown reset.
        /// </summary>
        void UnlockAllSkillsAndRemoveCooldownsShortcut() {
            var gameMechanics = GameFlowController.i.GameMechanicsParameters.gameMechanics;
            gameMechanics.playerHasUnlockedAllSkillsAndRemoveCooldowns = !gameMechanics.playerHasUnlockedAllSkillsAndRemoveCooldowns;
            foreach (PersonObject person in CGC.i.PersonManager.Persons) {
                if (person.IsLocalPlayerFaction) {
                    foreach (ActionBase skill in person.MyActions) {
                        skill.ResetCooldown();
                    }
                }
            }
        }

        void GodModeForAllies() {
            // The local player is read at press time, so after SwitchPlayers a disable goes to
            // whichever player is local then.
            Player player = CGC.i.PlayersControler.localPlayer;
            if (_alliesGodModeEnabled) {
                player.DisableGodMode();
            }
            else {
                player.EnableGodMode();
            }
            _alliesGodModeEnabled = !_alliesGodModeEnabled;
        }

        /// <summary>
        /// After the global flag changes, only the first selected unit's stats are recalculated,
        /// and only if it is a person.
        /// </summary>
        void CitizensCantMoveWhenNeutralSwitch() {
            _citizensCantMoveWhenNeutralEnable = !_citizensCantMoveWhenNeutralEnable;
            GameFlowController.i.GameMechanicsParameters.gameMechanics.citizensCantMoveWhenNeutral = _citizensCantMoveWhenNeutralEnable;
            OnMapObject squadObjectForCameraToLookAt = CGC.i.PlayersControler.localPlayer.SelectedSquad.First;
            PersonObject squadPersonForCameraToLookAt = squadObjectForCameraToLookAt as PersonObject;
            if (squadPersonForCameraToLookAt != null)
                squadPersonForCameraToLookAt.personStats.Recalculate();
        }

        void GodModeForEnemies() {
            // Targets the first player whose cult is neither neutral nor local. The flag flips
            // only when such a player exists.
            Player enemyPlayer = CGC.i.PlayersControler.players.ToList().Find(x => x.Cult != Cult.NeutralCult() && x.Cult != CGC.i.PlayersControler.localPlayer.Cult);
            if (enemyPlayer != null) {
                if (_enemiesGodModeEnabled) {
                    enemyPlayer.DisableGodMode();
                }
                else {
                    enemyPlayer.EnableGodMode();
                }
                _enemiesGodModeEnabled = !_enemiesGodModeEnabled;
            }
        }

        /// <summary>
        /// Each of these window shortcuts shows or hides its panel by inverting the panel's current
        /// activeSelf.
        /// </summary>
        void ShowStatisticsChangeWindow() {
            bool showingSpawningUnitsWindow = !CGC.i.uiController.statisticsChangeController.gameObject.activeSelf;
            CGC.i.uiController.statisticsChangeController.SetActive(showingSpawningUnitsWindow);
        }

        void ShowAnimationSpeedWindow() {
            bool showingSpawningUnitsWindow = !CGC.i.uiController.animationSpeedChangeWindow.gameObject.activeSelf;
            CGC.i.uiController.animationSpeedChangeWindow.SetActive(showingSpawningUnitsWindow);
        }

        /// <summary>
        /// Only the first selected object explodes, and only if it is a person.
        /// </summary>
        void ExplodeMyUnit() {
            OnMapObject squadObjectForCameraToLookAt = CGC.i.PlayersControler.localPlayer.SelectedSquad.First;
            PersonObject squadPersonForCameraToLookAt = squadObjectForCameraToLookAt as PersonObject;
            if (squadPersonForCameraToLookAt != null)
                squadPersonForCameraToLookAt.Explode(ActionBase.PossibleActions.RunningBombAction);
        }

        void SpawnUnitsWindow() {
            CGC.i.uiController.spawningUnitsWindow.gameObject.SetActive(!CGC.i.uiController.spawningUnitsWindow.gameObject.activeSelf);
        }

        void ApplyWhiteUI() {
            CGC.i.uiParent.GetComponent<UIHelper>().RevertToWhite(true);
        }

        static void HidePortraitsPanel() {
            CGC.i.uiController.portraitsPanel.SetActive(!CGC.i.uiController.portraitsPanel.activeSelf);
            CGC.i.QuestsUIControler.questPanelParent.gameObject.SetActive(!CGC.i.QuestsUIControler.questPanelParent.gameObject.activeSelf);
            CGC.i.ListVisualizer.storyUnitsPanel.gameObject.SetActive(!CGC.i.ListVisualizer.storyUnitsPanel.gameObject.activeSelf);
        }

        /// <summary>
        /// The ray from the mouse position hits only layer 9, since mask 512 is 1 shifted left 9.
        /// On a hit, a red debug ray stays for two seconds and the chosen units are sent to the hit
        /// point.
        /// </summary>
        void TeleportChosenUnitsToLocation() {
            RaycastHit hit;
            var mousePosition = CGC.i.mainCamera.ScreenToWorldPoint(Input.mousePosition);
            Ray ray = CGC.i.mainCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, 512)) {
                Debug.DrawRay(ray.origin, 1000 * ray.direction, Color.red, 2f);
                CGC.i.PlayersControler.localPlayer.CheatTeleportChosenToLocation(hit.point);
            }
        }

		void CenterCameraOnAttackedEntity() {
			// Asks the local cult for the next attacked object. A null result leaves the camera
			// where it is.
			OnMapObject attackedMapObject = LocalPlayer.Cult.GetNextAttackedOnMapObject();

            if (attackedMapObject != null) {
                PersonManager.GotoPersonPositionButDontChoose(attackedMapObject.gameObject);
			}	
		}

		void CenterCameraOnHq() {
			PersonManager.GotoPersonPositionButDontChoose(LocalPlayer.Team.Hq.gameObject);
		}

		/// <summary>
		/// Moves to the dominant member of the selection, and does nothing when nothing is
		/// selected.
		/// </summary>
		void CenterCameraOnSelectedUnit() {
			if (LocalPlayer.SelectedSquad.IsAnySelected) {
				OnMapObject squadObjectForCameraToLookAt = LocalPlayer.SelectedSquad.Dominant;
				PersonManager.GotoPersonPositionButDontChoose(squadObjectForCameraToLookAt.gameObject);
			}
		}

		/// <summary>
		/// Toggles the saved setting, then sets the sfx and vo buses to volume 0 or 1. The music
		/// bus is untouched.
		/// </summary>
		void MuteAllSounds() {
            GameFlowController.i.userSettings.muteAllSoundsExceptMusic = !GameFlowController.i.userSettings.muteAllSoundsExceptMusic;
            if (GameFlowController.i.userSettings.muteAllSoundsExceptMusic) {
                FMODUnity.RuntimeManager.GetBus("bus:/sfx").setVolume(0);
                FMODUnity.RuntimeManager.GetBus("bus:/vo").setVolume(0);
            }
            else {
                FMODUnity.RuntimeManager.GetBus("bus:/sfx").setVolume(1);
                FMODUnity.RuntimeManager.GetBus("bus:/vo").setVolume(1);
            }
        }

        /// <summary>
        /// Uses the bus mute flag rather than its volume, so the music bus volume is kept while
        /// muted.
        /// </summary>
        void MuteAllMusic() {
            GameFlowController.i.userSettings.muteMusic = !GameFlowController.i.userSettings.muteMusic;
            if (GameFlowController.i.userSettings.muteMusic) {
                FMODUnity.RuntimeManager.GetBus("bus:/Music").setMute(true);
            }
            else {
                FMODUnity.RuntimeManager.GetBus("bus:/Music").setMute(false);
            }
        }

        void ChangeMusicForward() {
            _musicCounter += 1;
            AudioController.ChangeMusic2(_musicCounter);
        }
        void ChangeMusicBackward() {
            _musicCounter -= 1;
            AudioController.ChangeMusic2(_musicCounter);
        }


        /// <summary>
        /// Iterates from the end so the remaining indexes stay valid if Die removes a person from
        /// Persons. A person counts as on screen when its main-camera viewport x and y are strictly
        /// between 0 and 1. Local, neutral and story persons are skipped.
        /// </summary>
        void KillAllEnemiesOnScreen() {
            for (int i = CGC.i.PersonManager.Persons.Count - 1; i >= 0; i--) {
                if (CGC.i.PersonManager.Persons[i].Cult != CGC.i.PlayersControler.localPlayer.Cult && CGC.i.PersonManager.Persons[i].Cult != Cult.NeutralCult()) {
                    var screenPos = CGC.i.mainCamera.WorldToViewportPoint(CGC.i.PersonManager.Persons[i].transform.position);
                    if (screenPos.x > 0 && screenPos.x < 1 && screenPos.y > 0 && screenPos.y < 1 && string.IsNullOrEmpty(CGC.i.PersonManager.Persons[i].storyId)) {
                        CGC.i.PersonManager.Persons[i].Die();
                    }
                }
            }
        }

        /// <summary>
        /// Kills every person that is neither one of the listed types nor a story unit. It then
        /// switches off the wave spawners, destroys unit initializers without a story id and
        /// disables the underground spawners so no new units come in.
        /// </summary>
        void KillAllNotImportantUnits() {
            for (int i = CGC.i.PersonManager.Persons.Count - 1; i >= 0; i--) {
                var person = CGC.i.PersonManager.Persons[i];
                if (person.PersonType != EPersonType.ElionAtStart
                    && person.PersonType != EPersonType.Eljon
                    && person.PersonType != EPersonType.Falin
                    && person.PersonType != EPersonType.FalinAtStart
                    && person.PersonType != EPersonType.Phreak
                    && person.PersonType != EPersonType.Prophet
                    && person.PersonType != EPersonType.Shirin
                    && person.storyId.IsNullOrEmpty()) {
                    person.Die();
                }
            }
            var attackingWaveSpawners = FindObjectsOfType<RandomAttackingWavesSpawner>();
            for (int i = 0; i < attackingWaveSpawners.Length; i++) {
                attackingWaveSpawners[i].isActive = false;
            }
            var personInitializers = FindObjectsOfType<PersonObjectInitializer>();
            for (int i = personInitializers.Length - 1; i >= 0; i--) {
                if (personInitializers[i].storyID.IsNullOrEmpty()) {
                    Destroy(personInitializers[i].gameObject);
                }
            }
            var undergroundSpawners = FindObjectsOfType<UndergroundEntranceSpawner>();
            foreach (var undergroundSpawner in undergroundSpawners) {
                undergroundSpawner.enabled = false;
            }
        }

        /// <summary>
        /// Fills the first selected person's faith up to its maximum.
        /// </summary>
        void RefreshFaith() {
            OnMapObject squadObjectForCameraToLookAt = CGC.i.PlayersControler.localPlayer.SelectedSquad.First;
            PersonObject squadPersonForCameraToLookAt = squadObjectForCameraToLookAt as PersonObject;
            if (squadPersonForCameraToLookAt != null) {
                squadPersonForCameraToLookAt.ContainingFaith = squadPersonForCameraToLookAt.MaxContainingFaith;
            }
        }

        /// <summary>
        /// The damage amount is stored right before each hit, so getDmg returns half of that
        /// particular target's HP. A unit with 80 HP takes 40. Without a squad selection, the
        /// marquee's picked objects are used instead.
        /// </summary>
        void DealHalfOfHpToUnit() {
            var squad = CGC.i.PlayersControler.localPlayer.SelectedSquad;
            if (squad.IsAnySelected) {
                squad.UseOnAll(squadMember => {
                    PersonObject squadPersonForCameraToLookAt = squadMember.GetComponent<PersonObject>();
                    if (squadPersonForCameraToLookAt != null) {
                        _currentlyDamageAmount = squadPersonForCameraToLookAt.Hp / 2f;
                        squadPersonForCameraToLookAt.doDamage(this, true);
                    }
                });
            }
            else if (CGC.i.marqueeSelection.ObjectsWhichISetPicked.Count > 0) {
                foreach (var personObjectPicked in CGC.i.marqueeSelection.ObjectsWhichISetPicked) {
                    var personObject = personObjectPicked.GetComponent<PersonObject>();
                    if (personObject != null) {
                        _currentlyDamageAmount = personObject.Hp / 2f;
                        personObject.doDamage(this, true);
                    }
                }
            }
        }

        /// <summary>
        /// In computer-vision mode, faction colors are reapplied once more than 0.1 seconds have
        /// passed since the last refresh, so newly appearing units get recolored too.
        /// </summary>
        void UpdateFowVision() {
            if (_controllSideState == ControllSideState.VisionForComputerPlayer) {
                if (CGC.time - _lastFowVisionRefreshed > 0.1f) {
                    ChangeFowVisionInMapObjects();
                    _lastFowVisionRefreshed = CGC.time;
                }
            }
        }

        /// <summary>
        /// Returns the amount set just before the latest doDamage call made by this class.
        /// </summary>
        public float getDmg() {
            return _currentlyDamageAmount;
        }

        /// <summary>
        /// Always null, since no on-map object is reported as the killer for cheat damage.
        /// </summary>
        public OnMapObject getKiller() {
            return null;
        }
    }
}
