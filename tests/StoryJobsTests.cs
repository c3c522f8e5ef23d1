using System;
using System.IO;
using Cult;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The story, tutorial and presentation jobs, reached from the main menu through the host: the tutorial mission
    // (its video, splash window, talking head, tutorial step and quest) and the skirmish's story.
    [Collection("EngineLoop")]
    public class StoryJobsTests
    {
        // Boots to the main menu and runs the test; the engine loop is reset after.
        private static void Play(Action test)
        {
            SkirmishPlay.Booted("story-test", data => test());
        }

        private static string Run(params string[] commands)
        {
            string output = "";
            foreach (string line in commands)
            {
                output = Host.Program.Run(line);
            }
            return output;
        }

        private static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        // The tutorial from the main menu, past the loading screen and its mission video (skipped with Esc).
        private static void StartTutorial()
        {
            Run("click MainMenu/Tutorial", "wait 15", "key Return", "wait 11", "key Escape", "wait 3");
        }

        // Job 32: the tutorial's story graph runs trigger → flow → job → quest → job as the player plays it; its
        // reward unblocks the prophet's god's ray, whose button the panel then shows.
        [Fact]
        public void TutorialStoryGivesTheWalkQuestAndRewardsItsCompletion()
        {
            Play(() =>
            {
                StartTutorial();
                Run("click HUD/tutorialSplashWindowController/confirmButton", "wait 4", "drag -46 -29 -28 -40");
                string panel = Run("key F1", "wait 1", "screen");
                Assert.Contains("abilities/Slot 1/BoilingBloodAction", panel);
                Assert.DoesNotContain("GodsRayAction", panel);
                Quest quest = Assert.Single(CGC.i.StoryControler.activeQuests);
                Assert.IsType<RangeQuest>(quest);
                Assert.NotNull(quest.myQuestPanel);

                Run("mouse right 0 -20");
                // Done, the quest's notice slides in on the HUD, types its text and keeps it for most of its 4 s. The
                // notice runs in real time: the game paused (Esc) once it shows, it still ends.
                int shown = 0;
                for (int i = 0; i < 40; i++)
                {
                    bool showing = Run("wait 0.5", "screen").Contains("NotificationPanel(Clone)/_notificationText:  Quest");
                    if (showing && shown++ == 0)
                    {
                        Run("key Escape");
                    }
                }
                Assert.Equal(0f, Time.timeScale);
                Assert.True(shown >= 5, "the quest's completion is noticed for its display time");
                Assert.DoesNotContain("_notificationText:  Quest", Run("screen"));
                Assert.Empty(CGC.i.StoryControler.activeQuests);
                Run("key Escape");
                // The cutscene skipped and the prophet clicked again, its panel holds the unblocked ray.
                Run("key Space", "wait 1", "key Space", "wait 1");
                Run("mouse left " + SkirmishPlay.Xz(CGC.i.PlayersControler.localPlayer.prophet.transform.position));
                Assert.Contains("abilities/Slot 1/GodsRayAction", Run("wait 1", "screen"));
            });
        }

        // Job 33: the tutorial mission greets with its splash window (the game waits), then runs its tutorial step.
        [Fact]
        public void TutorialMissionShowsItsSplashWindowAndRunsTheTutorialStep()
        {
            Play(() =>
            {
                StartTutorial();
                Assert.Equal("Tutorial", CGC.i.mapSettings.sceneName);
                ShowTutorialSplashWindowJob splash = Find<ShowTutorialSplashWindowJob>();
                Assert.True(splash.activated);
                Assert.Contains("tutorialSplashWindowController/messageText: Welcome, prophet.", Run("screen"));
                Assert.Equal(0f, Time.timeScale);

                Run("click HUD/tutorialSplashWindowController/confirmButton", "wait 4");
                Assert.True(splash.closed);
                Assert.True(Time.timeScale > 0f);
                SelectArmedUnitsTutorialJob step = Find<SelectArmedUnitsTutorialJob>();
                Assert.True(step.activated);
                Assert.False(step.tutorialCompleted);
                Assert.Empty(CGC.i.StoryControler.activeQuests);

                Run("drag -46 -29 -28 -40", "wait 1");
                Assert.True(step.tutorialCompleted);
                Assert.Single(CGC.i.StoryControler.activeQuests);

                // The loading finished (the map's fog resistance was found).
                Assert.True(CGC.i.NetworkSceneLauncher.AllReady, "the tutorial's loading finished");
            });
        }

        // With the tutorials switched off in the game mechanics, a tutorial step passes the story on at once,
        // though it is not done.
        [Fact]
        public void TutorialStepSwitchedOffPassesTheStoryOnWithoutBeingDone()
        {
            Play(() =>
            {
                GameFlowController.i.GameMechanicsParameters.gameMechanics.showTutorial = false;
                StartTutorial();
                Run("click HUD/tutorialSplashWindowController/confirmButton", "wait 4");
                SelectArmedUnitsTutorialJob step = Find<SelectArmedUnitsTutorialJob>();
                Assert.True(step.activated);
                Assert.False(step.tutorialCompleted);
                Assert.IsType<RangeQuest>(Assert.Single(CGC.i.StoryControler.activeQuests));
            });
        }

        // A saved game keeps the story where it was: the walk quest comes back active after loading, and finishing
        // it still leads on to the reward.
        [Fact]
        public void LoadedTutorialGameRestoresTheActiveQuest()
        {
            Play(() =>
            {
                StartTutorial();
                Run("click HUD/tutorialSplashWindowController/confirmButton", "wait 4", "drag -46 -29 -28 -40", "wait 1");
                Quest before = Assert.IsType<RangeQuest>(Assert.Single(CGC.i.StoryControler.activeQuests));
                Run("key F5", "wait 3", "key F8", "wait 20", "key Return", "wait 3");
                Assert.True(before == null, "loading replaced the game");
                Quest after = Assert.IsType<RangeQuest>(Assert.Single(CGC.i.StoryControler.activeQuests));
                Assert.NotNull(after.myQuestPanel);

                Run("key F1", "wait 1", "mouse right 0 -20", "wait 20");
                Assert.Empty(CGC.i.StoryControler.activeQuests);
                Assert.True(Find<UnlockActionJob>().activated, "the restored quest still leads on to its flow's next step");
            });
        }

        // Job 34: the mission video plays after loading until Esc; the guide's line is shown in the talking-head
        // panel while its voice-over plays, and the panel closes and the story moves on when it stops.
        [Fact]
        public void MissionVideoSkipsWithEscAndTheGuideSpeaksUntilTheVoiceOverEnds()
        {
            Play(() =>
            {
                Run("click MainMenu/Tutorial", "wait 15", "key Return", "wait 11");
                Assert.True(GameFlowController.i.splashScreenDisplayer.gameObject.activeInHierarchy);
                Assert.False(CGC.i.NetworkSceneLauncher.gameLaunched);
                Run("key Escape", "wait 3");
                Assert.False(GameFlowController.i.splashScreenDisplayer.gameObject.activeInHierarchy);
                Assert.True(CGC.i.NetworkSceneLauncher.gameLaunched);

                Run("click HUD/tutorialSplashWindowController/confirmButton");
                Assert.True(CGC.i.talkingHeadManager.IsDialogInProgress);
                Assert.Equal("MODEL CITIZEN", CGC.i.talkingHeadManager.nameText.text);
                Assert.Equal("Select us both, then lead the prophet to the meeting point.", CGC.i.talkingHeadManager.sayingText.text);
                Assert.False(Find<SelectArmedUnitsTutorialJob>().activated);

                Run("wait 1");
                Assert.False(CGC.i.talkingHeadManager.IsDialogInProgress);
                Assert.True(Find<SelectArmedUnitsTutorialJob>().activated);
            });
        }

        // Job 34: the cutscene after the tutorial's quest holds the game on its camera until skipped with Space
        // (the first press arms the skip, the second ends it), and the story then gives the game back.
        [Fact]
        public void CutsceneAfterTheQuestSkipsWithSpaceAndGivesTheGameBack()
        {
            Play(() =>
            {
                StartTutorial();
                Run("click HUD/tutorialSplashWindowController/confirmButton", "wait 4", "drag -46 -29 -28 -40", "wait 1", "key F1", "wait 1", "mouse right 0 -20", "wait 20");
                CinemachineCameraController camera = GameObject.Find("Tutorial").GetComponentInChildren<CinemachineCameraController>(true);
                Assert.True(camera.gameObject.activeInHierarchy);
                Assert.True(CGC.i.StoryControler.timePaused);

                Run("key Space", "wait 1");
                Assert.True(camera.gameObject.activeInHierarchy);
                Run("key Space", "wait 1");
                Assert.False(camera.gameObject.activeInHierarchy);
                Assert.True(Find<CutsceneDeactivatorJob>().activated);
                Assert.False(CGC.i.StoryControler.timePaused);
            });
        }

        // The skirmish's own story: its prototype quest finds the enemy HQ and gives the quest to destroy it.
        [Fact]
        public void SkirmishStoryGivesTheQuestToDestroyTheEnemyHq()
        {
            Play(() =>
            {
                Run("click MainMenu/Skirmish", "click Canvas/PersistentUI/SkirmishWindow/Start", "wait 15", "key Return", "wait 3");
                SkirmishDestroyHqQuest quest = Assert.IsType<SkirmishDestroyHqQuest>(Assert.Single(CGC.i.StoryControler.activeQuests));
                Assert.NotNull(quest.myPrototype);
                Assert.Equal(CGC.i.PlayersControler.Player2.Cult, Assert.Single(quest.buildingsToDestroy).Cult);
                Assert.NotNull(quest.myQuestPanel);
            });
        }
    }
}
