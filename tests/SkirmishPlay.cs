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
    // What the job tests share: a skirmish started from the main menu, the user's clicks in it and a look at the game's
    // non-public state.
    internal static class SkirmishPlay
    {
        // A data folder of the test's own for the program's saves and settings (prepared first, if asked).
        internal static string DataFolder(string name, Action<string> prepare = null)
        {
            string data = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
            if (prepare != null)
            {
                prepare(data);
            }
            return data;
        }

        // The program quits: the engine loop is reset and the data folder removed.
        internal static void End(string data)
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

        // Boots to the main menu with a data folder of its own, runs the body with that folder and ends.
        internal static void Booted(string name, Action<string> body, Action<string> prepare = null)
        {
            string data = DataFolder(name, prepare);
            try
            {
                Host.Program.Start();
                body(data);
            }
            finally
            {
                End(data);
            }
        }

        // Prepares a boot for the computer player's play as a fresh program start would have it: the AIs loaded in an
        // earlier session carry over, and their scorers cache descriptors of the game they first ran in, so they are
        // loaded again.
        internal static void FreshStart(string data)
        {
            foreach (TextAsset file in Resources.LoadAll<TextAsset>("AI"))
            {
                Apex.AI.AIManager.LoadFromJson(file.text);
            }
        }

        // From the main menu: the skirmish window, Start, the loading screen and a key press.
        internal static void StartSkirmish()
        {
            foreach (string line in new[] { "click MainMenu/Skirmish", "click Canvas/PersistentUI/SkirmishWindow/Start", "wait 15", "key Return", "wait 2" })
            {
                Host.Program.Run(line);
            }
            Assert.True(CGC.i.NetworkSceneLauncher.gameLaunched);
        }

        // From the main menu: the campaign window, its first mission started, the loading screen and a key press.
        internal static void StartFirstMission()
        {
            foreach (string line in new[] { "click MainMenu/Campaign", "click Canvas/PersistentUI/LevelSelectionWindow/Start", "wait 15", "key Return", "wait 2" })
            {
                Host.Program.Run(line);
            }
        }

        // Boots to the main menu, starts the skirmish and runs the body with the local player and its prophet.
        internal static void Skirmish(string name, Action<Player, PersonObject> body)
        {
            Booted(name, data =>
            {
                StartSkirmish();
                Player p1 = CGC.i.PlayersControler.Player1;
                body(p1, (PersonObject)p1.prophet);
            });
        }

        // Boots to the main menu, starts the first campaign mission and runs the body with the local player and its
        // prophet.
        internal static void FirstMission(string name, Action<Player, PersonObject> body)
        {
            Booted(name, data =>
            {
                StartFirstMission();
                Player p1 = CGC.i.PlayersControler.Player1;
                body(p1, (PersonObject)p1.prophet);
            });
        }

        // Selects the prophet, walks it among the citizens and gives the living citizen nearest to it there.
        internal static PersonObject NearestCitizenOnceAmongThem(PersonObject prophet)
        {
            Host.Program.Run("mouse left " + Xz(prophet.transform.position));
            Order(new Vector3(-10f, 0f, -5f));
            Host.Program.Run("wait 8");
            return NearestCitizen(prophet);
        }

        // Walks the prophet among the citizens and orders it onto the nearest one until one joins the cult (a citizen
        // that walks off is given up for the next nearest).
        internal static PersonObject ConvertNearestCitizen(Player p1, PersonObject prophet,
            Dictionary<OnMapObject, HashSet<string>> states)
        {
            PersonObject citizen = NearestCitizenOnceAmongThem(prophet);
            for (int attempt = 0; attempt < 8; attempt++, citizen = NearestCitizen(prophet))
            {
                Order(citizen);
                Watch(() => citizen.Cult == p1.Cult || prophet.Target != citizen, 40f, states, prophet, citizen);
                if (citizen.Cult == p1.Cult)
                {
                    return citizen;
                }
            }
            throw new InvalidOperationException("no citizen converted");
        }

        private static PersonObject NearestCitizen(PersonObject prophet)
        {
            return CGC.i.PersonManager.Persons.Where(p => p.Cult.IsNeutral && p.gameObject.activeInHierarchy && !p.IsDead())
                .OrderBy(p => Vector3.Distance(p.transform.position, prophet.transform.position)).First();
        }

        // A right click on a point of the ground, with the pointer first moved off any unit (a unit stays pointed at
        // for 0.75 s after the pointer leaves it).
        internal static void Order(Vector3 point)
        {
            Hover(point);
            Host.Program.Run("mouse right " + Xz(point));
        }

        // A right click on a unit or building where it stands at the moment of the click.
        internal static void Order(OnMapObject target)
        {
            Hover(new Vector3(-45f, 0f, -45f));
            Host.Program.Run("mouse right " + Xz(target.transform.position));
        }

        // Left-clicks the unit until it alone is selected (a walking unit's wider collider may catch the click first).
        internal static void Select(Player p1, OnMapObject unit)
        {
            for (int i = 0; i < 40 && !Selected(p1).SequenceEqual(new[] { unit }); i++)
            {
                Hover(new Vector3(-45f, 0f, -45f));
                Host.Program.Run("mouse left " + Xz(unit.transform.position));
            }
            Assert.Equal(new[] { unit }, Selected(p1));
        }

        internal static List<OnMapObject> Selected(Player p1)
        {
            return (List<OnMapObject>)Get(p1.SelectedSquad, "_squadList");
        }

        // The hotkey of the selection's active button for the action.
        internal static KeyCode Hotkey(ActionBase.PossibleActions action)
        {
            return CGC.i.PersonPanelControl.buttons.Single(b => b.gameObject.activeInHierarchy && b.actionType == action).buttonShortcut.OnWhatKeycodeToReact;
        }

        internal static void Hover(Vector3 point)
        {
            Host.Program.Run("move " + Xz(point));
            Host.Program.Run("wait 1");
        }

        // Plays on in steps of 0.2 s until done (or the time is up), noting every state the watched units pass through.
        internal static void Watch(Func<bool> done, float seconds, Dictionary<OnMapObject, HashSet<string>> states, params OnMapObject[] watched)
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

        internal static string Xz(Vector3 p)
        {
            return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.z.ToString(CultureInfo.InvariantCulture);
        }

        // A field or property of the game's own code, public or not.
        internal static object Get(object target, string name)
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
    }
}
