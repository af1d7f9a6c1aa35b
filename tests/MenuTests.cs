/*
 * Plays the game's menus through Game.Start and Game.Run, which take steps such as button labels
 * and commands like "type", "toggle", "wait 60" and "space". After each run the tests check the
 * current scene and what GameSession holds. The session built on the main menu carries the chosen
 * robot, arena and AI, the scanned AI paths and the options across scene loads. When the race
 * starts, the arena reads gravity and drag from those options.
 */
using System.IO;
using System.Linq;
using GaldeRio.VirtualRobotRacing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace GaldeRio.Tests
{
    /// <summary>The menus, the game session, the options and the arena's physics.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Labels of every Button now in the scene, each read from the Text beneath it. The tests
        /// compare this order exactly, so they depend on the order FindObjectsOfType returns.
        /// </summary>
        private static string[] Buttons() =>
            Object.FindObjectsOfType<Button>().Select(b => b.GetComponentInChildren<Text>().text).ToArray();

        [Fact]
        public void MainMenuShowsTheVersionPlaysAndExits()
        {
            Game.Start();
            // The version label is "v" followed by Application.version.
            Assert.Equal("v" + Application.version, Object.FindObjectOfType<VersionText>().GetComponent<Text>().text);
            Game.Run("Play");
            Assert.Equal("NewChooseRobot", Engine.CurrentScene);
            // Back on the robot menu returns to the main menu, whose Exit sets the engine's quit
            // request.
            Game.Run("Back", "Exit");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void TheFirstSessionSurvivesSceneLoadsAndASecondCopyDestroysItself()
        {
            Game.Start();
            var session = GameSession.Session;
            var random = session.Random;
            // A whole race with the sample AI, ended by the space step on the Results scene, after
            // which the same session object must still be the current one.
            Game.Run("Play", "Quadcopter", "SkyTower", "SampleAI", "Start", "wait 60", "space");
            Assert.Equal("Results", Engine.CurrentScene);
            Assert.Same(session, GameSession.Session);

            Game.Run("Main Menu");
            Assert.Equal("MainMenu", Engine.CurrentScene);
            // One more frame after MainMenu loads gives the scene's second GameSession its chance
            // to remove itself, so exactly one remains and it is the first.
            Engine.Frame();
            Assert.Same(session, GameSession.Session);
            Assert.Single(Object.FindObjectsOfType<GameSession>());
            // The same Random, chosen AI, results and options show that the session's state came
            // through as well as the object.
            Assert.Same(random, session.Random);
            Assert.Equal("SampleAI", Path.GetFileNameWithoutExtension(session.AiAssemblyNames[session.ChosenAiAssembly]));
            Assert.NotNull(session.Results);
            Assert.NotNull(session.SimOptions);
        }

        [Fact]
        public void ChoosingARobotStoresItAndOpensTheArenas()
        {
            Game.Start();
            Game.Run("Play", "Rover");
            // Rover is the second robot button, so the stored index is 1.
            Assert.Equal(1, GameSession.Session.ChosenDroneIndex);
            Assert.Equal("NewChooseCourse", Engine.CurrentScene);
            Game.Run("Back", "Back");
            Assert.Equal("MainMenu", Engine.CurrentScene);
        }

        [Fact]
        public void OneButtonPerArenaAndACloneCallsItsOwnComponent()
        {
            Game.Start();
            Game.Run("Play", "Quadcopter");
            // One cloned button per arena of the Quadcopter, found in this order around the single
            // Back button.
            Assert.Equal(new[] { "SkyTower", "Back", "MoonTower" }, Buttons());
            var previews = Object.FindObjectsOfType<ChooseArenaMenuButton>().Select(b => b.ImgPreview.sprite);
            // Each clone set its own preview from its own arena, in the order of the robot's
            // Arenas list.
            Assert.Equal(GameSession.Session.DronePrefabs[0].Arenas.Select(a => a.PreviewImage), previews);

            Game.Run("MoonTower");
            Assert.Equal(1, GameSession.Session.ChosenArenaIndex);
            Assert.Equal("NewChooseAI", Engine.CurrentScene);
            Game.Run("Back", "Back");
            Assert.Equal("NewChooseRobot", Engine.CurrentScene);
            Game.Run("Rover");
            // After Back and choosing the Rover, only its one arena shows, so the buttons cloned
            // for the Quadcopter are gone.
            Assert.Equal(new[] { "RoadCourse", "Back" }, Buttons());
        }

        [Fact]
        public void TheAIFolderIsScannedOnceAndEachDllGetsAButton()
        {
            // Only these two AIs are available for this run.
            Game.Start(new[] { "SampleAI", "ProbeAI" });
            Game.Run("Play", "Quadcopter", "SkyTower");
            // Only labels ending in "AI" are AI choices; they are sorted first so the order the
            // buttons are found in does not matter.
            Assert.Equal(new[] { "ProbeAI", "SampleAI" }, Buttons().Where(b => b.EndsWith("AI")).OrderBy(b => b));
            // A new dll is copied into the AI folder after the menu has already listed it once.
            File.Copy(GameSession.Session.AiAssemblyNames[0], Path.Combine(Path.GetDirectoryName(GameSession.Session.AiAssemblyNames[0]), "LateAI.dll"));

            Game.Run("Back", "SkyTower");
            // Returning to the AI menu shows no LateAI button, so the folder is read once per
            // session, not on every visit.
            Assert.DoesNotContain("LateAI", Buttons());
            Game.Run("ProbeAI");
            // ChosenAiAssembly indexes AiAssemblyNames, which hold file paths, so the file name
            // gives the chosen AI.
            Assert.Equal("ProbeAI", Path.GetFileNameWithoutExtension(GameSession.Session.AiAssemblyNames[GameSession.Session.ChosenAiAssembly]));
            Assert.Equal("NewChooseOptions", Engine.CurrentScene);
            Game.Run("Back", "Exit");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void WithNoAIOnlyTheNonePanelShowsAndTheFolderIsMade()
        {
            Game.Start(new string[0]);
            Game.Run("Play", "Quadcopter", "SkyTower");
            // With no AI available, an AI folder now exists beside the folder that holds
            // Application.dataPath.
            Assert.True(Directory.Exists(Path.Combine(Path.GetDirectoryName(Application.dataPath), "AI")));
            Assert.True(Object.FindObjectOfType<ChooseAIMenu>().PanelNone.activeSelf);
            // Only Back and Exit remain: no AI buttons are made while the "none" panel shows.
            Assert.Equal(new[] { "Back", "Exit" }, Buttons());
        }

        [Fact]
        public void OptionsArePrefilledCheckedAndOnlyChangesBecomeOverrides()
        {
            Game.Start();
            Game.Run("Play", "Quadcopter", "MoonTower", "SampleAI");
            // The fields start with the chosen arena's own values, here MoonTower's gravity of
            // -1.62 and density of 0.2.
            Assert.Equal("-1.62", Object.FindObjectOfType<ChooseSimOptionsMenu>().InpGravY.text);
            Assert.Equal("0.2", Object.FindObjectOfType<ChooseSimOptionsMenu>().InpAtmoDens.text);

            Game.Run("type GravityY down", "type AtmoDensity thick", "Start");
            // Both fields are invalid, but only the gravity message shows. Start leaves the scene
            // unchanged and stores no options.
            Assert.Equal("Gravity Y value is not a valid number.", Object.FindObjectOfType<ChooseSimOptionsMenu>().TxtError.text);
            Assert.Equal("NewChooseOptions", Engine.CurrentScene);
            Assert.Null(GameSession.Session.SimOptions);

            // Once gravity parses, the density check is the one that fails.
            Game.Run("type GravityY -3.5", "Start");
            Assert.Equal("Atmosphere Density value is not a valid number.", Object.FindObjectOfType<ChooseSimOptionsMenu>().TxtError.text);
            Game.Run("type AtmoDensity 0.2", "toggle Cinematic", "toggle VisibleSensors", "Start");
            var options = GameSession.Session.SimOptions;
            // GravityY changed from -1.62 to -3.5, so gravity becomes an override. The density was
            // typed back as 0.2, the default, so it gives no override.
            Assert.Equal(new Vector3(0, -3.5f, 0), options.GravityOverride);
            Assert.Null(options.AtmoDensityOverride);
            // One toggle turned Cinematic off and VisibleSensors on, so the form starts with
            // Cinematic on and VisibleSensors off.
            Assert.False(options.CinematicMode);
            Assert.True(options.VisibleDistanceSensors);
            Assert.Equal("MoonTower", Engine.CurrentScene);

            // In the arena, the Back step changes nothing and MoonTower stays loaded.
            Game.Run("Back");
            Assert.Equal("MoonTower", Engine.CurrentScene);
            Game.Start();
            // Back on the options menu returns to the AI menu.
            Game.Run("Play", "Quadcopter", "SkyTower", "SampleAI", "Back");
            Assert.Equal("NewChooseAI", Engine.CurrentScene);
        }

        [Fact]
        public void TheArenaTakesGravityAndDragFromOverridesElseFromItsDefaults()
        {
            Game.Start();
            Game.Run("Play", "Quadcopter", "MoonTower", "SampleAI", "type GravityX 1", "Start");
            // Waits until the race has placed its drone, then one frame more so the arena's
            // settings are applied before they are read.
            Game.Until(() => DroneRace.Current.Drone != null);
            Engine.Frame();
            // Only X was typed, so the override is (1, -1.62, 0): the arena's Y with the new X.
            Assert.Equal(new Vector3(1, -1.62f, 0), Physics.gravity);
            Assert.Equal(0.2f, DroneRace.Current.Arena.AtmoDragCoefficient);
            // The drone's drag is the density times 0.5: 0.2 × 0.5 = 0.1.
            Assert.Equal(0.2f * 0.5f, DroneRace.Current.Drone.Rb.drag, 4);

            Game.Start();
            Game.Run("Play", "Quadcopter", "MoonTower", "SampleAI", "type AtmoDensity 3", "Start");
            Game.Until(() => DroneRace.Current.Drone != null);
            Engine.Frame();
            Assert.Equal(new Vector3(0, -1.62f, 0), Physics.gravity);
            // A typed density of 3 gives drag 3 × 0.5 = 1.5, while gravity keeps MoonTower's
            // default.
            Assert.Equal(3 * 0.5f, DroneRace.Current.Drone.Rb.drag, 4);
        }
    }
}
