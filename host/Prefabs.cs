// The prefabs the code instantiates by name (through Photon and Resources): the players and the person; and the chat
// plugin's settings asset.
using Apex.AI.Components;
using Cult;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class Prefabs
    {
        public const string NeutralHQ = "NeutralHQ";
        public const string AIHQ = "AIHQ";
        public const string AIImitatingLocalPlayerHQ = "AIImitatingLocalPlayerHQ";
        public const string NetworkPlayer = "NetworkPlayer";
        public const string Person = "Person";

        public static void Register()
        {
            Prefab(NeutralHQ, go => { Add<PhotonView>(go); Add<NonHumanPlayer>(go); });
            Prefab(AIHQ, go => Computer(go));
            // The computer player that stands in for the local one (AI versus AI) holds the local player's input,
            // selection and squads.
            Prefab(AIImitatingLocalPlayerHQ, go =>
            {
                Add<UnitInput>(go);
                Add<MarqueeSelection>(go);
                Add<SquadManager>(go);
                Computer(go);
            });
            Prefab(NetworkPlayer, go =>
            {
                Add<PhotonView>(go);
                Add<UnitInput>(go);
                Add<MarqueeSelection>(go);
                Add<SquadManager>(go);
                Add<global::Cult.NetworkPlayer>(go);
            });
            Prefab(Person, go => Persons.Build(go));
            // The chat plugin's settings asset (Resources/TelegramSettings), with its default server.
            Resources.Register("TelegramSettings", New<TelegramSettings>());
        }

        private static void Computer(GameObject go)
        {
            Add<PhotonView>(go);
            UtilityAIComponent ai = Add<UtilityAIComponent>(go);
            ai.aiNames.AddRange(new[] { "Computer Player Economy", "Computer Player Dogmas", "Computer Player Army" });
            ai.enabled = false;
            Add<ComputerPlayer>(go);
        }
    }
}
