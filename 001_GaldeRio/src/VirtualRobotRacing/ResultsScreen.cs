/*
 * Shows the outcome of the last race from the shared session and offers navigation buttons. Start
 * builds one text line per fact (robot prefab names, arena scene, AI assembly, pass or fail with
 * its fault, time, distance, speed and penalties) and hands the lines to ApplyStatusText, which
 * fills the TxtStatus labels in order. ReplaySimulation reloads the chosen arena's scene,
 * GoToMainMenu loads the menu scene and ExitGame quits the application.
 */
using GaldeRio.VirtualRobotRacing.Robots;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GaldeRio.VirtualRobotRacing
{
    /// <summary>
    /// A screen the user can use after completing a race to view the stats and navigate to other screens.
    /// </summary>
    public class ResultsScreen : CSharpBehaviour
    {
        public Text[] TxtStatus;

        public void Start()
        {
            ApplyStatusText(GenerateResultsText());
        }
        
        private string[] GenerateResultsText()
        {
            var result = new List<string>();
            result.Add("Robot Form Factor: " + session.DronePrefabs[session.ChosenDroneIndex].Prefab.FormFactorDisplayName);
            result.Add("Robot Loadout: " + session.DronePrefabs[session.ChosenDroneIndex].Prefab.LoadoutDisplayName);
            // The arena is looked up inside the chosen drone prefab's own Arenas list, so
            // ChosenArenaIndex counts within that list; ReplaySimulation uses the same lookup.
            result.Add("Arena: " + session.DronePrefabs[session.ChosenDroneIndex].Arenas[session.ChosenArenaIndex].SceneName);
            result.Add("AI Assembly: " + session.AiAssemblyNames[session.ChosenAiAssembly]);
            // A non-null Fault marks the run as failed and adds its description as an extra line.
            if (session.Results.Fault != null)
            {
                result.Add("Result: Failed");
                result.Add("Fault: " + session.Results.Fault.GetDescription());
            }
            else
            {
                result.Add("Result: Complete");
            }
            result.Add("Final Time: " + session.Results.OverallTime.ToString());
            // The custom formats drop trailing zeros: a distance of 12.3456 shows as "12.35" and
            // 12.0 as "12".
            result.Add("Distance Travelled: " + session.Results.DistanceTraveled.ToString("0.##") + " meters");
            result.Add("Average Speed: " + session.Results.AvgSpeed.ToString("0.###") + " m/s");
            result.Add("Penalties: " + session.Results.Penalties.Length);
            // The total appears only with at least one penalty; penalties of 5 and 2.5 give "Total
            // Time Penalty: 7.5 seconds".
            if (session.Results.Penalties.Length > 0)
            {
                result.Add("Total Time Penalty: " + session.Results.Penalties.Sum(u => u.Penalty).ToString("0.#") + " seconds");
            }

            return result.ToArray();
        }

        private void ApplyStatusText(string[] text)
        {
            // Label i gets line i; labels with no line are hidden, and lines past the last label
            // are not shown.
            for (int i = 0; i < TxtStatus.Length; i++)
            {
                if (i < text.Length)
                {
                    TxtStatus[i].gameObject.SetActive(true);
                    TxtStatus[i].text = text[i];
                }
                else
                {
                    TxtStatus[i].gameObject.SetActive(false);
                }
            }
        }

        public void ReplaySimulation()
        {
            SceneManager.LoadScene(session.DronePrefabs[session.ChosenDroneIndex].Arenas[session.ChosenArenaIndex].SceneName);
        }

        public void GoToMainMenu()
        {
            SceneManager.LoadScene("MainMenu");
        }

        public void ExitGame()
        {
            Application.Quit();
        }
    }
}
