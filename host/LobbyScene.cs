// Scene 0, "networklobby": the persistent managers and the main menu, as the scene file would hold them.
using System;
using Cult;
using Cult.LevelBuilding;
using DoozyUI;
using RentaTro;
using RentaTro.AchievementsAndLeaderboards;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static class LobbyScene
    {
        /// <summary>
        /// The same string names the skirmish map's object and, through PlainMap, becomes its scene
        /// name, save scene name and only entry added to its main scenes.
        /// </summary>
        public const string SkirmishScene = "Mission5Skirmish";

        /// <summary>
        /// Order of the calls: the GameFlowController and CGC objects, then RentaTroManagers, then
        /// the managers under the GameFlowController, the loose managers and missions, and last
        /// Players and Menu, which receives the CGC built here.
        /// </summary>
        public static void Build()
        {
            // GameFlowController first: its Awake ticks shouldInitialize on the managers it holds; CGC and the
            // extension services wake before those managers (PrefabsManager.Start reads the achievements).
            GameObject gfcGo = Go("GameFlowController");
            GameFlowController gfc = Add<GameFlowController>(gfcGo);
            // PirateVersionController shares the GameFlowController's object.
            Add<PirateVersionController>(gfcGo);
            gfc.versionSettings = New<VersionSettings>();

            GameObject cgcGo = Go("CGC");
            CGC cgc = Add<CGC>(cgcGo);
            // UserProgress sits on the CGC's own object and is also kept in its userProgress
            // field.
            cgc.userProgress = Add<UserProgress>(cgcGo);
            Set(cgc, "colorCoding", New<ColorCoding>());
            // RentaTroManagers runs here, after CGC and before any manager below is added under
            // the GameFlowController.
            RentaTroManagers();

            gfc.splashScreenDisplayer = Add<SplashScreenDisplayer>(Go("SplashScreen", gfcGo, false));
            // The splash displayer's audio source goes on its own object and is assigned to its
            // video player audio field.
            gfc.splashScreenDisplayer._videoPlayerAudioSource = Add<AudioSource>(gfc.splashScreenDisplayer.gameObject);
            gfc.subtitlesController = Add<SubtitlesController>(Go("Subtitles", gfcGo));
            gfc.GameMechanicsParameters = Add<GameMechanicsParameters>(Go("GameMechanicsParameters", gfcGo));
            // The mechanics parameters are filled as soon as they exist, before the PrefabsManager
            // is added.
            Data.Mechanics(gfc.GameMechanicsParameters);
            gfc.PrefabsManager = Add<PrefabsManager>(Go("PrefabsManager", gfcGo));
            Data.Prefabs(gfc.PrefabsManager);
            // Campaign.Prefabs works on the same PrefabsManager after Data.Prefabs, so whatever it
            // sets is applied on top of the data.
            Campaign.Prefabs(gfc.PrefabsManager);
            gfc.userSettings = Add<UserSettings>(Go("UserSettings", gfcGo));
            gfc.userSettings.language = "en";
            // The chained assignments set all six volumes, over this line and the next, to 1.
            gfc.userSettings.masterVolume = gfc.userSettings.musicVolume = gfc.userSettings.gameplaySfxVolume = 1f;
            gfc.userSettings.voiceVolume = gfc.userSettings.voiceDialogueVolumeTEST = gfc.userSettings.interfaceVolume = 1f;
            // Each shortcut keeps a list of keys, so a combination is several entries; enabling
            // cheats takes Left Control, Left Shift and C together.
            gfc.userSettings.shortcuts.enableCheats.keyCodes.AddRange(new[] { KeyCode.LeftControl, KeyCode.LeftShift, KeyCode.C });
            gfc.userSettings.shortcuts.revealFFOW.keyCodes.Add(KeyCode.F9);
            // Unit and camera control: Control with a number key keeps a squad, F1 selects the prophet, H centres on
            // the HQ, Home on what is attacked and F (held) on the selection, Z and X rotate the camera, Tab (with
            // Shift backwards) steps through the selection's unit types, F2 selects the fighters, F3 those on screen,
            // F4 the idle adepts and the full stop the next adept, B switches the health and faith bars and M the
            // minimap's size; Shift held while a type's icon is clicked takes that type out of the selection.
            gfc.userSettings.shortcuts.createSquad.keyCodes.Add(KeyCode.LeftControl);
            gfc.userSettings.shortcuts.selectProphet.keyCodes.Add(KeyCode.F1);
            gfc.userSettings.shortcuts.centerOnHQ.keyCodes.Add(KeyCode.H);
            gfc.userSettings.shortcuts.rotateCameraLeft.keyCodes.Add(KeyCode.Z);
            gfc.userSettings.shortcuts.rotateCameraRight.keyCodes.Add(KeyCode.X);
            gfc.userSettings.shortcuts.centerOnAttackedEntity.keyCodes.Add(KeyCode.Home);
            gfc.userSettings.shortcuts.centerOnSelectedUnit.keyCodes.Add(KeyCode.F);
            gfc.userSettings.shortcuts.toggleSquadUnitType.keyCodes.Add(KeyCode.Tab);
            // The backwards step is the forward Tab binding with Left Shift added in front.
            gfc.userSettings.shortcuts.toggleBackwardsSquadUnitType.keyCodes.AddRange(new[] { KeyCode.LeftShift, KeyCode.Tab });
            gfc.userSettings.shortcuts.selectAttackingUnits.keyCodes.Add(KeyCode.F2);
            gfc.userSettings.shortcuts.selectVisibleAttackingUnits.keyCodes.Add(KeyCode.F3);
            gfc.userSettings.shortcuts.selectAllAdepts.keyCodes.Add(KeyCode.F4);
            gfc.userSettings.shortcuts.selectAnAdept.keyCodes.Add(KeyCode.Period);
            gfc.userSettings.shortcuts.toggleHpAndFaithBars.keyCodes.Add(KeyCode.B);
            gfc.userSettings.shortcuts.minimapControl.keyCodes.Add(KeyCode.M);
            gfc.userSettings.shortcuts.modifySquadMembers.keyCodes.Add(KeyCode.LeftShift);
            // Skills.Lobby runs once the user settings and their shortcuts are set up, and before
            // the settings canvas is hidden.
            Skills.Lobby(gfc);
            // The settings canvas must be assigned by this point; if it is null, reading its game
            // object throws and the rest of Build does not run.
            gfc.userSettings.settingsCanvas.gameObject.SetActive(false);
            gfc.translationTool = Add<TranslationTool>(Go("TranslationTool", gfcGo));
            // The translation tool offers only English, the same "en" set as the user's language
            // above.
            Set(gfc.translationTool, "_languages", new[] { "en" });
            Set(gfc, "_viewCover", Ui("ViewCover", gfcGo, false));

            Add<SaveGameManager>("SaveGameManager");
            Add<CutsceneController>("CutsceneController");
            Add<EscapeMenuStack>("EscapeMenuStack");

            // The tutorial map and the skirmish map are children of the missions object, in that
            // order, and Campaign.Missions adds its own maps after them.
            MissionsControler missions = Add<MissionsControler>("MissionsControler");
            MapSettings tutorial = Add<MapSettings>("Tutorial", missions.gameObject);
            Story.TutorialMap(tutorial);
            MapSettings map = Add<MapSettings>(SkirmishScene, missions.gameObject);
            Add<MusicSettings>(map.gameObject);
            // The skirmish map has skirmish id 0 and is marked skirmish, debug and unlocked.
            map.mapSkirmishID = 0;
            map.isSkirmish = true;
            map.debugMission = true;
            Set(map, "isUnlocked", true);
            // PlainMap only sets the scene, enemy cult, starting amounts and map size, so the
            // flags set before it and after it are not overwritten.
            PlainMap(map, SkirmishScene);
            map.aiHasFullControll = true;
            map.boughtDogmaLimit = 3;
            // Underground spawns come two at a time at an interval of 20 and stop at a limit of
            // 12, which takes six spawns if none of them die.
            map.undergroundStatistics.spawnQuantity = 2;
            map.undergroundStatistics.spawnInterval = 20;
            map.undergroundStatistics.spawnLimit = 12;
            Campaign.Missions(missions);

            Players();
            Menu(cgc);
        }

        /// <summary>
        /// Every extension manager is a child of the RentaTroManager object and is also stored in
        /// one of its fields.
        /// </summary>
        private static void RentaTroManagers()
        {
            RentaTroManager rt = Add<RentaTroManager>("RentaTroManager");
            rt.blankAchievements = Add<BlankAchievements>("BlankAchievements", rt.gameObject);
            rt.adsManager = Add<RentaTro.Ads.BlankAdsManager>("Ads", rt.gameObject);
            rt.analyticsManager = Add<RentaTro.Analytics.BlankAnalyticsManager>("Analytics", rt.gameObject);
            rt.iAPsManager = Add<RentaTro.IAPs.BlankIAPsManager>("IAPs", rt.gameObject);
            rt.notyficationManager = Add<RentaTro.Notifications.BlankNotificationManager>("Notifications", rt.gameObject);
            rt.questsManager = Add<RentaTro.Quests.BlankQuestManager>("Quests", rt.gameObject);
            rt.socialMediaManager = Add<RentaTro.SocialMedia.BlankSocialManager>("SocialMedia", rt.gameObject);
            // The blank variants are marked as such, and the platform backends wait inactive until RentaTroManager
            // picks one.
            foreach (RentaTro.ExtensionManager blank in new RentaTro.ExtensionManager[] { rt.blankAchievements, rt.adsManager, rt.analyticsManager, rt.iAPsManager, rt.notyficationManager, rt.questsManager, rt.socialMediaManager })
            {
                // The array holds the seven blank managers, so only those are flagged; the Steam
                // and GOG achievements added below are not.
                blank.isBlankExtension = true;
            }
            rt.steamAchievements = Add<SteamAchievements>(Go("SteamAchievements", rt.gameObject, false));
            rt.gogAchievements = Add<GogAchievements>(Go("GogAchievements", rt.gameObject, false));
        }

        private static void Players()
        {
            // Builds three teams and then one cult per AvailableCults value, all under the
            // PlayersControler object.
            PlayersControler pc = Add<PlayersControler>("PlayersControler");
            string[] names = { "Neutral", "Red", "Blue" };
            pc.teams = new Team[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject teamGo = Go("Team " + names[i], pc.gameObject);
                Add<PhotonView>(teamGo);
                Team team = Add<Team>(teamGo);
                team.teamName = names[i];
                // Team i gets the TeamColor whose underlying value is i, so 0 is Neutral and
                // white, 1 is Red and red, and 2 is Blue and blue.
                team.teamColor = (PlayersControler.TeamColor)i;
                team.playersColors.Add(i == 0 ? Color.white : i == 1 ? Color.red : Color.blue);
                pc.teams[i] = team;
            }
            // Enum.GetValues returns the values sorted by their underlying numbers, and that order
            // decides each cult's index in the cults array.
            global::Cult.Cult.AvailableCults[] types = (global::Cult.Cult.AvailableCults[])Enum.GetValues(typeof(global::Cult.Cult.AvailableCults));
            pc.cults = new CultObject[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                GameObject cultGo = Go("Cult " + types[i], pc.gameObject);
                Add<PhotonView>(cultGo);
                CultObject co = Add<CultObject>(cultGo);
                co.cultType = types[i];
                co.cultDescriptor = types[i].ToString();
                // The descriptor and the cult's name are both the enum value's own name, such as
                // "Legion".
                co.cult.cultName = types[i].ToString();
                // The skirmish window labels its creed tiles LightBringers, Legion, Divine_AI with these creeds' names.
                co.cult.creed = types[i] == global::Cult.Cult.AvailableCults.LightBringers ? Dogma.PossibleDogmas.lightBringers
                    : types[i] == global::Cult.Cult.AvailableCults.Legion ? Dogma.PossibleDogmas.hands
                    : types[i] == global::Cult.Cult.AvailableCults.Divine_AI ? Dogma.PossibleDogmas.serpents : Dogma.PossibleDogmas.BlankCreed;
                // Any cult value other than the three named ones gets BlankCreed.
                pc.cults[i] = co;
            }
        }

        /// <summary>
        /// The EventSystem is what lets the buttons on both canvases receive clicks.
        /// </summary>
        private static void Menu(CGC cgc)
        {
            GameObject canvas = Ui("Canvas");
            Add<Canvas>(canvas);
            Add<UnityEngine.EventSystems.EventSystem>("EventSystem");

            NetworkUI networkUI = Add<NetworkUI>(canvas);
            Add<CanvasScaler>(canvas);
            // Resources.Load returns null when no asset exists at the path, which would leave that
            // field empty.
            networkUI.NeutralHQ = Resources.Load<GameObject>(Prefabs.NeutralHQ);
            networkUI.AIHQ = Resources.Load<GameObject>(Prefabs.AIHQ);
            networkUI.AIImitatingLocalPlayerHQ = Resources.Load<GameObject>(Prefabs.AIImitatingLocalPlayerHQ);
            networkUI.networkPlayerPrefab = Resources.Load<GameObject>(Prefabs.NetworkPlayer);
            networkUI.summarizationWindow = Ui("Summary", canvas, false);
            NetworkCondition networkCondition = Add<NetworkCondition>(Ui("NetworkCondition", canvas));
            networkCondition.pingText = Add<Text>(Ui("Ping", networkCondition.gameObject));

            // The main menu is the lobby's own canvas; the network UI and its windows persist into the mission.
            GameObject mainMenu = Ui("MainMenu");
            Add<Canvas>(mainMenu);
            Label(mainMenu, "Title", "MAIN MENU");

            PersistentUIController ui = Add<PersistentUIController>(Ui("PersistentUI", canvas));
            GameObject dogmaWindow = Ui("DogmaWindow", ui.gameObject, false);
            DogmaWindowController dogmaController = Add<DogmaWindowController>(dogmaWindow);
            DogmaTree dogmaTree = Add<DogmaTree>(dogmaWindow);
            // The dogma controller and the persistent UI controller share one DogmaTree, which
            // sits on the dogma window's own object.
            Set(dogmaController, "dogmaTree", dogmaTree);
            Set(dogmaController, "dogmaButtonDescription", Add<DogmaButtonDescription>(Ui("DogmaDescription", dogmaWindow)));
            // Skills.DogmaWindow receives the tree after it exists and before the persistent UI is
            // given it.
            Skills.DogmaWindow(dogmaWindow, dogmaTree);
            Set(ui, "dogmaTree", dogmaTree);
            Set(ui, "_dogmaWindowController", dogmaController);
            Set(ui, "_glossaryController", WireAll(Add<GlossaryWindowController>(Ui("GlossaryWindow", ui.gameObject, false))));
            Set(ui, "_popup", Add(Ui("Popup", ui.gameObject, false), "Cult.Popup"));

            GameObject skirmish = Ui("SkirmishWindow", ui.gameObject, false);
            HeaderWindowControler skirmishWindow = Add<HeaderWindowControler>(skirmish);
            // The window's header list holds a single label reading SKIRMISH.
            Set(skirmishWindow, "_headers", new System.Collections.Generic.List<GameObject> { Label(skirmish, "Header", "SKIRMISH") });
            Set(skirmishWindow, "_backButton", Button(skirmish, "Back", "BACK", skirmishWindow.CloseWindow));
            SkirmishWindowController skirmishController = Add<SkirmishWindowController>(skirmish);
            Set(skirmishController, "_mapImage", Add<Image>(Ui("MapImage", skirmish)));
            // One tile per setting that the window offers (the controller binds each to its setting), and the
            // AI-versus-AI start.
            foreach (ESkirmishSetting setting in Enum.GetValues(typeof(ESkirmishSetting)))
            {
                SkirmishOptionSelector tile = Add<SkirmishOptionSelector>(Ui(setting.ToString(), skirmish));
                Set(tile, "_optionType", setting);
                Set(tile, "_settingNameText", Add<TextFieldTranslater>(Label(tile.gameObject, "Name", setting.ToString())));
            }
            // Button returns the Button, so a second listener can be added; a click on Start both
            // starts the skirmish and closes the window.
            Button(skirmish, "Start", "START", skirmishController.StartSkirmish).onClick.AddListener(skirmishWindow.CloseWindow);
            Button(skirmish, "AiVsAi", "AI VS AI", skirmishController.StartDefaultAiVsAi).onClick.AddListener(skirmishWindow.CloseWindow);
            Set(ui, "skirmishWindow", skirmishWindow);
            Set(ui, "skirmishWindowController", skirmishController);

            // The menu's Skirmish button activates the window's object directly instead of going
            // through its controller.
            Button(mainMenu, "Skirmish", "SKIRMISH", () => skirmish.SetActive(true));
            Story.TutorialButton(mainMenu, networkUI);
            Campaign.Windows(ui, mainMenu, cgc);
            Menus.Lobby(ui, mainMenu, networkUI);
            // Exit is added last, after the story, campaign and lobby menu entries.
            Button(mainMenu, "Exit", "EXIT", networkUI.exitGame);
        }

        // What every mission's map holds: its scene, the computer's cult, the starting people and resources, and the
        // plain map's size.
        public static void PlainMap(MapSettings map, string scene)
        {
            map.sceneName = scene;
            map.saveSceneName = scene;
            map.mainScenes.Add(scene);
            // Every map set up here gets Divine_AI as the enemy, the cult that Players gives the
            // serpents creed.
            map.enemysCult = global::Cult.Cult.AvailableCults.Divine_AI;
            map.startingNumberOfPeople = 6;
            map.startingMoneyAmount = 1500;
            map.startingFaithAmount = 20;
            // The map is centred on the origin, and its size and world magnitude are both 200.
            map.mapCenter = Vector3.zero;
            map.mapSize = 200f;
            map.worldMagnitude = 200f;
        }

        /// <summary>
        /// Returns the label's object rather than its Text, so callers can add more components to
        /// it, as the skirmish tiles do with TextFieldTranslater.
        /// </summary>
        public static GameObject Label(GameObject parent, string name, string text)
        {
            GameObject go = Ui(name, parent);
            Add<Text>(go).text = text;
            return go;
        }

        /// <summary>
        /// Adds an Image, a Button and a child label named Text; a null onClick adds no listener,
        /// and the returned Button lets callers add more listeners later.
        /// </summary>
        public static Button Button(GameObject parent, string name, string label, UnityEngine.Events.UnityAction onClick)
        {
            GameObject go = Ui(name, parent);
            Add<Image>(go);
            Button button = Add<Button>(go);
            Label(go, "Text", label);
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }
    }
}
