/*
 * Drives the running program through its front end by sending text commands to Host.Program.Run
 * (clicks on object paths, key presses, waits, screen dumps) and checking what the scene objects,
 * the user settings and the returned screen text hold afterwards. Every test runs inside Boot, or
 * directly inside Booted or Skirmish from the statically imported SkirmishPlay, all with the
 * folder name "menu-jobs". Several tests call EngineLoop.Reset and then Host.Program.Start inside
 * one test to boot a second time over the same data folder, so only what was written to disk
 * carries over. The "EngineLoop" collection keeps xUnit from running these tests in parallel with
 * others in that collection, which matters because they share static singletons such as
 * GameFlowController.i and CGC.i and the process environment.
 */
using System;
using System.IO;
using System.Linq;
using Cult;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

using static Game.Tests.SkirmishPlay;

namespace Game.Tests
{
    // The shell's jobs as a user meets them: the start with its titles and version, the main menu, the settings,
    // glossary and credits windows, the pause menu of a running skirmish, and the build type read from the shipped
    // file.
    [Collection("EngineLoop")]
    public class MenuJobsTests
    {
        /// <summary>
        /// Sends one command line to the host and returns its text reply; the tests read that reply
        /// both as a "screen" dump and as the error text of a failed click, such as the "no active
        /// object" checked below.
        /// </summary>
        private static string Run(string line)
        {
            return Host.Program.Run(line);
        }

        // Boots the program with a fresh data folder (and, if given, other StreamingAssets files), runs the test,
        // tidies up.
        private static void Boot(Action test, string buildType = null)
        {
            try
            {
                // The second lambda gets the data folder path to prepare before the test; the
                // first ignores the path and only runs the test.
                Booted("menu-jobs", data => test(), data =>
                {
                    if (buildType != null)
                    {
                        string assets = Path.Combine(data, "StreamingAssets");
                        Directory.CreateDirectory(assets);
                        // The JSON is built by concatenation, so the build type must be a plain
                        // enum name with no quotes in it; "ShowcaseBuild" gives
                        // {"buildType":"ShowcaseBuild"}.
                        File.WriteAllText(Path.Combine(assets, "type.json"), "{\"buildType\":\"" + buildType + "\"}");
                        File.WriteAllText(Path.Combine(assets, "version.json"), "{\"version\":\"1.0.0.0\"}");
                        // Tells the booted program which folder holds the two files just written.
                        Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", assets);
                    }
                });
            }
            finally
            {
                // Done in finally so a failing test does not leave the next one reading this
                // folder; a null value removes the variable.
                Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", null);
            }
        }

        [Fact]
        public void BootPlaysTheTitlesOfTheShippedProductionBuildAndShowsTheVersion()
        {
            Boot(() =>
            {
                GameFlowController flow = GameFlowController.i;
                Assert.Equal(EBuildType.ProductionBuild, flow.versionSettings.BuildType);
                Assert.True(flow.titlesSplashScreenShown);
                // Passing true lets GetComponentInChildren find the player on an inactive object,
                // which the displayer is by now.
                VideoPlayer player = flow.splashScreenDisplayer.GetComponentInChildren<VideoPlayer>(true);
                Assert.Equal("Titles", player.clip.name);
                Assert.Equal(0.7f, player.targetCameraAlpha, 3); // the clip ran out and three fade steps followed
                Assert.False(flow.splashScreenDisplayer.gameObject.activeSelf, "the titles faded away");
                string screen = Run("screen");
                // The version label must show the number from the version file with the "Version "
                // prefix.
                Assert.Contains("MainMenu/Version: Version 1.0.0.0", screen);
                Assert.DoesNotContain("CLOSED BETA", screen);
            });
        }

