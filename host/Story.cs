// The story parts the scenes and prefabs hold: the skirmish's story prefab (its destroy-the-HQ quest), the
// quest UI prefabs a quest spawns (description panel, world pointer), and the tutorial mission (mission 0):
// its map settings, its menu button and its scene, the map with a story graph linked as the story importer links it.
using Cult;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static class Story
    {
        public const string Tutorial = "Tutorial";
        private const ActionBase.PossibleActions Reward = ActionBase.PossibleActions.GodsRayAction;

        public static void RegisterScenes()
        {
            UnityEngine.SceneManagement.SceneManager.RegisterScene(Tutorial, 5, TutorialScene);
        }

        // The tutorial's entry under the missions controller: open from the start, played on the plain map, with a
        // mission video shown after loading; the prophet's god's ray is blocked until the tutorial's reward.
        public static void TutorialMap(MapSettings map)
        {
            Set(map, "isUnlocked", true);
            LobbyScene.PlainMap(map, "Tutorial");
            map.missionVideoClip_VP8 = new UnityEngine.Video.VideoClip { name = "TutorialVideo", length = 30 };
            Set(map, "_blockedActions", new System.Collections.Generic.List<ActionBase.PossibleActions> { Reward });
        }

        // The talking-head panel: the speaker's face and name and the scrolled line, all inside the panel it opens.
        public static void TalkingHeads(GameObject logic)
        {
            TalkingHeadManager manager = Add<TalkingHeadManager>("TalkingHeadManager", logic);
            foreach (Component part in new Component[] { manager.faceImage, manager.nameText, manager.scrollRect, manager.sayingText })
            {
                part.transform.SetParent(manager.Panel.transform, false);
            }
        }

        // The main menu's tutorial button: selects the tutorial mission and starts it as a new game.
        public static void TutorialButton(GameObject mainMenu, NetworkUI networkUI)
        {
            MissionsControler missions = GameObject.Find("MissionsControler").GetComponent<MissionsControler>();
            LobbyScene.Button(mainMenu, "Tutorial", "TUTORIAL", () => missions.SelectMission(Tutorial)).onClick.AddListener(networkUI.StartNewGame);
        }

        // The map with a guide of the player's cult, and the tutorial's story: when the game starts a splash window
        // greets the player; once it is closed the guide speaks a line; after it the player is asked to select the
        // armed units (the prophet and the guide), and then given a quest to walk the prophet to a point, which
        // unlocks an action when done and plays a cutscene through its camera until the player skips it.
        public static void TutorialScene()
        {
            MissionScenes.Map();
            GameObject.Find("Logic/LevelInitializer").GetComponent<LevelInitializer>().onWhichMissionsInitialize.Add(Tutorial);

            GameObject guide = Go("Guide", GameObject.Find("Map"));
            guide.transform.position = new Vector3(-34f, 0f, -36f);
            PersonObjectInitializer initializer = guide.AddComponent<PersonObjectInitializer>();
            Fill(initializer);
            initializer.storyID = "Guide";
            initializer.nameOfPerson = "Guide";
            initializer.personType = EPersonType.ModelCitizen;
            initializer.ShouldSpawnWhenCloseToPlayer = false;
            initializer.overrideToStrategy = Strategy.PossibleStrategies.StandStrategy;
            initializer.onWhichMissionsToAppear.Add(new OnWhichLevels(Placement.Owner.localPlayer, Tutorial));

            GameObject root = Node<MissionDescriptor>(null, Tutorial, "Mission", null).gameObject;
            GameObject descriptors = Go("Descriptors", root);
            GameObject objects = Go("Objects", root);

            StoryObjectDescriptor start = Node<TriggerDescriptor>(descriptors, "Start", "Start", Node<GameStartedTrigger>(objects, "Start Object", "Start", null));
            FlowDescriptor welcome = Flow(descriptors, "Welcome", start);
            ShowTutorialSplashWindowJob splash = Node<ShowTutorialSplashWindowJob>(objects, "Splash Object", "Splash", null);
            splash.message = "Tutorial|Welcome";
            welcome.refs.Add(Node<JobDescriptor>(descriptors, "Splash", "Splash", splash));

            TutorialSplashWindowClosedTrigger closed = Node<TutorialSplashWindowClosedTrigger>(objects, "SplashClosed Object", "SplashClosed", null);
            closed.splashWindowJob = splash;
            FlowDescriptor talk = Flow(descriptors, "Talk", Node<TriggerDescriptor>(descriptors, "SplashClosed", "SplashClosed", closed));
            TalkingHeadDescriptor line = Node<TalkingHeadDescriptor>(descriptors, "GuideLine", "Tutorial|GuideLine", null);
            line.textToSay = "Tutorial|GuideLine";
            StoryObjectDescriptor speaker = Node<StoryObjectDescriptor>(descriptors, "Guide", "Guide", null);
            speaker.Name = "Guide";
            line.refs.Add(speaker);
            talk.refs.Add(line);

            FlowDescriptor select = Flow(descriptors, "Select", line);
            SelectArmedUnitsTutorialJob selectJob = Node<SelectArmedUnitsTutorialJob>(objects, "SelectUnits Object", "SelectUnits", null);
            selectJob.canBeSkipped = true;
            selectJob.onScreen = false;
            Set(selectJob, "tutorialOnMapObject", GameObject.Find("Map/HQ Red").GetComponent<OnMapObject>());
            StoryObjectDescriptor selectNode = Node<JobDescriptor>(descriptors, "SelectUnits", "SelectUnits", selectJob);
            select.refs.Add(selectNode);

            FlowDescriptor walk = Flow(descriptors, "Walk", selectNode);
            RangeQuest quest = Node<RangeQuest>(objects, "Walk Object", "WalkQuest", null);
            quest.questType = Quest.QuestType.Walk;
            quest.activationRange = 5f;
            quest.transform.position = new Vector3(0f, 0f, -20f);
            walk.refs.Add(Node<questDescriptor>(descriptors, "WalkQuest", "WalkQuest", quest));

            FlowDescriptor reward = Flow(descriptors, "Reward", null);
            walk.outs.Add(reward);
            UnlockActionJob unlock = Node<UnlockActionJob>(objects, "Unlock Object", "Unlock", null);
            unlock.actionToUnblock = Reward;
            reward.refs.Add(Node<JobDescriptor>(descriptors, "Unlock", "Unlock", unlock));

            GameObject cutsceneCamera = Go("Cutscene Camera", root, false);
            Add<Camera>(cutsceneCamera);
            Add<CinemachineCameraController>(cutsceneCamera);
            ObjectActivatedTrigger cutsceneEnded = Node<ObjectActivatedTrigger>(objects, "CutsceneEnded Object", "CutsceneEnded", null);
            cutsceneEnded.objectToActivate = cutsceneCamera;
            cutsceneEnded.invertLogic = true;
            cutsceneEnded.gameObject.SetActive(false);
            CutsceneActivatorJob cutscene = Node<CutsceneActivatorJob>(objects, "Cutscene Object", "Cutscene", null);
            cutscene.pauseGame = true;
            cutscene.hideUI = true;
            cutscene.objectsToActivate.AddRange(new[] { cutsceneCamera, cutsceneEnded.gameObject });
            reward.refs.Add(Node<JobDescriptor>(descriptors, "Cutscene", "Cutscene", cutscene));

            FlowDescriptor back = Flow(descriptors, "Back", Node<TriggerDescriptor>(descriptors, "CutsceneEnded", "CutsceneEnded", cutsceneEnded));
            CutsceneDeactivatorJob cutsceneEnd = Node<CutsceneDeactivatorJob>(objects, "CutsceneEnd Object", "CutsceneEnd", null);
            back.refs.Add(Node<JobDescriptor>(descriptors, "CutsceneEnd", "CutsceneEnd", cutsceneEnd));
        }

        // A story node as the importer makes it: a descriptor (or story object) with its ID and mission on an object
        // of its own, linked to its story object.
        private static T Node<T>(GameObject parent, string name, string id, StoryObject storyObject) where T : StoryEntity
        {
            T node = Go(name, parent).AddComponent<T>();
            Fill(node);
            if (node is StoryObjectDescriptor descriptor)
            {
                descriptor.ID = id;
                descriptor.Name = name;
                descriptor.missionName = Tutorial;
                descriptor.storyObject = storyObject;
                if (storyObject != null)
                {
                    storyObject.descriptorOfThisObject = descriptor;
                }
            }
            else if (node is StoryObject story)
            {
                story.IDOfDescriptor = id;
            }
            return node;
        }

        // A flow fragment that the given node leads into.
        private static FlowDescriptor Flow(GameObject descriptors, string name, StoryObjectDescriptor from)
        {
            FlowDescriptor flow = Node<FlowDescriptor>(descriptors, name, "Flow|" + name, null);
            if (from != null)
            {
                from.outs.Add(flow);
                flow.ins.Add(from);
            }
            return flow;
        }

        // The skirmish's story prefab (its quest finds the enemy HQ itself and points to it only on the map
        // panel) and the quest UI prefabs: the description panel with its typed text, and the world pointer.
        public static void Prefabs(PrefabsManager pm)
        {
            GameObject skirmishStory = EngineLoop.NewAsset("SkirmishStory");
            SkirmishDestroyHqQuest quest = skirmishStory.AddComponent<SkirmishDestroyHqQuest>();
            Fill(quest);
            quest.questType = Quest.QuestType.Destroy;
            quest.putWorldPointer = false;
            pm.Other.skirmishStory = skirmishStory;

            GameObject panel = EngineLoop.NewAsset("QuestPanel");
            panel.AddComponent<RectTransform>();
            Add<Button>(panel);
            GameObject description = Ui("Description", panel);
            Add<Text>(description);
            Set(Add<QuestDescriptionPanel>(panel), "_textWriter", Add<TextWritingEffectsScript>(description));
            pm.UI.questPanel = panel;

            // The notice of a completed quest (or a received dogma): it slides in, types its translated text and goes.
            GameObject notice = EngineLoop.NewAsset("NotificationPanel");
            notice.AddComponent<RectTransform>();
            NotificationPanel noticePanel = Add<NotificationPanel>(notice);
            GameObject noticeText = ((Text)Get(noticePanel, "_notificationText")).gameObject;
            Set(noticePanel, "_notificationTextTranslator", Add<TextFieldTranslater>(noticeText));
            Set(noticePanel, "_textWritingEffectsScript", Add<TextWritingEffectsScript>(noticeText));
            Add<Image>(((RectTransform)Get(noticePanel, "_FG_Part")).gameObject);
            Set(noticePanel, "_slideDuration", 0.5f);
            Set(noticePanel, "_writeDuration", 1f);
            Set(noticePanel, "_totalDisplayDuration", 4f);
            pm.UI.notificationPanelPrefab = noticePanel;

            GameObject pointer = EngineLoop.NewAsset("WorldQuestPointer");
            pointer.AddComponent<RectTransform>();
            Add<UIWorldSpaceObjectFollow>(pointer);
            Add<QuestPointerWorld>(pointer);
            pm.objectsToCreateIfNeeded.personObjectPrefabs.worldQuestPointer = pointer;
        }
    }
}
