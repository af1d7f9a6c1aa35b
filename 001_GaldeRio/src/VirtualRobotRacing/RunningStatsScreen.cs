/*
 * Updates the race HUD every frame from the static current race. Without a race, arena or drone it
 * blanks the lights and time and hides every goal, fault and penalty label; otherwise
 * RefreshDisplay lights one signal from the race state and shows the elapsed time including
 * penalties, one label per arena goal, the fault text and one label per penalty.
 */
using GaldeRio.VirtualRobotRacing.Robots;
using System;
using System.Linq;
using System.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace GaldeRio.VirtualRobotRacing
{
    /// <summary>
    /// A heads up display for the race that shows live status updates instead of displaying to the console log.
    /// </summary>
    public class RunningStatsScreen : CSharpBehaviour
    {
        /// <summary>
        /// Red shows before the race and after it, yellow shows while waiting for ready, and
        /// green shows otherwise. This depends on the order of the States enum.
        /// </summary>
        public Image ImgRedLight;
        public Image ImgYellowLight;
        public Image ImgGreenLight;
        public Text TxtTime;
        public Text[] TxtGoalSteps;
        public Text TxtFault;
        public Text[] TxtPenalties;

        /// <summary>
        /// Resolved on each access, so the HUD follows whichever race is current; Arena and Drone
        /// read through it.
        /// </summary>
        public DroneRace Race => DroneRace.Current;
        public Arena Arena => Race.Arena;
        public DroneExplorer Drone => Race.Drone;



        public void Update()
        {
            // The order matters: Arena and Drone dereference Race, so they are only read after
            // Race is known to be non-null.
            if (Race == null || Arena == null || Drone == null)
            {
                ImgRedLight.enabled = false;
                ImgYellowLight.enabled = false;
                ImgGreenLight.enabled = false;

                TxtTime.text = "";

                for (int i = 0; i < TxtGoalSteps.Length; i++)
                {
                    // Labels are only toggled when their active state differs, which avoids
                    // redundant SetActive calls every frame.
                    if (TxtGoalSteps[i].gameObject.activeSelf)
                        TxtGoalSteps[i].gameObject.SetActive(false);
                }
                if (TxtFault.gameObject.activeSelf)
                    TxtFault.gameObject.SetActive(false);
                for (int i = 0; i < TxtPenalties.Length; i++)
                {
                    if (TxtPenalties[i].gameObject.activeSelf)
                        TxtPenalties[i].gameObject.SetActive(false);
                }

                return;
            }

            RefreshDisplay();
        }

        public void RefreshDisplay()
        {
            if (Race.CurrState <= DroneRace.States.AwaitingPowerOn || Race.CurrState >= DroneRace.States.Finished)
            {
                ImgRedLight.enabled = true;
                ImgYellowLight.enabled = false;
                ImgGreenLight.enabled = false;
            }
            else if (Race.CurrState == DroneRace.States.AwaitingReady)
            {
                ImgRedLight.enabled = false;
                ImgYellowLight.enabled = true;
                ImgGreenLight.enabled = false;
            }
            else
            {
                ImgRedLight.enabled = false;
                ImgYellowLight.enabled = false;
                ImgGreenLight.enabled = true;
            }

            // Penalty seconds are added to the timer: 65.5 s plus a 5 s penalty shows as
            // "0:01:10.500".
            TxtTime.text = TimeSpan.FromSeconds(Race.RaceTimer + Race.Penalties.Sum(u => u.Penalty)).ToString("h\\:mm\\:ss\\.fff");

            RefreshGoalSteps();
            RefreshFault();
            RefreshPenalties();
        }

        private void RefreshGoalSteps()
        {
            for (int i = 0; i < TxtGoalSteps.Length; i++)
            {
                // Labels beyond the arena's goal count are hidden; goals beyond the label count
                // are not shown.
                if (i < Arena.Goals.Length)
                {
                    if (!TxtGoalSteps[i].gameObject.activeSelf)
                        TxtGoalSteps[i].gameObject.SetActive(true);

                    // Goals before CurrentGoalIndex are complete, the one at it is in progress and
                    // later ones are pending: with three goals and index 1, goal 1 is green, goal
                    // 2 yellow and goal 3 gray.
                    if (Race.CurrentGoalIndex > i)
                    {
                        TxtGoalSteps[i].color = Color.green;
                        TxtGoalSteps[i].text = $"Goal {i + 1} - COMPLETE!";
                    }
                    else if (Race.CurrentGoalIndex == i)
                    {
                        TxtGoalSteps[i].color = Color.yellow;
                        TxtGoalSteps[i].text = $"Goal {i + 1} - In Progress...";
                    }
                    else
                    {
                        TxtGoalSteps[i].color = Color.gray;
                        TxtGoalSteps[i].text = $"Goal {i + 1}";
                    }
                }
                else
                {
                    if (TxtGoalSteps[i].gameObject.activeSelf)
                        TxtGoalSteps[i].gameObject.SetActive(false);
                }
            }
        }

        private void RefreshFault()
        {
            if (Race.Fault != null)
            {
                TxtFault.gameObject.SetActive(true);
                // Shows the fault's ToString, whereas the results screen uses GetDescription.
                TxtFault.text = Race.Fault.ToString();
            }
            else
            {
                TxtFault.gameObject.SetActive(false);
            }
        }

        private void RefreshPenalties()
        {
            for (int i = 0; i < TxtPenalties.Length; i++)
            {
                // Label i shows penalty i in the race's list order; surplus labels are hidden.
                if (i < Race.Penalties.Count)
                {
                    if (!TxtPenalties[i].gameObject.activeSelf)
                        TxtPenalties[i].gameObject.SetActive(true);

                    TxtPenalties[i].text = Race.Penalties[i].ToString();
                }
                else
                {
                    if (TxtPenalties[i].gameObject.activeSelf)
                        TxtPenalties[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
