// The LOADING scene and the skirmish map's scene, as their scene files would hold them.
using Cult;
using Cult.AI;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static class MissionScenes
    {
        public static void Loading()
        {
            GameObject canvas = Ui("LoadingCanvas");
            Add<Canvas>(canvas);
            GameObject screen = Ui("LoadingScreen", canvas);
            Add<Image>(screen);
            LoadingController loading = Add<LoadingController>(screen);
            Set(loading, "_hintTextUI", Add<Text>(Ui("Hint", screen)));
            Set(loading, "_loreTextUI", Add<Text>(Ui("Lore", screen)));
            Set(loading, "_progressSlider", Add<Slider>(Ui("Progress", screen)));
            Set(loading, "_systemTextUI", Add<Text>(Ui("System", Ui("SystemPanel", screen))));
            Set(loading, "_pressAnyKeyText", LobbyScene.Label(screen, "PressAnyKey", "PRESS ANY KEY").GetComponent<Text>());
            Set(loading, "_progressAll", Ui("ProgressAll", screen));
            Set(loading, "_loadingTimeText", Add<Text>(Ui("LoadingTime", screen)));
        }

        private static UnityEngine.Rendering.PostProcessing.PostProcessProfile Profile()
        {
            UnityEngine.Rendering.PostProcessing.PostProcessProfile profile = New<UnityEngine.Rendering.PostProcessing.PostProcessProfile>();
            profile.settings.Add(New<UnityEngine.Rendering.PostProcessing.Bloom>());
            profile.settings.Add(New<UnityEngine.Rendering.PostProcessing.AmbientOcclusion>());
            profile.settings.Add(New<UnityEngine.Rendering.PostProcessing.ColorGrading>());
            return profile;
        }

        // The minimap image in the screen's lower right corner, 200 px for the map's 200 m, its pointer events, and the
        // button that switches its size through the minimap's animator.
        private static void Minimap(MapControler minimap)
        {
            RectTransform rect = minimap.MapImage.GetComponent<RectTransform>();
            rect.pivot = Vector2.zero;
            rect.sizeDelta = new Vector2(200f, 200f);
            rect.position = new Vector3(1700f, 20f, 0f);
            minimap.minimapRect = rect;
            MapUIControler mapUi = Add<MapUIControler>(minimap.MapImage.gameObject);
            Set(mapUi, "_minimapImage", minimap.MapImage);
            UnityEngine.EventSystems.EventTrigger trigger = Add<UnityEngine.EventSystems.EventTrigger>(minimap.MapImage.gameObject);
            Trigger(trigger, UnityEngine.EventSystems.EventTriggerType.PointerClick, mapUi.mapClicked);
            Trigger(trigger, UnityEngine.EventSystems.EventTriggerType.PointerDown, mapUi.mapClickedAndHeld);
            Trigger(trigger, UnityEngine.EventSystems.EventTriggerType.PointerUp, mapUi.mouseButtonUp);
            GameObject size = Ui("SizeButton", minimap.gameObject);
            Add<Image>(size);
            Add<Button>(size);
            Set(Add<MinimapSizeChanger>(size), "animator", minimap.animator);
        }

        // The detail panel (the tooltip): its views, and the stat rows its statistics views list.
        private static void DetailPanel(GameObject hud)
        {
            DetailPanel panel = WireAll(Add<DetailPanel>(Ui("DetailPanel", hud)));
            StatisticsView stats = (StatisticsView)Get(panel, "_statisticsView");
            foreach (string part in new[] { "_personStatisticsView", "_actionStatisticsView" })
            {
                object view = Get(stats, part);
                foreach (System.Reflection.FieldInfo f in view.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                {
                    if (f.FieldType == typeof(StatView))
                    {
                        f.SetValue(view, WireAll(Add<StatView>(Ui(f.Name, stats.gameObject))));
                    }
                }
            }
            // The views' own parts; the views stand active in the panel, which hides itself at its start.
            foreach (MonoBehaviour view in panel.GetComponentsInChildren<MonoBehaviour>(true))
            {
                WireAll(view);
            }
            foreach (Transform part in panel.GetComponentsInChildren<Transform>(true))
            {
                part.gameObject.SetActive(true);
            }
        }

        // The skirmish map: its logic objects, the camera, the HUD, the map properties and the placed buildings.
        public static void Map()
        {
            Add<AmsMultiSceneSetupOverride>("AMS");

            GameObject cameraRig = Go("MouseCamera");
            Add<MouseCamera>(cameraRig);
            GameObject camera = Go("_Main Camera", cameraRig);
            camera.tag = "MainCamera";
            Add<Camera>(camera);
            Add<UnityEngine.PostProcessing.PostProcessingBehaviour>(camera).profile = New<UnityEngine.PostProcessing.PostProcessingProfile>();
            Add<UnityEngine.Rendering.PostProcessing.PostProcessVolume>(camera).profile = Profile();
            Add<MainCamera>(camera);
            GameObject cameraLimiter = Go("CameraLimiter");
            Add<CameraLimiterPoint>("Limiter 0", cameraLimiter).transform.position = new Vector3(-100f, 0f, -100f);
            Add<CameraLimiterPoint>("Limiter 1", cameraLimiter).transform.position = new Vector3(100f, 0f, 100f);
            Add<CameraLimiter>(cameraLimiter);

            GameObject logic = Go("Logic");
            Add<Parents>("Parents", logic);
            Add<PoolManager>("PoolManager", logic);
            GameObject personManager = Go("PersonManager", logic);
            Add<PersonManager>(personManager);
            Add<CultGameLogicUpdater>(personManager);
            Add<Server>("Server", logic);
            Add<StoryControler>("StoryControler", logic);
            LevelControl levelControl = Add<LevelControl>("LevelControl", logic);
            levelControl.personPrefab = Resources.Load<GameObject>(Prefabs.Person);
            GameObject levelInitializer = Go("LevelInitializer", logic);
            MinimapLimiter minimapLimiter = Add<MinimapLimiter>(levelInitializer);
            minimapLimiter.minimapDownLeftCorner.position = new Vector3(100f, 0f, 100f);
            minimapLimiter.minimapUpRightCorner.position = new Vector3(-100f, 0f, -100f);
            Add<FogOfWarInitializer>(levelInitializer);
            FogOfWarManager fow = Add<FogOfWarManager>("FogOfWarManager", levelInitializer);
            fow.Origin = new Vector3(-100f, 0f, -100f);
            fow.PatchScale = 200f / 64f;
            Add<LevelInitializer>(levelInitializer).onWhichMissionsInitialize.AddRange(new[] { LobbyScene.SkirmishScene, Campaign.Mission1, Campaign.Mission2 });
            Add<GameEnder>("GameEnder", logic);
            Add<TimeController>("TimeController", logic);
            Add<EscapeMenuStack>("EscapeMenuStack", logic);
            Add<KeyShortcutsManager>("KeyShortcutsManager", logic);
            Add<PauseOnSteamOverlay>("PauseOnSteamOverlay", logic);
            // The path finding's scene part, destroyed with the mission's people on the way back to the menu.
            Add<ApexDeactivator>("Apex", logic);
            Story.TalkingHeads(logic);
            Add<FloatingTextManager>("FloatingTextManager", logic);
            GameObject speaker = Go("AudioEffectSingleton", logic);
            Add<AudioSource>(speaker);
            Add<AudioEffectSingleton>(speaker);
            NetworkSceneLauncher launcher = Add<NetworkSceneLauncher>("NetworkSceneLauncher", logic);
            launcher.worldCamera = Go("WorldCamera", logic, false);

            GameObject eventSystem = Go("EventSystem");
            Add<UnityEngine.EventSystems.EventSystem>(eventSystem);
            Add<MousePointerUIChecker>(eventSystem);

            GameObject hud = Ui("HUD");
            Add<Canvas>(hud);
            MainUIControler mainUi = WireAll(Add<MainUIControler>(hud));
            Menus.PauseWindow(mainUi);
            Skills.Hud(hud, mainUi);
            PointersParent pointers = WireAll(Add<PointersParent>(Ui("Pointers", hud)));
            Add<UnityEngine.UI.Extensions.UILineRenderer>((GameObject)Get(pointers, "cameraParent"));
            Set(mainUi, "pointersParent", pointers);
            WireAll(Add<MapPointerController>(Ui("MapPointer", hud)));
            Skills.Slots(WireAll(Add<PersonPanelControl>(Ui("PersonPanel", hud))));
            DetailPanel(hud);
            WireAll(Add<ResourcesPanelController>(Ui("ResourcesPanel", hud)));
            WireAll(Add<CursorManager>(Ui("Cursor", hud)));
            MapControler minimap = WireAll(Add<MapControler>(Ui("Minimap", hud)));
            Minimap(minimap);
            WireAll(Add<ListVisualizer>(Ui("ListVisualizer", hud)));
            Add<SavingStatusWindow>(Ui("SavingStatus", hud));
            Add<QuestsUIControler>(Ui("Quests", hud));
            // The queue that shows the received-dogma and quest-completed notices one at a time.
            Add<NotificationQueueManager>(Ui("Notifications", hud));

            GameObject map = Go("Map");
            GameObject floor = Go("Floor", map);
            floor.layer = LayerMask.NameToLayer("floor");
            BoxCollider ground = Add<BoxCollider>(floor);
            ground.center = new Vector3(0f, -0.5f, 0f);
            ground.size = new Vector3(200f, 1f, 200f);
            Add<MapProperties>(map);
            // The map's regions: the south-west under the red HQ, the south-east under the blue one and the north under
            // the neutral one (each HQ's sector finds the region below it), just under the ground; and their images on
            // the minimap, a set for each map the scene serves (the loaded map's set is shown).
            string[] regions = { "Region West", "Region East", "Region North" };
            for (int i = 0; i < regions.Length; i++)
            {
                GameObject region = Go(regions[i], map);
                region.layer = LayerMask.NameToLayer("Regions");
                region.transform.position = new Vector3(i == 2 ? 0f : i == 0 ? -50f : 50f, -0.75f, i == 2 ? 50f : -50f);
                Add<BoxCollider>(region).size = new Vector3(i == 2 ? 200f : 100f, 0.5f, 100f);
                Add<BoundPoint>(region);
            }
            foreach (string mapName in new[] { LobbyScene.SkirmishScene, Campaign.Mission1, Campaign.Mission2, Story.Tutorial })
            {
                GameObject images = Ui(mapName + " Regions", minimap.allRegionsParent.gameObject, false);
                foreach (string region in regions)
                {
                    Add<Image>(Ui(region, images));
                }
            }
            for (int i = 0; i < 4; i++)
            {
                Add<DefencePoint>("DefencePoint " + i, map).transform.position = new Vector3(i < 2 ? -30f : 30f, 0f, i % 2 == 0 ? -30f : 30f);
            }
            for (int i = 0; i < 6; i++)
            {
                Add<ControlPoint>("ControlPoint " + i, map).transform.position = new Vector3(-25f + 10f * i, 0f, (i % 2) * 10f - 5f);
            }
            launcher.runOnServer = Buildings.Build(map);
            // The neutral HQ's stand, where the neutral cult's prophet waits hidden, is on a patch of the regions' layer
            // that is no region: a region's people all take the change when a building in it is taken over, and a
            // hidden one can't.
            GameObject offRegions = Go("Off Regions", map);
            offRegions.layer = LayerMask.NameToLayer("Regions");
            Vector3 stand = launcher.runOnServer[0].GetComponent<HQ>().HqStand.position;
            offRegions.transform.position = stand + new Vector3(0f, -0.4f, 0f);
            Add<BoxCollider>(offRegions).size = new Vector3(8f, 0.2f, 8f);
            Campaign.MissionEnd(cameraRig, hud);
        }
    }
}
