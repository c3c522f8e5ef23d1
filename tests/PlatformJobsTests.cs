using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Cult;
using Newtonsoft.Json;
using RentaTro;
using RentaTro.AchievementsAndLeaderboards;
using UnityEngine;
using Xunit;

using static Game.Tests.SkirmishPlay;

namespace Game.Tests
{
    // The platform, service and world jobs as the program reaches them: booted through the host to the main menu or
    // into a running skirmish, then checked on the game's own state; platform services on their "not available"
    // stand-ins.
    [Collection("EngineLoop")]
    public class PlatformJobsTests
    {
        // Boots the host to the main menu, or on into a running skirmish (the steps of host/skirmish.txt up to play).
        private sealed class Session : IDisposable
        {
            private readonly string _data = DataFolder("platform-jobs");

            public Session(bool skirmish)
            {
                Host.Program.Start();
                if (skirmish)
                {
                    StartSkirmish();
                }
            }

            // Quits and starts the program again on the same saved data.
            public void Restart()
            {
                EngineLoop.Reset();
                Host.Program.Start();
            }

            public string Run(string line)
            {
                return Host.Program.Run(line);
            }

            public void Dispose()
            {
                End(_data);
            }
        }

        // What an FMOD event instance handle points at: its event path, or whether it was started / stopped.
        private static object Event(FMOD.Studio.EventInstance instance, string what)
        {
            object state = Get(instance, "state");
            return state == null ? null : Get(state, what);
        }

        private static bool Muted(string bus)
        {
            return (bool)Get(Get(FMODUnity.RuntimeManager.GetBus(bus), "state"), "mute");
        }

        private static HQ HqOf(Player player)
        {
            return UnityEngine.Object.FindObjectsOfType<HQ>().Single(hq => hq.Cult == player.Cult);
        }

        // Job 29: the fog shows the local player what its own units and buildings see, and the prophet's walk reveals
        // more.
        [Fact]
        public void FogOfWarShowsTheLocalPlayerOnlyWhatItsUnitsSee()
        {
            using (Session game = new Session(true))
            {
                PlayersControler players = CGC.i.PlayersControler;
                Player local = players.localPlayer;
                HQ own = HqOf(local);
                HQ enemy = HqOf(players.Player2);
                Assert.True(FogOfWar.initialized);
                Assert.Equal(local.Faction, FogOfWar.RevealFactionInt);
                Assert.True(CGC.i.IsPositionRevealedByFaction(own.transform.position, local));
                Assert.False(CGC.i.IsPositionRevealedByFaction(enemy.transform.position, local));
                Assert.True((bool)Get(own, "IsShownForLocalPlayer"));
                Assert.False((bool)Get(enemy, "IsShownForLocalPlayer"));

                game.Run("mouse left -40 -35");
                game.Run("move 25 -30");
                game.Run("wait 1");
                game.Run("mouse right 25 -30");
                game.Run("wait 30");

                Assert.True(CGC.i.IsPositionRevealedByFaction(enemy.transform.position, local));
                Assert.True((bool)Get(enemy, "IsShownForLocalPlayer"));
            }
        }

        // Job 30: the citizens spawned at the control points wander between them, and the underground entrance
        // releases more once its countdown runs out.
        [Fact]
        public void CitizensWanderAndTheUndergroundEntranceReleasesMore()
        {
            using (Session game = new Session(true))
            {
                Player neutral = CGC.i.PlayersControler.Neutral;
                List<PersonObject> present = CGC.i.PersonManager.Persons.ToList();
                List<PersonObject> citizens = present.Where(p => p.Cult == neutral.Cult && p.PersonType == EPersonType.ModelCitizen).Take(CGC.i.mapSettings.startingNumberOfPeople).ToList();
                Assert.Equal(CGC.i.mapSettings.startingNumberOfPeople, citizens.Count);
                Assert.All(citizens, c => Assert.IsType<IdiotStrategy>(c.person.ActiveStrategy));
                Vector3[] before = citizens.Select(c => c.transform.position).ToArray();
                UndergroundEntranceSpawner entrance = UnityEngine.Object.FindObjectOfType<UndergroundEntranceSpawner>();

                game.Run("wait 25");

                Assert.True(citizens.Where((c, i) => Vector3.Distance(c.transform.position, before[i]) > 1f).Count() >= citizens.Count / 2, "citizens walk");
                int spawned = CGC.i.PersonManager.Persons.Except(present).Count(p => p.PersonType == EPersonType.ModelCitizen);
                Assert.InRange(spawned, 1, 3 * CGC.i.mapSettings.undergroundStatistics.spawnQuantity);
                Assert.Matches(@"^\d\d : \d\d$", ((UnityEngine.UI.Text)Get(entrance, "_timer")).text);
            }
        }

