using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Cult;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

using static Game.Tests.SkirmishPlay;

namespace Game.Tests
{
    // The unit interactions in a running skirmish (or mission), reached as a user plays them: convert, promote,
    // conquer, earn and pray, fight.
    [Collection("EngineLoop")]
    public class MechanicsJobsTests
    {
        private readonly ITestOutputHelper _out;

        public MechanicsJobsTests(ITestOutputHelper output)
        {
            _out = output;
        }

        [Fact]
        public void ProphetOrderedOntoACitizenConvertsItIntoTheCult()
        {
            Skirmish("mechanics-jobs-test", (p1, prophet) =>
            {
                int population = p1.Cult.Population;
                Dictionary<OnMapObject, HashSet<string>> states = new Dictionary<OnMapObject, HashSet<string>>();
                // A citizen walking beyond the prophet's reach, ordered on until the right click takes it: the prophet
                // stops at its reach, and the citizen must be held between the conversion's steps.
                NearestCitizenOnceAmongThem(prophet);
                PersonObject citizen = null;
                for (int i = 0; i < 80 && (citizen == null || prophet.Target != citizen); i++)
                {
                    Host.Program.Run("wait 0.25");
                    citizen = CGC.i.PersonManager.Persons.FirstOrDefault(p => p.Cult.IsNeutral && p.IsWalking && !p.IsDead()
                        && Vector3.Distance(p.transform.position, prophet.transform.position) is > 15f and < 25f);
                    if (citizen != null)
                    {
                        Order(citizen);
                    }
                }
                Assert.Same(citizen, prophet.Target);
                Watch(() => citizen.Cult == p1.Cult, 40f, states, prophet, citizen);

                Assert.Same(p1.Cult, citizen.Cult);
                Assert.Contains(citizen, p1.Cult.belivers);
                Assert.True(p1.Cult.Population > population, "the cult's population grows");
                Assert.Subset(states[prophet], new HashSet<string> { "ConvertPreparationState", "ConvertActiveState" });
                Assert.Subset(states[citizen], new HashSet<string> { "BeingConvertedState", "JustConvertedState" });
            });
        }

        // The prophet's auto-conversion button: walked among the citizens and switched on, the prophet seeks and
        // converts them by itself.
        [Fact]
        public void ProphetWithAutoConversionOnConvertsCitizensByItself()
        {
            Skirmish("mechanics-jobs-test", (p1, prophet) =>
            {
                Host.Program.Run("mouse left " + Xz(prophet.transform.position));
                Order(new Vector3(-10f, 0f, -5f));
                Host.Program.Run("wait 8");
                int population = p1.Cult.Population;
                CultButton autoConvert = CGC.i.PersonPanelControl.buttons.Single(b => b.gameObject.activeInHierarchy && b.actionType == ActionBase.PossibleActions.AutoConvert);
                Host.Program.Run("key " + autoConvert.buttonShortcut.OnWhatKeycodeToReact);
                Assert.True(prophet.actionSettings.AutoConvertOn);

                Watch(() => p1.Cult.Population > population, 40f, new Dictionary<OnMapObject, HashSet<string>>(), prophet);
                Assert.True(p1.Cult.Population > population, "a citizen is converted without an order");
            });
        }

        [Fact]
        public void ConvertedCitizenSelectedAndPromotedBecomesAHacker()
        {
            Skirmish("mechanics-jobs-test", (p1, prophet) =>
            {
                PersonObject citizen = ConvertNearestCitizen(p1, prophet, new Dictionary<OnMapObject, HashSet<string>>());
                Assert.Equal(EPersonType.ModelCitizen, citizen.PersonType);
                Order(citizen.transform.position + new Vector3(15f, 0f, 0f));
                Host.Program.Run("wait 4");
                Select(p1, citizen);
                int money = p1.Cult.Money;

                _out.WriteLine(Host.Program.Run("key Q"));
                Dictionary<OnMapObject, HashSet<string>> states = new Dictionary<OnMapObject, HashSet<string>>();
                Watch(() => citizen.PersonType != EPersonType.ModelCitizen, 15f, states, citizen);

                Assert.Contains("BeingUpgradedStateActive", states[citizen]);
                Assert.Equal(EPersonType.Hacker, citizen.PersonType);
                Assert.Contains(citizen, p1.Cult.belivers);
                Assert.True(p1.Cult.Money < money, "the promotion is paid");
            });
        }

