using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Cult;
using UnityEngine;
using Xunit;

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
            Skirmish((p1, prophet) =>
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
        // worshipper's faith below a heal's cost, the worshipper ordered onto a wounded ally heals nothing.
        [Fact]
        public void WorshipperWhoseFaithTheCultSpentCannotHeal()
        {
            Skirmish((p1, prophet) =>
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
        // target area with a click, and fires a volley there: the rockets' danger zone lands on the area.
        [Fact]
        public void WarMachineInSiegeModeFiresAtTheChosenArea()
        {
            Skirmish((p1, prophet) =>
            {
                PersonObject mech = WarMachine(p1, prophet);
                Assert.DoesNotContain(CGC.i.PersonPanelControl.buttons, b => b.gameObject.activeInHierarchy && b.actionType == ActionBase.PossibleActions.ChooseSiegeModeTargetAreaAction);
                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.ToggleSiegeModeAction));
                Assert.IsType<SiegeModeActionState>(mech.GetComponent<Cult.StateMachine.PersonStateMachine>().CurrentState);
                Assert.DoesNotContain(CGC.i.PersonPanelControl.buttons, b => b.gameObject.activeInHierarchy && b.actionType == ActionBase.PossibleActions.ToggleSiegeModeAction);
                Vector3 area = mech.transform.position + new Vector3(10f, 0f, 0f);
                Host.Program.Run("key " + Hotkey(ActionBase.PossibleActions.ChooseSiegeModeTargetAreaAction));
                Hover(area);
                Host.Program.Run("mouse left " + Xz(area));
                Host.Program.Run("wait 3");
                RocketLaunchImpact zone = UnityEngine.Object.FindObjectsOfType<RocketLaunchImpact>().SingleOrDefault(z => z.gameObject.activeInHierarchy);
                Assert.NotNull(zone);
                Assert.True(Vector3.Distance(zone.transform.position, area) < 1f);
                Assert.Equal(6f, zone.transform.localScale.x);
            });
        }

        // A target area beyond the launcher's reach (its activation distance less a rocket's radius, from the war
        // machine's edge: 40 - 6 + 4) is refused:
        // no volley falls there.
        [Fact]
        public void SiegeTargetAreaOutOfRangeIsRefused()
        {
            Skirmish((p1, prophet) =>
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

        private static KeyCode Hotkey(ActionBase.PossibleActions action)
        {
            return CGC.i.PersonPanelControl.buttons.Single(b => b.gameObject.activeInHierarchy && b.actionType == action).buttonShortcut.OnWhatKeycodeToReact;
        }

        private void Skirmish(Action<Player, PersonObject> body)
        {
            string data = Path.Combine(Path.GetTempPath(), "heal-siege-jobs-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
            try
            {
                Host.Program.Start();
                foreach (string line in new[] { "click MainMenu/Skirmish", "click Canvas/PersistentUI/SkirmishWindow/Start", "wait 15", "key Return", "wait 2" })
                {
                    Host.Program.Run(line);
                }
                Assert.True(CGC.i.NetworkSceneLauncher.gameLaunched);
                Player p1 = CGC.i.PlayersControler.Player1;
                body(p1, (PersonObject)p1.prophet);
            }
            finally
            {
                EngineLoop.Reset();
                Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
                try
                {
                    Directory.Delete(data, true);
                }
                catch (IOException)
                {
                }
            }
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

        // A right click on a point of the ground, with the pointer first moved off any unit.
        private void Order(Vector3 point)
        {
            Hover(point);
            Host.Program.Run("mouse right " + Xz(point));
        }

        private void Order(OnMapObject target)
        {
            Hover(new Vector3(-45f, 0f, -45f));
            Host.Program.Run("mouse right " + Xz(target.transform.position));
        }

        // Left-clicks the unit until it alone is selected.
        private void Select(Player p1, OnMapObject unit)
        {
            List<OnMapObject> selected = (List<OnMapObject>)Get(p1.SelectedSquad, "_squadList");
            for (int i = 0; i < 40 && !selected.SequenceEqual(new[] { unit }); i++)
            {
                Hover(new Vector3(-45f, 0f, -45f));
                Host.Program.Run("mouse left " + Xz(unit.transform.position));
            }
            Assert.Equal(new[] { unit }, selected);
        }

        private static void Hover(Vector3 point)
        {
            Host.Program.Run("move " + Xz(point));
            Host.Program.Run("wait 1");
        }

        // Plays on in steps of 0.2 s until done (or the time is up), noting every state the watched units pass through.
        private static void Watch(Func<bool> done, float seconds, Dictionary<OnMapObject, HashSet<string>> states, params OnMapObject[] watched)
        {
            for (float t = 0f; ; t += 0.2f)
            {
                foreach (OnMapObject o in watched)
                {
                    if (!states.TryGetValue(o, out HashSet<string> seen))
                    {
                        states[o] = seen = new HashSet<string>();
                    }
                    seen.Add(o.GetComponent<Cult.StateMachine.PersonStateMachine>().CurrentState.GetType().Name);
                }
                if (done() || t >= seconds)
                {
                    return;
                }
                Host.Program.Run("wait 0.2");
            }
        }

        private static int Faith(OnMapObject o)
        {
            return (int)Get(o, "ContainingFaith");
        }

        // A field or property of the game's own code, public or not.
        private static object Get(object target, string name)
        {
            const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                System.Reflection.FieldInfo f = t.GetField(name, all);
                if (f != null)
                {
                    return f.GetValue(target);
                }
                System.Reflection.PropertyInfo p = t.GetProperty(name, all);
                if (p != null)
                {
                    return p.GetValue(target);
                }
            }
            throw new MissingMemberException(target.GetType().Name, name);
        }

        private static string Xz(Vector3 p)
        {
            return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.z.ToString(CultureInfo.InvariantCulture);
        }
    }
}