        // Job 35: lobby music in the menu with the voice and effect buses muted; in the mission the lobby music stops,
        // the map's music and ambience start, the buses open, selecting the prophet speaks; the VCAs carry the
        // settings.
        [Fact]
        public void MusicAmbienceAndVoiceGoThroughFmodAtTheSettingsVolumes()
        {
            using (Session game = new Session(false))
            {
                FMOD.Studio.EventInstance lobby = AudioController.lobbyMusic;
                Assert.Equal(AudioController.lobby_musicEv, Event(lobby, "path"));
                Assert.True(Muted(AudioController.SFX_string));
                UserSettings settings = GameFlowController.i.userSettings;
                Assert.Equal(settings.masterVolume, AudioController.GetMasterVolume());
                Assert.Equal(settings.musicVolume, AudioController.GetMusicVolume());

                StartSkirmish();

                Assert.True((bool)Event(lobby, "stopped"));
                Assert.Contains((string)Event(AudioController.gameplayMusic, "path"), AudioController.gameplayMusicList);
                Assert.True((bool)Event(AudioController.gameplayMusic, "started"));
                Assert.Equal(AudioController.ambientEv, Event(AudioController.ambient, "path"));
                Assert.False(Muted(AudioController.SFX_string));
                Assert.NotNull(CGC.i.mapSettings.musicSettings);

                game.Run("mouse left -40 -35");
                Assert.Equal("event:/VO/Characters/Prophet/gameplay/selection/prophet_selection", Event(AudioController.selectionVO, "path"));
            }
        }

        // Back in the main menu from a mission: the mission's music and ambience stop, the lobby music plays again
        // with the voice and effect buses muted, and the fog's registry is emptied; the next skirmish has both again.
        [Fact]
        public void LeavingToTheMenuStopsTheMissionAudioAndFogAndTheNextSkirmishRestartsThem()
        {
            using (Session game = new Session(true))
            {
                FMOD.Studio.EventInstance music = AudioController.gameplayMusic;
                FMOD.Studio.EventInstance ambient = AudioController.ambient;
                game.Run("key Escape");
                game.Run("click HUD/pauseWindow/MainMenu");
                game.Run("click Canvas/PersistentUI/Popup/_rightButton");
                game.Run("wait 10");

                Assert.Contains("text MainMenu/Title: MAIN MENU", game.Run("screen"));
                Assert.True((bool)Event(music, "stopped"));
                Assert.True((bool)Event(ambient, "stopped"));
                Assert.False((bool)Event(AudioController.lobbyMusic, "stopped"));
                Assert.True((bool)Event(AudioController.lobbyMusic, "started"));
                Assert.True(Muted(AudioController.SFX_string));
                Assert.False(FogOfWar.initialized);
                Assert.Empty(FogOfWar.FogOfWarRevealer);

                StartSkirmish();
                Assert.True(FogOfWar.initialized);
                Player local = CGC.i.PlayersControler.localPlayer;
                Assert.True(CGC.i.IsPositionRevealedByFaction(HqOf(local).transform.position, local));
                Assert.False(CGC.i.IsPositionRevealedByFaction(HqOf(CGC.i.PlayersControler.Player2).transform.position, local));
                Assert.True((bool)Event(AudioController.lobbyMusic, "stopped"));
            }
        }

        // Records what the game reports to the extension layer's achievements manager.
        private sealed class AchievementsRecorder : AchievementsAndLeaderboardsManager
        {
            public readonly List<string> Reported = new List<string>();

            public override void Unlock(EAchievement toUnlock)
            {
                Reported.Add(toUnlock.ToString());
            }