        [Fact]
        public void MainMenuHidesContinueWithoutSavesAndExitsOnlyWhenConfirmed()
        {
            Boot(() =>
            {
                // A fresh data folder holds no saves, so the Continue button starts inactive.
                Assert.False(GameObject.Find("MainMenu").transform.Find("Continue").gameObject.activeSelf);
                // Clicking an inactive object does not throw; the host reports it in its reply.
                Assert.Contains("no active object", Run("click MainMenu/Continue"));

                Run("click MainMenu/Exit");
                string screen = Run("screen");
                Assert.Contains("Popup/_titleText: Exit", screen);
                Assert.Contains("Popup/_contentText: Do you want to leave the game?", screen);
                Assert.Contains("Popup/_leftButtonLabel: No", screen);
                // The left button is the one labelled No.
                Run("click Canvas/PersistentUI/Popup/_leftButton");
                Assert.False(EngineLoop.QuitRequested);
                // GameObject.Find returns null for an inactive or destroyed object, so this proves
                // the popup closed.
                Assert.Null(GameObject.Find("Canvas/PersistentUI/Popup"));
                Run("click MainMenu/Exit");
                Run("key Escape"); // Escape answers No too
                Assert.False(EngineLoop.QuitRequested);
                Assert.Null(GameObject.Find("Canvas/PersistentUI/Popup"));

                Run("click MainMenu/Exit");
                // Only the right button confirms, and only then is a quit requested.
                Run("click Canvas/PersistentUI/Popup/_rightButton");
                Assert.True(EngineLoop.QuitRequested);
            });
        }

        [Fact]
        public void SettingsChangedInTheWindowAreSavedAndReadAtTheNextStart()
        {
            Boot(() =>
            {
                UserSettings settings = GameFlowController.i.userSettings;
                Assert.Equal(1f, settings.masterVolume);
                Run("click MainMenu/Settings");
                // One step down takes the volume from 1 to 0.9, so a step is 0.1 and the label
                // then reads 90.
                Run("click Canvas/PersistentUI/SettingsWindow/MasterVolume/_previousButton");
                Run("click Canvas/PersistentUI/SettingsWindow/GraphicsQuality/_nextButton");
                Assert.Equal(0.9f, settings.masterVolume, 3);
                // The level is kept rather than hard-coded, since where the next step lands
                // depends on the engine's quality levels, and it must already match
                // QualitySettings.
                int quality = settings.GraphicsQuality;
                Assert.Equal(QualitySettings.GetQualityLevel(), quality);
                Assert.Contains("MasterVolume/_currentChoiceText: 90", Run("screen"));
                Run("click Canvas/PersistentUI/SettingsWindow/Save");
                // Save writes gameSettings.dat under the persistent data path.
                Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "gameSettings.dat")));

