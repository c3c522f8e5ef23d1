using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cult;
using UnityEngine;
using Xunit;

using static Game.Tests.SkirmishPlay;

namespace Game.Tests
{
    // Skills, technology unlocks, dogmas, the prophet's sacrifice and resurrection, stealth and modifiers in a running
    // skirmish, reached as a user would: clicks, hotkeys and game time.
    [Collection("EngineLoop")]
    public class SkillJobsTests
    {
        // Job 23: the prophet's gods ray (an area skill) and boiling blood (a point skill), each chosen by its hotkey
        // and aimed with a click: the cost is paid, the cooldown runs and the effect lands.
        [Fact]
        public void ProphetCastsAnAreaSkillAndAPointSkillByHotkeyAndTargetClick()
        {
            Skirmish("skill-jobs-test", (p1, prophet) =>
            {
                PersonObject citizen = NearestCitizenOnceAmongThem(prophet);
                int faith = p1.Cult.Faith, money = p1.Cult.Money;
                Host.Program.Run("key Q");
                Click("left", citizen);
                Assert.Equal("GodsRayActionState", Get(Get(prophet, "StateMachine"), "CurrentState").GetType().Name);
                Assert.Equal(money - 50, p1.Cult.Money);
                Assert.True(p1.Cult.Faith < faith, "the ray's faith is spent");
                Host.Program.Run("wait 1");
                Assert.Equal(72, citizen.Hp);
                Host.Program.Run("wait 2");
                Assert.Contains((List<Cooldown>)Get(prophet, "cooldownsList"), c => c.forAction is GodsRayAction);

                PersonObject enemy = (PersonObject)CGC.i.PlayersControler.Player2.prophet;
                for (int i = 0; i < 30 && Vector3.Distance(enemy.transform.position, prophet.transform.position) > 25f; i++)
                {
                    Click("right", enemy);
                    Host.Program.Run("wait 2");
                }
                money = p1.Cult.Money;
                Host.Program.Run("key W");
                Click("left", enemy);
                Assert.Equal(money - 50, p1.Cult.Money);
                Assert.Contains((List<Cooldown>)Get(prophet, "cooldownsList"), c => c.forAction is BoilingBloodAction);
                Host.Program.Run("wait 1");
                Assert.False(Alive(enemy));
            });
        }

