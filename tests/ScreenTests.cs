/*
 * These tests cover what the player sees around a race: the running stats screen, the fault,
 * penalty and finish banners, and the results screen with its replay. They also cover the
 * cinematic camera slots, goal fireworks and the radio, arena extras such as water, the windmill
 * and the transform matcher, button colour fades, road centre line gizmos, and a round trip
 * through FVWriter and FVReader. Most tests start a race through the Game helper and then step
 * Engine frames or seconds. Game.Run accepts button names and commands such as "wait 60", "space"
 * and "toggle Cinematic".
 */
using System.IO;
using System.Linq;
using GaldeRio.VirtualRobotRacing;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Water;
using Xunit;
using Object = UnityEngine.Object;

namespace GaldeRio.Tests
{
    /// <summary>Race screens, results, cinematic mode, extras, the FV format.</summary>
    public class ScreenTests
    {
        /// <summary>
        /// The names of the enabled lights are joined together, so "" means no light is lit and
        /// "red" means only the red one is.
        /// </summary>
        private static string Light(RunningStatsScreen s) =>
            (s.ImgRedLight.enabled ? "red" : "") + (s.ImgYellowLight.enabled ? "yellow" : "") + (s.ImgGreenLight.enabled ? "green" : "");

        [Fact]
        public void TheRaceScreenFollowsTheRace()
        {
            Game.Start();
            // The race is started through the menu by pressing Play, choosing the form factor,
            // arena and AI, and pressing Start.
            Game.Run("Play", "Quadcopter", "SkyTower", "PassiveAI", "Start");
            var stats = Object.FindObjectOfType<RunningStatsScreen>();
            // Before the race moves, no light is lit, the time text is empty and every goal step
            // line is hidden.
            Assert.Equal(("", ""), (Light(stats), stats.TxtTime.text));
            Assert.All(stats.TxtGoalSteps, t => Assert.False(t.gameObject.activeSelf));

            var race = DroneRace.Current;
            var seen = new System.Collections.Generic.Dictionary<DroneRace.States, string>();
            // The light shown in each state is recorded until Racing begins. After 1.5 more
            // seconds the light must be green, following red, red and yellow in the earlier
            // states.
            Game.Until(() => { seen[race.CurrState] = Light(stats); return race.CurrState == DroneRace.States.Racing; });
            Engine.RunSeconds(1.5f);
            Assert.Equal(("red", "red", "yellow", "green"), (seen[DroneRace.States.NotStarted], seen[DroneRace.States.AwaitingPowerOn], seen[DroneRace.States.AwaitingReady], Light(stats)));

            race.Penalize(RacePenalty.Types.Collision, 2.5f);
            Engine.Frame();
            // The shown time includes penalties in h:mm:ss.fff form, so a timer of 1.5 plus the
            // 2.5 penalty reads 0:00:04.000.
            Assert.Equal(System.TimeSpan.FromSeconds(race.RaceTimer + 2.5f).ToString("h\\:mm\\:ss\\.fff"), stats.TxtTime.text);
            // Only as many goal lines as there are goals are active, and the current goal is
            // marked In Progress.
            Assert.Equal(new[] { "Goal 1 - In Progress...", "Goal 2", "Goal 3" }, stats.TxtGoalSteps.Where(t => t.gameObject.activeSelf).Select(t => t.text));
            // The penalty was added about a second into racing. Only the first penalty slot is
            // filled, and the fault line is still hidden.
            Assert.Equal("0:00:01: Collision (+2.5s)", stats.TxtPenalties[0].text);
            Assert.False(stats.TxtPenalties[1].gameObject.activeSelf);
            Assert.False(stats.TxtFault.gameObject.activeSelf);

            // A fault replaces the fault text and turns the light back to red.
            race.ActivateFault(RaceFault.Types.MovedBeforeStart);
            Engine.Frame();
            Assert.Equal("0:00:01: Moved Before Start Fault", stats.TxtFault.text);
            Assert.Equal("red", Light(stats));
        }

