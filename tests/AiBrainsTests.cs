using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Apex.AI;
using Cult;
using Cult.AI;
using UnityEngine;
using Xunit;
using ApexAction = Apex.AI.ActionBase;

using static Game.Tests.SkirmishPlay;

namespace Game.Tests
{
    // The AIs shipped in src/Resources/AI, as the AIHQ prefab, the AI squad prefab and the person prefab name them.
    [Collection("EngineLoop")]
    public class AiBrainsTests
    {
        // The skirmish the host starts: within 45 s of play the computer player buys the technology its HQ
        // sells and the dogmas of its creed, whose modifiers its believers take on, puts its prophet in a
        // converting squad that explores and makes a further squad; within its first minutes the prophet's squad
        // goes to the citizens it has seen and converts them, and the converted are promoted; its prophet casts a
        // skill when an enemy stands beside it.
        [Fact]
        public void ComputerPlayerChangesItsCultOverGameTimeInTheSkirmish()
        {
            Booted("ai-brains-test", data =>
            {
                foreach (string line in new[] { "click MainMenu/Skirmish", "click Canvas/PersistentUI/SkirmishWindow/Start", "wait 15" })
                {
                    Host.Program.Run(line);
                }
                // The loading screen waits for a key; the computer player's AIs start with the game.
                ComputerPlayer computer = Assert.IsType<ComputerPlayer>(CGC.i.PlayersControler.Player2);
                Cult.Cult cult = computer.Cult;
                Vector3 prophetStart = computer.prophet.Position;
                int money = cult.Money;
                int dogmas = (int)Get(Get(computer, "DogmaManager"), "UnlockedDogmasCount");
                Assert.False(TechnologyUnlocked(cult, Cult.ActionBase.PossibleActions.AreaSmashHitAction), "the technology is not bought before the game starts");

                Host.Program.Run("key Return");
                Host.Program.Run("wait 45");

                Assert.True(TechnologyUnlocked(cult, Cult.ActionBase.PossibleActions.AreaSmashHitAction), "the HQ's technology is bought");
                Assert.True(cult.Money < money, "money is spent");
                Assert.True((int)Get(Get(computer, "DogmaManager"), "UnlockedDogmasCount") > dogmas, "a dogma of its creed is unlocked");
                Assert.Contains((List<Modifier>)Get(Get(computer.prophet, "modifierController"), "modifiers"), m => m.modifierType == ModifierDescriptor.EModifierType.FaithBuff);
                Assert.True(computer.aiSquads.Count >= 2, "a further squad is formed");
                Assert.NotNull(Get(computer.prophet, "myAiSquad"));
                Assert.True(Vector3.Distance(prophetStart, computer.prophet.Position) > 20f, "the prophet's squad moves");

                // The prophet's squad goes to the citizens it has seen and stays on them until they join the cult,
                // which promotes them, counting them as being promoted meanwhile.
                Func<PersonObject, bool> promoted =
                    b => b.PersonType != EPersonType.Prophet && b.PersonType != EPersonType.ModelCitizen;
                EPersonType[] promotions =
                    { EPersonType.Preacher, EPersonType.GodsWarrior, EPersonType.Hacker, EPersonType.Worshiper };
                bool counted = false;
                for (int second = 0; second < 240 && !cult.belivers.Any(promoted); second++)
                {
                    Host.Program.Run("wait 1");
                    counted |= promotions.Any(type => computer.PromotingCount(type) > 0);
                }
                Assert.Contains(cult.belivers, b => promoted(b));
                Assert.True(counted, "the units being promoted are counted");

                // The enemy prophet stands beside the computer's prophet, which answers with a skill: the cast skill
                // goes on cooldown, and the prophet's aura leaves its modifier on the prophet.
                PersonObject enemy = CGC.i.PlayersControler.Player1.prophet;
                bool skillUsed = false;
                for (int second = 0; second < 15 && !skillUsed; second++)
                {
                    enemy.transform.position = computer.prophet.transform.position + new Vector3(6f, 0f, 0f);
                    Host.Program.Run("wait 1");
                    List<Modifier> modifiers = (List<Modifier>)Get(Get(computer.prophet, "modifierController"), "modifiers");
                    skillUsed = computer.prophet.MyActions.Any(action => (bool)Get(action, "IsOnCooldown"))
                        || modifiers.Any(modifier => modifier.modifierType == ModifierDescriptor.EModifierType.ProphetAura);
                }
                Assert.True(skillUsed, "the computer's prophet casts a skill at the enemy beside it");
            }, FreshStart);
        }