        // Job 22: the HQ, clicked, shows its technology button; its hotkey buys the technology for the cult.
        [Fact]
        public void HqUnlocksATechnologyByItsButtonHotkey()
        {
            Skirmish("skill-jobs-test", (p1, prophet) =>
            {
                HQ hq = UnityEngine.Object.FindObjectsOfType<HQ>().First(h => h.Cult == p1.Cult);
                Click("left", hq);
                Assert.Contains(CGC.i.PersonPanelControl.buttons, b => b.gameObject.activeInHierarchy && b.actionType == ActionBase.PossibleActions.UnlockAreaSmashHitAction);
                int money = p1.Cult.Money;

                Host.Program.Run("key Q");
                Assert.Equal(money - 200, p1.Cult.Money);
                Assert.True((bool)typeof(Cult.Cult).GetMethod("IsTechnologyUnlocked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(p1.Cult, new object[] { ActionBase.PossibleActions.AreaSmashHitAction }));
                Assert.DoesNotContain(CGC.i.PersonPanelControl.buttons, b => b.gameObject.activeInHierarchy && b.actionType == ActionBase.PossibleActions.UnlockAreaSmashHitAction);
            });
        }

        // The penitent's smash (its hotkey; the HQ's technology bought) strikes the enemies in a cone before it. Sent
        // to stand west of the first mission's enemy prophet, it turns to it, and the smash hits the enemy to its east.
        [Fact]
        public void PenitentsSmashHitsTheEnemyToItsSide()
        {
            FirstMission("skill-jobs-test", (p1, prophet) =>
            {
                Select(p1, UnityEngine.Object.FindObjectsOfType<HQ>().Single(h => h.Cult == p1.Cult));
                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.UnlockAreaSmashHitAction));
                Dictionary<OnMapObject, HashSet<string>> states = new Dictionary<OnMapObject, HashSet<string>>();
                PersonObject penitent = ConvertNearestCitizen(p1, prophet, states);
                Select(p1, penitent);
                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.PromoteToCrucifiedAction));
                Watch(() => penitent.PersonType == EPersonType.Penitent, 20f, states, penitent);
                Assert.Equal(EPersonType.Penitent, penitent.PersonType);

                PersonObject enemy = (PersonObject)CGC.i.PlayersControler.Player2.prophet;
                Select(p1, penitent);
                Order(enemy.transform.position + new Vector3(-5f, 0f, 0f));
                Watch(() => penitent.Target == enemy && !penitent.IsMoving, 40f, states, penitent);
                Vector3 toEnemy = enemy.transform.position - penitent.transform.position;
                Assert.True(toEnemy.x > 4f && Mathf.Abs(toEnemy.z) < 2f, "the enemy stands to the east: " + toEnemy);
                float hp = enemy.Hp;
                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.AreaSmashHitAction));
                Host.Program.Run("wait 0.7");
                Assert.True(enemy.Hp <= hp - 20f, "the smash hits the enemy: " + hp + " -> " + enemy.Hp);
            });
        }

        // Job 28: the prophet's aura, cast by its hotkey, starts its modifier, which raises the prophet's strength
        // for the skill's duration and then ends.
        [Fact]
        public void AuraModifierRaisesStrengthForItsDurationAndEnds()
        {
            Skirmish("skill-jobs-test", (p1, prophet) =>
            {
                Statistics stats = (Statistics)Get(prophet, "personStats");
                ModifierController modifiers = prophet.GetComponent<ModifierController>();
                Click("left", prophet);
                Assert.Equal(10f, stats.Strength);

                Host.Program.Run("key E");
                Assert.Equal(15f, stats.Strength);
                Assert.Contains(modifiers.modifiers, m => m.modifierType == ModifierDescriptor.EModifierType.ProphetAura);

                Host.Program.Run("wait 4");
                Assert.Equal(10f, stats.Strength);
                Assert.DoesNotContain(modifiers.modifiers, m => m.modifierType == ModifierDescriptor.EModifierType.ProphetAura);
            });
        }

        // Job 27: the HUD's dogma button opens the tree (pausing the game); a dogma of the creed's prophet tree is
        // picked, bought and confirmed; the dogma manager unlocks it and the prophet gets its modifier.
        [Fact]
        public void DogmaBoughtInTheTreeIsUnlockedAndBuffsTheProphet()
        {
            Skirmish("skill-jobs-test", (p1, prophet) =>
            {
                object dogmas = Get(p1, "DogmaManager");
                int unlocked = (int)Get(dogmas, "UnlockedDogmasCount");
                int armor = ((Statistics)Get(prophet, "personStats")).Armor;
                Host.Program.Run("wait 10");

                Host.Program.Run("click HUD/Dogmas");
                Assert.Equal(0f, Time.timeScale);
                DogmaTree tree = UnityEngine.Object.FindObjectOfType<DogmaTree>();
                string points = tree.DogmaPointsAvailableValue + " points, faith " + ((UnityEngine.UI.Text)Get(tree, "_faithText")).text;
                Host.Program.Run("click Canvas/PersistentUI/DogmaWindow/Trees/ProphetCombatBuff");
                Host.Program.Run("click Canvas/PersistentUI/DogmaWindow/_buyDogmaButton");
                // Cancel gives the staged point and faith back, and the dogma can be bought again.
                Host.Program.Run("click Canvas/PersistentUI/DogmaWindow/_cancelButton");
                Assert.Equal(points, tree.DogmaPointsAvailableValue + " points, faith " + ((UnityEngine.UI.Text)Get(tree, "_faithText")).text);
                Host.Program.Run("click Canvas/PersistentUI/DogmaWindow/Trees/ProphetCombatBuff");
                Host.Program.Run("click Canvas/PersistentUI/DogmaWindow/_buyDogmaButton");
                Assert.Equal(unlocked, Get(dogmas, "UnlockedDogmasCount"));
                Host.Program.Run("click Canvas/PersistentUI/DogmaWindow/_confirmButton");
                Host.Program.Run("click Canvas/PersistentUI/DogmaWindow/_continueButton");

                Assert.Equal(unlocked + 1, Get(dogmas, "UnlockedDogmasCount"));
                Assert.Contains(prophet.GetComponent<ModifierController>().modifiers, m => m.modifierType == ModifierDescriptor.EModifierType.NanoFibers);
                Assert.Equal(armor + 2, ((Statistics)Get(prophet, "personStats")).Armor);
                Assert.Equal(1, CGC.i.userProgress.boughtDogmasCount);
            });
        }

        // Job 24: the prophet sacrifices itself by its hotkey and dies; the cult is asked how it comes back and picks
        // the clones; the HQ's resurrection button then raises the prophet at the HQ, and it walks again.
        [Fact]
        public void SacrificedProphetIsResurrectedInClonesAtTheHq()
        {
            Skirmish("skill-jobs-test", (p1, prophet) =>
            {
                HQ hq = UnityEngine.Object.FindObjectsOfType<HQ>().First(h => h.Cult == p1.Cult);
                Click("left", prophet);
                int faith = p1.Cult.Faith;

                Host.Program.Run("key R");
                Assert.False(Alive(prophet));
                // The sacrifice's faith reaches the cult through its believers on its own sector (it has no temple).
                Assert.True(p1.Cult.Faith >= faith + 30, "the sacrifice gives faith: " + faith + " -> " + p1.Cult.Faith);
                Assert.Equal(0f, Time.timeScale);
                Assert.Contains("firstChoiceText: CLONES", Host.Program.Screen());

                Host.Program.Run("click HUD/choiceWindowController/firstChoiceText");
                Host.Program.Run("wait 3");
                Assert.True((bool)typeof(DogmaManager).GetMethod("IsDogmaUnlocked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Get(p1, "DogmaManager"), new object[] { Dogma.PossibleDogmas.MoralChoiceResurrectInClones }));
                Assert.False(Alive(prophet));

                Click("left", hq);
                CultButton resurrect = CGC.i.PersonPanelControl.buttons.Single(b => b.gameObject.activeInHierarchy && b.actionType == ActionBase.PossibleActions.ResurrectInClonesAction);
                Host.Program.Run("key " + resurrect.buttonShortcut.OnWhatKeycodeToReact);
                Assert.True(Alive(prophet));
                Assert.True(Vector3.Distance(prophet.transform.position, hq.transform.position) < 6f);
                Walks(p1, prophet);
            });
        }

        // Job 24, the other choice: the fallen prophet's cult picks the people; a believer (a model citizen) gives its
        // body by its button's hotkey, and the prophet rises where it stood and walks again.
        [Fact]
        public void SacrificedProphetIsResurrectedInABeliever()
        {
            Skirmish("skill-jobs-test", (p1, prophet) =>
            {
                PersonObject believer = ConvertNearestCitizen(p1, prophet, new Dictionary<OnMapObject, HashSet<string>>());

                Select(p1, prophet);
                Host.Program.Run("key R");
                Assert.False(Alive(prophet));
                Host.Program.Run("click HUD/choiceWindowController/secondChoiceText");
                Host.Program.Run("wait 3");
                Assert.False(Alive(prophet));

                Select(p1, believer);
                CultButton resurrect = CGC.i.PersonPanelControl.buttons.Single(b => b.gameObject.activeInHierarchy && b.actionType == ActionBase.PossibleActions.ResurrectInPeopleAction);
                Vector3 spot = believer.transform.position;
                Host.Program.Run("key " + resurrect.buttonShortcut.OnWhatKeycodeToReact);
                Assert.True(Alive(prophet));
                Assert.False(Alive(believer));
                Assert.True(Vector3.Distance(prophet.transform.position, spot) < 2f);
                Host.Program.Run("wait 3");
                Walks(p1, prophet);
            });
        }

        // Job 25: the cloak, put on by its hotkey, hides the prophet's identity and makes it hide; ordered to fight the
        // enemy prophet, it shows itself again; away from the fight, it puts the cloak on once more.
        [Fact]
        public void CloakHidesTheProphetUntilItFights()
        {
            Skirmish("skill-jobs-test", (p1, prophet) =>
            {
                PersonObject enemy = (PersonObject)CGC.i.PlayersControler.Player2.prophet;
                Click("left", prophet);

                Host.Program.Run("key T");
                Host.Program.Run("wait 1");
                Assert.True((bool)Get(prophet, "HasHiddenIdentity"));
                Assert.IsType<Hide>(Get(Get(prophet, "person"), "ActiveInteraction"));

                for (int i = 0; i < 30 && Vector3.Distance(enemy.transform.position, prophet.transform.position) > 10f; i++)
                {
                    Click("right", enemy);
                    Host.Program.Run("wait 2");
                }
                Host.Program.Run("wait 3");
                Assert.False((bool)Get(prophet, "HasHiddenIdentity"));
                Assert.IsType<Fight>(Get(Get(prophet, "person"), "ActiveInteraction"));

                Click("right", -35f, -20f);
                Host.Program.Run("wait 15");
                Click("left", prophet);
                Host.Program.Run("key T");
                Host.Program.Run("wait 1");
                Assert.IsType<Hide>(Get(Get(prophet, "person"), "ActiveInteraction"));
            });
        }

        // Job 25, the scan: in the first mission a hacker, promoted from a converted citizen, sends its scanning drone
        // (by its hotkey and a click on the ground) before the HQ; a stealther of the attack waves comes hidden, and
        // near the drone it is shown, still hiding.
        [Fact]
        public void HackersDroneShowsAHiddenStealtherOfTheAttackWave()
        {
            FirstMission("skill-jobs-test", (p1, prophet) =>
            {
                HQ hq = UnityEngine.Object.FindObjectsOfType<HQ>().Single(h => h.Cult == p1.Cult);
                PersonObject hacker = ConvertNearestCitizen(p1, prophet, new Dictionary<OnMapObject, HashSet<string>>());
                Select(p1, hacker);
                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.PromoteToHackerAction));
                Host.Program.Run("wait 12");
                Assert.Equal(EPersonType.Hacker, hacker.PersonType);
                Order(hq.transform.position + new Vector3(-8f, 0f, -8f));
                Host.Program.Run("wait 8");
                Select(p1, hacker);
                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.SendPatrollingDroneAction));
                Host.Program.Run("mouse left " + Xz(hq.transform.position + new Vector3(10f, 0f, 10f)));
                Host.Program.Run("wait 6");
                PersonObject drone = CGC.i.PersonManager.Persons.Single(p => p.PersonType == EPersonType.ScanningDrone);
                Assert.Equal(p1.Cult, drone.Cult);
                // The hacker (whose death takes its drone along) goes back out of the waves' way.
                Order(hq.transform.position + new Vector3(-20f, 0f, -20f));

                bool seenHidden = false, shown = false;
                // (looked at every tenth of a second: a stealther shown near the drone soon fights, and hides no more)
                for (float t = 0f; t < 600f && !shown; t += 0.1f)
                {
                    Host.Program.Run("wait 0.1");
                    foreach (PersonObject stealther in CGC.i.PlayersControler.Player2.Cult.belivers.Where(u => u.PersonType == EPersonType.Confessor && u.GetComponent<Cult.StateMachine.PersonStateMachine>().CurrentState is Cult.StateMachine.HideState))
                    {
                        bool hidden = (bool)Get(stealther, "HasHiddenIdentity");
                        bool near = Vector3.Distance(stealther.transform.position, drone.transform.position) <= 15f;
                        seenHidden |= hidden && !near;
                        shown |= !hidden && near;
                    }
                }
                Assert.True(seenHidden, "a stealther of the waves comes hidden");
                Assert.True(shown, "the drone shows it");
            });
        }

        // The rules a skill is refused by: a skill the cult's faith no longer covers cannot be chosen, and boiling
        // blood takes only an enemy (a neutral citizen is left alone and nothing is paid).
        [Fact]
        public void SkillsAreRefusedForMissingFaithOrAWrongTarget()
        {
            Skirmish("skill-jobs-test", (p1, prophet) =>
            {
                object orders = Get(p1, "orderGiver");
                Click("left", prophet);
                Host.Program.Run("key E");
                Host.Program.Run("key Q");
                Click("left", -30f, -30f);
                Assert.True(p1.Cult.Faith < 10, "the aura and the ray spent the cult's faith");
                int money = p1.Cult.Money;
                Host.Program.Run("wait 2");
                Host.Program.Run("key W");
                Assert.Null(Get(orders, "SelectedAction"));
                Assert.Equal(money, p1.Cult.Money);

                PersonObject citizen = NearestCitizenOnceAmongThem(prophet);
                Assert.True(p1.Cult.Faith >= 10);
                Host.Program.Run("key W");
                Assert.IsType<BoilingBloodAction>(Get(orders, "SelectedAction"));
                Click("left", citizen);
                Host.Program.Run("wait 1");
                Assert.True(Alive(citizen));
                Assert.Equal(money, p1.Cult.Money);
                Assert.DoesNotContain((List<Cooldown>)Get(prophet, "cooldownsList"), c => c.forAction is BoilingBloodAction);
            });
        }

        // The user's pointer goes to the spot (or unit), rests there a moment, and the button is clicked.
        private static string Click(string button, float x, float z)
        {
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z)));
            Host.Program.Run("wait 1");
            return Host.Program.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1} {2}", button, x, z));
        }

        private static string Click(string button, Component unit)
        {
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(unit.transform.position));
            Host.Program.Run("wait 1");
            return Host.Program.Run("mouse " + button + " " + Xz(unit.transform.position));
        }

        // The prophet, selected and ordered 15 m away (east or west, where no unit stands to take the click), walks
        // there.
        private static void Walks(Player p1, PersonObject prophet)
        {
            Vector3 from = prophet.transform.position;
            Select(p1, prophet);
            float x = new[] { 15f, -15f }.OrderByDescending(d => CGC.i.PersonManager.Persons.Where(u => u != prophet)
                .Min(u => Vector3.Distance(u.transform.position, from + new Vector3(d, 0f, 0f)))).First();
            Click("right", from.x + x, from.z);
            Host.Program.Run("wait 6");
            Assert.True(Vector3.Distance(prophet.transform.position, from) > 10f, "the prophet walks again");
        }

        private static bool Alive(OnMapObject o)
        {
            return (bool)typeof(OnMapObject).GetMethod("IsAlive", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(o, null);
        }
    }
}