        // A citizen promoted to preacher leaves the promotion converting, with auto-conversion on.
        [Fact]
        public void CitizenPromotedToPreacherConvertsByItself()
        {
            Skirmish("mechanics-jobs-test", (p1, prophet) =>
            {
                PersonObject citizen = ConvertNearestCitizen(p1, prophet, new Dictionary<OnMapObject, HashSet<string>>());
                Select(p1, citizen);
                CultButton promote = CGC.i.PersonPanelControl.buttons.Single(b => b.gameObject.activeInHierarchy && b.actionType == ActionBase.PossibleActions.PromoteToPreacherAction);
                Host.Program.Run("key " + promote.buttonShortcut.OnWhatKeycodeToReact);
                Watch(() => citizen.PersonType != EPersonType.ModelCitizen, 15f, new Dictionary<OnMapObject, HashSet<string>>(), citizen);

                Assert.Equal(EPersonType.Preacher, citizen.PersonType);
                Assert.True(citizen.actionSettings.AutoConvertOn);
                Assert.IsType<Cult.Convert>(citizen.person.ActiveInteraction);
            });
        }

        [Fact]
        public void HackerOrderedOntoTheNeutralMineTakesItOver()
        {
            Skirmish("mechanics-jobs-test", (p1, prophet) =>
            {
                PersonObject hacker = ConvertedCitizenSelectedAlone(p1, prophet);
                Host.Program.Run("key Q");
                Host.Program.Run("wait 8");
                Assert.Equal(EPersonType.Hacker, hacker.PersonType);
                Mine mine = UnityEngine.Object.FindObjectsOfType<Mine>().Single();
                Assert.True(mine.Cult.IsNeutral);

                WalkNear(hacker, mine);
                Order(mine);
                Dictionary<OnMapObject, HashSet<string>> states = new Dictionary<OnMapObject, HashSet<string>>();
                Watch(() => mine.Cult == p1.Cult, 60f, states, hacker);

                Assert.Same(p1.Cult, mine.Cult);
                Assert.Contains(mine, p1.Cult.buildings);
                Assert.Subset(states[hacker], new HashSet<string> { "ConquerPreparationState", "ConquerActiveState" });
                Assert.True(mine.conquered);
            });
        }

        [Fact]
        public void ProphetSentToTheMineAndTheTempleTakesThemAndGathersMoneyAndFaith()
        {
            Skirmish("mechanics-jobs-test", (p1, prophet) =>
            {
                Mine mine = UnityEngine.Object.FindObjectsOfType<Mine>().Single();
                Temple temple = UnityEngine.Object.FindObjectsOfType<Temple>().Single();
                Host.Program.Run("mouse left " + Xz(prophet.transform.position));
                WalkNear(prophet, mine);
                Order(mine);
                Dictionary<OnMapObject, HashSet<string>> states = new Dictionary<OnMapObject, HashSet<string>>();
                Watch(() => mine.Cult == p1.Cult, 60f, states, prophet);
                Assert.Same(p1.Cult, mine.Cult);
                int money = p1.Cult.Money;
                Order(mine);
                Watch(() => p1.Cult.Money > money + 20, 30f, states, prophet);
                Assert.Contains("EarnPreparationState", states[prophet]);
                Assert.True(p1.Cult.Money > money + 20, "gathering at the mine raises the cult's money: " + money + " -> " + p1.Cult.Money);

                WalkNear(prophet, temple);
                Order(temple);
                Watch(() => temple.Cult == p1.Cult, 60f, states, prophet);
                Assert.Same(p1.Cult, temple.Cult);
                // (a citizen standing at the temple may take the click)
                for (int i = 0; i < 10 && prophet.Target != temple; i++)
                {
                    Order(temple);
                }
                Watch(() => temple.Resources > 20, 30f, states, prophet);
                Assert.Contains("PrayBuildingPreparationState", states[prophet]);
                Assert.True(temple.Resources > 20, "praying at the temple gathers faith: " + temple.Resources);
                // The prayer's faith trails bend toward the point on the temple's walls nearest to it.
                Assert.True(((RFX1_ParticleGravityPoint)Get(prophet, "prayTrailsVFX")).target.IsChildOf(temple.transform), "the faith trails end on the temple");
            });
        }