            public override void IncrementStats(EStats stats, int value = 1)
            {
                Reported.Add(stats + " +" + value);
            }
        }

        // Records the windows the game reports to the extension layer's analytics manager.
        private sealed class AnalyticsRecorder : RentaTro.Analytics.AnalyticsManager
        {
            public readonly List<string> Reported = new List<string>();

            public override void RegisterWindow(string name)
            {
                Reported.Add(name);
            }
        }

        // Jobs 38 and 39: with Steam and GOG not initialised the manager picks the blank achievements backend, and the
        // game reports the mission's window to the analytics manager, and the prophet's first follower to the
        // achievements manager, with the converted civilian's stat.
        [Fact]
        public void TheGameReportsItsWindowsAndAchievementsToTheExtensionLayer()
        {
            using (new Session(false))
            {
                RentaTroManager rt = RentaTroManager.instance;
                Assert.Same(rt.blankAchievements, rt.achievements);
                Assert.False(rt.steamAchievements.gameObject.activeSelf);
                AchievementsRecorder achievements = new GameObject("AchievementsRecorder").AddComponent<AchievementsRecorder>();
                AnalyticsRecorder analytics = new GameObject("AnalyticsRecorder").AddComponent<AnalyticsRecorder>();
                rt.achievements = achievements;
                rt.analyticsManager = analytics;

                StartSkirmish();
                Assert.Contains(CGC.i.mapSettings.sceneName, analytics.Reported);
                Player p1 = CGC.i.PlayersControler.Player1;
                ConvertNearestCitizen(p1, (PersonObject)p1.prophet, new Dictionary<OnMapObject, HashSet<string>>());

                Assert.Contains(EAchievement.FirstFollower.ToString(), achievements.Reported);
                Assert.Contains(EStats.ConvertedCivilians + " +1", achievements.Reported);
            }
        }

        // Job 40: every extension service is the blank one, so UI depending on them hides itself, a purchase does
        // nothing and the connection check fails without a network.
        [Fact]
        public void ExtensionLayerIsBlankItsUiHidesAndNothingIsBought()
        {
            using (new Session(false))
            {
                RentaTroManager rt = RentaTroManager.instance;
                GameObject canvas = GameObject.Find("Canvas");
                GameObject shop = new GameObject("ShopButton");
                shop.transform.SetParent(canvas.transform, false);
                shop.AddComponent<ExtensionDependentHider>().shop = true;
                GameObject always = new GameObject("ProfileButton");
                always.transform.SetParent(canvas.transform, false);
                always.AddComponent<ExtensionDependentHider>();
                EngineLoop.Step(2);
                Assert.False(shop.activeSelf);
                Assert.True(always.activeSelf);

                rt.iAPsManager.Buy("coins");
                RentaTroManager.isHaveingConnection = 0;
                Assert.False(rt.HasConnection());
                EngineLoop.Step(2);
                Assert.Equal(2, RentaTroManager.isHaveingConnection);
                Assert.False(rt.HasConnection());
            }
        }

        // Job 41: the overlay callback is only registered when Steam runs; here it doesn't, so game time keeps going.
        [Fact]
        public void SteamOverlayNeverPausesTheSkirmish()
        {
            using (Session game = new Session(true))
            {
                PauseOnSteamOverlay pause = UnityEngine.Object.FindObjectOfType<PauseOnSteamOverlay>();
                Assert.False(SteamManager.Initialized);
                Assert.Null(Get(pause, "_gameOverlayActivated"));
                float before = CGC.time;
                game.Run("wait 5");
                Assert.True(CGC.time > before + 4f);
                Assert.True(Time.timeScale > 0f);
            }
        }

