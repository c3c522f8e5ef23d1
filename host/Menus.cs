// The shell's parts of the lobby scene and the mission HUD, as their scene files would hold them: the titles splash
// and subtitles link, the version label, the shortcuts' names, categories and pause keys, the main menu's Continue,
// Settings, Controls and Credits buttons, the settings, controls, glossary and credits windows, and the pause window's
// buttons.
using System.Collections.Generic;
using Cult;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Host.Build;

namespace Host
{
    public static class Menus
    {
        public static void Lobby(PersistentUIController ui, GameObject mainMenu, NetworkUI networkUI)
        {
            // This scene's own flow controller (a later copy of the scene brings one that then destroys itself).
            GameFlowController gfc = System.Array.Find(mainMenu.scene.GetRootGameObjects(), go => go.name == "GameFlowController").GetComponent<GameFlowController>();
            // One version asset, linked from the flow controller and the mechanics parameters.
            Set(gfc.versionSettings, "_version", "1.0.0.0");
            gfc.GameMechanicsParameters.versionSettings = gfc.versionSettings;
            gfc.GameMechanicsParameters.gameMechanics.playVideoClips = true;
            UserSettings.Shortcuts keys = gfc.userSettings.shortcuts;
            // Each shortcut is named (its save key) after its field and filed under the category its header names, as
            // the scene holds them.
            KeyShortcut.Category category = KeyShortcut.Category.Debug;
            foreach (System.Reflection.FieldInfo field in typeof(UserSettings.Shortcuts).GetFields())
            {
                if (field.GetCustomAttributes(typeof(HeaderAttribute), false).Length > 0)
                {
                    string header = ((HeaderAttribute)field.GetCustomAttributes(typeof(HeaderAttribute), false)[0]).header;
                    category = header == "Units/Buildings" ? KeyShortcut.Category.Units : header.StartsWith("Debug") ? KeyShortcut.Category.Debug : (KeyShortcut.Category)System.Enum.Parse(typeof(KeyShortcut.Category), header);
                }
                if (field.GetValue(keys) is KeyShortcut shortcut && string.IsNullOrEmpty(shortcut.name))
                {
                    shortcut.name = field.Name;
                    shortcut.category = category;
                }
            }
            keys.pauseIngame.keyCodes.Add(KeyCode.Escape);
            keys.activePause.keyCodes.Add(KeyCode.Space);

            // A short titles clip and its fade.
            SplashScreenDisplayer splash = gfc.splashScreenDisplayer;
            VideoClip titles = new VideoClip { name = "Titles", length = 0.4 };
            Set(splash, "_videoClip_H264", titles);
            Set(splash, "_fadeTime", 0.3f);
            Set(splash, "_fadeSpeed", 0.1f);
            Set(splash, "_skipButton", KeyCode.Escape);
            // Videos with subtitles show them through the flow controller's subtitles text.
            Add<Text>(gfc.subtitlesController.gameObject);
            Set(splash, "_subtitles", gfc.subtitlesController);

            Add<BuildVersionDisplay>(LobbyScene.Label(mainMenu, "Version", ""));
            // What the match leaves for the menu (won, summary to show) rides on the persistent canvas.
            Add<SavedData>(networkUI.gameObject);

            Button continueButton = LobbyScene.Button(mainMenu, "Continue", "CONTINUE", networkUI.ContinueGame);
            Add<HideBeforeAnySavedGames>(continueButton.gameObject);
            // The campaign and loading parts are left out of the skirmish-only build.
            foreach (string part in new[] { "Campaign", "Continue", "Load" })
            {
                Transform button = mainMenu.transform.Find(part);
                if (button != null)
                {
                    Set(Add<ObjectDisabler>(button.gameObject), "_disableOn", (EBuildType)(1 << (int)EBuildType.SkirmishOnlyBuild));
                }
            }

            Settings(ui, mainMenu);
            Controls(gfc.PrefabsManager, ui, mainMenu);
            Glossary(gfc.PrefabsManager, ui);
            Credits(gfc, ui, mainMenu);
        }

        private static HeaderWindowControler Window(GameObject window, string header)
        {
            HeaderWindowControler controler = Add<HeaderWindowControler>(window);
            Set(controler, "_headers", new List<GameObject> { LobbyScene.Label(window, "Header", header) });
            Set(controler, "_backButton", LobbyScene.Button(window, "Back", "BACK", controler.CloseWindow));
            return controler;
        }

