// The campaign's part of the lobby and mission scenes, as their scene files would hold it: the campaign missions
// under the missions controller, the level-selection and load windows with their item prefabs, the quick save and
// load keys, the mission scenes (each played on the map builder's scene) and what a mission's end shows.
using Cult;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static class Campaign
    {
        // The missions' names as the code reads them (their music, their story rules): "Mission" and the number.
        public const string Mission1 = "Mission 1";
        public const string Mission2 = "Mission 2";

        public static void RegisterScenes()
        {
            UnityEngine.SceneManagement.SceneManager.RegisterScene(Mission1, 3, () =>
            {
                MissionScenes.Map();
                AttackWaves();
            });
            UnityEngine.SceneManagement.SceneManager.RegisterScene(Mission2, 4, MissionScenes.Map);
        }

        // The first mission's attack waves: from the north-east corner the enemy sends a growing wave of fighters,
        // first after six minutes and then every minute, on its path to the player's HQ.
        private static void AttackWaves()
        {
            GameObject go = Go("RandomWavesSpawner");
            go.transform.position = new Vector3(80f, 0f, 80f);
            RandomAttackingWavesSpawner waves = Add<RandomAttackingWavesSpawner>(go);
            waves.owner = Placement.Owner.enemyPlayer;
            waves.timeToFirstWave = 360;
            waves.howOftenToSpawn = 60f;
            waves.amount = 3f;
            // Most of a wave are fighters; the others are stealthers, hidden from the start.
            waves.spawningPossibilities.Add(new PossibleSpawn { type = EPersonType.GodsWarrior, spawnChance = 60 });
            waves.spawningPossibilities.Add(new PossibleSpawn { type = EPersonType.Confessor, spawnChance = 40 });
            waves.wavePath.Add(new PathPoint(EMovementPoint.Target, GameObject.Find("Map/HQ Red").GetComponent<HQ>()));
        }

        // Two campaign missions after the tutorial: the first open, the second opened by finishing the first.
        public static void Missions(MissionsControler missions)
        {
            for (int i = 1; i <= 2; i++)
            {
                string scene = i == 1 ? Mission1 : Mission2;
                MapSettings map = Add<MapSettings>(scene, missions.gameObject);
                map.transform.SetSiblingIndex(i);
                Add<MusicSettings>(map.gameObject);
                Set(map, "missionNumber", i);
                Set(map, "isUnlocked", i == 1);
                LobbyScene.PlainMap(map, scene);
            }
        }

        // The item prefabs the windows list: a mission tile (its button calls the tile's DoubleClick), the
        // scroll bumpers and a save item.
        public static void Prefabs(PrefabsManager pm)
        {
            GameObject tile = EngineLoop.NewAsset("LevelItem");
            tile.AddComponent<RectTransform>();
            ColorcodedButton button = Add<ColorcodedButton>(tile);
            LevelItem item = Add<LevelItem>(tile);
            // The tile's texts and art are the button's own.
            Set(item, "_label", button.label);
            Set(item, "_accessDeniedLabel", button.blockedLabel);
            Set(item, "_missionNumber", button.missionNumber);
            Set(item, "_image", button.missionArt);
            button.onClick.AddListener(item.DoubleClick);
            pm.UI.levelItem = item;
            pm.UI.bumperLeft = Bumper("BumperLeft");
            pm.UI.bumperRight = Bumper("BumperRight");

            // The person a wave (or the units' spawning) places: an initializer that makes its person at once.
            GameObject spawned = EngineLoop.NewAsset("SpawnedPerson");
            PersonObjectInitializer initializer = spawned.AddComponent<PersonObjectInitializer>();
            Fill(initializer);
            initializer.ShouldSpawnWhenCloseToPlayer = false;
            pm.Other.spawnUnitsModePersonPrefab = spawned;

            GameObject save = EngineLoop.NewAsset("LoadItem");
            save.AddComponent<RectTransform>();
            Add<Image>(save);
            Add<Button>(save);
            Add<ButtonColorChanger>(save);
            pm.UI.loadItem = Add<LoadItem>(save);
        }

        private static GameObject Bumper(string name)
        {
            GameObject go = EngineLoop.NewAsset(name);
            go.AddComponent<RectTransform>();
            Add<Image>(go);
            return go;
        }

        // The parts of a mission scene that the mission's end uses: the virtual camera's shake (an HQ's explosion)
        // and the summary panel in the end panel, with its players' stat rows and its buttons (missions, continue
        // to the next mission, skirmish lobby).
        public static void MissionEnd(GameObject cameraRig, GameObject hud)
        {
            GameObject virtualCamera = Go("CM vcam", cameraRig);
            Add<Cinemachine.CinemachineVirtualCamera>(virtualCamera);
            Add<Cinemachine.CinemachineBasicMultiChannelPerlin>(Go("Noise", virtualCamera));
            Add<VirtualCameraScreenshake>(virtualCamera);

            MainUIControler mainUi = hud.GetComponent<MainUIControler>();
            LevelSummaryPanelController summary = mainUi.levelSummaryPanelController;
            summary.transform.SetParent(hud.GetComponentInChildren<PersonPanelControl>(true).endPanel.transform, false);
            summary.gameObject.SetActive(true);
            Set(summary, "victory", "VICTORY");
            Set(summary, "defeat", "DEFEAT");
            foreach (string part in new[] { "_playerStatsView", "_enemyStatsView" })
            {
                object view = Get(summary, part);
                foreach (System.Reflection.FieldInfo f in view.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                {
                    GameObject row = Ui(part + f.Name, summary.gameObject);
                    f.SetValue(view, f.FieldType == typeof(GameObject) ? (object)row : Add<Text>(row));
                }
            }
            ((Button)Get(summary, "_missionsButton")).onClick.AddListener(mainUi.ShowLevelSelectionInMainMenu);
            Button next = (Button)Get(summary, "_continueButton");
            Add<ButtonColorChanger>(next.gameObject);
            next.onClick.AddListener(mainUi.PlayNextMission);
            ((Button)Get(summary, "_skirmishLobbyButton")).onClick.AddListener(mainUi.ShowSkirmishLobbyInMainMenu);

            // The pause window's save and load buttons.
            LobbyScene.Button(mainUi.pauseWindow, "Save", "SAVE", mainUi.Save);
            LobbyScene.Button(mainUi.pauseWindow, "Load", "LOAD", mainUi.ShowLoadWindow);
        }

        // The level-selection window (a header, the scrolled mission tiles, Start and Back) and the load window,
        // both closed until the main menu opens them.
        public static void Windows(PersistentUIController ui, GameObject mainMenu, CGC cgc)
        {
            MissionsControler missions = GameObject.Find("MissionsControler").GetComponent<MissionsControler>();
            GameObject levels = Ui("LevelSelectionWindow", ui.gameObject, false);
            HeaderWindowControler levelsWindow = Add<HeaderWindowControler>(levels);
            Set(levelsWindow, "_headers", new System.Collections.Generic.List<GameObject> { LobbyScene.Label(levels, "Header", "CAMPAIGN") });
            Set(levelsWindow, "_backButton", LobbyScene.Button(levels, "Back", "BACK", levelsWindow.CloseWindow));
            LevelSelectionController controller = Add<LevelSelectionController>(levels);
            GameObject content = Ui("Content", Ui("Viewport", levels));
            Add<ScrollViewDocker>(content).horizontal = true;
            Set(controller, "_levelItemsParent", content);
            Set(controller, "_content", content.GetComponent<RectTransform>());
            Set(controller, "_mapSettingsParent", missions);
            Set(controller, "_colorCoding", Get(cgc, "colorCoding"));
            Button start = LobbyScene.Button(levels, "Start", "START", controller.StartMission);
            start.onClick.AddListener(levelsWindow.CloseWindow);
            Set(controller, "startMissionButton", start);
            Set(ui, "levelSelectionWindow", levelsWindow);
            LobbyScene.Button(mainMenu, "Campaign", "CAMPAIGN", () => levels.SetActive(true));

            GameObject load = Ui("LoadWindow", ui.gameObject, false);
            HeaderWindowControler loadWindow = Add<HeaderWindowControler>(load);
            Set(loadWindow, "_headers", new System.Collections.Generic.List<GameObject> { LobbyScene.Label(load, "Header", "LOAD GAME") });
            Set(loadWindow, "_backButton", LobbyScene.Button(load, "Back", "BACK", loadWindow.CloseWindow));
            LoadGameWindowController loadController = Add<LoadGameWindowController>(load);
            Set(loadController, "_content", Ui("Saves", load).transform);
            Set(loadController, "_loadGameButton", LobbyScene.Button(load, "Load", "LOAD", loadController.LoadGame));
            Set(ui, "loadWindow", loadWindow);
            LobbyScene.Button(mainMenu, "Load", "LOAD", () => load.SetActive(true));

            // The quick save and load keys.
            UserSettings.Shortcuts keys = GameObject.Find("GameFlowController").GetComponent<GameFlowController>().userSettings.shortcuts;
            keys.saveGame.keyCodes.Add(KeyCode.F5);
            keys.loadGame.keyCodes.Add(KeyCode.F8);
        }
    }
}