        [Fact]
        public void BannersShowTheFaultTheNewestPenaltyAndTheFinish()
        {
            var robot = Game.Race("Quadcopter", "SkyTower", "PassiveAI");
            var race = DroneRace.Current;
            var faults = Object.FindObjectOfType<FaultBanner>();
            var penalties = Object.FindObjectOfType<PenaltyBanner>();
            var finished = Object.FindObjectOfType<RaceFinishedBanner>();
            // None of the three banners is showing at the start.
            Assert.False(faults.Banner.gameObject.activeSelf || penalties.Banner.gameObject.activeSelf || finished.PanelToActivate.activeSelf);

            race.Penalize(RacePenalty.Types.CodeException, 15);
            Engine.RunSeconds(0.25f);
            // A quarter second after the penalty, the banner text starts with the penalty seconds,
            // and the banner height is between 40 and 60.
            Assert.Equal("PENALTY (15s): 0:00:00: Leaked Exception (+15.0s)", penalties.TxtFault.text);
            Assert.InRange(penalties.Banner.rect.height, 40, 60);
            // A newer penalty replaces the banner text. The banner is still up 9.9 seconds later
            // and gone after 10.1 seconds.
            race.Penalize(RacePenalty.Types.Collision, 6.5f);
            Engine.RunSeconds(9.9f);
            Assert.Equal("PENALTY (6.5s): 0:00:00: Collision (+6.5s)", penalties.TxtFault.text);
            Assert.True(penalties.Banner.gameObject.activeSelf);
            Engine.RunSeconds(0.2f);
            Assert.False(penalties.Banner.gameObject.activeSelf);

            race.ActivateFault(RaceFault.Types.RefusedPowerOffCall);
            Engine.Frame();
            // The fault banner carries a FAULT prefix and the fault's own text, stamped at about
            // ten seconds into the race.
            Assert.StartsWith("FAULT: 0:00:10: Refused Power Off Call Fault", faults.TxtFault.text);
            // Fifteen seconds after the fault, its banner has gone and the race-finished panel is
            // showing.
            Engine.RunSeconds(15);
            Assert.False(faults.Banner.gameObject.activeSelf);
            Assert.True(finished.PanelToActivate.activeSelf);
        }