        private static void Settings(PersistentUIController ui, GameObject mainMenu)
        {
            GameObject window = Ui("SettingsWindow", ui.gameObject, false);
            HeaderWindowControler settingsWindow = Window(window, "SETTINGS");
            SettingsWindowController controller = Add<SettingsWindowController>(window);
            foreach (ESetting setting in new[]
            {
                ESetting.MasterVolume, ESetting.MusicVolume, ESetting.GameplaySfxVolume, ESetting.VoiceVolume, ESetting.DialogVolume, ESetting.InterfaceSounds,
                ESetting.DisplayResolution, ESetting.Fullscreen, ESetting.SelectMonitor, ESetting.GraphicsQuality, ESetting.TextureQuality, ESetting.LightingQuality,
                ESetting.ShadowsQuality, ESetting.VerticalSync, ESetting.AntiAliasing, ESetting.Brightness, ESetting.Contrast, ESetting.AmbientOcclusion, ESetting.Bloom,
                ESetting.CameraEdgeScroll, ESetting.MouseEdgeScrollingSpeed, ESetting.DefaultUnitBarsDisplay, ESetting.AutoSaveInterval, ESetting.AzertyKeyboardLayout,
            })
            {
                SettingTile tile = Add<SettingTile>(Ui(setting.ToString(), window));
                Set(tile, "_optionType", setting);
                GameObject name = LobbyScene.Label(tile.gameObject, "Name", setting.ToString());
                Set(tile, "_settingNameText", Add<TextFieldTranslater>(name));
            }
            // The language row: its arrows step through the languages that the translation data holds.
            LanguageChanger language = Add<LanguageChanger>(Ui("Language", window));
            LobbyScene.Button(language.gameObject, "Previous", "<", language.LeftArrowClicked);
            LobbyScene.Button(language.gameObject, "Next", ">", language.RightArrowClicked);
            LobbyScene.Button(window, "Save", "SAVE", controller.SaveSettings);
            LobbyScene.Button(window, "RestoreDefault", "RESTORE DEFAULTS", controller.RestoreDefaultSettings);
            Set(ui, "settingsWindow", settingsWindow);
            LobbyScene.Button(mainMenu, "Settings", "SETTINGS", () => window.SetActive(true));
        }

        // The controls window: a list per shortcut category (the debug ones shown with cheats on); each row's key
        // button listens for a new key when clicked.
        private static void Controls(PrefabsManager pm, PersistentUIController ui, GameObject mainMenu)
        {
            KeyButtonCatcher catcher = (KeyButtonCatcher)Get(pm.UI.shortcutItem, "_changeShortcutButton");
            Add<Button>(catcher.gameObject);
            Trigger(Add<UnityEngine.EventSystems.EventTrigger>(catcher.gameObject), UnityEngine.EventSystems.EventTriggerType.PointerClick, catcher.ButtonClicked);

            GameObject window = Ui("ControlsWindow", ui.gameObject, false);
            HeaderWindowControler controlsWindow = Window(window, "CONTROLS");
            ControlsWindowController controller = Add<ControlsWindowController>(window);
            List<ControlsCategory> categories = new List<ControlsCategory>();
            List<ControlsCategory> debugCategories = new List<ControlsCategory>();
            foreach (KeyShortcut.Category category in System.Enum.GetValues(typeof(KeyShortcut.Category)))
            {
                ControlsCategory list = Add<ControlsCategory>(Ui(category.ToString(), window));
                Set(list, "category", category);
                Set(list, "contentParent", list.transform);
                (category == KeyShortcut.Category.Debug ? debugCategories : categories).Add(list);
            }
            Set(controller, "_categories", categories);
            Set(controller, "_debugCategories", debugCategories);
            LobbyScene.Button(window, "RestoreDefault", "RESTORE DEFAULTS", controller.RestoreDefault);
            Set(ui, "controlsWindow", controlsWindow);
            LobbyScene.Button(mainMenu, "Controls", "CONTROLS", () => window.SetActive(true));
        }