        // Job 42: online play finds no server, so no room is joined and the game is not hosting; the lobby's ping goes
        // to the configured server address; a skirmish then still starts offline.
        [Fact]
        public void OnlinePlayFailsWithoutAServerAndTheSkirmishStartsOffline()
        {
            using (Session game = new Session(false))
            {
                CGC.i.networkUI.PhotonPlay();
                Assert.False(PhotonNetwork.inRoom);
                Assert.False(PhotonNetwork.connected);
                Assert.False((bool)Get(CGC.i, "isHosting"));
                NetworkCondition condition = CGC.i.NetworkCondition;
                Assert.Equal("127.0.0.1", condition.IP);
                Assert.Equal(-1f, condition.PingTime);
                Assert.Equal("-1", condition.pingText.text);

                StartSkirmish();

                Assert.True(PhotonNetwork.offlineMode);
                Assert.Equal("SinglePlayerGame", typeof(PhotonNetwork).GetField("_roomName", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
            }
        }

        // Job 43: the chat demo connects on waking; the server can't be reached, so the peer reports the disconnect,
        // the demo shows its intro again and nobody is signed in.
        [Fact]
        public void ChatDemoCantConnectAndStaysSignedOut()
        {
            using (new Session(false))
            {
                GameObject demo = new GameObject("ChatDemo");
                demo.SetActive(false);
                SeparateChatDemo chat = demo.AddComponent<SeparateChatDemo>();
                Transform Window(string name)
                {
                    GameObject window = new GameObject(name);
                    window.transform.SetParent(demo.transform, false);
                    return window.transform;
                }
                chat.IntroduceWindow = Window("Intro");
                chat.AuthWindow = Window("Auth");
                chat.UserWindow = Window("User");
                chat.RosterWindow = Window("Roster");
                chat.MessageWindow = Window("Message");
                demo.SetActive(true);
                EngineLoop.Step(3);

                Assert.False(Telegram.TelegramNetwork.IsUserAuthorized);
                Assert.Null(Telegram.TelegramNetwork.User);
                Assert.True(chat.IntroduceWindow.gameObject.activeSelf);
                Assert.False(chat.RosterWindow.gameObject.activeSelf);
                Assert.False(chat.AuthWindow.gameObject.activeSelf);
            }
        }

        // Job 44: the Drive data types serialize through Newtonsoft without their runtime-only clip.
        [Fact]
        public void DriveDataRoundTripsWithoutTheClip()
        {
            UnityGoogleDrive.Data.AudioFile file = new UnityGoogleDrive.Data.AudioFile { AudioClip = new AudioClip() };
            string json = JsonConvert.SerializeObject(file);
            Assert.DoesNotContain("AudioClip", json);
            Assert.Null(JsonConvert.DeserializeObject<UnityGoogleDrive.Data.AudioFile>(json).AudioClip);
        }

        // Job 45: the RGB lighting controller starts on the lighting SDK with no device attached, and a colour set for
        // all lights then goes to no device.
        [Fact]
        public void RgbLightingStartsWithoutADevice()
        {
            using (new Session(false))
            {
                AuraLightsController lights = new GameObject("AuraLights").AddComponent<AuraLightsController>();
                EngineLoop.Step(2);
                Assert.Null(Record.Exception(() => lights.SetAllLightsToColor(Color.blue)));
            }
        }

        // Job 46: in a production build the cheat key and any typing leave cheats off, so the reveal-fog cheat key
        // does nothing.
        [Fact]
        public void CheatGateRefusesInAProductionBuild()
        {
            using (Session game = new Session(true))
            {
                GameMechanicsParameters mechanics = GameFlowController.i.GameMechanicsParameters;
                foreach (KeyCode key in new[] { KeyCode.LeftControl, KeyCode.LeftShift, KeyCode.C })
                {
                    Input.PressKey(key);
                }
                EngineLoop.Step(30);
                Assert.False((bool)Get(CGC.i.KeyShortcutsManager, "_typingProcedureActivated"), "no password is even asked for");
                foreach (KeyCode key in new[] { KeyCode.LeftControl, KeyCode.LeftShift, KeyCode.C })
                {
                    Input.ReleaseKey(key);
                }
                foreach (string key in new[] { "A", "B", "C", "F9" })
                {
                    game.Run("key " + key);
                }
                game.Run("wait 2");

                Assert.False(GameFlowController.i.versionSettings.CheatsEnabled);
                Assert.False(mechanics.enableCheats);
                Assert.False((bool)Get(CGC.i.KeyShortcutsManager, "_fowRevealed"));
                Assert.False(CGC.i.IsPositionRevealedByFaction(HqOf(CGC.i.PlayersControler.Player2).transform.position, CGC.i.PlayersControler.localPlayer));
            }
        }
    }
}