        // A believer converted at home (with little faith) is refilled from the praying prophet's temple at each release
        // until full, and the temple loses just what the believer took (none of it comes back to the temple).
        [Fact]
        public void BelieverAtHomeRefilledFromTheTempleTakesWhatTheTempleLoses()
        {
            Skirmish("mechanics-jobs-test", (p1, prophet) =>
            {
                Temple temple = UnityEngine.Object.FindObjectsOfType<Temple>().Single();
                Dictionary<OnMapObject, HashSet<string>> states = new Dictionary<OnMapObject, HashSet<string>>();
                PersonObject believer = ConvertNearestCitizen(p1, prophet, states);
                Host.Program.Run("mouse left " + Xz(prophet.transform.position));
                WalkNear(prophet, temple);
                Order(temple);
                Watch(() => temple.Cult == p1.Cult, 60f, states, prophet);
                for (int i = 0; i < 10 && prophet.Target != temple; i++)
                {
                    Order(temple);
                }
                Watch(() => temple.Resources > 150, 40f, states, prophet);
                // The prophet comes home (its own faith refilled) and stops praying: the temple's faith now only flows out.
                Order(new Vector3(-20f, 0f, -15f));
                Watch(() => (int)Get(prophet, "ContainingFaith") == (int)Get(prophet, "MaxContainingFaith"), 60f, states, prophet);
                int templeFaith = temple.Resources, believerFaith = (int)Get(believer, "ContainingFaith");
                Watch(() => (int)Get(believer, "ContainingFaith") == (int)Get(believer, "MaxContainingFaith"), 120f, states, prophet);

                Assert.Equal(Get(believer, "MaxContainingFaith"), Get(believer, "ContainingFaith"));
                Assert.True(believerFaith < (int)Get(believer, "ContainingFaith"), "the believer is refilled at home");
                Assert.Equal(templeFaith - temple.Resources, (int)Get(believer, "ContainingFaith") - believerFaith);
            });
        }

        // Job 22: the cult's own mine, clicked, shows its level-up button; its hotkey pays for the second level. The mine
        // taken raises the cult's money cap, and its second level raises it again.
        [Fact]
        public void MineTakenOverIsRaisedToTheSecondLevelByItsButtonHotkey()
        {
            Skirmish("mechanics-jobs-test", (p1, prophet) =>
            {
                Mine mine = UnityEngine.Object.FindObjectsOfType<Mine>().Single();
                int cap = p1.Cult.MaxMoney;
                Host.Program.Run("mouse left " + Xz(prophet.transform.position));
                WalkNear(prophet, mine);
                Order(mine);
                Watch(() => mine.Cult == p1.Cult, 60f, new Dictionary<OnMapObject, HashSet<string>>(), prophet);
                Assert.True(p1.Cult.MaxMoney > cap, "the mine taken raises the money cap: " + cap + " -> " + p1.Cult.MaxMoney);
                cap = p1.Cult.MaxMoney;
                Order(mine.transform.position + new Vector3(0f, 0f, -20f));
                Host.Program.Run("wait 6");
                Select(p1, mine);
                int money = p1.Cult.Money;

                CultButton levelUp = CGC.i.PersonPanelControl.buttons.Single(b => b.gameObject.activeInHierarchy && b.actionType == ActionBase.PossibleActions.SetSecondLevelMineAction);
                Host.Program.Run("key " + levelUp.buttonShortcut.OnWhatKeycodeToReact);
                Host.Program.Run("wait 1");

                Assert.Equal(OnMapObject.ELevel.Second, Get(mine, "Level"));
                Assert.True(p1.Cult.Money < money, "the level is paid");
                Assert.True(p1.Cult.MaxMoney > cap, "the second level raises the money cap: " + cap + " -> " + p1.Cult.MaxMoney);
            });
        }