        private static void Glossary(PrefabsManager pm, PersistentUIController ui)
        {
            // Each descriptor's glossary category, by its kind.
            Entries(pm.onMapObjectDescriptors.personDescriptors, GlossaryItemHeader.Category.Units);
            Entries(pm.onMapObjectDescriptors.buildingDescriptors, GlossaryItemHeader.Category.Structures);
            Entries(pm.actionDescriptors, GlossaryItemHeader.Category.Skills);
            Entries(pm.dogmaDescriptors, GlossaryItemHeader.Category.Dogma);
            Entries(pm.factionDescriptors, GlossaryItemHeader.Category.Factions);
            // The "new entry" notice is a button that opens the entry; its animator shows it, and the show starts its
            // letter-by-letter write.
            GlossaryDescriptionPanel notice = pm.UI.glossaryDescription;
            Add<Button>(notice.gameObject);
            notice.animator = Add<Animator>(notice.gameObject);
            AnimationClip show = new AnimationClip { name = "Show", length = 0.5f, events = new[] { new AnimationEvent { functionName = "WriteText" } } };
            notice.animator.runtimeAnimatorController = new RuntimeAnimatorController { name = "GlossaryNotice", animationClips = new[] { show }, entryState = show.name };
            // Each category header's buttons open and close its list.
            GlossaryItemHeader header = pm.UI.glossaryItemHeader;
            ((Button)Get(header, "_openButton")).onClick.AddListener(header.Open);
            ((Button)Get(header, "_closeButton")).onClick.AddListener(header.Close);
            GlossaryWindowController glossary = (GlossaryWindowController)Get(ui, "_glossaryController");
            // The categories' names, and the name a locked entry shows.
            foreach (GlossaryItemHeader.Category category in System.Enum.GetValues(typeof(GlossaryItemHeader.Category)))
            {
                Set(glossary, "_" + category.ToString().ToLowerInvariant(), category == GlossaryItemHeader.Category.None ? "???" : category.ToString());
            }
            Set(ui, "glossaryWindow", Window(glossary.gameObject, "GLOSSARY"));
            // The skills and dogmas art sits in a frame of its own, shown and hidden with it.
            Image skillArt = (Image)Get(glossary, "_imageForSkillsAndDogmas");
            skillArt.transform.SetParent(Ui("SkillsAndDogmasFrame", glossary.gameObject).transform, false);
        }

        private static void Entries(object set, GlossaryItemHeader.Category category)
        {
            for (System.Type t = set.GetType(); t != null; t = t.BaseType)
            {
                foreach (System.Reflection.FieldInfo field in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(set) is BaseDescriptor descriptor && descriptor.glossaryEntryType == GlossaryItemHeader.Category.None)
                    {
                        descriptor.glossaryEntryType = category;
                    }
                }
            }
        }

        private static void Credits(GameFlowController gfc, PersistentUIController ui, GameObject mainMenu)
        {
            gfc.PrefabsManager.creditsData = new List<PrefabsManager.CreditsEntry>
            {
                new PrefabsManager.CreditsEntry("Studio", "Programming", "First Person"),
                new PrefabsManager.CreditsEntry("Studio", "Programming", "Second Person"),
                new PrefabsManager.CreditsEntry("Studio", "Art", "Third Person"),
                new PrefabsManager.CreditsEntry("Publisher", "", "Fourth Person"),
            };
            GameObject window = Ui("CreditsWindow", ui.gameObject, false);
            CreditsWindowController credits = Add<CreditsWindowController>(window);
            RectTransform viewport = Ui("Viewport", window).GetComponent<RectTransform>();
            viewport.sizeDelta = new Vector2(800f, 600f);
            RectTransform content = Ui("Content", viewport.gameObject).GetComponent<RectTransform>();
            content.sizeDelta = new Vector2(800f, 400f);
            Set(credits, "_viewportRectTransform", viewport);
            Set(credits, "_creditsContentTransform", content);
            Set(credits, "_animationPixelsPerSecond", 60f);
            foreach (string entry in new[] { "_entryCompanyPrefab", "_entryPositionPrefab", "_entryPersonPrefab" })
            {
                GameObject prefab = EngineLoop.NewAsset(entry.Substring(1, entry.Length - 7));
                prefab.AddComponent<RectTransform>();
                Add<Text>(prefab);
                Set(credits, entry, prefab);
            }
            Set(ui, "_creditsWindowController", credits);
            LobbyScene.Button(window, "Back", "BACK", () => window.SetActive(false));
            LobbyScene.Button(mainMenu, "Credits", "CREDITS", () => window.SetActive(true));
        }

        // The pause window's buttons, each calling the HUD controller as the window's buttons do.
        public static void PauseWindow(MainUIControler mainUi)
        {
            GameObject pause = mainUi.pauseWindow;
            LobbyScene.Label(pause, "Title", "PAUSED");
            LobbyScene.Button(pause, "Resume", "RESUME", mainUi.DisablePauseWindow);
            LobbyScene.Button(pause, "Settings", "SETTINGS", mainUi.ShowSettingsWindow);
            LobbyScene.Button(pause, "Controls", "CONTROLS", mainUi.ShowControlsWindow);
            LobbyScene.Button(pause, "Glossary", "GLOSSARY", mainUi.ShowGlossaryWindow);
            LobbyScene.Button(pause, "Restart", "RESTART", mainUi.RestartGame);
            LobbyScene.Button(pause, "MainMenu", "MAIN MENU", mainUi.GoToMainMenu);
            LobbyScene.Button(pause, "Exit", "EXIT", mainUi.ExitGame);
        }
    }
}
