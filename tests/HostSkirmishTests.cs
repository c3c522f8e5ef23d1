/*
 * Boots a test host and checks that scene 0 shows the main menu. It then replays host/skirmish.txt
 * one command at a time through Host.Program.Run, and the text of the last reply is kept for the
 * checks. The assertions cover the running game: both players' prophets and HQs, faith growth, the
 * player types, the computer's AI, where the first prophet stands and the neutral citizens on the
 * map.
 */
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
                // Every line except one that trims to "quit" is run in order, so the checks below
                // see the game still loaded.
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
                    // The counter goes up before use, so Player1 is matched with the text "Prophet
                    // 1 of …" and Player2 with "Prophet 2 of …".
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
                // The first prophet must stand within 3 units of (0, 0, -20).
                Assert.True(Vector3.Distance(players.Player1.prophet.transform.position, new Vector3(0f, 0f, -20f)) < 3f, "the prophet went where it was ordered");
                Assert.Contains("owner AIHQ", screen);
                Assert.Contains("owner NetworkPlayer", screen);
                Assert.True(CGC.i.PersonManager.Persons.Count(p => p.Cult.IsNeutral && p.gameObject.activeInHierarchy) >= 6);
            });
        }

        private static string Script()
        {
            // The search climbs from the test's output folder through each parent.
            // GetDirectoryName returns null past the root, which ends the loop and leads to the
            // throw.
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
