/*
 * Runs the startup of a networked map, with one coroutine on the master client and another on
 * every other client. Start picks the path. PhotonStartGameServer generates people, initializes
 * the cults, fog of war, listed item spawners and the camera. StartGameClient waits for the
 * server's flags, then sets up the local view. Both poll the shared CGC.i registry until each
 * object they need exists. They freeze Time.timeScale while they run and finish by calling
 * loadingController.GameReady. The flags serverReady, cultsReadyOnServer and mapReady reach
 * clients through OnPhotonSerializeView and RPCs. Awake has to fill the spawner lists before Start
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Apex.Serialization;
using Photon;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cult
{
    public class NetworkSceneLauncher : PunBehaviour
    {
        #region Variables

        public bool mapReady;
        /// <summary>
        /// True once the map, cults and server flags are set and no save game is pending. It also
        /// needs the client sequence to have finished, unless this is the master; the master never
        /// sets _localPlayerReady, so the isMasterClient check stands in for it.
        /// </summary>
        public bool AllReady
        {
            get
            {
                return (mapReady 
                        && cultsReadyOnServer 
                        && serverReady 
                        && !waitForSaveGame 
                        && (_localPlayerReady || PhotonNetwork.isMasterClient));
            }
        }

        /// <summary>
        /// On the master this is set by SetCultsRead when the ready count reaches the player count.
        /// Clients receive it from the serialized stream or from RpcSetCultsRead.
        /// </summary>
        public bool cultsReadyOnServer;

        /// <summary>
        /// Read-only inspector mirror, set together with cultsReadyOnServer in SetCultsRead.
        /// </summary>
        [SerializeField, ReadOnly]
        private bool _cultsReadyLocal;

        public bool serverReady;
        public GameObject[] runOnServer;
        public GameObject[] runOnClient;
        /// <summary>
        /// Filled in Awake from the components on runOnServer and runOnClient, in array order and
        /// then component order. The start coroutines initialize the entries one after another in
        /// that order.
        /// </summary>
        public List<IInitializeListForNetwork> runOnServerI = new List<IInitializeListForNetwork>();
        public List<IInitializeListForNetwork> runOnClientI = new List<IInitializeListForNetwork>();

        public bool gameLaunched = false;

        public bool LevelInitialized
        {
            get
            {
                return _gameStarted;
            }
        }

        public bool waitForSaveGame = false;

        /// <summary>
        /// Set near the end of either start sequence, before the save-game wait, so outside code
        /// can tell that loading may begin.
        /// </summary>
        public bool ReadyForLoading { get; private set; }
        public GameObject worldCamera;

        private string _gameVersion = "1";

        /// <summary>
        /// Set by the server sequence right before the sector-init listeners are invoked.
        /// </summary>
        internal bool readyToSectorInit;
        internal bool personsReady;

        private bool _localPlayerReady;
        private bool _gameStarted;

        /// <summary>
        /// Net count on the master: each SetCultsRead(true) adds one and each false subtracts one.
        /// </summary>
        private int _readyCultCount;

        private GameObject _mainCamera;

        /// <summary>
        /// Multicast delegate that is built up and trimmed by RegisterOnSectorInitReady and
        /// UnRegisterOnSectorInitReady.
        /// </summary>
        private Action _onSectorInitReady;
        #endregion
        #region photon

        /// <summary>
        /// The write order here (serverReady, cultsReadyOnServer, mapReady) must match the read
        /// order exactly. Any new field must be added at the same position on both sides, or the
        /// values will be read into the wrong flags.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.isWriting)
            {
                stream.SendNext(serverReady);
                stream.SendNext(cultsReadyOnServer);
                stream.SendNext(mapReady);
            }
            else
            {
                serverReady = (bool)stream.ReceiveNext();
                cultsReadyOnServer = (bool)stream.ReceiveNext();

                mapReady = (bool)stream.ReceiveNext();
            }
        }

        #endregion photon
        /// <summary>
        /// Registers this launcher with CGC.i and collects every IInitializeListForNetwork
        /// component from the configured objects, skipping null entries. A GameObject with two such
        /// components adds both.
        /// </summary>
        private void Awake()
        {
            CGC.i.NetworkSceneLauncher = this;
            for (int i = 0; i < runOnClient.Length; i++)
            {
                if (runOnClient[i] != null)
                {
                    IInitializeListForNetwork[] p = runOnClient[i].GetComponents<IInitializeListForNetwork>();

                    for (int j = 0; j < p.Length; j++)
                    {
                        runOnClientI.Add(p[j]);
                    }
                }

            }
            for (int i = 0; i < runOnServer.Length; i++)
            {
                if (runOnServer[i] != null)
                {
                    IInitializeListForNetwork[] p = runOnServer[i].GetComponents<IInitializeListForNetwork>();

                    for (int j = 0; j < p.Length; j++)
                    {
                        runOnServerI.Add(p[j]);
                    }
                }
            }
        }

        /// <summary>
        /// Neither coroutine starts unless the photonNetwork mechanic is enabled. The analytics
        /// window is registered in every case.
        /// </summary>
        private void Start()
        {
            if (GameFlowController.i.GameMechanicsParameters.gameMechanics.photonNetwork)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    Debug.Log("AllPlayersLoaded, photonStartGameServer ");
                    StartCoroutine(PhotonStartGameServer());
                }
                else
                {
                    Debug.Log("AllPlayersLoaded, startGameClient ");
                    StartCoroutine(StartGameClient());
                }
            }

            RentaTro.RentaTroManager.instance.analyticsManager.RegisterWindow(CGC.i.mapSettings.sceneName);
        }

        #region photon

        /// <summary>
        /// The master already set its own value in SetMapRead, so it ignores its own buffered call
        /// here.
        /// </summary>
        [PunRPC]
        private void RpcSetMapRead(bool val)
        {

            if (!PhotonNetwork.isMasterClient)
            {
                mapReady = val;
            }
        }

        /// <summary>
        /// Only the master changes the flag. OthersBuffered keeps the RPC in the room buffer, so
        /// clients that join later still receive it.
        /// </summary>
        public void SetMapRead(bool val)
        {
            if (PhotonNetwork.isMasterClient)
            {
                mapReady = val;

                photonView.RPC("RpcSetMapRead", PhotonTargets.OthersBuffered, val);
            }
        }

        [PunRPC]
        private void RpcSetCultsRead(bool val)
        {

            if (!PhotonNetwork.isMasterClient)
            {
                cultsReadyOnServer = val;
            }
        }

        /// <summary>
        /// Counting happens only on the master. Readiness is reached when the count equals
        /// players.Length exactly. With 3 players, the third true call makes it 3 and sets both
        /// flags. Nothing in this method sets them back to false, so clients learn the value
        /// through OnPhotonSerializeView.
        /// </summary>
        public void SetCultsRead(bool val)
        {

            if (PhotonNetwork.isMasterClient)
            {

                if (val)
                {

                    _readyCultCount++;

                }
                else
                {
                    _readyCultCount--;
                }

                if (_readyCultCount == CGC.i.PlayersControler.players.Length)
                {

                    _cultsReadyLocal = true;

                    cultsReadyOnServer = true;

                }
            }
        }

        #endregion photon

        #region Starting World
        /// <summary>
        /// Ends the start: it unpauses the story, sets _gameStarted so LevelInitialized becomes
        /// true, unmutes the audio VCAs, swaps lobby music for the scene's gameplay music and
        /// restores normal time.
        /// </summary>
        public void StartGameServerFinish()
        {
            AudioController.AddGameplayMusicToList();

            GoToProphet();
            CGC.i.StoryControler.UnPauseGameForCutscene();

            _gameStarted = true;
            AudioController.UnMuteSFXVCA();
            AudioController.UnMuteStoryVOVCA();
            AudioController.UnMuteVOVCA();
            AudioController.StopLobbyMusic2();
            AudioController.StartGameplayMusic2(CGC.i.mapSettings.sceneName);
            AudioController.StartAmbient();
            Time.timeScale = 1f;

            CGC.i.mouseCamera.squadSelecting = false;
        }


        #region photon server only RPCs

        /// <summary>
        /// Sent by the master at the end of PhotonStartGameServer. StartGameClient waits on the
        /// flag this sets.
        /// </summary>
        [PunRPC]
        private void RpcSetServerReady()
        {
            serverReady = true;
        }

        #endregion photon server only RPCs

        #region startGame

        private IEnumerator PhotonStartGameServer()
        {
            Debug.Log("start game server ");

            CameraInitialization(true);

            // These first waits use scaled time, which is still running here. After timeScale
            // becomes 0 below, every wait uses WaitForSecondsRealtime, because a scaled wait would
            // never end while time is frozen.
            while (!CGC.i.PlayersControler.IsLocalGame)
            {
                yield return new WaitForSeconds(0.1f);
            }

            while (CGC.i.LevelControl == null)
            {
                Debug.Log("waitnig for instance of level control");
                yield return new WaitForSeconds(0.1f);
            }

            Time.timeScale = 0f;

            while (!PhotonNetwork.inRoom)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }
            // People are generated in full before mapReady is raised, so clients never see the map
            // as ready before that point.
            yield return StartCoroutine(CGC.i.LevelControl.generatePeople());

            // Set directly rather than through SetMapRead, so it reaches clients only through
            // serialization.
            mapReady = true;
            while (!CGC.i.PlayersControler.FindAllProphets())
            {
                Debug.Log("searching for prophets ");
                yield return new WaitForSecondsRealtime(0.5f);
            }

            while (CGC.i.server == null)
            {
                Debug.Log("waitnig for instance of server");
                yield return new WaitForSecondsRealtime(0.1f);
            }

            CGC.i.server.Run();

            // -- cults init
            InitializeCults();
            // Blocks until SetCultsRead has been called with true once per player after the cults
            // were initialized.
            while (!cultsReadyOnServer)
            {
                Debug.Log("waitnig for cults");
                yield return new WaitForSecondsRealtime(0.1f);
            }

            // -- storyControler

            while (CGC.i.StoryControler == null)
            {
                Debug.Log("waitnig for quests");
                yield return new WaitForSecondsRealtime(0.1f);
            }

            //----------------FOW initialization---------
            LevelInitializer levelInitializer = CGC.i.levelInitializer;
            // Fog of war is set up only when the mechanic is enabled. It reveals the local
            // player's team color, cast to an int faction index.
            if (GameFlowController.i.GameMechanicsParameters.gameMechanics.FogOfWar)
            {
                var fowManager = levelInitializer.FowManager;
                if (fowManager != null)
                {
                    fowManager.ShowFaction((int)CGC.i.PlayersControler.localPlayer.Team.teamColor);
                }
                else
                {
                    Debug.LogError("NIE MA FoW!!!");
                }
            }
            //----------------FOW initialization---------

            //------run spawn of items

            for (int i = 0; i < runOnServerI.Count; i++)
            {
                // Each spawner is initialized once, then polled every real second. The next
                // spawner does not start until this one reports ready, so a spawner that never
                // becomes ready stalls the launch.
                runOnServerI[i].initialize();

                while (!runOnServerI[i].ready())
                {
                    yield return new WaitForSecondsRealtime(1f);
                }

                Debug.Log("waitnig for listed items " + i);

            }

            //---------- prophet text
            for (int i = 0; i < CGC.i.PlayersControler.players.Length; i++)
            {
                // Players in the neutral cult get no prophet info.
                if (CGC.i.PlayersControler.players[i].Cult != Cult.NeutralCult())
                {
                    CGC.i.PlayersControler.players[i].prophet.SetInfo();
                }

            }

            // camera alignment
            AlignCamera();

            CGC.i.StoryControler.PauseGameForCutscene(false); // don't pause
            readyToSectorInit = true;

            // Listeners are invoked only at this moment. A listener registered after this point is
            // never called by this sequence.
            if (_onSectorInitReady != null)
            {
                _onSectorInitReady();
            }

            while (!levelInitializer.initialized)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }

            ReadyForLoading = true;

            // Resources are initialized only when no save game is pending.
            if (!waitForSaveGame)
            {
                CGC.i.PlayersControler.InitializeResources();
            }
            while (waitForSaveGame)
            {
                Debug.Log("waitnig for saveGame");
                yield return new WaitForSecondsRealtime(0.1f);
            }

            // Shows the world camera for two real seconds and then hides it again.
            worldCamera.SetActive(true);

            yield return new WaitForSecondsRealtime(2f);
            worldCamera.SetActive(false);

            CGC.i.loadingController.GameReady();

            SetControllingObjectsSceneActive();

            serverReady = true;
            // Offline mode skips the RPC, and only the master sends it.
            if (PhotonNetwork.isMasterClient && !PhotonNetwork.offlineMode)
            {
                photonView.RPC("RpcSetServerReady", PhotonTargets.Others);
            }
        }


        /// <summary>
        /// Calls Init on the cult of every player, neutral ones included.
        /// </summary>
        private void InitializeCults()
        {

            foreach (Player player in CGC.i.PlayersControler.players)
            {

                player.Cult.Init();
            }
        }

        /// <summary>
        /// Caches the mouse camera's GameObject in _mainCamera, because StartGameClient later moves
        /// it to the prophet.
        /// </summary>
        private void CameraInitialization(bool isServer)
        {
            _mainCamera = CGC.i.mouseCamera.gameObject;
            
            SetCamera(_mainCamera);

            if (isServer)
            {
                _mainCamera.transform.rotation = GameFlowController.i.GameMechanicsParameters.playerOptionalVariables.CameraRotation;
            }
        }

        private void SetCamera(GameObject mainCamera)
        {
            
            mainCamera.SetActive(true);
            mainCamera.transform.rotation = GameFlowController.i.GameMechanicsParameters.playerOptionalVariables.CameraRotation;
        }

        /// <summary>
        /// Waits for serverReady while scaled time still runs, then freezes time and uses realtime
        /// waits.
        /// </summary>
        private IEnumerator StartGameClient()
        {
            Debug.Log("start game client ");

            CameraInitialization(false);

            while (!serverReady)
            {
                Debug.Log("waiting for server ");
                yield return new WaitForSeconds(0.1f);
            }

            Time.timeScale = 0f;

            while (!cultsReadyOnServer)
            {
                Debug.Log("waitnig for cults");
                yield return new WaitForSecondsRealtime(0.1f);
            }
            while (!CGC.i.PlayersControler.FindAllProphets())
            {
                Debug.Log("searching for prophets ");
                yield return new WaitForSecondsRealtime(0.5f);
            }

            Vector3 localPlayerProphetPosition = CGC.i.PlayersControler.localPlayer.prophet.transform.position;

            // Places the camera 30 units above the local prophet: a prophet at (10, 0, 5) puts the
            // camera at (10, 30, 5).
            _mainCamera.transform.position = localPlayerProphetPosition + new Vector3(0, 30f, 0);


            // -- storyControler

            while (CGC.i.StoryControler == null)
            {
                Debug.Log("waitnig for quests");
                yield return new WaitForSecondsRealtime(0.1f);
            }



            //-----------spawn of items

            for (int i = 0; i < runOnClientI.Count; i++)
            {
                // Unlike the server, the client calls initialize again on every 0.1-second poll
                // until the spawner reports ready.
                while (!runOnClientI[i].ready())
                {
                    runOnClientI[i].initialize();
                    yield return new WaitForSecondsRealtime(0.1f);
                }

                Debug.Log("waitnig for listed items " + i);
            }

            CGC.i.levelInitializer.FowManager.ShowFaction((int)CGC.i.PlayersControler.localPlayer.Team.teamColor);
            GoToProphet();
            // Makes AllReady able to pass on this client.
            _localPlayerReady = true;


            foreach (var onMapObject in CGC.i.PersonManager.OnMapObjects)
            {
                onMapObject.InitializeFoWRevealerFromDescriptor();
            }

            SetControllingObjectsSceneActive();

            ReadyForLoading = true;

            while (waitForSaveGame)
            {
                Debug.Log("waitnig for saveGame");
                yield return new WaitForSecondsRealtime(0.1f);
            }

            // Lets scaled time run for five seconds, then freezes it again before telling the
            // loading controller the game is ready.
            Time.timeScale = 1f;

            yield return new WaitForSeconds(5f);
            Time.timeScale = 0f;
            CGC.i.loadingController.GameReady();
        }

        #endregion startGame


        /// <summary>
        /// Applies the map's starting rotation using the method its rotation type selects. An
        /// unknown type only logs a warning and leaves the camera as it was.
        /// </summary>
        private void AlignCamera()
        {
            Debug.Log("AlignCamera: Camera rot: " + CGC.i.mouseCamera.gameObject.transform.eulerAngles);

            switch (CGC.i.mapSettings.startingCameraRotationType)
            {
                case MapSettings.CameraStartRotationType.Simple:
                    CGC.i.mouseCamera.SimpleRotate(CGC.i.mapSettings.startingCameraRotationY);
                    break;

                case MapSettings.CameraStartRotationType.Around:
                    CGC.i.mouseCamera.RotateAround(CGC.i.mapSettings.startingCameraRotationY);
                    break;

                default:
                    Debug.LogWarning("No default method for starting camera roatation!");
                    break;
            }

            Debug.Log("AlignCamera: Camera new rotation: " + CGC.i.mouseCamera.gameObject.transform.eulerAngles);
        }

        #endregion

        #region misc

        /// <summary>
        /// Makes whichever controlling-objects scene is loaded, with or without story, the active one.
        /// </summary>
        private void SetControllingObjectsSceneActive()
        {
            // If both scenes are loaded, the one without story wins, because it is set active
            // last.
            Scene scene = SceneManager.GetSceneByName("ControllingObjectsScene");

            if (scene.isLoaded)
            {
                SceneManager.SetActiveScene(scene);
            }

            scene = SceneManager.GetSceneByName("ControllingObjectsSceneWithoutStory");

            if (scene.isLoaded)
            {
                SceneManager.SetActiveScene(scene);
            }
        }

        private void GoToProphet()
        {
            CGC.i.PersonManager.goToProphet();
        }

        #endregion

        /// <summary>
        /// Listeners are combined with +=, so several can be registered. They must be registered
        /// before the server sequence reaches sector init, or they will not be called.
        /// </summary>
        public void RegisterOnSectorInitReady(Action onSectorInitReady)
        {
            _onSectorInitReady += onSectorInitReady;
        }

        public void UnRegisterOnSectorInitReady(Action onSectorInitReady)
        {
            _onSectorInitReady -= onSectorInitReady;
        }
    }
}
