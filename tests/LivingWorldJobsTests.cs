using System.Linq;
using Cult;
using UnityEngine;
using Xunit;

using static Game.Tests.SkirmishPlay;

namespace Game.Tests
{
    // The living world of the maps (job 30), played through the host: the underground entrance's citizens and the
    // attack waves of a mission.
    [Collection("EngineLoop")]
    public class LivingWorldJobsTests
    {
        // The entrance releases citizens until the map holds its limit of neutral citizens, then shows itself blocked.
        [Fact]
        public void UndergroundEntranceStopsAtTheMapsCitizenLimit()
        {
            Skirmish("living-world-test", (p1, prophet) =>
            {
                UndergroundEntranceSpawner entrance = Object.FindObjectOfType<UndergroundEntranceSpawner>();
                int limit = CGC.i.mapSettings.undergroundStatistics.spawnLimit;
                int most = 0;
                bool blocked = false;
                for (int t = 0; t < 200; t += 5)
                {
                    Host.Program.Run("wait 5");
                    most = Mathf.Max(most, CGC.i.PersonManager.Persons.Count(p => p != null && p.Cult.IsNeutral && p.PersonType == EPersonType.ModelCitizen));
                    blocked |= ((UnityEngine.UI.Text)Get(entrance, "_timer")).text == "-- : --";
                }
                Assert.InRange(most, limit - 2, limit);
                Assert.True(blocked, "the entrance shows itself blocked");
            });
        }

        // The first mission's attack waves: a wave of the enemy's fighters comes from its corner of the map to the
        // player's HQ and fights there.
        [Fact]
        public void AttackWaveOfTheFirstMissionComesToThePlayersHq()
        {
            Booted("living-world-test", data =>
            {
                StartFirstMission();
                Player player = CGC.i.PlayersControler.Player1;
                global::Cult.Cult enemy = CGC.i.PlayersControler.Player2.Cult;
                HQ hq = Object.FindObjectsOfType<HQ>().First(h => h.Cult == player.Cult);
                Assert.DoesNotContain(enemy.belivers, u => u.PersonType == EPersonType.GodsWarrior);
                float hp = ((PersonObject)player.prophet).Hp;

                Host.Program.Run("wait 80");
                Assert.True(enemy.belivers.Count(u => u.PersonType == EPersonType.GodsWarrior && Vector3.Distance(u.transform.position, hq.transform.position) < 15f) >= 3, "the wave is at the HQ");
                Assert.True(((PersonObject)player.prophet).Hp < hp, "the wave fights the prophet guarding the HQ");
            });
        }
    }
}