                // A second boot over the same folder, so the values below can only come back
                // through the saved file.
                EngineLoop.Reset();
                Host.Program.Start();
                settings = GameFlowController.i.userSettings;
                Assert.Equal(0.9f, settings.masterVolume, 3);
                Assert.Equal(quality, settings.GraphicsQuality);
            });
        }

        // The pause key's row in the open controls window.
        private static GameObject PauseRow()
        {
            // First throws if no row is labelled Pause, so a renamed label fails here.
            return GameObject.Find("Canvas/PersistentUI/ControlsWindow/Utilities").GetComponentsInChildren<ShortcutItem>()
                .First(item => item.transform.Find("_labelText").GetComponent<UnityEngine.UI.Text>().text == "Pause").gameObject;
        }

        [Fact]
        public void AKeyCaughtInTheControlsWindowRebindsThePauseAndIsKeptForTheNextStart()
        {
            Boot(() =>
            {
                Run("click MainMenu/Controls");
                GameObject row = PauseRow();
                UnityEngine.UI.Text keyText = row.transform.Find("_changeShortcutButton/_shortcutText").GetComponent<UnityEngine.UI.Text>();
                // The default pause key is Escape, shown as "Esc".
                Assert.Equal("Esc", keyText.text);

                // Clicking the change button sets the row waiting for a key; the next key press
                // becomes the binding.
                UnityEngine.EventSystems.EventSystem.Click(row.transform.Find("_changeShortcutButton").gameObject);
                Run("key P");
                Assert.Equal("P", keyText.text);
                // The binding then holds exactly one key, P, in place of Escape.
                Assert.Equal(new[] { KeyCode.P }, GameFlowController.i.userSettings.shortcuts.pauseIngame.keyCodes);

                EngineLoop.Reset();
                Host.Program.Start();
                Assert.Equal(new[] { KeyCode.P }, GameFlowController.i.userSettings.shortcuts.pauseIngame.keyCodes);
            });
        }

        [Fact]
        public void SkirmishOnlyBuildReadFromTheFileShowsTheBetaPopupAndDropsTheCampaign()
        {
            Boot(() =>
            {
                GameFlowController flow = GameFlowController.i;
                Assert.Equal(EBuildType.SkirmishOnlyBuild, flow.versionSettings.BuildType);
                // This build skips the titles.
                Assert.False(flow.titlesSplashScreenShown);
                string screen = Run("screen");
                Assert.Contains("Popup/_titleText: SKIRMISH CLOSED BETA", screen);
                // The campaign and load buttons are absent from the screen dump while skirmish
                // stays.
                Assert.DoesNotContain("MainMenu/Campaign", screen);
                Assert.DoesNotContain("MainMenu/Load", screen);
                Assert.Contains("MainMenu/Skirmish", screen);
            }, "SkirmishOnlyBuild");
        }

        [Fact]
        public void ShowcaseBuildKeepsTheControlsFromBeingRebound()
        {
            Boot(() =>
            {
                Assert.Equal(EBuildType.ShowcaseBuild, GameFlowController.i.versionSettings.BuildType);
                Assert.Contains("MainMenu/Campaign", Run("screen"));
                Run("click MainMenu/Controls");
                GameObject keyButton = PauseRow().transform.Find("_changeShortcutButton").gameObject;
                // In this build the change button cannot be used.
                Assert.False(keyButton.GetComponent<UnityEngine.UI.Button>().interactable);
                // The click and key are still sent to prove they change nothing: the pause key
                // stays Escape.
                UnityEngine.EventSystems.EventSystem.Click(keyButton);
                Run("key P");
                Assert.Equal(new[] { KeyCode.Escape }, GameFlowController.i.userSettings.shortcuts.pauseIngame.keyCodes);
                // Assert.False on a GameObject uses Unity's bool conversion, which is false for
                // the null Find returns when the hint is not shown.
                Assert.False(GameObject.Find("Canvas/PersistentUI/ControlsWindow/_hintText"));
            }, "ShowcaseBuild");
        }

        [Fact]
        public void EscapePausesTheSkirmishSlowMotionSlowsItAndTheMenuLeadsBackToTheMainMenu()
        {
            Boot(() =>
            {
                StartSkirmish();
                MainUIControler hud = CGC.i.uiController;
                // Escape opens the pause window and stops time completely.
                Run("key Escape");
                Assert.True(hud.pauseWindow.activeSelf);
                Assert.Equal(0f, Time.timeScale);
                Run("key Escape");
                Assert.False(hud.pauseWindow.activeSelf);
                // The check waits a second and allows two decimals, so a return to full speed
                // spread over some frames still passes.
                Run("wait 1");
                Assert.Equal(1f, Time.timeScale, 2);

                // Space switches slow motion on and a second Space switches it off.
                Run("key Space");
                Run("wait 1");
                Assert.True(CGC.i.timeController.IsInSlowMotion);
                // Compared with the configured scale rather than a fixed number.
                Assert.Equal(GameFlowController.i.GameMechanicsParameters.timePeriods.slowMotionTimeScale, Time.timeScale, 2);
                Run("key Space");
                Run("wait 1");
                Assert.Equal(1f, Time.timeScale, 2);

                Run("key Escape");
                // Leaving for the main menu asks first; the right button confirms.
                Run("click HUD/pauseWindow/MainMenu");
                Assert.Contains("Popup/_titleText: Main menu", Run("screen"));
                Run("click Canvas/PersistentUI/Popup/_rightButton");
                // Ten seconds lets the skirmish scene go away before the menu is checked.
                Run("wait 10");
                string screen = Run("screen");
                Assert.Contains("MainMenu/Title: MAIN MENU", screen);
                Assert.Null(GameObject.Find("HUD"));
                // CGC.i itself still answers but holds no UI controller any more.
                Assert.Null(CGC.i.uiController);
            });
        }

        [Fact]
        public void GlossaryOpenedFromThePauseMenuListsEveryCategoryAndEntryAndEscapeClosesItFirst()
        {
            Boot(() =>
            {
                StartSkirmish();
                Run("key Escape");
                Run("click HUD/pauseWindow/Glossary");
                GameObject window = GameObject.Find("Canvas/PersistentUI/GlossaryWindow");
                Assert.True(window.activeInHierarchy);
                GlossaryItemHeader[] headers = window.GetComponentsInChildren<GlossaryItemHeader>(true);
                // One header is expected for every Category value but one, hence Length - 1.
                Assert.Equal(Enum.GetValues(typeof(GlossaryItemHeader.Category)).Length - 1, headers.Length);
                // Entries exist in the window even when none are unlocked, which is why inactive
                // children are included.
                Assert.NotEmpty(window.GetComponentsInChildren<GlossaryItem>(true));
                Assert.DoesNotContain("GlossaryWindow/_glossaryItemName", Run("screen")); // a skirmish unlocks no entries

                // Escape closes only the topmost window, the glossary, and leaves the game paused.
                Run("key Escape");
                Assert.False(window.activeSelf);
                Assert.True(CGC.i.uiController.pauseWindow.activeSelf, "the pause window is still open under it");
                Assert.Equal(0f, Time.timeScale);
            });
        }

        [Fact]
        public void GlossaryEntriesOfTheUnitsMetInACampaignMissionAreUnlockedAndShown()
        {
            Boot(() =>
            {
                // Starts the selected campaign level, waits for it to load and passes the key
                // prompt with Return.
                Run("click MainMenu/Campaign");
                Run("click Canvas/PersistentUI/LevelSelectionWindow/Start");
                Run("wait 15");
                Run("key Return");
                Run("wait 5");
                // After five seconds of play the prophet's glossary entry is among the unlocked
                // ones.
                Assert.Contains(CGC.i.userProgress.UnlockedGlosaryDescriptors, d => d.DisplayedName == "Prophet");

                Run("key Escape");
                Run("click HUD/pauseWindow/Glossary");
                string screen = Run("screen");
                // The first category with entries opens: the structures, with the HQ the units saw.
                Assert.Contains("GlossaryWindow/_glossaryItemName: HQ", screen);
                Assert.Contains("GlossaryWindow/_firstDescription: HQ.", screen);
            });
        }

        [Fact]
        public void CreditsButtonShowsTheCreditsDataScrolling()
        {
            Boot(() =>
            {
                Run("click MainMenu/Credits");
                string screen = Run("screen");
                // The credits rows are clones of the company, position and person entries filled
                // from the credits data.
                Assert.Contains("entryCompany(Clone): Studio", screen);
                Assert.Contains("entryPosition(Clone): Art", screen);
                Assert.Contains("entryPerson(Clone): Fourth Person", screen);
                RectTransform content = GameObject.Find("Canvas/PersistentUI/CreditsWindow/Viewport/Content").GetComponent<RectTransform>();
                float start = content.anchoredPosition.y;
                Run("wait 2");
                // The content moves up 120 units in two seconds, that is 60 a second; precision 0
                // compares whole units.
                Assert.Equal(start + 120f, content.anchoredPosition.y, 0);
            });
        }

        [Fact]
        public void RestartFromThePauseMenuStartsTheSkirmishAfresh()
        {
            Boot(() =>
            {
                StartSkirmish();
                // Kept to show after the restart that a new launcher took its place.
                NetworkSceneLauncher first = CGC.i.NetworkSceneLauncher;
                Run("key Escape");
                Run("click HUD/pauseWindow/Restart");
                Assert.Contains("Popup/_titleText: Restart", Run("screen"));
                Run("click Canvas/PersistentUI/Popup/_rightButton");
                // The restart reloads the map and stops at the key prompt, which Return passes.
                Run("wait 20");
                Assert.Contains("PRESS ANY KEY", Run("screen"));
                Run("key Return");
                Run("wait 2");
                Assert.NotSame(first, CGC.i.NetworkSceneLauncher);
                Assert.True(CGC.i.NetworkSceneLauncher.gameLaunched);
                Assert.Equal(1f, Time.timeScale, 2);
                Assert.False(CGC.i.uiController.pauseWindow.activeSelf);
                // Player 2 gets its prophet again in the fresh skirmish.
                Assert.NotNull(CGC.i.PlayersControler.Player2.prophet);
            });
        }

        // A node of the closing story of the last mission, as its scene holds it.
        private static T StoryNode<T>(GameObject story, string id) where T : StoryObject
        {
            // Builds the two-way link the story objects use: the descriptor and the object name
            // each other both by ID and by reference, and the node sits under the story object.
            GameObject node = new GameObject(id);
            node.transform.SetParent(story.transform, false);
            StoryObjectDescriptor descriptor = node.AddComponent<StoryObjectDescriptor>();
            descriptor.ID = id;
            T storyObject = node.AddComponent<T>();
            storyObject.IDOfDescriptor = id;
            storyObject.descriptorOfThisObject = descriptor;
            descriptor.storyObject = storyObject;
            return storyObject;
        }

        [Fact]
        public void OutroPlaysOnTheVideoPlayerThenTheCreditsLeadBackToTheMainMenu()
        {
            Boot(() =>
            {
                StartSkirmish();
                // The outro job; the trigger that waits for the outro to end and then runs the credits job.
                GameObject story = new GameObject("ClosingStory");
                PlayOutroJob outro = StoryNode<PlayOutroJob>(story, "Outro");
                // A five-second clip made in code; only its name and length matter here.
                outro.clipH264 = new VideoClip { name = "Outro", length = 5.0 };
                OutroFinishedTrigger finished = StoryNode<OutroFinishedTrigger>(story, "OutroFinished");
                // The trigger watches this outro job for its end.
                finished.playOutroJob = outro;
                ShowCreditsJob credits = StoryNode<ShowCreditsJob>(story, "Credits");
                // The trigger's descriptor lists the credits job in its outs, which is how
                // finishing the outro reaches the credits.
                finished.descriptorOfThisObject.outs.Add(credits.descriptorOfThisObject);

                outro.activate(); // as the story step before it does
                Run("wait 1");
                SplashScreenDisplayer splash = GameFlowController.i.splashScreenDisplayer;
                VideoPlayer player = splash.GetComponentInChildren<VideoPlayer>(true);
                Assert.True(splash.gameObject.activeSelf);
                Assert.Equal("Outro", player.clip.name);
                Assert.True(player.isPlaying);
                Assert.False(GameObject.Find("Canvas/PersistentUI/CreditsWindow"));

                // Eight more seconds is longer than the five-second clip, so by now the outro must
                // have ended and the credits opened.
                Run("wait 8");
                Assert.False(splash.gameObject.activeSelf, "the outro ended");
                Assert.True(credits.activated);
                Assert.Contains("CreditsWindow/Back/Text: Exit to main menu", Run("screen"));
                // The credits Back button leads out to the main menu.
                Run("click Canvas/PersistentUI/CreditsWindow/Back");
                Run("wait 10");
                Assert.Contains("MainMenu/Title: MAIN MENU", Run("screen"));
                Assert.False(GameObject.Find("Canvas/PersistentUI/CreditsWindow"));
            });
        }

        [Fact]
        public void ContinueAppearsOnceTheSkirmishIsSavedAndLoadsItBack()
        {
            Boot(() =>
            {
                StartSkirmish();
                Run("key Escape");
                Run("click HUD/pauseWindow/Save");
                // Two seconds lets the save finish before leaving.
                Run("wait 2");
                Run("click HUD/pauseWindow/MainMenu");
                Run("click Canvas/PersistentUI/Popup/_rightButton");
                Run("wait 10");
                // With a save on disk the Continue button now shows on the main menu.
                Assert.Contains("MainMenu/Continue/Text: CONTINUE", Run("screen"));

                Run("click MainMenu/Continue");
                Run("wait 20");
                Assert.Contains("PRESS ANY KEY", Run("screen"));
                // Continue loads that save, and the map is still marked as a skirmish.
                Assert.True(GameFlowController.i.LoadedFromSaveFile);
                Assert.True(CGC.i.mapSettings.isSkirmish);
            });
        }

        [Fact]
        public void UnreadableSettingsFileAndTheRestoreButtonBothGiveTheDefaults()
        {
            // Uses Booted directly because the setup writes a broken settings file and the test
            // reads the data folder.
            Booted("menu-jobs", data =>
            {
                UserSettings settings = GameFlowController.i.userSettings;
                Assert.Equal(1f, settings.masterVolume);
                // The unreadable file was replaced by one the program wrote, holding this marker.
                Assert.Contains("\"fileExists\": \"exists\"", File.ReadAllText(Path.Combine(data, "gameSettings.dat")));

                Run("click MainMenu/Settings");
                Run("click Canvas/PersistentUI/SettingsWindow/MasterVolume/_previousButton");
                Run("click Canvas/PersistentUI/SettingsWindow/MasterVolume/_previousButton");
                // Two steps down from 1 give 0.8.
                Assert.Equal(0.8f, settings.masterVolume, 3);
                Run("click Canvas/PersistentUI/SettingsWindow/RestoreDefault");
                // Restoring only asks; nothing changes until the popup is confirmed.
                Assert.Equal(0.8f, settings.masterVolume, 3);
                Run("click Canvas/PersistentUI/Popup/_rightButton");
                Assert.Equal(1f, settings.masterVolume);
                Assert.Contains("MasterVolume/_currentChoiceText: 100", Run("screen"));
            }, data =>
            {
                // The folder may not exist before boot, so it is made before writing into it.
                Directory.CreateDirectory(data);
                File.WriteAllText(Path.Combine(data, "gameSettings.dat"), "{ not settings");
            });
        }

        [Fact]
        public void APauseDuringSlowMotionResumesIntoSlowMotion()
        {
            Boot(() =>
            {
                StartSkirmish();
                // Slow motion is on before the pause, so resuming must return to it.
                Run("key Space");
                Run("key Escape");
                Assert.Equal(0f, Time.timeScale);
                Run("key Space"); // ignored while paused
                Run("key Escape");
                Run("wait 1");
                // The Space pressed while paused did not switch slow motion off.
                Assert.True(CGC.i.timeController.IsInSlowMotion);
                Assert.Equal(GameFlowController.i.GameMechanicsParameters.timePeriods.slowMotionTimeScale, Time.timeScale, 2);
            });
        }

        // The citizen is one the underground entrance let out, so it is loaded after the prophet that converts it.
        [Fact]
        public void ASkirmishSavedWhileACitizenIsBeingConvertedLoadsWithTheConversionUnderWay()
        {
            // Skirmish hands over player 1 and its prophet in a started match.
            Skirmish("menu-jobs", (p1, prophet) =>
            {
                // Lets the match run so neutral citizens are out on the map.
                Run("wait 25");
                // A left click at the prophet's ground position, formatted by Xz, selects it.
                Run("mouse left " + Xz(prophet.transform.position));
                // Only persons after the prophet in the list are searched, so the citizen comes
                // later in that list; First throws if there is none.
                PersonObject citizen = CGC.i.PersonManager.Persons.Skip(CGC.i.PersonManager.Persons.IndexOf(prophet) + 1).First(p => p.Cult.IsNeutral && p.PersonType == EPersonType.ModelCitizen);
                // At most 300 rounds of 0.2 seconds, 60 seconds of play, until the citizen's state
                // machine enters the being-converted state.
                for (int i = 0; i < 300 && !(citizen.GetComponent<Cult.StateMachine.PersonStateMachine>().CurrentState is Cult.StateMachine.BeingConvertedState); i++)
                {
                    // The order is sent again only when the prophet's target is not the citizen.
                    if (prophet.Target != citizen)
                    {
                        Order(citizen);
                    }
                    Run("wait 0.2");
                }
                // Two more seconds let the conversion run on before saving.
                Run("wait 2");
                foreach (string line in new[] { "key Escape", "click HUD/pauseWindow/Save", "wait 2" })
                {
                    Run(line);
                }
                // The ID is read before leaving, since after the load the citizen is found only
                // through it.
                string id = citizen.SavingID;
                foreach (string line in new[] { "click HUD/pauseWindow/MainMenu", "click Canvas/PersistentUI/Popup/_rightButton", "wait 10", "click MainMenu/Continue", "wait 20" })
                {
                    Run(line);
                }
                Assert.Contains("PRESS ANY KEY", Run("screen"));
                OnMapObject loaded = CGC.i.PersonManager.FindOnMapObjectBySavingId(id);
                // The loaded prophet of player 1 must target the very object loaded for the
                // citizen.
                Assert.Same(loaded, CGC.i.PlayersControler.Player1.prophet.Target);
                Assert.IsType<Cult.StateMachine.BeingConvertedState>(loaded.GetComponent<Cult.StateMachine.PersonStateMachine>().CurrentState);

                Run("key Return");
                Run("wait 2");
                // After the key prompt the loaded game launches.
                Assert.True(CGC.i.NetworkSceneLauncher.gameLaunched);
            });
        }

        // The second starting point puts the player's HQ and prophet where the computer's start at the first (east).
        [Fact]
        public void SkirmishTilesSetTheComputersDifficultyThePlayersCreedAndStartingPointOfTheStartedGame()
        {
            Boot(() =>
            {
                Run("click MainMenu/Skirmish");
                // Two steps up on the computer's difficulty reach Hard.
                Run("click Canvas/PersistentUI/SkirmishWindow/Difficulty2/_nextButton");
                Run("click Canvas/PersistentUI/SkirmishWindow/Difficulty2/_nextButton");
                // One step back on the player's creed gives Light Bringers.
                Run("click Canvas/PersistentUI/SkirmishWindow/Creed1/_previousButton");
                // One step on the sides choice gives the second starting point.
                Run("click Canvas/PersistentUI/SkirmishWindow/SwitchSides/_nextButton");
                string screen = Run("screen");
                Assert.Contains("SkirmishWindow/Creed1/_currentChoiceText: Light Bringers", screen);
                Assert.Contains("SkirmishWindow/SwitchSides/_currentChoiceText: Second", screen);
                StartSkirmish();

                Player p1 = CGC.i.PlayersControler.Player1;
                Player p2 = CGC.i.PlayersControler.Player2;
                Assert.Equal(global::Cult.Cult.AvailableCults.LightBringers, p1.Cult.cultObject.cultType);
                Assert.Equal(ComputerPlayer.EDifficulty.Hard, ((ComputerPlayer)p2).AiDifficulty.difficulty);
                // The player's HQ stands at x 40 and the computer's at x -40, both at z -30.
                Assert.Equal(new Vector3(40f, 0f, -30f), ((HQ)Get(p1.Team, "Hq")).transform.position);
                Assert.Equal(new Vector3(-40f, 0f, -30f), ((HQ)Get(p2.Team, "Hq")).transform.position);
                // The prophet starts five units south of its HQ.
                Assert.Equal(new Vector3(40f, 0f, -35f), p1.prophet.transform.position);
            });
        }

        [Fact]
        public void AiVersusAiStartsTwoComputerPlayersThatBothPlay()
        {
            Boot(() =>
            {
                Run("click MainMenu/Skirmish");
                // AI versus AI starts the game straight from the skirmish window.
                Run("click Canvas/PersistentUI/SkirmishWindow/AiVsAi");
                Run("wait 15");
                Run("key Return");
                // A minute of play gives both computer players time to act.
                Run("wait 60");

                Player[] sides = { CGC.i.PlayersControler.Player1, CGC.i.PlayersControler.Player2 };
                Assert.All(sides, side => Assert.IsAssignableFrom<ComputerPlayer>(side));
                // Player 1 stays the local player even though a computer plays it.
                Assert.Same(sides[0], CGC.i.PlayersControler.localPlayer);
                // Each side must have less than 1500 money after that minute; the failure message
                // reads this as that side having spent nothing.
                Assert.All(sides, side => Assert.True(side.Cult.Money < 1500, side.name + " spends nothing"));
            });
        }
    }
}
