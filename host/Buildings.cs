// The buildings placed on the skirmish map: an HQ per team, a mine and a temple.
using Cult;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class Buildings
    {
        // A mine and a temple stand neutral on the map; the HQs are listed for the server to initialize once the
        // players exist (NetworkSceneLauncher.runOnServer).
        public static GameObject[] Build(GameObject map)
        {
            Neutral<Mine>(map, "Mine", new Vector3(-30f, 0f, 20f));
            Neutral<Temple>(map, "Temple", new Vector3(30f, 0f, 20f));
            return new[]
            {
                Hq(map, PlayersControler.TeamColor.White, new Vector3(0f, 0f, 40f)).gameObject,
                Hq(map, PlayersControler.TeamColor.Red, new Vector3(-40f, 0f, -30f)).gameObject,
                Hq(map, PlayersControler.TeamColor.Blue, new Vector3(40f, 0f, -30f)).gameObject
            };
        }

        // A neutral building the players can take over; its parts (bars, hologram, models) are plain objects.
        private static T Neutral<T>(GameObject map, string name, Vector3 position) where T : Building
        {
            GameObject go = Go(name, map);
            go.transform.position = position;
            BoxCollider box = Add<BoxCollider>(go);
            box.size = new Vector3(6f, 4f, 6f);
            return WireAll(Add<T>(go));
        }

        private static HQ Hq(GameObject map, PlayersControler.TeamColor team, Vector3 position)
        {
            GameObject go = Go("HQ " + team, map);
            go.transform.position = position;
            HQ hq = Add<HQ>(go);
            hq.teamColor = team;
            hq.playerID = (int)team;
            hq.HqStand = Go("HqStand", go).transform;
            hq.HqStand.position = position + new Vector3(0f, 0f, -5f);
            return hq;
        }
    }
}
