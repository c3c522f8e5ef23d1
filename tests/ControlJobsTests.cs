/*
 * Each test starts a skirmish through Boot and then plays it as a user would. It sends text
 * commands to Host.Program.Run and moves the pointer or holds keys through Input. It then reads
 * the result back from CGC.i, from the HUD text that the "screen" command returns, and from
 * non-public members reached by reflection. The helpers build on one another: ClickACitizen calls
 * Centre, InTheMiddleOfTheScreen, Shown and Hovered. Measurements of where the camera looks go
 * through Ground, which is only meaningful after Centre has stopped any edge scrolling.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Cult;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // In-mission control, played through the host from the main menu: the camera, selection and orders, control
    // groups and hotkeys, the minimap, the HUD and the units' own AI.
    [Collection("EngineLoop")]
    public class ControlJobsTests
    {
        [Fact]
        public void CameraScrollsAtTheScreenEdgeZoomsWithTheWheelAndRotatesOnItsKey()
        {
            Boot(() =>
            {
                // The camera that follows the pointer is moved here, and its start position is the
                // baseline for the scroll checks.
                Transform camera = CGC.i.mouseCamera.transform;
                Vector3 start = camera.position;

                // The pointer sits 2 px inside the right edge, halfway up, which is where edge
                // scrolling starts.
                Input.SetMousePosition(new Vector3(Screen.width - 2f, Screen.height / 2f, 0f));
                EngineLoop.RunFor(0.5f);
                Assert.True(camera.position.x > start.x + 10f, "the pointer at the right edge scrolls the camera right");
                EngineLoop.RunFor(5f);
                // After 5.5 s at the edge, x must equal 100 when both values are rounded to one
                // decimal place.
                Assert.Equal(100f, camera.position.x, 1);

                // The pointer is brought back to the middle first, so the height is not measured
                // while the camera is still scrolling.
                Centre();
                float height = camera.position.y;
                for (int notch = 0; notch < 3; notch++)
                {
                    Run("scroll 1");
                }
                // Three wheel notches are sent, then 1 s lets the zoom settle before the height is
                // compared.
                EngineLoop.RunFor(1f);
                Assert.True(camera.position.y < height - 0.5f, "the wheel zooms in");

                Run("key H");
                Run("wait 2");
                // The ground point under the screen centre is taken before rotating, so the pivot
                // can be checked afterwards.
                Vector3 ground = Ground();
                Input.PressKey(KeyCode.Z);
                EngineLoop.RunFor(1f);
                Input.ReleaseKey(KeyCode.Z);
                // DeltaAngle from 0 gives the yaw in the range -180 to 180, so both turning
                // directions count.
                Assert.True(Mathf.Abs(Mathf.DeltaAngle(0f, camera.eulerAngles.y)) > 30f, "the rotate key turns the camera");
                Assert.True(Vector3.Distance(ground, Ground()) < 1f, "it turns around the point it looks at");
            });
        }

        [Fact]
        public void DragSelectsTheProphetAndARightClickOnACitizenOrdersItsConversion()
        {
            Boot(() =>
            {
                Player player = Local;
                PersonObject prophet = player.prophet;
                // The prophet is moved among the citizens first so that some are visible and close
                // enough to click.
                AmongTheCitizens();
                ClickACitizen(prophet);
                Assert.False(Has(player.SelectedSquad, prophet), "a click on a citizen selects it instead");

                Vector3 at = prophet.transform.position;
                // The drag spans an 8 m square centred on the prophet, from corner (x-4, z+4) to
                // corner (x+4, z-4).
                Run("drag " + F(at.x - 4f) + " " + F(at.z + 4f) + " " + F(at.x + 4f) + " " + F(at.z - 4f));
                Assert.True(player.SelectedSquad.IsSingle && Has(player.SelectedSquad, prophet), "the box selects the prophet");

                PersonObject citizen = ClickACitizen(prophet, "right");
                // Target reads the TargetChooser's non-public Target, so the check is on the
                // unit's own choice and not only on the click.
                Assert.True(citizen == Target(prophet), "the prophet goes for " + citizen + " at " + citizen.transform.position + ", not " + Target(prophet) + "; hovered " + Hovered() + ", prophet at " + prophet.transform.position);
                Run("wait 8");
                // Eight seconds give the prophet time to reach the citizen; its current state's
                // type name must then begin with "Convert".
                Assert.StartsWith("Convert", prophet.GetComponent<Cult.StateMachine.PersonStateMachine>().CurrentState.GetType().Name);
            });
        }

        [Fact]
        public void ControlAndANumberKeepASquadThatItsNumberSelectsAgainAndHotkeysSelectTheProphetAndCentreOnTheHq()
        {
            Boot(() =>
            {
                Player player = Local;
                PersonObject prophet = player.prophet;
                // Control is held only around the key press, so Alpha1 stores the selection in the
                // first squad slot instead of recalling it.
                Input.PressKey(KeyCode.LeftControl);
                Run("key Alpha1");
                Input.ReleaseKey(KeyCode.LeftControl);
                Assert.True(Has(player.Squads[0], prophet));

                AmongTheCitizens();
                ClickACitizen(prophet);
                Assert.False(Has(player.SelectedSquad, prophet));
                Run("key Alpha1");
                Assert.True(Has(player.SelectedSquad, prophet), "the number selects its squad");

                ClickACitizen(prophet);
                Run("key F1");
                Assert.True(Has(player.SelectedSquad, prophet), "the prophet key selects the prophet");

                Centre();
                Run("key H");
                Run("wait 3");
                // First throws if the local player's cult has no HQ on the map.
                Vector3 hq = UnityEngine.Object.FindObjectsOfType<HQ>().First(h => h.Cult == player.Cult).transform.position;
                Vector3 ground = Ground();
                // Only the horizontal offset is compared, because Ground lies on y = 0 and the
                // HQ's height is irrelevant here.
                Assert.True(new Vector2(ground.x - hq.x, ground.z - hq.z).magnitude < 10f, "the camera looks at the HQ, not at " + ground);
            });
        }

        [Fact]
        public void AClickOnTheMinimapCentresTheCameraOnThatPlaceOfTheMap()
        {
            Boot(() =>
            {
                // The minimap shows the 200 m map on 200 px from its lower left corner (1700, 20), turned half round.
                Input.SetMousePosition(new Vector3(1700f + 50f, 20f + 150f, 0f));
                Run("click HUD/Minimap/MapImage");
                Vector3 ground = Ground();
                Assert.True(new Vector2(ground.x - 50f, ground.z + 50f).magnitude < 2f, "the camera looks at (50, -50), not at " + ground);
            });
        }

        [Fact]
        public void TheHudShowsTheSelectionTheResourcesAndATooltipForTheUnitUnderThePointer()
        {
            Boot(() =>
            {
                Player player = Local;
                string screen = Run("screen");
                Assert.Contains("text HUD/PersonPanel/typeText: PROPHET", screen);
                // Money is formatted with a space as the group separator, so 12345 is expected as
                // "12 345", followed by " / ".
                Assert.Contains("text HUD/ResourcesPanel/_money: " + player.Cult.Money.ToString("#,0", new NumberFormatInfo { NumberGroupSeparator = " " }) + " / ", screen);
                Assert.Contains("text HUD/ResourcesPanel/_people: 1 / ", screen);

                // Passing true includes inactive children, so the tooltip panel is found while it
                // is still hidden.
                GameObject tooltip = CGC.i.uiController.GetComponentInChildren<DetailPanel>(true).gameObject;
                // The pointer is put 15 m off the prophet on both axes, away from any unit, so the
                // tooltip starts out hidden.
                Run("move", player.prophet.transform.position + new Vector3(15f, 0f, 15f));
                Run("wait 1");
                Assert.False(tooltip.activeSelf);
                Run("move", player.prophet.transform.position);
                Assert.True(tooltip.activeSelf, "hovering a unit shows its tooltip");
                Assert.Contains("text HUD/DetailPanel/", Run("screen"));
                Run("move", player.prophet.transform.position + new Vector3(15f, 0f, 15f));
                Run("wait 1");
                Assert.False(tooltip.activeSelf, "leaving it hides the tooltip");
            });
        }

        [Fact]
        public void UnorderedCitizensWanderByTheirOwnStrategyWhileTheIdleProphetStandsGuard()
        {
            Boot(() =>
            {
                // Only neutral model citizens are watched, and their positions are recorded before
                // the 10 s wait.
                PersonObject[] citizens = CGC.i.PersonManager.Persons.Where(p => p.Cult.IsNeutral && p.PersonType == EPersonType.ModelCitizen).ToArray();
                Vector3[] from = citizens.Select(p => p.transform.position).ToArray();
                Vector3 prophetAt = Local.prophet.transform.position;
                Run("wait 10");
                Assert.True(citizens.Length >= 6);
                Assert.All(citizens, p => Assert.True(Strategy(p) is PatrolStrategy || Strategy(p) is IdiotStrategy, p.name + " has " + Strategy(p)));
                // At least half must move more than 3 m; with integer division, 7 citizens need 3
                // movers.
                Assert.True(Enumerable.Range(0, citizens.Length).Count(i => Vector3.Distance(from[i], citizens[i].transform.position) > 3f) >= citizens.Length / 2, "the citizens walk about");
                Assert.IsType<GuardPlaceStrategy>(Strategy(Local.prophet));
                Assert.True(Vector3.Distance(prophetAt, Local.prophet.transform.position) < 1f, "the prophet keeps its place");
            });
        }

        // Edge scrolling follows the user's setting; the arrow keys move the camera either way.
        [Fact]
        public void WithEdgeScrollingOffOnlyTheArrowKeysMoveTheCamera()
        {
            Boot(() =>
            {
                // The user setting is switched off before the pointer reaches the edge.
                GameFlowController.i.userSettings.cameraEdgeScroll = false;
                Transform camera = CGC.i.mouseCamera.transform;
                Vector3 start = camera.position;
                Input.SetMousePosition(new Vector3(Screen.width - 2f, Screen.height / 2f, 0f));
                EngineLoop.RunFor(0.5f);
                // Exact equality requires that the camera did not move at all.
                Assert.Equal(start, camera.position);
                Input.PressKey(KeyCode.RightArrow);
                EngineLoop.RunFor(0.5f);
                Input.ReleaseKey(KeyCode.RightArrow);
                Assert.True(camera.position.x > start.x + 10f);
            });
        }

        // A squad slot keeps only the player's own units; a second quick press of its number centres the camera on it.
        [Fact]
        public void ASquadKeyKeepsOnlyOwnUnitsAndADoublePressCentresTheCameraOnTheSquad()
        {
            Boot(() =>
            {
                Player player = Local;
                PersonObject prophet = player.prophet;
                AmongTheCitizens();
                // The selection is a citizen here, so Ctrl+2 has nothing of the player's own to
                // keep in the second slot.
                ClickACitizen(prophet);
                Input.PressKey(KeyCode.LeftControl);
                Run("key Alpha2");
                Input.ReleaseKey(KeyCode.LeftControl);
                Assert.False(player.Squads[1].IsAnySelected, "a citizen is not kept in a squad");

                // F1 selects the prophet, which is then kept in slot 2.
                Run("key F1");
                Input.PressKey(KeyCode.LeftControl);
                Run("key Alpha2");
                Input.ReleaseKey(KeyCode.LeftControl);
                Centre();
                Run("key H");
                Run("wait 3");
                // The H key first takes the camera more than 15 m from the prophet, so the later
                // centring can be told apart from where the camera already was.
                Assert.True(Vector3.Distance(Ground(), prophet.transform.position) > 15f);
                Run("key Alpha2");
                // The two presses are sent with no wait between them, so they count as a double
                // press.
                Run("key Alpha2");
                Run("wait 3");
                Assert.True(Vector3.Distance(Ground(), prophet.transform.position) < 10f, "the camera looks at the squad, not at " + Ground());
            });
        }

        [Fact]
        public void ClicksOnASelectionsTypeIconNarrowOrTrimItAndOnASquadsIconSelectOrFindTheSquad()
        {
            Boot(() =>
            {
                Player player = Local;
                PersonObject prophet = player.prophet;
                // The prophet converts by itself among the citizens until it has two adepts.
                Run("move -8 -14");
                Run("wait 1");
                Run("mouse right -8 -14");
                Run("wait 7");
                Run("key Y");
                // The loop waits at most 60 one-second steps while the cult has fewer than 3
                // believers.
                for (int i = 0; i < 60 && player.Cult.belivers.Count < 3; i++)
                {
                    Run("wait 1");
                }
                Run("key F2");
                Run("wait 0.5");
                // The adepts are the selected persons other than the prophet, and exactly two are
                // expected.
                PersonObject[] adepts = SkirmishPlay.Selected(player).OfType<PersonObject>().Where(p => p != prophet).ToArray();
                Assert.Equal(2, adepts.Length);
                string icon = TypeIcon(adepts[0].PersonType);

                Run("click " + icon);
                Assert.Equal(adepts[0].PersonType, player.SelectedSquad.DominantType);
                // After the click, the panel shows the promote-to-fighter button, which belongs to
                // the narrowed type.
                Assert.Contains(CGC.i.PersonPanelControl.buttons, b => b.gameObject.activeInHierarchy && b.actionType == ActionBase.PossibleActions.PromoteToFighterAction);
                Assert.True(Has(player.SelectedSquad, prophet), "a click narrows the panel, not the selection");

                Run("key F2");
                Run("wait 0.5");
                Run("hold LeftShift");
                Run("click " + icon);
                Run("release LeftShift");
                // With Shift held, the click removes that type from the selection and leaves only
                // the prophet.
                Assert.Equal(new OnMapObject[] { prophet }, SkirmishPlay.Selected(player));

                Run("key F2");
                Run("wait 0.5");
                Run("click " + icon);
                Run("click " + icon);
                // Two clicks select just the adepts; both sides are ordered by name, so order does
                // not affect the comparison.
                Assert.Equal(adepts.OrderBy(a => a.name), SkirmishPlay.Selected(player).OrderBy(a => a.name));

                Run("key F2");
                Run("wait 0.5");
                Run("hold LeftControl");
                // The F2 selection is stored in the first squad with Ctrl+1, then F1 changes the
                // selection to the prophet.
                Run("key Alpha1");
                Run("release LeftControl");
                Run("key F1");
                Run("click HUD/ListVisualizer/_squadsPanel/squadPrefab(Clone)");
                // A single click on the squad icon selects the squad's three units.
                Assert.Equal(3, SkirmishPlay.Selected(player).Count);
                Centre();
                Run("key H");
                Run("wait 3");
                Assert.True(Vector3.Distance(Ground(), prophet.transform.position) > 15f);
                Run("click HUD/ListVisualizer/_squadsPanel/squadPrefab(Clone)");
                Run("click HUD/ListVisualizer/_squadsPanel/squadPrefab(Clone)");
                Run("wait 3");
                // The squad's non-public "First" member is read to find where the camera should
                // end up.
                Vector3 first = ((OnMapObject)SkirmishPlay.Get(player.Squads[0], "First")).transform.position;
                Assert.True(Vector3.Distance(Ground(), first) < 10f, "the camera looks at the squad, not at " + Ground());
            });
        }

        /// <summary>
        /// This is the local player from the players controller; every test and helper reads it
        /// afresh each time.
        /// </summary>
        private static Player Local => CGC.i.PlayersControler.localPlayer;

        private static string Run(string line)
        {
            return Host.Program.Run(line);
        }

        private static string Run(string command, Vector3 at)
        {
            // The y value is dropped: "move" at (1.5, 0, -2) becomes "move 1.50 -2.00".
            return Run(command + " " + F(at.x) + " " + F(at.z));
        }

        /// <summary>
        /// These flags reach instance members whether they are public or not, which the reflection
        /// helpers below need.
        /// </summary>
        private const System.Reflection.BindingFlags Internal = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;

        private static OnMapObject Target(PersonObject unit)
        {
            return (OnMapObject)typeof(TargetChooser).GetProperty("Target", Internal).GetValue(unit.GetComponent<TargetChooser>());
        }

        // Whether the local player sees the unit (it is not under the fog of war).
        private static bool Shown(OnMapObject unit)
        {
            return (bool)typeof(OnMapObject).GetProperty("IsShownForLocalPlayer", Internal).GetValue(unit);
        }

        private static object Strategy(PersonObject unit)
        {
            // The non-public "person" field is read first, and its ActiveStrategy is then read
            // from that object's own type.
            object person = typeof(PersonObject).GetField("person", Internal).GetValue(unit);
            return person.GetType().GetProperty("ActiveStrategy", Internal).GetValue(person);
        }

        // The prophet sent among the citizens, where it sees them.
        private static void AmongTheCitizens()
        {
            Vector3[] citizens = CGC.i.PersonManager.Persons.Where(p => p.Cult.IsNeutral && p.PersonType == EPersonType.ModelCitizen).Select(p => p.transform.position).ToArray();
            // The citizens' positions are averaged, so the prophet is sent to their centroid.
            Vector3 middle = citizens.Aggregate(Vector3.zero, (sum, at) => sum + at) / citizens.Length;
            Run("move", middle);
            Run("wait 1");
            Run("mouse right", middle);
            Run("wait 8");
        }

        // A click on a citizen the player sees, the nearest one that the pointer picks out among the others (the
        // camera is brought over the prophet first).
        private static PersonObject ClickACitizen(PersonObject prophet, string button = "left")
        {
            Centre();
            Run("key F1");
            Run("key F1");
            Run("wait 2");
            // The helper makes up to 20 one-second rounds and throws once all have passed without
            // a hovered match.
            for (int i = 0; i < 20; i++)
            {
                // Candidates must be neutral, visible to the local player and away from the screen
                // edges, and the one nearest the prophet is tried first.
                foreach (PersonObject citizen in CGC.i.PersonManager.Persons.Where(p => p.Cult.IsNeutral && Shown(p) && InTheMiddleOfTheScreen(p.transform.position)).OrderBy(p => Vector3.Distance(p.transform.position, prophet.transform.position)).ToArray())
                {
                    Run("move", citizen.transform.position);
                    // The pointer is confirmed to rest on this citizen before clicking; otherwise
                    // another unit could take the click and the next candidate is tried.
                    if (Hovered() == citizen)
                    {
                        Run("mouse " + button, citizen.transform.position);
                        return citizen;
                    }
                }
                Run("wait 1");
            }
            throw new InvalidOperationException("no citizen in sight");
        }

        // Away from the screen's edges, where the pointer would scroll the camera.
        private static bool InTheMiddleOfTheScreen(Vector3 at)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(at);
            // A 100 px margin applies on every side; on a 1920 px wide screen, x must lie between
            // 100 and 1820.
            return screen.x > 100f && screen.x < Screen.width - 100f && screen.y > 100f && screen.y < Screen.height - 100f;
        }

        private static OnMapObject Hovered()
        {
            // This reads the non-public MouseOver of the local player's UnitInput, which is the
            // unit the pointer is over.
            return (OnMapObject)typeof(UnitInput).GetProperty("MouseOver", Internal).GetValue(Local.GetComponent<UnitInput>());
        }

        // The path of the selection panel's icon for a unit type, by its place among the panel's icons.
        private static string TypeIcon(EPersonType type)
        {
            // Passing true includes inactive icons, so the index is a position among all the
            // panel's icons, active or not.
            MinionInfo[] icons = GameObject.Find("HUD/ListVisualizer/attachedPeoplePanel").GetComponentsInChildren<MinionInfo>(true);
            // Only an active icon whose descriptor has the given type matches; with no match,
            // FindIndex gives -1 and the path ends in "[-1]".
            return "HUD/ListVisualizer/attachedPeoplePanel/minionPrefab(Clone)[" + Array.FindIndex(icons, i => i.gameObject.activeInHierarchy && ((PersonTypeDescriptor)SkirmishPlay.Get(i, "personDescriptor")).type == type) + "]";
        }

        private static bool Has(Squad squad, OnMapObject unit)
        {
            // The unit is wrapped in a one-element list, which is the form squad.Contains takes.
            return squad.Contains(new System.Collections.Generic.List<OnMapObject> { unit });
        }

        private static string F(float v)
        {
            // Invariant culture keeps the decimal point a dot, so 3.456 becomes "3.46" in every
            // command.
            return v.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static PersonObject Nearest(PersonObject from, Func<PersonObject, bool> which)
        {
            // The unit itself and inactive objects are left out, and First throws when nothing
            // matches.
            return CGC.i.PersonManager.Persons.Where(p => p != from && p.gameObject.activeInHierarchy && which(p))
                .OrderBy(p => Vector3.Distance(p.transform.position, from.transform.position)).First();
        }

        // The pointer in the middle of the screen, where it scrolls nothing.
        private static void Centre()
        {
            Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
            // One engine step runs so that a frame has seen the new pointer position before the
            // caller goes on.
            EngineLoop.Step();
        }

        // The ground point in the middle of the screen.
        private static Vector3 Ground()
        {
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
            // The ray is extended to where it meets y = 0: with origin y = 20 and direction y =
            // -0.5, that is 40 along the ray.
            return ray.GetPoint(-ray.origin.y / ray.direction.y);
        }

        // A skirmish started from the main menu as host/skirmish.txt starts it, past the loading screen, with the
        // pointer in the middle of the screen.
        private static void Boot(Action play)
        {
            // The player and prophet passed to the callback are ignored, because the tests read
            // them from Local.
            SkirmishPlay.Skirmish("control-jobs-test", (p1, prophet) =>
            {
                // The pointer is centred before play runs, so no test begins with edge scrolling.
                Centre();
                play();
            });
        }
    }
}
