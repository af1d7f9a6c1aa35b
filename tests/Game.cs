using System;
using System.IO;
using GaldeRio.VirtualRobotRacing;
using UnityEngine;

namespace GaldeRio.Tests
{
    /// <summary>
    /// Plays the game as the example host does, with the host's scenes and an AI folder of the
    /// test's own; what the game prints is kept in Output.
    /// </summary>
    public static class Game
    {
        public static readonly StringWriter Output = new StringWriter();

        public static readonly string[] AllAIs = { "SampleAI", "PassiveAI", "EarlyAI", "ThrowingAI", "BadCtorAI", "NoCtorAI", "NoStartup", "ProbeAI" };

        /// <summary>A fresh game in the main menu; its AI folder holds the named AIs (all when null).</summary>
        public static void Start(string[] ais = null)
        {
            Engine.Reset();
            var root = Path.Combine(Path.GetTempPath(), "galderio-tests", Guid.NewGuid().ToString("N"));
            Application.dataPath = Path.Combine(root, "Data");
            foreach (var ai in ais ?? AllAIs)
            {
                Directory.CreateDirectory(Path.Combine(root, "AI"));
                File.Copy(Path.Combine(AppContext.BaseDirectory, ai == "SampleAI" ? "SampleAI.dll" : "TestAIs.dll"), Path.Combine(root, "AI", ai + ".dll"));
            }

            Output.GetStringBuilder().Clear();
            Console.SetOut(Output);
            Console.SetError(Output);
            Host.Scenes.RegisterAll();
            Engine.LoadScene("MainMenu");
            Engine.Frame();
        }

        public static void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Host.Program.Run(command);
            }
        }

        /// <summary>Plays frames until the condition holds; false when it never does within the time.</summary>
        public static bool Until(Func<bool> condition, float seconds = 60)
        {
            for (int i = 0; i < seconds / Time.fixedDeltaTime; i++)
            {
                if (condition()) return true;
                Engine.Frame();
            }

            return condition();
        }

        /// <summary>Starts a race from the menus and plays until it is in the given state.</summary>
        public static DroneExplorer Race(string robot, string arena, string ai, DroneRace.States until = DroneRace.States.Racing)
        {
            Start();
            Run("Play", robot, arena, ai, "Start");
            Until(() => DroneRace.Current != null && DroneRace.Current.CurrState >= until);
            return DroneRace.Current.Drone;
        }

        /// <summary>Puts the robot at a place at rest, as if it had flown there.</summary>
        public static void Put(DroneExplorer robot, Vector3 place)
        {
            robot.transform.position = place;
            robot.Rb.velocity = Vector3.zero;
        }
    }
}