        [Fact]
        public void ProphetOrderedOntoTheEnemyProphetFightsUntilOneOfThemDies()
        {
            Skirmish("mechanics-jobs-test", (p1, prophet) =>
            {
                // The computer's prophet walks its rounds; whenever it holds a place, the local prophet goes for it.
                PersonObject enemy = (PersonObject)CGC.i.PlayersControler.Player2.prophet;
                Host.Program.Run("mouse left " + Xz(prophet.transform.position));
                Dictionary<OnMapObject, HashSet<string>> states = new Dictionary<OnMapObject, HashSet<string>>();
                for (float end = Time.time + 600f; Time.time < end && !prophet.IsDead() && !enemy.IsDead(); )
                {
                    Vector3 last = enemy.transform.position;
                    Host.Program.Run("wait 2");
                    if (Vector3.Distance(last, enemy.transform.position) > 0.5f)
                    {
                        continue;
                    }
                    Order(enemy.transform.position + new Vector3(0f, 0f, -8f));
                    Host.Program.Run("wait 6");
                    Assert.Equal(Interaction.Interactions.Fight, prophet.WhatShouldIDoToYou(enemy));
                    Order(enemy);
                    Watch(() => prophet.IsDead() || enemy.IsDead(), 15f, states, prophet, enemy);
                }

                Assert.True(prophet.IsDead() || enemy.IsDead(), "the fight ends with a death");
                PersonObject dead = prophet.IsDead() ? prophet : enemy;
                Watch(() => false, 1f, states, dead);
                Assert.Contains("DeadState", states[dead]);
                Assert.Equal(0f, dead.Hp);
            });
        }