        // The computer set to play defensively: with no fight going on and more units and dogmas than the player, its
        // rules (the rows of the rule table) push another scenario past the change bar and it picks that one; the quick
        // save records it.
        [Fact]
        public void ComputerPlayersRulesChangeItsScenario()
        {
            Booted("ai-rules-test", data =>
            {
                Host.Program.Run("click MainMenu/Skirmish");
                // The computer's scenario tile set to Defensive, as a click on it does.
                GameFlowController.i.skirmishSettingController.GetTileActions()[ESkirmishSetting.AiScenario2].SetValue((int)EComputerScenario.Defensive);
                foreach (string line in new[] { "click Canvas/PersistentUI/SkirmishWindow/Start", "wait 15", "key Return", "wait 2" })
                {
                    Host.Program.Run(line);
                }
                ComputerPlayer computer = Assert.IsType<ComputerPlayer>(CGC.i.PlayersControler.Player2);
                Assert.Equal(EComputerScenario.Defensive, computer.AiScenario.scenario);

                for (int second = 0; second < 300 && computer.AiScenario.scenario == EComputerScenario.Defensive; second += 5)
                {
                    Host.Program.Run("wait 5");
                }
                Host.Program.Run("key F5");
                Host.Program.Run("wait 1");

                Assert.NotEqual(EComputerScenario.Defensive, computer.AiScenario.scenario);
                string save = File.ReadAllText(Directory.GetFiles(Path.Combine(data, SaveGameManager.SAVE_INNER_FOLDER)).Single());
                Assert.Contains("\"" + computer.SavingID + "scenario\": " + (int)computer.AiScenario.scenario + ",", save);
            }, FreshStart);
        }

        // The computer takes a promotion only with the faith it needs, whatever it knows of the enemy's units: while
        // the player's prophet converts the computer's believers, no promotion its rules take for affordable is
        // refused (the economy then reads the promotion of the believer it chose).
        [Fact]
        public void ComputerPromotesOnlyWithTheFaithItNeedsWhileThePlayerConvertsItsBelievers()
        {
            List<string> exceptions = new List<string>();
            Application.LogCallback onLog = (message, stack, type) =>
            {
                if (type == LogType.Exception)
                {
                    exceptions.Add(message + "\n" + stack);
                }
            };
            Application.logMessageReceived += onLog;
            try
            {
                Booted("ai-faith-test", data =>
                {
                    StartSkirmish();
                    Player p1 = CGC.i.PlayersControler.Player1;
                    PersonObject prophet = (PersonObject)p1.prophet;
                    Host.Program.Run("wait 150");
                    for (int i = 0; i < 6 && !prophet.IsDead(); i++)
                    {
                        PersonObject believer = CGC.i.PlayersControler.Player2.Cult.belivers
                            .Where(b => !b.IsDead() && b.PersonType == EPersonType.ModelCitizen)
                            .OrderBy(b => Vector3.Distance(b.transform.position, prophet.transform.position)).FirstOrDefault();
                        if (believer != null)
                        {
                            Select(p1, prophet);
                            Order(believer);
                        }
                        Host.Program.Run("wait 10");
                    }
                }, FreshStart);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }

            Assert.DoesNotContain(exceptions, e => e.Contains("AddToPromotingUnits"));
        }

        private static bool TechnologyUnlocked(Cult.Cult cult, Cult.ActionBase.PossibleActions technology)
        {
            MethodInfo method = typeof(Cult.Cult).GetMethod("IsTechnologyUnlocked", BindingFlags.Instance | BindingFlags.NonPublic);
            return (bool)method.Invoke(cult, new object[] { technology });
        }
    }
}