        [Fact]
        public void ResultsListTheRaceAndReplayRunsItAgain()
        {
            Game.Race("Rover", "RoadCourse", "SampleAI");
            DroneRace.Current.Penalize(RacePenalty.Types.Collision, 2.5f);
            // After sixty seconds of driving by SampleAI, "space" moves on to the results screen.
            Game.Run("wait 60", "space");
            var results = GameSession.Session.Results;
            var lines = Object.FindObjectOfType<ResultsScreen>().TxtStatus.Where(t => t.gameObject.activeSelf).Select(t => t.text);
            // The results screen shows its lines in this order. Distance is formatted with up to
            // two decimals, speed with up to three, and the penalty total in seconds.
            Assert.Equal(new[]
            {
                "Robot Form Factor: Rover", "Robot Loadout: Road Sensors", "Arena: RoadCourse",
                "AI Assembly: " + GameSession.Session.AiAssemblyNames[GameSession.Session.ChosenAiAssembly], "Result: Complete",
                "Final Time: " + results.OverallTime, "Distance Travelled: " + results.DistanceTraveled.ToString("0.##") + " meters",
                "Average Speed: " + results.AvgSpeed.ToString("0.###") + " m/s", "Penalties: 1", "Total Time Penalty: 2.5 seconds",
            }, lines);
            Assert.InRange(results.DistanceTraveled, 60, 120);
            // Average speed must equal distance divided by overall time to three decimals.
            Assert.Equal(results.DistanceTraveled / results.OverallTime.TotalSeconds, results.AvgSpeed, 3);

            // Replay reloads the same arena and returns the race to NotStarted.
            Game.Run("Replay");
            Assert.Equal("RoadCourse", Engine.CurrentScene);
            Assert.Equal(DroneRace.States.NotStarted, DroneRace.Current.CurrState);
            Game.Run("wait 60", "space", "Exit");
            // Only the text after the last results header is checked, so the replay's results
            // count and the first run's do not.
            Assert.Contains("Result: Complete", Game.Output.ToString().Split("== Results ==").Last());
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void CinematicCamerasFillTheViewscreensAndFollowTheRobot()
        {
            var robot = Game.Race("Quadcopter", "SkyTower", "SampleAI");
            var slots = Object.FindObjectOfType<CinematicManager>().Slots;
            // Each slot labels itself with its current camera's label, and the two slots use
            // different cameras.
            Assert.All(slots, s => Assert.Equal(s.CurrCam.Label, s.TxtLabel.text));
            Assert.NotSame(slots[0].CurrCam, slots[1].CurrCam);
            var cam = slots[0].CurrCam;
            Assert.True(cam.Camera.enabled);
            // Slot 0's camera renders into the slot's texture, each viewscreen shows its slot's
            // texture, and the camera points within 2 degrees of the robot.
            Assert.Same(slots[0].RenderTexture, cam.Camera.targetTexture);
            Assert.All(slots, s => Assert.Same(s.RenderTexture, s.Viewscreen.texture));
            Assert.InRange(Vector3.Angle(cam.transform.forward, robot.transform.position - cam.transform.position), 0, 2);
            Assert.True(cam.CurrentDisplayScore > 0);

            // With the robot moved far away, every cinematic camera scores zero on the next frame.
            Game.Put(robot, new Vector3(100, 5, 0));
            Engine.Frame();
            Assert.All(Object.FindObjectsOfType<CinematicCamera>(), c => Assert.Equal(0, c.CurrentDisplayScore));

            Game.Start();
            // With Cinematic toggled before Start, no cinematic cameras or manager exist. The one
            // camera instead takes the TransformMatcher destination's position.
            Game.Run("Play", "Quadcopter", "SkyTower", "SampleAI", "toggle Cinematic", "Start");
            Assert.Empty(Object.FindObjectsOfType<CinematicCamera>());
            Assert.Empty(Object.FindObjectsOfType<CinematicManager>());
            Engine.Frame();
            Assert.Equal(Object.FindObjectOfType<Camera>().transform.position, Object.FindObjectOfType<TransformMatcher>().Destination.position);
        }

        [Fact]
        public void GoalFireworksAndTheRadioGoOffAfterAHit()
        {
            var robot = Game.Race("Quadcopter", "SkyTower", "PassiveAI");
            var radio = Object.FindObjectOfType<Radio>();
            var goal = DroneRace.Current.Goals[0];
            var fireworks = goal.GetComponentInChildren<GoalFireworks>();
            // A hit on goal 0 starts the radio music and sets the radio's seventh material to
            // white emission.
            Game.Put(robot, goal.transform.position);
            Engine.RunSeconds(0.1f);
            Assert.True(radio.SndMusic.isPlaying);
            Assert.Equal(Color.white, radio.GetComponent<MeshRenderer>().sharedMaterials[6].GetColor("_EmissiveColor"));
            // The fireworks light must come on within 1.2 seconds, with the sound and every
            // particle system playing. It must go off again within 0.3 seconds, while goal 1's
            // fireworks stay silent.
            Assert.True(Game.Until(() => fireworks.Light.enabled, 1.2f));
            Assert.True(fireworks.SndFire.isPlaying && fireworks.PS.All(p => p.isPlaying));
            Assert.True(Game.Until(() => !fireworks.Light.enabled, 0.3f));
            Assert.False(DroneRace.Current.Goals[1].GetComponentInChildren<GoalFireworks>().SndFire.isPlaying);
        }

        [Fact]
        public void ArenaExtrasMoveWaterPropsAndHelpers()
        {
            Game.Race("Quadcopter", "SkyTower", "PassiveAI", DroneRace.States.NotStarted);
            // The editor spawn marker must not exist in a running race.
            Assert.Null(GameObjectNamed("EditorSpawnMarker"));
            var water = Object.FindObjectOfType<WaterBasic>().GetComponent<Renderer>().sharedMaterial;
            var offset = water.GetVector("_WaveOffset");
            // The wave offset wraps into 0 to 1. At a time of 20, x is 9 × 0.063 = 0.567 and z is
            // −0.504, which wraps to 0.496.
            Assert.Equal(Mathf.Repeat(9 * Time.time / 20 * 0.063f, 1), offset.x, 4);
            Assert.Equal(Mathf.Repeat(-8 * Time.time / 20 * 0.063f, 1), offset.z, 4);

            var windmill = Object.FindObjectOfType<RotateBehaviour>().transform;
            var before = windmill.localRotation * Vector3.up;
            Engine.Frame();
            // One frame must turn the windmill by 30 × 0.02 = 0.6 degrees.
            Assert.Equal(30 * 0.02f, Vector3.Angle(before, windmill.localRotation * Vector3.up), 2);

            var matcher = Object.FindObjectOfType<TransformMatcher>();
            // A moved source is copied to the destination on the next frame.
            matcher.Source.position = new Vector3(3, 4, 5);
            Engine.Frame();
            Assert.Equal(new Vector3(3, 4, 5), matcher.Destination.position);

            // A first scene whose random-start windmill comes before the GameSession.
            typeof(GameSession).GetProperty(nameof(GameSession.Session)).SetValue(null, null);
            // GameSession.Session is first cleared through reflection. A new scene then adds a
            // windmill with StartRandom set before its GameSession object, and loading it must not
            // raise a NullReferenceException.
            Engine.RegisterScene("WindmillFirst", () =>
            {
                new GameObject("Windmill").AddComponent<RotateBehaviour>().StartRandom = true;
                new GameObject("GameSession").AddComponent<GameSession>();
            });
            Engine.LoadScene("WindmillFirst");
            Engine.Frame();
            Assert.DoesNotContain("NullReferenceException", Game.Output.ToString());
        }

        /// <summary>
        /// All Transforms are searched so that objects can be found by name, and null is returned
        /// if none matches.
        /// </summary>
        private static GameObject GameObjectNamed(string name) =>
            Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

        [Fact]
        public void ButtonsFadeToTheirHoverPressedAndDisabledColours()
        {
            Game.Start();
            var play = Object.FindObjectsOfType<Button>().First(b => b.gameObject.name == "Play");
            var image = play.GetComponent<Image>();
            var addon = play.GetComponent<ButtonColorAddon>();
            // With the mouse held away from the button for a second, the image settles on the
            // normal colour.
            Engine.SetMouse(new Vector3(500, 500, 0), false);
            Engine.RunSeconds(1);
            Assert.Equal(addon.NormalColor, image.color);
            Engine.SetMouse(play.transform.position, false);
            Engine.Frame();
            // One frame of hovering moves only a fifth of the way to the highlight colour. Two
            // seconds reach it fully, and pressing and then disabling the button fade to those
            // colours in the same way.
            Assert.Equal(Color.Lerp(addon.NormalColor, addon.HilightColor, 0.2f), image.color);
            Engine.RunSeconds(2);
            Assert.Equal(addon.HilightColor, image.color);
            Engine.SetMouse(play.transform.position, true);
            Engine.RunSeconds(2);
            Assert.Equal(addon.PressedColor, image.color);
            play.interactable = false;
            Engine.RunSeconds(2);
            Assert.Equal(addon.DisabledColor, image.color);
        }

        [Fact]
        public void TheRoadCentreLineDrawsAClosedLoop()
        {
            Game.Race("Rover", "RoadCourse", "PassiveAI", DroneRace.States.NotStarted);
            var line = RoadCenterLine.Current;
            Gizmos.color = Color.red;
            line.OnDrawGizmos();
            // One line is drawn per node, and the last line closes the loop from the last node
            // back to the first in half-transparent white.
            Assert.Equal(line.Nodes.Length, Engine.GizmoLines.Count);
            Assert.Equal((line.Nodes.Last().transform.position, line.Nodes[0].transform.position, new Color(1, 1, 1, 0.5f)), Engine.GizmoLines.Last());
            // Drawing restores the Gizmos colour that was set before it, and the selected pass
            // draws in opaque white.
            Assert.Equal(Color.red, Gizmos.color);
            line.OnDrawGizmosSelected();
            Assert.Equal(new Color(1, 1, 1, 1), Engine.GizmoLines.Last().color);
            var drawn = Engine.GizmoLines.Count;
            // With only two nodes, nothing new is drawn.
            line.Nodes = line.Nodes.Take(2).ToArray();
            line.OnDrawGizmos();
            Assert.Equal(drawn, Engine.GizmoLines.Count);
        }

        [Fact]
        public void FVWriterAndReaderRoundTrip()
        {
            var texture = new Texture2D(2, 1);
            texture.SetPixels(new[] { new Color(1, 0, 0.5f, 1), new Color(0, 1, 0, 0) });
            var stream = new MemoryStream();
            using (var writer = new FVWriter(stream))
            {
                writer.Write("ab");
                writer.Write(new Vector2(1, 2));
                writer.Write(new Vector3(1, 2, 3));
                writer.Write(new Vector4(1, 2, 3, 4));
                writer.Write(new Color(0.5f, 0, 1, 1));
                writer.Write(texture);
                writer.Write((Texture2D)null);
                writer.Flush();
                // "ab" is written as a 4-byte length of 4, then each character as two
                // little-endian bytes.
                Assert.Equal(new byte[] { 4, 0, 0, 0, 97, 0, 98, 0 }, stream.ToArray().Take(8));
                // The null texture is written last, and the stream must end with eight zero bytes.
                Assert.Equal(new byte[8], stream.ToArray().Skip((int)stream.Length - 8));
            }

            using var reader = new FVReader(new MemoryStream(stream.ToArray()));
            Assert.Equal("ab", reader.ReadString());
            Assert.Equal((1f, 2f), (reader.ReadVector2().x, 2f));
            Assert.Equal(new Vector3(1, 2, 3), reader.ReadVector3());
            Assert.Equal(4, reader.ReadVector4().w);
            // A channel of 0.5 comes back as 128/255, because colours pass through 8-bit channels.
            Assert.Equal(new Color(128 / 255f, 0, 1, 1), reader.ReadColor());
            var copy = reader.ReadTex2D();
            // The texture keeps its size and comes back with Repeat wrapping, with its pixels
            // rounded in the same way. A texture written as null reads back as null.
            Assert.Equal((2, 1, TextureWrapMode.Repeat), (copy.width, copy.height, copy.wrapMode));
            Assert.Equal(new[] { new Color(1, 0, 128 / 255f, 1), new Color(0, 1, 0, 0) }, copy.GetPixels());
            Assert.Null(reader.ReadTex2D());
        }
    }
}
