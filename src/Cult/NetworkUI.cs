/*
 * Runs the main-menu side of starting a game over Photon. The menu buttons end in StartLocalGame,
 * which starts StartPhotonLocalGameDelayed on GameFlowController. That coroutine shows the LOADING
 * scene, switches Photon to offline mode and creates a room. Photon then calls OnCreatedRoom,
 * which spawns the neutral player, and OnJoinedRoom, which spawns the local and computer players;
 * each sets a SaveGameManager readiness flag. The coroutine waits for the players and any save
 * load, then unloads inactive scenes and loads the mission scenes. The class also tracks open menu
 * windows, animates resource counters and shows the exit popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using DoozyUI;
using UnityEngine.UI;
using Photon;

namespace Cult
{
    public class NetworkUI : PunBehaviour
    {
        /// <summary>
        /// Prefabs for the computer-controlled and neutral players. PhotonNetwork.Instantiate loads
        /// them by name, so the names must match prefabs Photon can load from Resources.
        /// </summary>
        public GameObject AIHQ;
        public GameObject AIImitatingLocalPlayerHQ;
        public GameObject NeutralHQ;
        public GameObject summarizationWindow;
        public Button[] dogmasOptions;
        [SerializeField]
        private List<GameObject> _objectsToDeactivateAfterLoad;
        /// <summary>
        /// Passed to ConnectUsingSettings as Photon's game version string.
        /// </summary>
        private readonly string _gameVersion = "1";
        public const string CLOSED_BETA_FEEDBACK_LINK = "https://steamcommunity.com/app/782140/discussions/2/";
        public GameObject networkPlayerPrefab;
        /// <summary>
        /// Slot numbers passed to PlayersControler.ConnectPlayer, which also uses them as indexes
        /// into teams.
        /// </summary>
        public enum EPlayersSlots { Neutral = 0, Player1 = 1, Player2 = 2 };
        /// <summary>
        /// Windows shown through ShowNewWindow or ShowNewWindowWithoutHiding; ShowNewWindow hides
        /// them all before showing the next one.
        /// </summary>
        private readonly List<GameObject> _alreadyOpenedWindows = new List<GameObject>();
        private bool _debugModeScenesLoaded;
        /// <summary>
        /// Kept so LaunchGame can stop a start that is already running before it begins another.
        /// </summary>
        private Coroutine _photonStartingCoroutine;
        private bool _isLocalGame;
        private LoadingController _loadingController;

        /// <summary>
        /// Registers this object globally and keeps it across scene loads, so the Photon callbacks
        /// reach it after the menu scene is gone. It also switches the audio to lobby music and
        /// mutes the voice and effect channels.
        /// </summary>
        void Awake()
        {
            GetComponent<CanvasScaler>().enabled = true;

            CGC.i.networkUI = this;
            CGC.DontDestroyOnLoadRecorded(gameObject);
            AudioController.StopGameplayMusic2();
            AudioController.StopAmbient();
            AudioController.StartLobbyMusic2();
            AudioController.i = 0;
            AudioController.MuteVOVCA();
            AudioController.MuteSFXVCA();
            AudioController.MuteStoryVOVCA();
        }

        public void ShowSummarizationWindow()
        {
            summarizationWindow.SetActive(true);
        }

        /// <summary>
        /// Steps a label from one value to another at 0.05 s per step, then writes the final "name:
        /// value". Example: 0 to 200 uses steps of 40 (0, 40, ..., 200); 0 to 50 uses steps of 5; 3
        /// to 7 jumps by 4. Integer division makes the step a whole number.
        /// </summary>
        IEnumerator ResourcesAnim(string resourceName, Text resourceLabel, int from, int to)
        {
            float diff;
            if (Mathf.Abs(to - from) >= 10)
            {
                if (Mathf.Abs(to - from) > 100)
                {
                    diff = (to - from) / 5;
                }
                else
                {
                    diff = (to - from) / 10;
                }
            }
            else
            {
                diff = (to - from);
            }

            // When from equals to, the step would be 0 and the loop would never end; with a step
            // of 1 it runs once.
            if (diff == 0)
            {
                diff = 1;
            }

            if (to >= from)
            {
                for (float i = from; i <= to; i += diff)
                {
                    resourceLabel.text = ((int)i).ToString();
                    yield return new WaitForSeconds(0.05f);
                }
            }
            else
            { 
                // Here the step is negative, so the loop counts down. Example: 10 to 5 shows 10,
                // then 5.
                for (float i = from; i >= to; i += diff)
                {
                    resourceLabel.text = ((int)i).ToString();
                    yield return new WaitForSeconds(0.05f);
                }
            }

            resourceLabel.text = resourceName + ": " + to;
        }

        /// <summary>
        /// Connects online and picks the named mission, but StartLocalGame later disconnects and
        /// switches Photon to offline mode anyway.
        /// </summary>
        private void StartMissionImmediately(string missionName)
        {
            PhotonNetwork.ConnectUsingSettings(_gameVersion);
            CGC.i.missionsControler.SelectMission(missionName);
            StartLocalGame();
        }

        public void showNetwork()
        {
            PhotonNetwork.ConnectUsingSettings(_gameVersion);

            GameObject maps = GameObject.Find("Maps");
            foreach (Transform t in maps.transform)
            {
                // Leaves active only the child of the Maps object with that exact name, hiding
                // every other map entry.
                t.gameObject.SetActive(t.name == "Mission 5 multiplayer");
            }
        }

        public void showMainMenu()
        {

        }

        public void host()
        {
            CGC.i.isHosting = true;
        }

        /// <summary>
        /// Joins or creates an online room with an empty name. Hosting is marked only if this
        /// client is already master when the call returns.
        /// </summary>
        public void PhotonPlay()
        {
            PhotonNetwork.offlineMode = false;
            PhotonNetwork.autoJoinLobby = true;
            PhotonNetwork.automaticallySyncScene = true;
            PhotonNetwork.UseRpcMonoBehaviourCache = true;
            PhotonNetwork.JoinOrCreateRoom(string.Empty, null, null);

            if (PhotonNetwork.isMasterClient)
            {
                CGC.i.isHosting = true;
            }
        }

        public void server()
        {
            CGC.i.isHosting = true;
        }
        public void join()
        {
            CGC.i.isHosting = false;

        }
        public void change(string s)
        {
        }

        /// <summary>
        /// Shows the selection image only on the chosen dogma button.
        /// </summary>
        public void SelectDogma(Button whichOne)
        {
            foreach (Button b in dogmasOptions)
            {
                b.GetComponent<Image>().enabled = false;
            }
            whichOne.GetComponent<Image>().enabled = true;
        }

        public void ContinueGame()
        {
            SaveGameManager.Instance.LoadLastSaveSlot();
        }

        /// <summary>
        /// Campaign games clear the skirmish controller, because OnJoinedRoom decides between the
        /// campaign and skirmish player setup by checking it for null.
        /// </summary>
        public void StartLocalGame()
        {
            if (!CGC.i.mapSettings.isSkirmish)
            {
                GameFlowController.i.skirmishSettingController = null;
            }
            LaunchGame();
        }

        /// <summary>
        /// The coroutine runs on GameFlowController, so it must be stopped there as well;
        /// StopCoroutine on this component would not affect it.
        /// </summary>
        private void LaunchGame()
        {
            if (_photonStartingCoroutine != null)
            {
                GameFlowController.i.StopCoroutine(_photonStartingCoroutine);
                _photonStartingCoroutine = null;
            }
            _photonStartingCoroutine = GameFlowController.i.StartCoroutine(StartPhotonLocalGameDelayed());
        }

        internal IEnumerator StartPhotonLocalGameDelayed()
        {
            // Shows the LOADING scene first, reusing it when already loaded. In debug mode the
            // scenes are loaded already and this step is skipped.
            if (!CGC.i.DebugModeScenesLoaded)
            {
                Scene loading = SceneManager.GetSceneByName("LOADING");
                if (loading.isLoaded)
                {
                    SceneManager.SetActiveScene(loading);
                    CGC.i.loadingController = SceneHelper.FindObjectOfType<LoadingController>();
                    CGC.i.loadingController.Initialize();
                }
                else
                {
                    yield return SceneHelper.LoadSceneAsyncAndSetActive("LOADING");
                }
            }

            CGC.i.isHosting = true;

            // Offline mode needs Photon disconnected first; CreateRoom then runs OnCreatedRoom and
            // OnJoinedRoom locally, which spawn all players.
            if (PhotonNetwork.connected)
            {
                Debug.Log("NetworkUI: StartPhotonLocalGameDelayed: Disconnecting");
                PhotonNetwork.Disconnect();
            }
            PhotonNetwork.offlineMode = true;
            PhotonNetwork.autoJoinLobby = true;
            PhotonNetwork.automaticallySyncScene = true;
            _isLocalGame = true;
            PhotonNetwork.CreateRoom("SinglePlayerGame", null, null);

            yield return new WaitForSecondsRealtime(1);
            // Waits until Photon has a local player and PlayersControler exists, since the room
            // callbacks need it.
            while (PhotonNetwork.player == null)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }

            while (CGC.i.PlayersControler == null)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }

            Debug.Log("NetworkUI:calling manager.ServerChangeSceneReturnOperation");

            // Waits only while a save load is in progress and not yet ready for scene loading;
            // with no load running, the loop exits at once.
            while (!SaveGameManager.Instance.IsSaveingReadyForLoadingScenes && SaveGameManager.Instance.IsLoadInProgress)
            {
                yield return new WaitForEndOfFrame();
            }
            Debug.Log("NetworkUI:AsyncOperation query loop finished");
            if (!CGC.i.DebugModeScenesLoaded)
            {
                //cannibalize previous scene to not have 2 cameras rendering
                yield return SceneHelper.UnloadAllInactive();

                yield return SceneHelper.LoadSceneAsyncAndSetActive(CGC.i.mapSettings.mainScenes[0]);

                // Two real-time seconds pass before the root setup object is looked up in the
                // newly loaded main scene.
                yield return new WaitForSecondsRealtime(2f);

                Debug.Log("Find AMS and LoadScenes");
                AmsMultiSceneSetupOverride ams = SceneHelper.FindRootObjectOfType<AmsMultiSceneSetupOverride>();
                ams.LoadScenes();
            }
            else
            {
                // In debug mode the multi-scene setup may be missing, so its null case is handled
                // and only the listed objects are turned off.
                AmsMultiSceneSetupOverride ams = SceneHelper.FindRootObjectOfType<AmsMultiSceneSetupOverride>();
                if (ams != null)
                {
                    ams.LoadEntriesAtRuntime();
                }
                DeactivateObjects();
            }


            // Cleared so a later LaunchGame does not try to stop a coroutine that has already
            // finished.
            _photonStartingCoroutine = null;
        }

        private void DeactivateObjects()
        {
            foreach (GameObject go in _objectsToDeactivateAfterLoad)
            {
                go.SetActive(false);
            }
        }

        /// <summary>
        /// The neutral player always takes slot 0 and team 0 with the Neutrals cult, and sets the
        /// neutral readiness flag the save loader checks.
        /// </summary>
        public override void OnCreatedRoom()
        {
            base.OnCreatedRoom();

            GameObject neutralPlayerObject = PhotonNetwork.Instantiate(NeutralHQ.name, new Vector3(0, 0, 0), Quaternion.identity, 0);
            Player neutral = neutralPlayerObject.GetComponent<Player>();
            DontDestroyOnLoad(neutralPlayerObject);

            CGC.i.PlayersControler.ConnectPlayer(neutral, 0, CGC.i.PlayersControler.teams[0]);
            neutral.SelectCult(Cult.AvailableCults.Neutrals);
            SaveGameManager.Instance.IsNeutralPlayerReadyForLoading = true;
        }

        public ComputerPlayer CreateComputerPlayer(EPlayersSlots slot)
        {
            int s = (int)slot;
            GameObject neutralPlayerObject = PhotonNetwork.Instantiate(AIHQ.name, new Vector3(0, 0, 0), Quaternion.identity, 0);
            return CreateComputerPlayerFromObject(neutralPlayerObject, s);
        }

        /// <summary>
        /// Same as CreateComputerPlayer but with the imitating prefab, and the result becomes
        /// PlayersControler.localPlayer.
        /// </summary>
        public ComputerPlayer CreateComputerPlayerImitatingLocalPlayer(EPlayersSlots slot)
        {
            int s = (int)slot;
            GameObject neutralPlayerObject = PhotonNetwork.Instantiate(AIImitatingLocalPlayerHQ.name, new Vector3(0, 0, 0), Quaternion.identity, 0);
            ComputerPlayer comp = CreateComputerPlayerFromObject(neutralPlayerObject, s);
            CGC.i.PlayersControler.localPlayer = comp;
            return comp;
        }

        /// <summary>
        /// Links the spawned player to the slot and to the team at the same index, and keeps it
        /// across scene loads.
        /// </summary>
        private ComputerPlayer CreateComputerPlayerFromObject(GameObject playerObject, int slot)
        {
            ComputerPlayer comp = playerObject.GetComponent<ComputerPlayer>();
            CGC.i.PlayersControler.ConnectPlayer(comp, slot, CGC.i.PlayersControler.teams[slot]);
            DontDestroyOnLoad(playerObject);
            return comp;
        }

        /// <summary>
        /// Wraps the local Photon player's IsLocal flag, ID and nickname, and makes the wrapper
        /// master client when it is alone in the room.
        /// </summary>
        private CultNetworkLobbyPlayer CreateMasterPlayer()
        {
            CultNetworkLobbyPlayer masterPlayerInfo = new CultNetworkLobbyPlayer(PhotonNetwork.player.IsLocal,
                                                                            PhotonNetwork.player.ID, PhotonNetwork.player.NickName);
            if (PhotonNetwork.playerList.Length == 1)
            {
                PhotonNetwork.SetMasterClient(masterPlayerInfo);
            }
            return masterPlayerInfo;
        }

        /// <summary>
        /// The returned NetworkPlayer becomes PlayersControler.localPlayer and is connected at the
        /// given slot, then chooses its cult through SelectProperCult.
        /// </summary>
        public NetworkPlayer CreateLocalPlayer(EPlayersSlots slot)
        {
            int s = (int)slot;
            CultNetworkLobbyPlayer masterPlayerInfo = CreateMasterPlayer();
            GameObject netPlayer = PhotonNetwork.Instantiate(networkPlayerPrefab.name, new Vector3(0, 0, 0), Quaternion.identity, 0);

            // Stores the wrapper in place of the local Photon player's entry in playerList,
            // together with its team and slot number.
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                if (PhotonNetwork.playerList[i] == PhotonNetwork.player)
                {
                    PhotonNetwork.playerList[i] = masterPlayerInfo;
                    (PhotonNetwork.playerList[i] as CultNetworkLobbyPlayer).team = CGC.i.PlayersControler.teams[s];
                    (PhotonNetwork.playerList[i] as CultNetworkLobbyPlayer).slotNumber = PhotonNetwork.playerList.Length;
                    break;
                }
            }
            netPlayer.SetActive(true);
            NetworkPlayer player = netPlayer.GetComponent<NetworkPlayer>();
            player.photonPlayer = masterPlayerInfo;
            CGC.i.PlayersControler.localPlayer = player;
            CGC.i.PlayersControler.ConnectPlayer(player, s, CGC.i.PlayersControler.teams[s]);
            DontDestroyOnLoad(netPlayer);
            player.SelectProperCult();
            return player;
        }

        public override void OnJoinedRoom()
        {
            base.OnJoinedRoom();
            Debug.Log("On Joined Room");

            // Without skirmish settings, which means a campaign game, there is always one local
            // player in slot 1 and one computer player in slot 2 using the map's enemy cult.
            if (GameFlowController.i.skirmishSettingController == null)
            {
                CreateLocalPlayer(EPlayersSlots.Player1);
                ComputerPlayer otherPlayer = CreateComputerPlayer(EPlayersSlots.Player2);
                otherPlayer.SelectCult(CGC.i.mapSettings.enemysCult);
            }
            else
            {
                SkirmishSettingController.PlayerSkirmishSetting[] localPlayerSkirmishSetting = 
                    GameFlowController.i.playerSkirmishSettings;

                // When every skirmish entry is AI-controlled, the first entry becomes the computer
                // player that stands in for the local player.
                bool allPlayersControlledByAI = localPlayerSkirmishSetting.All(player => player.controlledByAi);

                for (int i = 0; i < localPlayerSkirmishSetting.Length; i++)
                {
                    if (localPlayerSkirmishSetting[i].controlledByAi)
                    {
                        ComputerPlayer otherPlayer;

                        //if everyone is controlled by AI, humans id #1 becomes id #2 ('player 2'),
                        //and humans id #2 becomes id #3 ('player 3'), thus choosing different creeds
                        //possible with FindObjectOfType with findInactive=false in ComputerPlayerManager
                        if (allPlayersControlledByAI && i == 0)
                        {
                            otherPlayer = CreateComputerPlayerImitatingLocalPlayer(EPlayersSlots.Player1);
                        }
                        else
                        {
                            // Every other AI entry is created in the Player2 slot.
                            otherPlayer = CreateComputerPlayer(EPlayersSlots.Player2);
                        }
                        otherPlayer.InitializeSkirmishSettings(localPlayerSkirmishSetting[i]);
                    }
                    else
                    {
                        // Each human entry is created as a local player in slot 1 with the creed
                        // from its settings.
                        NetworkPlayer mainPlayer = CreateLocalPlayer(EPlayersSlots.Player1);
                        mainPlayer.SelectCult(localPlayerSkirmishSetting[i].creed);
                    }
                }
            }

            // Set after all players exist; the save loader checks this flag together with the
            // neutral readiness flag.
            SaveGameManager.Instance.IsNetworkPlayerReadyForLoading = true;
        }

        /// <summary>
        /// Scans every Player in the scene and makes the NetworkPlayer tied to this client's Photon
        /// player the local player; if several match, the last one wins.
        /// </summary>
        [PunRPC]
        private void GetThisPlayerForMyself()
        {
            Player[] players = FindObjectsOfType<Player>();
            foreach (Player player in players)
            {
                if (player is NetworkPlayer && ((NetworkPlayer)player).photonPlayer == PhotonNetwork.player)
                {
                    CGC.i.PlayersControler.localPlayer = player;
                }
            }
        }
        public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
        }

        public override void OnConnectedToMaster()
        {
        }

        public void StartNewGame()
        {
            StartLocalGame();
        }

        /// <summary>
        /// Both popups quit the application on confirm. The skirmish-only build shows a beta popup
        /// whose second button opens the feedback page in the browser.
        /// </summary>
        public void exitGame()
        {
            var popupAction = new Action(Application.Quit);

            if(GameFlowController.i.versionSettings.BuildType == EBuildType.SkirmishOnlyBuild)
            {
                CGC.i.persistentUI.ShowPopup(new Popup.PopupData("SKIRMISH CLOSED BETA", GameFlowController.i.PrefabsManager.BetaPopupContent, "QUIT",
                popupAction, "LEAVE FEEDBACK",
                () =>
                {
                    Application.OpenURL(CLOSED_BETA_FEEDBACK_LINK);
                }));
            }
            else
            {
                CGC.i.persistentUI.ShowPopupWithTranslationKeys("ConfirmationPopup|Exit|Name1", "ConfirmationPopup|Exit|Desc1", popupAction);
            }
        }

        /// <summary>
        /// Maps a difficulty index to a value: 0 gives 20, 1 gives 50, 2 gives 100, and 3 or
        /// anything else gives 0.
        /// </summary>
        public int ChooseDifficultyLevel(int value)
        {
            switch (value)
            {
                case 0: return 20; //easy
                case 1: return 50; // medium
                case 2: return 100; //hard
                case 3: return 000;
                default: return 000;
            }
        }

        /// <summary>
        /// Works as a toggle. It hides and forgets every tracked window, then shows the requested
        /// window only if it was not already tracked, so calling it again for an open window closes
        /// it.
        /// </summary>
        public void ShowNewWindow(UIElement window)
        {
            bool isAllreadyOpened = true;
            for (int i = _alreadyOpenedWindows.Count - 1; i >= 0; --i)
            {
                GameObject go = _alreadyOpenedWindows[i];
                if (go == window.gameObject)
                {
                    isAllreadyOpened = false;
                }
                go.GetComponent<UIElement>().Hide(false);
            }
            _alreadyOpenedWindows.Clear();

            if (isAllreadyOpened)
            {
                if (!window.gameObject.activeInHierarchy)
                {
                    window.gameObject.SetActive(true);
                }
                _alreadyOpenedWindows.Add(window.gameObject);
                window.Show(false);
            }
        }

        /// <summary>
        /// Adds the window on top of those already open; a later ShowNewWindow hides all of them.
        /// </summary>
        public void ShowNewWindowWithoutHiding(UIElement window)
        {
            if (!window.gameObject.activeInHierarchy)
            {
                window.gameObject.SetActive(true);
            }
            window.Show(false);
            _alreadyOpenedWindows.Add(window.gameObject);
        }

        public void StartSkirmish()
        {
            SkirmishSettingController.PlayerSkirmishSetting[] playerSettings = GameFlowController.i.playerSkirmishSettings;
            // Compares only the first two entries, so it assumes at least two players. When they
            // share a creed, the second gets the creed returned by GetRandomCreed for the first
            // one's creed.
            if (playerSettings[0].creed == playerSettings[1].creed)
            {
                Cult.AvailableCults randomAi = Cult.GetRandomCreed(playerSettings[0].creed);
                playerSettings[1].creed = randomAi;
            }

            // start_game
            StartLocalGame();
        }
    }
}
