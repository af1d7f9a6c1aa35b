/*
 * Drives the game from a console. It registers every scene, loads the main menu, and then turns
 * each input line into a UI action, a few engine frames and a printout of the screen. Run sends a
 * command to a text field, a toggle, a timed wait, the space key or a button. It finds the target
 * by object name or caption among the live objects of the current scene. After a click or a key it
 * plays two frames, so a scene switch and its Start methods finish before PrintScreen reads the
 * new scene. Wait is the only place where longer stretches of time pass, one fixed frame at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GaldeRio.VirtualRobotRacing;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Plays the engine's part: loads the main menu, then reads one command a line from standard
    /// input, passes it to the scene's buttons, fields and keys, and prints the screen.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Scenes must be registered before LoadScene can find "MainMenu" by name.
            Scenes.RegisterAll();
            Engine.LoadScene("MainMenu");
            // One frame lets the menu's objects start before the first printout.
            Engine.Frame();
            PrintScreen();
            string line;
            // The loop stops at end of input or once a script asks the engine to quit, such as
            // through an Exit button.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                Run(line);
            }
        }

        /// <summary>
        /// A button's caption clicks it; "type FIELD TEXT", "toggle NAME", "wait SECONDS" and
        /// "space" do what they say.
        /// </summary>
        public static void Run(string command)
        {
            // The command splits into at most three parts, so "type GravityY -3.5 extra" gives the
            // words type, GravityY and "-3.5 extra", and the field text keeps its spaces.
            var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var verb = words.Length > 0 ? words[0].ToLowerInvariant() : "";
            // Field names match without regard to case; an unknown name falls through to the
            // button search, which compares the whole command.
            if (verb == "type" && words.Length > 1 && Find<InputField>(words[1]) is InputField field)
            {
                field.text = words.Length > 2 ? words[2] : "";
            }
            else if (verb == "toggle" && words.Length > 1 && Find<Toggle>(words[1]) is Toggle toggle)
            {
                toggle.isOn = !toggle.isOn;
            }
            else if (verb == "wait" && words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
            {
                Wait(seconds);
            }
            else if (verb == "space")
            {
                Engine.PressKey(KeyCode.Space);
                Settle();
            }
            else if (Object.FindObjectsOfType<Button>().FirstOrDefault(b => string.Equals(Caption(b), command.Trim(), StringComparison.OrdinalIgnoreCase)) is Button button)
            {
                Click(button);
            }
            else
            {
                // Returning here skips the printout, so an unknown command prints only this
                // message.
                Console.WriteLine("Unknown command: " + command);
                return;
            }

            // Once a button has asked to quit, the screen is not printed again.
            if (!Engine.QuitRequested)
            {
                PrintScreen();
            }
        }

        private static T Find<T>(string name) where T : Component
        {
            // Returns the first match, so when two objects share a name, FindObjectsOfType's order
            // decides which one wins.
            return Object.FindObjectsOfType<T>().FirstOrDefault(c => string.Equals(c.gameObject.name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static string Caption(Button button)
        {
            // Falls back to the object's name when a button has no Text child.
            return button.GetComponentInChildren<Text>()?.text ?? button.gameObject.name;
        }

        /// <summary>Presses the mouse on the button, as a click would, and lets the scene react.</summary>
        private static void Click(Button button)
        {
            // A disabled button is skipped without a message, though Run still prints the screen.
            if (!button.interactable)
            {
                return;
            }

            // The mouse is held down at the button while the listeners run and released after, so
            // scripts that read the mouse during onClick see it pressed.
            Engine.SetMouse(button.transform.position, true);
            button.onClick.Invoke();
            Engine.SetMouse(button.transform.position, false);
            Settle();
        }

        /// <summary>Two frames: a scene load applies at the end of the first, its Starts run in the second.</summary>
        private static void Settle()
        {
            Engine.Frame();
            Engine.Frame();
        }

        /// <summary>
        /// Plays simulated time: the race screen once a second, each banner and viewscreen label as
        /// it appears; stops once the finished panel shows.
        /// </summary>
        private static void Wait(float seconds)
        {
            var shown = new Dictionary<Text, string>();
            // If fixedDeltaTime is 0.02, "wait 3" rounds to 150 frames, and the loop runs i from 1
            // to 150 unless the game quits first.
            int frames = Mathf.RoundToInt(seconds / Time.fixedDeltaTime);
            for (int i = 1; i <= frames && !Engine.QuitRequested; i++)
            {
                Engine.Frame();
                var banners = Object.FindObjectsOfType<FaultBanner>().Select(b => b.TxtFault)
                    .Concat(Object.FindObjectsOfType<PenaltyBanner>().Select(b => b.TxtFault))
                    .Concat(Object.FindObjectsOfType<CinematicViewscreen>().Select(v => v.TxtLabel));
                foreach (var text in banners.Where(t => t.gameObject.activeInHierarchy && t.text != ""))
                {
                    // A label is printed only when its text is new or has changed, so a banner
                    // that stays up is reported once.
                    if (!shown.TryGetValue(text, out var before) || before != text.text)
                    {
                        Console.WriteLine("  " + text.transform.parent.gameObject.name + ": " + text.text);
                        shown[text] = text.text;
                    }
                }

                var stats = Object.FindObjectOfType<RunningStatsScreen>();
                // Every 50th frame of this wait prints a status line; the time stamp divides the
                // engine's total frame count by 50, so it counts from the start of the run, not
                // from the start of the wait.
                if (stats != null && i % 50 == 0)
                {
                    // Checks green, then yellow, then red, and names the first lamp that is lit.
                    var light = stats.ImgGreenLight.enabled ? "green" : stats.ImgYellowLight.enabled ? "yellow" : stats.ImgRedLight.enabled ? "red" : "off";
                    var lines = stats.TxtGoalSteps.Concat(new[] { stats.TxtFault }).Concat(stats.TxtPenalties)
                        .Where(t => t.gameObject.activeInHierarchy).Select(t => t.text);
                    Console.WriteLine($"  [{Engine.FrameCount / 50}s] light {light} | {stats.TxtTime.text} | " + string.Join(" | ", lines));
                }

                var finished = Object.FindObjectOfType<RaceFinishedBanner>();
                // Stops early once the finished panel is active, and the frames left in the wait
                // are not played.
                if (finished != null && finished.PanelToActivate.activeSelf)
                {
                    Console.WriteLine("  Finished panel shown.");
                    break;
                }
            }
        }

        private static void PrintScreen()
        {
            var buttons = Object.FindObjectsOfType<Button>();
            // Button captions are collected so the text loop skips them; they are printed once, in
            // brackets, on the last line.
            var captions = buttons.Select(b => b.GetComponentInChildren<Text>()).ToList();
            Console.WriteLine("== " + Engine.CurrentScene + " ==");
            foreach (var text in Object.FindObjectsOfType<Text>().Where(t => !captions.Contains(t) && t.text != ""))
            {
                Console.WriteLine(text.text);
            }

            foreach (var field in Object.FindObjectsOfType<InputField>())
            {
                Console.WriteLine(field.gameObject.name + ": " + field.text);
            }

            foreach (var toggle in Object.FindObjectsOfType<Toggle>())
            {
                Console.WriteLine(toggle.gameObject.name + ": " + (toggle.isOn ? "on" : "off"));
            }

            Console.WriteLine(string.Join(" ", buttons.Select(b => "[" + Caption(b) + "]")));
        }
    }
}
