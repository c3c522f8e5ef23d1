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
            camera.transform.position = new Vector3(0f, 60f, -40f);
            camera.transform.rotation = Quaternion.Euler(55f, 0f, 0f);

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
            Add<MinimapLimiter>(levelInitializer);
            Add<FogOfWarInitializer>(levelInitializer);
            FogOfWarManager fow = Add<FogOfWarManager>("FogOfWarManager", levelInitializer);
            fow.Origin = new Vector3(-100f, 0f, -100f);
            fow.PatchScale = 200f / 64f;
            Add<LevelInitializer>(levelInitializer).onWhichMissionsInitialize.Add(LobbyScene.SkirmishScene);
            Add<GameEnder>("GameEnder", logic);
            Add<TimeController>("TimeController", logic);
            Add<EscapeMenuStack>("EscapeMenuStack", logic);
            Add<KeyShortcutsManager>("KeyShortcutsManager", logic);
            Add<TalkingHeadManager>("TalkingHeadManager", logic);
            NetworkSceneLauncher launcher = Add<NetworkSceneLauncher>("NetworkSceneLauncher", logic);
            launcher.worldCamera = Go("WorldCamera", logic, false);

            GameObject eventSystem = Go("EventSystem");
            Add<UnityEngine.EventSystems.EventSystem>(eventSystem);
            Add<MousePointerUIChecker>(eventSystem);

            GameObject hud = Ui("HUD");
            Add<Canvas>(hud);
            MainUIControler mainUi = WireAll(Add<MainUIControler>(hud));
            PointersParent pointers = WireAll(Add<PointersParent>(Ui("Pointers", hud)));
            Add<UnityEngine.UI.Extensions.UILineRenderer>((GameObject)Get(pointers, "cameraParent"));
            Set(mainUi, "pointersParent", pointers);
            WireAll(Add<MapPointerController>(Ui("MapPointer", hud)));
            WireAll(Add<PersonPanelControl>(Ui("PersonPanel", hud)));
            WireAll(Add<CursorManager>(Ui("Cursor", hud)));
            WireAll(Add<MapControler>(Ui("Minimap", hud)));
            WireAll(Add<ListVisualizer>(Ui("ListVisualizer", hud)));
            Add<SavingStatusWindow>(Ui("SavingStatus", hud));

            GameObject map = Go("Map");
            GameObject floor = Go("Floor", map);
            floor.layer = LayerMask.NameToLayer("floor");
            BoxCollider ground = Add<BoxCollider>(floor);
            ground.center = new Vector3(0f, -0.5f, 0f);
            ground.size = new Vector3(200f, 1f, 200f);
            Add<MapProperties>(map);
            for (int i = 0; i < 4; i++)
            {
                Add<DefencePoint>("DefencePoint " + i, map).transform.position = new Vector3(i < 2 ? -30f : 30f, 0f, i % 2 == 0 ? -30f : 30f);
            }
            for (int i = 0; i < 6; i++)
            {
                Add<ControlPoint>("ControlPoint " + i, map).transform.position = new Vector3(-25f + 10f * i, 0f, (i % 2) * 10f - 5f);
            }
            launcher.runOnServer = Buildings.Build(map);
        }
    }
}
