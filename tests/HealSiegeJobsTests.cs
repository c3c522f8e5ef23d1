using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Cult;
using UnityEngine;
using Xunit;

using static Game.Tests.SkirmishPlay;

namespace Game.Tests
{
    // Healing and the war machine's siege mode in a running skirmish, reached as a user plays them: convert, promote
    // by the panel's hotkeys, wound with the prophet's gods ray, order a heal, toggle siege mode and pick its target.
    [Collection("EngineLoop")]
    public class HealSiegeJobsTests
    {
        // Job 19: a converted citizen promoted to a worshipper heals an ally the prophet's gods ray has wounded,
        // paying with its own faith.
        [Fact]
        public void WorshipperHealsAWoundedAllyWithItsFaith()
        {
            Skirmish("heal-siege-jobs-test", (p1, prophet) =>
            {
                // The prophet's gods ray, cast among the citizens, wounds one; the prophet converts it and another.
                Dictionary<OnMapObject, HashSet<string>> states = new Dictionary<OnMapObject, HashSet<string>>();
                Select(p1, prophet);
                Order(new Vector3(-22f, 0f, -16f));
                Host.Program.Run("wait 8");
                PersonObject wounded = Citizens(prophet).First();
                Host.Program.Run("key Q");
                Hover(wounded.transform.position);
                Host.Program.Run("mouse left " + Xz(wounded.transform.position));
                Host.Program.Run("wait 3");
                float hp = wounded.Hp;
                Assert.True(hp < wounded.MaxHp, "the ray wounds the citizen");
                Convert(p1, prophet, () => wounded, states);
                PersonObject healer = Convert(p1, prophet, () => Citizens(prophet).First(p => p.Hp >= p.MaxHp), states);
                Assert.Equal(hp, wounded.Hp);
                // The wounded ally is sent away from the HQ, whose wave heals the wounded that stay by it.
                Select(p1, wounded);
                Order(new Vector3(10f, 0f, 10f));

                Order(healer.transform.position + new Vector3(15f, 0f, 0f));
                Host.Program.Run("wait 4");
                Select(p1, healer);
                Host.Program.Run("key R");
                Watch(() => healer.PersonType == EPersonType.Worshiper, 15f, states, healer);
                Assert.Equal(EPersonType.Worshiper, healer.PersonType);
                Assert.True(Faith(healer) >= 5, "the convert keeps the faith its conversion left it");

                Select(p1, healer);
                int faith = Faith(healer);
                for (int i = 0; i < 10 && healer.Target != wounded; i++)
                {
                    Order(wounded);
                }
                Watch(() => wounded.Hp > hp, 30f, states, healer);
                Assert.True(wounded.Hp > hp, "the worshipper heals the ally");
                Assert.Contains("HealPreparationState", states[healer]);
                Assert.True(Faith(healer) < faith, "healing costs the healer's faith");
            });
        }

        // The cult's spending is drawn from its believers' own faith: once the prophet's gods ray has taken the
        // worshipper's faith below a heal's cost, the worshipper ordered onto a wounded ally heals nothing. (In the
        // first mission, whose enemy prophet stays home: the skirmish's comes converting the same citizens.)
        [Fact]
        public void WorshipperWhoseFaithTheCultSpentCannotHeal()
        {
            FirstMission("heal-siege-jobs-test", (p1, prophet) =>
            {
                Dictionary<OnMapObject, HashSet<string>> states = new Dictionary<OnMapObject, HashSet<string>>();
                Select(p1, prophet);
                Order(new Vector3(-22f, 0f, -16f));
                Host.Program.Run("wait 8");
                PersonObject healer = Convert(p1, prophet, () => Citizens(prophet).First(), states);
                PersonObject wounded = Convert(p1, prophet, () => Citizens(prophet).First(), states);
                Order(healer.transform.position + new Vector3(15f, 0f, 0f));
                Host.Program.Run("wait 4");
                Select(p1, healer);
                Host.Program.Run("key R");
                Watch(() => healer.PersonType == EPersonType.Worshiper, 15f, states, healer);
                int faith = Faith(healer);

                Select(p1, prophet);
                Host.Program.Run("key Q");
                Hover(wounded.transform.position);
                Host.Program.Run("mouse left " + Xz(wounded.transform.position));
                Host.Program.Run("wait 3");
                float hp = wounded.Hp;
                Assert.True(hp < wounded.MaxHp, "the ray wounds the ally");
                Assert.True(Faith(healer) < faith && Faith(healer) < 5, "the ray's cost takes the worshipper's faith");

                Select(p1, healer);
                faith = Faith(healer);
                for (int i = 0; i < 10 && healer.Target != wounded; i++)
                {
                    Order(wounded);
                }
                Assert.Same(wounded, healer.Target);
                Watch(() => false, 15f, states, healer);
                Assert.Equal(hp, wounded.Hp);
                Assert.Equal(faith, Faith(healer));
            });
        }

