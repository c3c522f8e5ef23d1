using System.Linq;
using Cult;
using UnityEngine;
using Xunit;

using static Game.Tests.SkirmishPlay;

namespace Game.Tests
{
    // The living world of the maps (job 30), played through the host: the underground entrance's citizens (the first
    // mission's attack waves: CampaignJobsTests).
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
    }
}
