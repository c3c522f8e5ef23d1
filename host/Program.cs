// The host: does the engine's part for the project's scripts. It registers the scenes and prefabs, loads
// scene 0, runs frames and plays the user's part from commands on standard input, one a line.
using System;
using System.Globalization;
using System.Text;
using Cult;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Runs the game's scripts without the editor and drives them from standard input. Start resets
    /// the engine loop, centres the pointer, registers the scenes, loads scene 0 and runs it for
    /// one second. Main then echoes each input line and prints what Run returns. Run turns a
    /// command into simulated pointer, key or UI input, steps enough frames for the game to react,
    /// and answers in text. Find resolves object paths for these commands, and Screen describes the
    /// current frame as text.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Start();
            string line;
            // The quit flag is checked before every read, so no further line is read once a quit
            // is requested; the loop also ends when input runs out.
            while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Console.Out.WriteLine("> " + line);
                Console.Out.WriteLine(Run(line));
            }
            Application.Quit();
            return 0;
        }

        // Registers what the project's files would ship (scenes, Resources prefabs), loads scene 0 and lets it settle.
        public static void Start()
        {
            EngineLoop.Reset();
            // The pointer starts in the middle of the screen.
            Input.SetMousePosition(new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0f));
            Scenes.Register();
            SceneManager.LoadScene(0);
            EngineLoop.RunFor(1f);
        }

        public static string Run(string line)
        {
            // Blank runs of spaces are dropped, so "  click   HUD/Ok " gives the words "click" and
            // "HUD/Ok"; a blank line or a comment line prints an empty answer.
            string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#"))
            {
                return "";
            }
            switch (a[0])
            {
                case "click":
                case "rclick":
                    // The path is cut from the whole line rather than taken from a[1], so a name
                    // with spaces survives: "click Canvas/Start Game" finds "Canvas/Start Game".
                    string path = line.Trim().Substring(a[0].Length).Trim();
                    GameObject target = Find(path);
                    if (target == null)
                    {
                        return "no active object " + path;
                    }
                    EventSystem.Click(target, a[0] == "rclick" ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left);
                    EngineLoop.Step(2);
                    return "clicked " + target.name;
                case "key":
                    // The name is parsed ignoring case, so "key escape" gives KeyCode.Escape; an
                    // unknown name, or a missing argument, throws out of Run.
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), a[1], true);
                    Input.PressKey(key);
                    // One frame sees the key down and the next sees it up, so the game registers
                    // both the press and the release.
                    EngineLoop.Step();
                    Input.ReleaseKey(key);
                    EngineLoop.Step();
                    return "pressed " + key;
                case "hold":
                case "release":
                    KeyCode held = (KeyCode)Enum.Parse(typeof(KeyCode), a[1], true);
                    // A held key stays down across later commands until a matching "release"
                    // command.
                    if (a[0] == "hold")
                    {
                        Input.PressKey(held);
                    }
                    else
                    {
                        Input.ReleaseKey(held);
                    }
                    EngineLoop.Step();
                    return (a[0] == "hold" ? "holding " : "released ") + held;
                case "scroll":
                    Input.SetScroll(new Vector2(0f, F(a[1])));
                    EngineLoop.Step();
                    return "scrolled " + a[1];
                case "pointer":
                    Input.SetMousePosition(new Vector3(F(a[1]), F(a[2]), 0f));
                    EngineLoop.Step();
                    return "pointer at screen " + a[1] + " " + a[2];
                case "mouse":
                    // Any word but "right" means the left button.
                    int button = a[1] == "right" ? 1 : 0;
                    Point(F(a[2]), F(a[3]));
                    Input.SetMouseButton(button, true);
                    // The button is down for exactly one frame, then two more frames let the
                    // click's effects run.
                    EngineLoop.Step();
                    Input.SetMouseButton(button, false);
                    EngineLoop.Step(2);
                    return a[1] + " click at " + a[2] + " " + a[3];
                case "move":
                    Point(F(a[1]), F(a[2]));
                    EngineLoop.Step();
                    return "pointer at " + a[1] + " " + a[2];
                case "drag":
                    // From a world point, or from the UI object at a path, to a world point.
                    if (a.Length == 5)
                    {
                        // Five words read as "drag x1 z1 x2 z2", starting with the left button
                        // pressed at a world point; a UI path containing one space also makes five
                        // words and is read this way.
                        Point(F(a[1]), F(a[2]));
                        Input.SetMouseButton(0, true);
                    }
                    else
                    {
                        // The words between "drag" and the final two coordinates form the path:
                        // "drag HUD/Card 3 4" gives "HUD/Card".
                        string from = string.Join(" ", a, 1, a.Length - 3);
                        GameObject dragged = Find(from);
                        if (dragged == null)
                        {
                            return "no active object " + from;
                        }
                        EventSystem.BeginDrag(dragged);
                    }
                    EngineLoop.Step();
                    Point(F(a[a.Length - 2]), F(a[a.Length - 1]));
                    // Three frames at the end point, with the button still down, let the drag
                    // register before the release.
                    EngineLoop.Step(3);
                    Input.SetMouseButton(0, false);
                    EngineLoop.Step(2);
                    return "dragged";
                case "wait":
                    // Advances by the given seconds of game time and reports the clock to one
                    // decimal.
                    EngineLoop.RunFor(F(a[1]));
                    return "time " + Time.time.ToString("0.0", CultureInfo.InvariantCulture);
                case "screen":
                    return Screen();
                case "quit":
                    Application.Quit();
                    return "";
                default:
                    return "unknown command " + a[0];
            }
        }

        // The active object at a path of names, as GameObject.Find takes it; a name may end in [n]: the n-th (from 0)
        // of the same-named children, as a list's clones are.
        private static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            int first = Array.FindIndex(names, n => n.EndsWith("]"));
            // A first segment that carries an index ("[0]/...") leaves found null, so the lookup
            // fails.
            GameObject found = first < 0 ? GameObject.Find(path) : first > 0 ? GameObject.Find(string.Join("/", names, 0, first)) : null;
            // Example: "Canvas/List/Item[2]/Label" finds "Canvas/List", then its third child named
            // "Item", then that child's first child named "Label".
            for (int i = first; first > 0 && i < names.Length && found != null; i++)
            {
                int bracket = names[i].LastIndexOf('[');
                string name = names[i].EndsWith("]") && bracket > 0 ? names[i].Substring(0, bracket) : names[i];
                // A segment without brackets takes the first matching child; text between brackets
                // that is not a number throws.
                int index = name == names[i] ? 0 : int.Parse(names[i].Substring(bracket + 1, names[i].Length - bracket - 2));
                Transform parent = found.transform;
                found = null;
                foreach (Transform child in parent)
                {
                    // The index counts down only on matching names, so other children in between
                    // do not shift the count.
                    if (child.name == name && index-- == 0)
                    {
                        found = child.gameObject;
                        break;
                    }
                }
            }
            // An object that resolves but is inactive in the hierarchy is reported as missing.
            return found != null && found.activeInHierarchy ? found : null;
        }

        private static float F(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        // Puts the pointer on the world point (x, 0, z) as the main camera sees it.
        private static void Point(float x, float z)
        {
            Camera camera = Camera.main;
            Vector3 world = new Vector3(x, 0f, z);
            // With no main camera, the world vector itself becomes the screen position, so x is
            // used as the screen x.
            Input.SetMousePosition(camera != null ? camera.WorldToScreenPoint(world) : world);
        }

        // What the frame shows: the active UI texts, then each active unit and building with its owner, then the
        // resources.
        public static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("--- screen at " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s ---");
            foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
            {
                if (!string.IsNullOrEmpty(text.text))
                {
                    // Newlines become " | " so that each text stays on one output line.
                    sb.AppendLine("text " + Path(text.transform) + ": " + text.text.Replace("\n", " | "));
                }
            }
            foreach (TMPro.TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>())
            {
                if (!string.IsNullOrEmpty(text.text))
                {
                    sb.AppendLine("text " + Path(text.transform) + ": " + text.text.Replace("\n", " | "));
                }
            }
            foreach (OnMapObject o in UnityEngine.Object.FindObjectsOfType<OnMapObject>())
            {
                // A person's spawner hides its marker (PersonObjectInitializer.Awake) and is no unit, nor is a starting
                // point's placement; a skill's spawner stays once its unit is made, for the code to spawn from again
                // (SkillSpawn.CreatePersonObject).
                if (o is PersonObjectInitializer || o is Placement)
                {
                    continue;
                }
                try
                {
                    Vector3 p = o.transform.position;
                    // The owner comes from the Cult's non-public "player" field through
                    // reflection; any failure here is caught below and reported in place of the
                    // unit's line.
                    Player player = o.Cult != null ? (Player)typeof(global::Cult.Cult).GetField("player", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o.Cult) : null;
                    string owner = player != null ? player.name + " (" + o.Cult.cultName + ")" : "none";
                    // Only x and z are printed, each to one decimal.
                    sb.AppendLine((o is Building ? "building " : "unit ") + o.name + " at (" + p.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + p.z.ToString("0.0", CultureInfo.InvariantCulture) + ") owner " + owner);
                }
                catch (Exception e)
                {
                    sb.AppendLine("unit " + o.name + ": " + e.Message);
                }
            }
            // Player totals appear only when the game controller and its player list exist;
            // players without a cult are skipped.
            if (CGC.i != null && CGC.i.PlayersControler != null)
            {
                foreach (Player player in CGC.i.PlayersControler.players)
                {
                    if (player != null && player.Cult != null)
                    {
                        sb.AppendLine("player " + player.name + " (" + player.Cult.cultName + "): money " + player.Cult.Money + ", faith " + player.Cult.Faith + ", units " + player.Cult.belivers.Count);
                    }
                }
            }
            return sb.ToString().TrimEnd();
        }

        private static string Path(Transform t)
        {
            // Builds the full hierarchy path, such as "Canvas/Panel/Title", in the form Find
            // accepts, but without sibling indices.
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }
    }
}