        // Job 18's ranged branch: a citizen promoted to shooter, ordered from beyond its reach onto an enemy unit (the
        // first mission's enemy prophet, which stays home), walks in and shoots it from its attack range (12), beyond a
        // melee unit's reach.
        [Fact]
        public void CitizenPromotedToShooterShootsAnEnemyUnitFromRange()
        {
            FirstMission("mechanics-jobs-test", (p1, prophet) =>
            {
                PersonObject shooter = ConvertNearestCitizen(p1, prophet, new Dictionary<OnMapObject, HashSet<string>>());
                Select(p1, shooter);
                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.PromoteToShooterAction));
                Watch(() => shooter.PersonType != EPersonType.ModelCitizen, 15f, new Dictionary<OnMapObject, HashSet<string>>(), shooter);
                Assert.Equal(EPersonType.Purifier, shooter.PersonType);

                PersonObject enemy = (PersonObject)CGC.i.PlayersControler.Player2.prophet;
                Func<float> apart = () => Vector3.Distance(shooter.transform.position, enemy.transform.position);
                Select(p1, shooter);
                // It waits beyond its reach (its range and the two units' radii), within sight (20) of the enemy.
                Order(enemy.transform.position + new Vector3(-18f, 0f, 0f));
                Dictionary<OnMapObject, HashSet<string>> states = new Dictionary<OnMapObject, HashSet<string>>();
                Watch(() => apart() < 19f && !shooter.IsMoving, 40f, states, shooter);
                Assert.True(apart() > 16f, "the shooter waits beyond its reach: " + apart());
                Order(enemy);
                // A shot (dealt as the shooter enters its active fight state) counts while the order holds its target.
                Cult.StateMachine.PersonStateMachine machine = shooter.GetComponent<Cult.StateMachine.PersonStateMachine>();
                float distance = 0f;
                bool shot = false;
                for (float t = 0f; t < 30f && !shot && !shooter.IsDead(); t += 0.2f)
                {
                    float hp = enemy.Hp;
                    distance = apart();
                    Host.Program.Run("wait 0.2");
                    shot = shooter.OrderTargeting && shooter.Target == enemy && enemy.Hp < hp
                        && machine.CurrentState is Cult.StateMachine.FightActiveState;
                }

                Assert.True(shot, "the shooter wounds the enemy it was ordered onto");
                Assert.IsType<Shoot>(shooter.person.ActiveInteraction);
                Assert.True(distance > 10f, "shot from its range: " + distance);
            });
        }

        // A promotion is cancelled by the one button the panel shows while it runs: the unit stays a citizen and the
        // promotion's money is given back.
        [Fact]
        public void PromotionCancelledByItsButtonLeavesTheCitizenAndGivesTheMoneyBack()
        {
            Skirmish("mechanics-jobs-test", (p1, prophet) =>
            {
                PersonObject citizen = ConvertedCitizenSelectedAlone(p1, prophet);
                int money = p1.Cult.Money;
                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.PromoteToHackerAction));
                Host.Program.Run("wait 1");
                Assert.IsType<Cult.StateMachine.BeingUpgradedStateActive>(citizen.GetComponent<Cult.StateMachine.PersonStateMachine>().CurrentState);
                Assert.True(p1.Cult.Money < money, "the promotion is paid");

                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.CancelUpgradeAction));
                Host.Program.Run("wait 20");

                Assert.Equal(EPersonType.ModelCitizen, citizen.PersonType);
                Assert.IsNotType<Cult.StateMachine.BeingUpgradedStateActive>(citizen.GetComponent<Cult.StateMachine.PersonStateMachine>().CurrentState);
                Assert.Equal(money, p1.Cult.Money);
            });
        }

        // Job 16 against an enemy: the prophet, switched to converting, converts a unit of the computer's cult.
        [Fact]
        public void ProphetInConvertModeConvertsAnEnemyUnit()
        {
            Skirmish("mechanics-jobs-test", (p1, prophet) =>
            {
                // The prophet is switched over and goes among the units the computer converts.
                Select(p1, prophet);
                Host.Program.Run("key C");
                Assert.False(prophet.IsInFightMode);
                Cult.Cult enemyCult = CGC.i.PlayersControler.Player2.Cult;
                Dictionary<OnMapObject, HashSet<string>> states = new Dictionary<OnMapObject, HashSet<string>>();
                PersonObject enemy = null;
                for (float end = Time.time + 900f; Time.time < end && (enemy == null || enemy.Cult != p1.Cult) && !prophet.IsDead(); )
                {
                    // The nearest of its units away from its prophet is walked to until it is in sight, then the
                    // prophet is ordered onto it.
                    enemy = EnemyUnitAwayFromItsProphet(prophet);
                    if (enemy == null)
                    {
                        Host.Program.Run("wait 10");
                        continue;
                    }
                    Select(p1, prophet);
                    if (!(bool)Get(enemy, "IsShownForLocalPlayer"))
                    {
                        Order(enemy.transform.position);
                        Host.Program.Run("wait 3");
                        continue;
                    }
                    Order(enemy);
                    Watch(() => enemy.Cult == p1.Cult, 10f, states, prophet, enemy);
                }

                Assert.Same(p1.Cult, enemy.Cult);
                Assert.DoesNotContain(enemy, enemyCult.belivers);
                Assert.Contains("ConvertPreparationState", states[prophet]);
                Assert.Contains("JustConvertedState", states[enemy]);
            });
        }

        // The computer's unit (not its prophet) nearest to the given one, among those more than 40 away from the
        // computer's prophet, whose skills strike down a unit that comes near.
        private static PersonObject EnemyUnitAwayFromItsProphet(PersonObject from)
        {
            Player computer = CGC.i.PlayersControler.Player2;
            return computer.Cult.belivers.Where(b => !b.IsDead() && !b.IsProphet && Vector3.Distance(b.transform.position, computer.prophet.transform.position) > 40f)
                .OrderBy(b => Vector3.Distance(b.transform.position, from.transform.position)).FirstOrDefault();
        }

        // Two units fighting where the camera looks: the blow that leaves one no health is shown by the attack clip's
        // hit event, and the unit dies of it. The first mission's enemy prophet stays home converting; the prophet's
        // rays (hotkey Q, then a click on it) wear it down first, so that the fight is short.
        [Fact]
        public void ProphetOrderedOntoTheEnemyProphetOnScreenKillsIt()
        {
            FirstMission("mechanics-jobs-test", (p1, prophet) =>
            {
                PersonObject enemy = (PersonObject)CGC.i.PlayersControler.Player2.prophet;
                // The prophet, kept in squad 1, walks up to the enemy prophet; the squad's key pressed twice brings the
                // camera over it.
                Select(p1, prophet);
                foreach (string line in new[] { "hold LeftControl", "key Alpha1", "release LeftControl" })
                {
                    Host.Program.Run(line);
                }
                Order(enemy.transform.position + new Vector3(-10f, 0f, 0f));
                Host.Program.Run("wait 25");
                for (int ray = 0; ray < 3; ray++)
                {
                    Host.Program.Run("key Q");
                    Hover(enemy.transform.position);
                    Host.Program.Run("mouse left " + Xz(enemy.transform.position));
                    Host.Program.Run("wait 10");
                }
                Assert.False(enemy.IsDead(), "the rays leave the enemy prophet alive");
                Order(enemy);
                foreach (string line in new[] { "pointer 960 540", "key Alpha1", "key Alpha1", "wait 3" })
                {
                    Host.Program.Run(line);
                }
                Assert.True(OnScreen(enemy), "the camera looks at the fight");
                for (int second = 0; second < 600 && !enemy.IsDead(); second++)
                {
                    Host.Program.Run("wait 1");
                }

                Assert.True(enemy.IsDead(), "the enemy prophet dies of the blows");
                Assert.True(OnScreen(enemy), "the fight stays on screen");
            });
        }

        // The skirmish won with the camera on the computer's HQ: the prophet converts five citizens, the squad is boxed
        // and sent onto the HQ from its free side (again once it is there), and a minimap click keeps the camera over
        // the HQ. In the crowd there every blow is struck in the striker's fight clip, whose hit event shows it on
        // screen; the HQ falls of the blows and the skirmish is won.
        [Fact]
        public void SquadOrderedOntoTheComputersHqOnScreenWinsTheSkirmish()
        {
            Skirmish("mechanics-jobs-test", (p1, prophet) =>
            {
                HQ hq = UnityEngine.Object.FindObjectsOfType<HQ>().Single(h => h.Cult == CGC.i.PlayersControler.Player2.Cult);
                List<PersonObject> squad = new List<PersonObject> { prophet };
                for (int i = 0; i < 5; i++)
                {
                    squad.Add(ConvertNearestCitizen(p1, prophet, new Dictionary<OnMapObject, HashSet<string>>()));
                }
                Host.Program.Run("wait 3");
                Vector3 min = new Vector3(squad.Min(u => u.transform.position.x) - 3f, 0f, squad.Min(u => u.transform.position.z) - 3f);
                Vector3 max = new Vector3(squad.Max(u => u.transform.position.x) + 3f, 0f, squad.Max(u => u.transform.position.z) + 3f);
                // The minimap shows the 200 m map on 200 px from its lower left corner (1700, 20), turned half round.
                foreach (string line in new[] { "drag " + Xz(new Vector3(min.x, 0f, max.z)) + " " + Xz(new Vector3(max.x, 0f, min.z)),
                    "pointer 1760 150", "click HUD/Minimap/MapImage", "pointer 960 540" })
                {
                    Host.Program.Run(line);
                }
                Order(new Vector3(42f, 0f, -27f));
                Host.Program.Run("wait 40");
                Order(new Vector3(42f, 0f, -27f));
                Dictionary<PersonObject, string> states = squad.ToDictionary(u => u, u => "");
                int blows = 0;
                List<string> unshown = new List<string>();
                for (int frame = 0; frame < 30 * 300 && !hq.IsDead(); frame++)
                {
                    EngineLoop.Step();
                    foreach (PersonObject unit in squad.Where(u => !u.IsDead()))
                    {
                        string state = unit.GetComponent<Cult.StateMachine.PersonStateMachine>().CurrentState.GetType().Name;
                        if (state == "FightActiveState" && states[unit] != state && unit.Target == hq)
                        {
                            blows++;
                            AnimatorStateInfo clip = unit.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0);
                            if (!new[] { "Fight", "FightProphet", "StickFight", "Shoot" }.Any(clip.IsName))
                            {
                                unshown.Add(unit.name + " at " + Time.time);
                            }
                        }
                        states[unit] = state;
                    }
                }
                Host.Program.Run("wait 3");

                Assert.True(blows > 50, blows + " blows");
                Assert.Empty(unshown);
                Assert.True(hq.IsDead(), "the HQ falls");
                Assert.True(OnScreen(hq), "the camera stays on the HQ");
                Assert.Contains("levelSummaryPanelController/_gameStatusText: - VICTORY -", Host.Program.Run("screen"));
            });
        }

        // A citizen converted by the prophet, which is then ordered 15 m off it; the citizen is selected alone.
        private static PersonObject ConvertedCitizenSelectedAlone(Player p1, PersonObject prophet)
        {
            PersonObject citizen = ConvertNearestCitizen(p1, prophet, new Dictionary<OnMapObject, HashSet<string>>());
            Order(citizen.transform.position + new Vector3(15f, 0f, 0f));
            Host.Program.Run("wait 4");
            Select(p1, citizen);
            return citizen;
        }

        // The unit is where the main camera looks.
        private static bool OnScreen(OnMapObject unit)
        {
            Vector3 at = Camera.main.WorldToViewportPoint(unit.transform.position);
            return at.x > 0f && at.x < 1f && at.y > 0f && at.y < 1f;
        }

        // Walks the selected unit to within sight of a building (one hidden in the fog of war can't be pointed at).
        private void WalkNear(PersonObject unit, Building building)
        {
            Vector3 near = building.transform.position + new Vector3(0f, 0f, -10f);
            Order(near);
            for (int i = 0; i < 60 && Vector3.Distance(unit.transform.position, near) > 3f; i++)
            {
                Host.Program.Run("wait 0.5");
            }
        }
    }
}
