// The campaign's jobs as the host plays them from the main menu: the level selection starting a mission, the
// loading screen, saving and loading a running mission, and the end of a mission opening the next one.
using System;
using System.IO;
using System.Linq;
using Cult;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class CampaignJobsTests
    {
        [Fact]
        public void CampaignMissionStartsFromTheLevelSelection()
        {
            string data = Boot();
            try
            {
                Run("click MainMenu/Campaign");
                string list = Run("screen");
                Assert.Contains("LevelSelectionWindow/Viewport/Content/LevelItem(Clone)/label: MISSION 1", list);
                Assert.Contains("LevelItem(Clone)/missionNumber: 2", list);
                Assert.DoesNotContain("label: MISSION 2", list);
                Assert.Equal(Host.Campaign.Mission1, CGC.i.mapSettings.sceneName);

                Run("click Canvas/PersistentUI/LevelSelectionWindow/Start");
                Run("wait 15");
                Run("key Return");
                Run("wait 2");

                Assert.Equal(Host.Campaign.Mission1, SceneManager.GetActiveScene().name);
                Assert.True(CGC.i.NetworkSceneLauncher.gameLaunched);
                Assert.Null(GameFlowController.i.skirmishSettingController);
                Assert.IsType<NetworkPlayer>(CGC.i.PlayersControler.Player1);
                Assert.IsType<ComputerPlayer>(CGC.i.PlayersControler.Player2);
                Assert.Equal(CGC.i.mapSettings.enemysCult.ToString(), CGC.i.PlayersControler.Player2.Cult.cultName);
                Assert.Equal(1500, CGC.i.PlayersControler.Player1.Cult.Money);
                // The first mission's music plays.
                object music = SkirmishPlay.Get(AudioController.gameplayMusic, "state");
                Assert.Equal(AudioController.gameplay_musicEv1M1, SkirmishPlay.Get(music, "path"));
                Assert.True((bool)SkirmishPlay.Get(music, "started"));
            }
            finally
            {
                SkirmishPlay.End(data);
            }
        }

        // A locked mission's tile takes no click; a click on the tile already chosen counts as its double click.
        [Fact]
        public void LockedTileIgnoresClicksAndTheChosenTileStartsOnAnotherClick()
        {
            string data = Boot();
            try
            {
                Run("click MainMenu/Campaign");
                Run("wait 0.5");
                ColorcodedButton[] tiles = UnityEngine.Object.FindObjectsOfType<ColorcodedButton>();
                UnityEngine.EventSystems.EventSystem.Click(tiles.Single(t => t.missionNumber.text == "2").gameObject);
                Assert.Equal(Host.Campaign.Mission1, CGC.i.mapSettings.sceneName);

                UnityEngine.EventSystems.EventSystem.Click(tiles.Single(t => t.missionNumber.text == "1").gameObject);
                Run("wait 15");

                Assert.Equal(Host.Campaign.Mission1, SceneManager.GetActiveScene().name);
                Assert.Contains("PRESS ANY KEY", Run("screen"));
            }
            finally
            {
                SkirmishPlay.End(data);
            }
        }

        [Fact]
        public void LoadingScreenShowsHintsAndWaitsForAKey()
        {
            string data = Boot();
            try
            {
                Run("click MainMenu/Campaign");
                Run("click Canvas/PersistentUI/LevelSelectionWindow/Start");
                Run("wait 15");
                string screen = Run("screen");
                Assert.Matches("LoadingScreen/Hint: .+", screen);
                Assert.Contains("LoadingScreen/PressAnyKey: PRESS ANY KEY", screen);
                Run("wait 5");
                Assert.False(CGC.i.NetworkSceneLauncher.gameLaunched, "the mission waits for a key");

                Run("key Return");
                Run("wait 2");

                Assert.True(CGC.i.NetworkSceneLauncher.gameLaunched);
                Assert.False(SceneManager.GetSceneByName("LOADING").isLoaded);
                Assert.Equal(1f, Time.timeScale);
                Assert.DoesNotContain("PRESS ANY KEY", Run("screen"));
            }
            finally
            {
                SkirmishPlay.End(data);
            }
        }

        [Fact]
        public void SavedMissionLoadsBackFromTheLoadWindow()
        {
            string data = Boot();
            try
            {
                SkirmishPlay.StartFirstMission();
                Run("wait 3");
                float savedFaith = CGC.i.PlayersControler.Player1.Cult.Faith;

                Run("key F5");
                Run("wait 1");
                Assert.Single(Directory.GetFiles(Path.Combine(data, SaveGameManager.SAVE_INNER_FOLDER), "*-Normal-" + Host.Campaign.Mission1));
                Run("wait 30");
                Assert.True(CGC.i.PlayersControler.Player1.Cult.Faith > savedFaith + 20f, "faith grows over time");

                Run("key Escape");
                Run("click HUD/pauseWindow/Load");
                Run("click Canvas/PersistentUI/LoadWindow/Load");
                Run("wait 25");
                Run("key Return");

                Assert.True(CGC.i.NetworkSceneLauncher.gameLaunched);
                Assert.Equal(Host.Campaign.Mission1, CGC.i.mapSettings.sceneName);
                Assert.InRange(CGC.i.PlayersControler.Player1.Cult.Faith, savedFaith - 1f, savedFaith + 3f);
            }
            finally
            {
                SkirmishPlay.End(data);
            }
        }

        // The save folder lists its files in no set order; the last slot is the newest only once they are sorted.
        [Fact]
        public void QuickLoadRestoresTheNewestOfSeveralSaves()
        {
            string data = Boot();
            try
            {
                SkirmishPlay.StartFirstMission();
                float newest = 0f;
                for (int i = 0; i < 2; i++)
                {
                    Run("wait 15");
                    // Save names tell the time to the second.
                    System.Threading.Thread.Sleep(1100);
                    newest = CGC.i.PlayersControler.Player1.Cult.Faith;
                    Run("key F5");
                }
                Run("wait 20");

                Run("key F8");
                Run("wait 25");
                Run("key Return");

                Assert.Equal(2, Directory.GetFiles(Path.Combine(data, SaveGameManager.SAVE_INNER_FOLDER), "*-Normal-*").Length);
                Assert.InRange(CGC.i.PlayersControler.Player1.Cult.Faith, newest - 1f, newest + 3f);
            }
            finally
            {
                SkirmishPlay.End(data);
            }
        }

        [Fact]
        public void DestroyedEnemyHqWinsTheMissionAndOpensTheNextOne()
        {
            string data = Boot();
            try
            {
                SkirmishPlay.StartFirstMission();
                HQ enemyHq = UnityEngine.Object.FindObjectsOfType<HQ>().Single(hq => hq.Cult == CGC.i.PlayersControler.Player2.Cult);
                Player p1 = CGC.i.PlayersControler.Player1;
                Assert.Equal(enemyHq.MaxHp, enemyHq.Hp);
                // The prophet walks up to the enemy HQ until it sees it, and is ordered onto it: it fights it down.
                SkirmishPlay.Select(p1, p1.prophet);
                SkirmishPlay.Order(enemyHq.transform.position + new Vector3(-12f, 0f, 0f));
                Run("wait 25");
                SkirmishPlay.Order(enemyHq);
                for (int second = 0; second < 300 && !enemyHq.IsDead(); second++)
                {
                    Run("wait 1");
                }
                Run("wait 10");
                string screen = Run("screen");

                Assert.True(enemyHq.IsDead());
                Assert.True(((GameObject)SkirmishPlay.Get(enemyHq, "_destroyedHQModel")).activeSelf, "the HQ shows its destroyed model");
                Assert.Contains("levelSummaryPanelController/_gameStatusText: - VICTORY -", screen);
                Assert.Matches("levelSummaryPanelController/_playerStatsView_faithCollected: [1-9]", screen);
                Assert.Equal(PlayerStatsHolder.GameStatus.WON, CGC.i.PlayersControler.Player1.playerStats.gameStatus);
                Assert.Equal(0f, Time.timeScale);
                Assert.Single(Directory.GetFiles(Path.Combine(data, SaveGameManager.SAVE_INNER_FOLDER), "*-Auto-" + Host.Campaign.Mission2));

                Run("click HUD/PersonPanel/endPanel/levelSummaryPanelController/_continueButton");
                Run("wait 25");
                Assert.Equal(Host.Campaign.Mission2, CGC.i.mapSettings.sceneName);
                Assert.Equal(Host.Campaign.Mission2, SceneManager.GetActiveScene().name);
                Assert.Contains("PRESS ANY KEY", Run("screen"));
                // The new mission's progress, loaded from the save made at the end of the last one, remembers the win.
                UserProgress.MissionProgress progress = (UserProgress.MissionProgress)typeof(UserProgress)
                    .GetProperty("lastMissionProgress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(CGC.i.userProgress);
                Assert.Equal(Host.Campaign.Mission1, progress.missionName);
                Assert.Equal(PlayerStatsHolder.GameStatus.WON, progress.gameStatus);
            }
            finally
            {
                SkirmishPlay.End(data);
            }
        }

        // The first mission's attack waves come from the enemy's corner of the map to the player's HQ; a player who
        // looks away and leaves the fallen prophet unraised loses the HQ to them: defeat, and the next mission stays
        // locked.
        [Fact]
        public void AttackWavesTakeTheIdlePlayersHqAndTheMissionIsLost()
        {
            string data = Boot();
            try
            {
                SkirmishPlay.StartFirstMission();
                Player player = CGC.i.PlayersControler.Player1;
                global::Cult.Cult enemy = CGC.i.PlayersControler.Player2.Cult;
                HQ ownHq = UnityEngine.Object.FindObjectsOfType<HQ>().Single(hq => hq.Cult == player.Cult);
                Assert.DoesNotContain(enemy.belivers, u => u.PersonType == EPersonType.GodsWarrior);
                // The player looks away from the HQ (the pointer at the screen's right edge scrolls the camera).
                Run("pointer 1919 540");
                Run("wait 1.5");
                Run("pointer 960 540");
                Func<PersonObject, bool> waveAtHq = u => (u.PersonType == EPersonType.GodsWarrior || u.PersonType == EPersonType.Confessor) && Vector3.Distance(u.transform.position, ownHq.transform.position) < 15f;
                for (int second = 0; second < 900 && enemy.belivers.Count(waveAtHq) < 3; second += 5)
                {
                    Run("wait 5");
                }
                Assert.True(enemy.belivers.Count(waveAtHq) >= 3, "the wave reaches the HQ");
                for (int second = 0; second < 900 && !ownHq.IsDead(); second += 5)
                {
                    // The prophet falls guarding the HQ: the game waits for the resurrection's choice.
                    if (Time.timeScale == 0f)
                    {
                        Run("click HUD/choiceWindowController/firstChoiceText");
                    }
                    Run("wait 5");
                }
                Run("wait 10");

                Assert.True(ownHq.IsDead());
                Assert.Contains("levelSummaryPanelController/_gameStatusText: - DEFEAT -", Run("screen"));
                Assert.Equal(PlayerStatsHolder.GameStatus.LOST, player.playerStats.gameStatus);
                Assert.False(GameObject.Find("HUD/PersonPanel/endPanel/levelSummaryPanelController/_continueButton").GetComponent<UnityEngine.UI.Button>().interactable);

                Run("click HUD/PersonPanel/endPanel/levelSummaryPanelController/_missionsButton");
                Run("wait 5");
                string list = Run("screen");
                Assert.Contains("MAIN MENU", list);
                Assert.DoesNotContain("label: MISSION 2", list);
            }
            finally
            {
                SkirmishPlay.End(data);
            }
        }

        [Fact]
        public void AutosaveTimerWritesAnAutosaveAfterTheChosenInterval()
        {
            string data = Boot();
            try
            {
                SkirmishPlay.StartFirstMission();
                GameFlowController.i.userSettings.AutoSaveIntervalOption = 1;
                string saves = Path.Combine(data, SaveGameManager.SAVE_INNER_FOLDER);
                Run("wait 290");
                Assert.False(Directory.Exists(saves) && Directory.GetFiles(saves).Length > 0, "nothing is saved before the interval");
                Run("wait 15");
                Assert.Single(Directory.GetFiles(saves, "*-AutoSave-" + Host.Campaign.Mission1));
            }
            finally
            {
                SkirmishPlay.End(data);
            }
        }

        private static string Run(string line)
        {
            return Host.Program.Run(line);
        }

        private static string Boot()
        {
            string data = SkirmishPlay.DataFolder("campaign-test");
            Host.Program.Start();
            return data;
        }
    }
}
