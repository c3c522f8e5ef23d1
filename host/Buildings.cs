// The buildings placed on the skirmish map: an HQ per team, a mine, a temple and an underground entrance; and the
// starting points that the HQs and prophets are moved onto.
using System.Collections.Generic;
using System.Linq;
using Cult;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class Buildings
    {
        // A mine, a temple and an underground entrance (releasing citizens) stand neutral on the map; the HQs are
        // listed for the server to initialize once the players exist (NetworkSceneLauncher.runOnServer).
        public static GameObject[] Build(GameObject map)
        {
            Placed<Mine>(map, "Mine", new Vector3(-30f, 0f, 20f));
            Placed<Temple>(map, "Temple", new Vector3(30f, 0f, 20f));
            Neutral<UndergroundEntranceSpawner>(map, "UndergroundEntrance", new Vector3(0f, 0f, 20f));
            HQ[] hqs =
            {
                Hq(map, PlayersControler.TeamColor.White, new Vector3(0f, 0f, 40f)),
                Hq(map, PlayersControler.TeamColor.Red, new Vector3(-40f, 0f, -30f)),
                Hq(map, PlayersControler.TeamColor.Blue, new Vector3(40f, 0f, -30f))
            };
            // The skirmish's starting points: an HQ placement under each HQ and a prophet placement at each player's HQ
            // stand (for the neutrals, the local player and the computer); starting at the second point swaps the
            // players'.
            Placement.Owner[] owners = { Placement.Owner.neutralPlayer, Placement.Owner.localPlayer,
                Placement.Owner.enemyPlayer };
            for (int i = 0; i < hqs.Length; i++)
            {
                StartingPoint<HQPlacement>(map, owners[i], hqs[i].Position).OnWhichLevel = Skirmish(owners[i]);
                if (i > 0)
                {
                    ProphetPlacement prophet = StartingPoint<ProphetPlacement>(map, owners[i], hqs[i].HqStand.position);
                    prophet.OnWhichLevel = Skirmish(owners[i]);
                }
            }
            return hqs.Select(hq => hq.gameObject).ToArray();
        }

        private static T StartingPoint<T>(GameObject map, Placement.Owner owner, Vector3 position) where T : Placement
        {
            GameObject go = Go(typeof(T).Name + " " + owner, map);
            go.transform.position = position;
            return Add<T>(go);
        }

        private static List<OnWhichLevels> Skirmish(Placement.Owner owner)
        {
            return new List<OnWhichLevels> { new OnWhichLevels(owner, LobbyScene.SkirmishScene) };
        }

        // A neutral building the players can take over; its parts (bars, hologram, models) are plain objects.
        private static T Neutral<T>(GameObject map, string name, Vector3 position) where T : Building
        {
            GameObject go = Go(name, map);
            go.transform.position = position;
            BoxCollider box = Add<BoxCollider>(go);
            box.size = new Vector3(6f, 4f, 6f);
            Add<MapPointer>(go);
            return WireAll(Add<T>(go));
        }

        // A resource building as the scene places it: a BuildingPlacement (with its placeholder child) that spawns the
        // building's prefab, a conquerable building with its conquering effects, at the first level.
        private static void Placed<T>(GameObject map, string name, Vector3 position) where T : ResourceBuilding
        {
            GameObject prefab = EngineLoop.NewAsset(name);
            prefab.layer = LayerMask.NameToLayer("SpecialBuildings");
            Add<BoxCollider>(prefab).size = new Vector3(6f, 4f, 6f);
            Add<MapPointer>(prefab);
            T building = Add<T>(prefab);
            // Its model until a level's model replaces it: a building leaves no corpse.
            Set(building, "_currentModel", Add<ModelInfo>(Go("Model", prefab)));
            WireAll(building);
            building.conquerable = true;
            Mechanics.ConqueringEffects(building);
            GameObject placement = Go(name + " Placement", map);
            placement.transform.position = position;
            Go("Placeholder", placement);
            Add<BuildingPlacement>(placement).buildingPrefab = prefab;
        }

        private static HQ Hq(GameObject map, PlayersControler.TeamColor team, Vector3 position)
        {
            GameObject go = Go("HQ " + team, map);
            go.transform.position = position;
            go.layer = LayerMask.NameToLayer("SpecialBuildings");
            Add<BoxCollider>(go).size = new Vector3(6f, 4f, 6f);
            Add<MapPointer>(go);
            HQ hq = Add<HQ>(go);
            // Its sector: the region it stands on, which turns to its owner.
            Add<Sector>(go);
            hq.teamColor = team;
            hq.playerID = (int)team;
            hq.HqStand = Go("HqStand", go).transform;
            hq.HqStand.position = position + new Vector3(0f, 0f, -5f);
            // The fallen prophet rises in clones where it first stood.
            Set(hq, "_resurrectPoints", new[] { hq.HqStand });
            // Its model, hidden when it falls and the destroyed model (a plain child, off until then) shows.
            GameObject model = Go("Model", go);
            Mesh(model);
            Set(hq, "_currentModel", Add<ModelInfo>(model));
            AreaAroundHq(hq);
            return hq;
        }

        // The HQ's surroundings: a trigger (which clicks pass through) that tracks the cult's units near it and heals
        // the wounded with a wave from time to time (its reach is set when the HQ gets its cult).
        private static void AreaAroundHq(HQ hq)
        {
            GameObject area = Go("AreaAround", hq.gameObject);
            area.layer = LayerMask.NameToLayer("Ignore Raycast");
            Add<SphereCollider>(area).isTrigger = true;
            AreaAroundHQManager manager = Add<AreaAroundHQManager>(area);
            manager.hqObject = hq;
            Set(manager, "_waveParticle", Add<ParticleSystem>(Go("HealWave", area)));
            Set(manager, "_waveRangeIndicator", Go("HealWaveRange", area));
            hq.areaAroundManager = manager;
        }
    }
}
