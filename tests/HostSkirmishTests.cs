using System;
using System.IO;
using System.Linq;
using Cult;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The start as the host plays it: scene 0, the main menu, the skirmish window, the loading screen and 60 s of play,
    // fed from host/skirmish.txt through the host's scene builders.
    [Collection("EngineLoop")]
    public class HostSkirmishTests
    {
        [Fact]
        public void SkirmishStartedFromTheMainMenuRunsWithBothPlayersOnTheMap()
        {
            SkirmishPlay.Booted("host-skirmish-test", data =>
            {
                Assert.Contains("MAIN MENU", Host.Program.Run("screen"));

                string screen = "";
                foreach (string line in File.ReadAllLines(Script()).Where(l => l.Trim() != "quit"))
                {
                    screen = Host.Program.Run(line);
                }

                Assert.True(CGC.i.NetworkSceneLauncher.gameLaunched);
                Assert.True(Time.timeScale > 0f);
                Assert.True(Time.time > 60f);
                PlayersControler players = CGC.i.PlayersControler;
                int slot = 0;
                foreach (Player player in new[] { players.Player1, players.Player2 })
                {
                    slot++;
                    Assert.NotNull(player.prophet);
                    Assert.True(player.prophet.gameObject.activeInHierarchy);
                    Assert.Contains(UnityEngine.Object.FindObjectsOfType<HQ>(), hq => hq.Cult == player.Cult);
                    Assert.Contains("Prophet " + slot + " of " + player.Cult.cultName, screen);
                    Assert.True(player.Cult.Faith > 20, "faith grows over time");
                }
                Assert.IsType<NetworkPlayer>(players.Player1);
                Assert.IsType<ComputerPlayer>(players.Player2);
                Apex.AI.Components.UtilityAIComponent ai = players.Player2.GetComponent<Apex.AI.Components.UtilityAIComponent>();
                Assert.True(ai.enabled, "the computer player's AI is started");
                Assert.Equal(3, ai.clients.Length);
                Assert.True(Vector3.Distance(players.Player1.prophet.transform.position, new Vector3(0f, 0f, -20f)) < 3f, "the prophet went where it was ordered");
                Assert.Contains("owner AIHQ", screen);
                Assert.Contains("owner NetworkPlayer", screen);
                Assert.True(CGC.i.PersonManager.Persons.Count(p => p.Cult.IsNeutral && p.gameObject.activeInHierarchy) >= 6);
            });
        }

        // The player looks away from its HQ (the pointer pushed to the screen's right edge scrolls the camera), and the
        // computer's fighters march on the HQ and fight it down: the skirmish ends in defeat, the summary shows, and its
        // skirmish lobby button leads back to the menu's skirmish window.
        [Fact]
        public void HqLostToTheComputersUnitsEndsTheSkirmishInDefeat()
        {
            SkirmishPlay.Booted("skirmish-defeat-test", data =>
            {
                SkirmishPlay.StartSkirmish();
                Player p1 = CGC.i.PlayersControler.Player1;
                HQ ownHq = UnityEngine.Object.FindObjectsOfType<HQ>().Single(hq => hq.Cult == p1.Cult);
                Host.Program.Run("move " + SkirmishPlay.Xz(Ground(Screen.width - 2f)));
                Host.Program.Run("wait 1.5");
                Host.Program.Run("move " + SkirmishPlay.Xz(Ground(Screen.width / 2f)));
                for (int second = 0; second < 1200 && !ownHq.IsDead(); second += 5)
                {
                    Host.Program.Run("wait 5");
                }
                Host.Program.Run("wait 10");

                Assert.True(ownHq.IsDead());
                Assert.Contains(CGC.i.PlayersControler.Player2.Cult.belivers, unit => unit.IsCombatUnit);
                Assert.Contains("levelSummaryPanelController/_gameStatusText: - DEFEAT -", Host.Program.Run("screen"));
                Assert.Equal(PlayerStatsHolder.GameStatus.LOST, p1.playerStats.gameStatus);

                Host.Program.Run("click HUD/PersonPanel/endPanel/levelSummaryPanelController/_skirmishLobbyButton");
                Host.Program.Run("wait 5");
                Assert.True(GameObject.Find("Canvas/PersistentUI/SkirmishWindow").activeInHierarchy);
            }, SkirmishPlay.FreshStart);
        }

        // The ground point the camera shows at this column of the screen's middle row.
        private static Vector3 Ground(float screenX)
        {
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(screenX, Screen.height / 2f, 0f));
            return ray.origin - ray.direction * (ray.origin.y / ray.direction.y);
        }

        private static string Script()
        {
            for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
            {
                string file = Path.Combine(dir, "host", "skirmish.txt");
                if (File.Exists(file))
                {
                    return file;
                }
            }
            throw new FileNotFoundException("host/skirmish.txt");
        }
    }
}