        // Job 26: a converted citizen promoted to a war machine toggles siege mode by its button's hotkey, is given a
        // target area with a click, and fires a volley there: the rockets' danger zone lands on the area, the rockets
        // falling into it hurt the unit standing there (a believer sent there), and the zones go. (In the first
        // mission, whose enemy prophet stays home: the skirmish's comes by the citizens and fights the war machine
        // down.)
        [Fact]
        public void WarMachineInSiegeModeFiresAtTheChosenArea()
        {
            FirstMission("heal-siege-jobs-test", (p1, prophet) =>
            {
                PersonObject mech = WarMachine(p1, prophet);
                PersonObject believer = Convert(p1, prophet, () => Citizens(prophet).First(), new Dictionary<OnMapObject, HashSet<string>>());
                // The area is 12 m off the war machine, on the side farthest from any unit (a unit there would take the
                // clicks).
                Vector3 area = new[] { Vector3.left, Vector3.right, Vector3.forward, Vector3.back }
                    .Select(d => mech.transform.position + d * 12f)
                    .OrderByDescending(a => CGC.i.PersonManager.Persons.Min(u => (u.transform.position - a).magnitude))
                    .First();
                Select(p1, believer);
                Order(area);
                Host.Program.Run("wait 6");
                Select(p1, mech);
                Assert.DoesNotContain(CGC.i.PersonPanelControl.buttons, b => b.gameObject.activeInHierarchy && b.actionType == ActionBase.PossibleActions.ChooseSiegeModeTargetAreaAction);
                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.ToggleSiegeModeAction));
                Assert.IsType<SiegeModeActionState>(mech.GetComponent<Cult.StateMachine.PersonStateMachine>().CurrentState);
                Assert.DoesNotContain(CGC.i.PersonPanelControl.buttons, b => b.gameObject.activeInHierarchy && b.actionType == ActionBase.PossibleActions.ToggleSiegeModeAction);
                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.ChooseSiegeModeTargetAreaAction));
                Hover(area);
                Host.Program.Run("mouse left " + Xz(area));
                Host.Program.Run("wait 3");
                RocketLaunchImpact zone = UnityEngine.Object.FindObjectsOfType<RocketLaunchImpact>().SingleOrDefault(z => z.gameObject.activeInHierarchy);
                Assert.NotNull(zone);
                Assert.True(Vector3.Distance(zone.transform.position, area) < 1f);
                Assert.Equal(6f, zone.transform.localScale.x);
                Host.Program.Run("wait 20");
                Assert.True(believer.Hp < believer.MaxHp, "the rockets hurt the unit in the area");
                // A volley's zone goes 3 s after its first rocket falls: at most the last two volleys' zones are seen.
                Assert.True(UnityEngine.Object.FindObjectsOfType<RocketLaunchImpact>().Count(z => z.gameObject.activeInHierarchy) <= 2, "the zones go");
            });
        }

        // A target area beyond the launcher's reach (its activation distance less a rocket's radius, from the war
        // machine's edge: 40 - 6 + 4) is refused:
        // no volley falls there.
        [Fact]
        public void SiegeTargetAreaOutOfRangeIsRefused()
        {
            Skirmish("heal-siege-jobs-test", (p1, prophet) =>
            {
                PersonObject mech = WarMachine(p1, prophet);
                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.ToggleSiegeModeAction));
                Vector3 area = mech.transform.position + new Vector3(-42f, 0f, 0f);
                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.ChooseSiegeModeTargetAreaAction));
                Hover(area);
                Host.Program.Run("mouse left " + Xz(area));
                Host.Program.Run("wait 6");
                Assert.IsType<SiegeModeActionState>(mech.GetComponent<Cult.StateMachine.PersonStateMachine>().CurrentState);
                Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<RocketLaunchImpact>(), z => z.gameObject.activeInHierarchy);
            });
        }

        // Converts the nearest citizen, promotes it to a war machine by its panel's hotkey and selects it.
        private PersonObject WarMachine(Player p1, PersonObject prophet)
        {
            Dictionary<OnMapObject, HashSet<string>> states = new Dictionary<OnMapObject, HashSet<string>>();
            Select(p1, prophet);
            Order(new Vector3(-10f, 0f, -5f));
            Host.Program.Run("wait 8");
            PersonObject mech = Convert(p1, prophet, () => Citizens(prophet).First(), states);
            Order(mech.transform.position + new Vector3(15f, 0f, 0f));
            Host.Program.Run("wait 4");
            Select(p1, mech);
            Host.Program.Run("key T");
            Watch(() => mech.PersonType == EPersonType.WarMachine, 15f, states, mech);
            Assert.Equal(EPersonType.WarMachine, mech.PersonType);
            Select(p1, mech);
            return mech;
        }

        private static IEnumerable<PersonObject> Citizens(PersonObject prophet)
        {
            return CGC.i.PersonManager.Persons.Where(p => p.Cult.IsNeutral && p.gameObject.activeInHierarchy && !p.IsDead())
                .OrderBy(p => Vector3.Distance(p.transform.position, prophet.transform.position));
        }

        // Selects the prophet and orders it onto the chosen citizen until it joins the cult.
        private PersonObject Convert(Player p1, PersonObject prophet, Func<PersonObject> choose, Dictionary<OnMapObject, HashSet<string>> states)
        {
            Select(p1, prophet);
            for (int attempt = 0; attempt < 8; attempt++)
            {
                PersonObject citizen = choose();
                Order(citizen);
                Watch(() => citizen.Cult == p1.Cult || prophet.Target != citizen, 40f, states, prophet, citizen);
                if (citizen.Cult == p1.Cult)
                {
                    return citizen;
                }
            }
            throw new InvalidOperationException("no citizen converted");
        }

        private static int Faith(OnMapObject o)
        {
            return (int)Get(o, "ContainingFaith");
        }
    }
}
