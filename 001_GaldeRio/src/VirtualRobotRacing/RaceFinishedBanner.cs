/*
 * Hides a panel at start and shows it once the race reaches its Finished state; it stays shown
 * from then on.
 */
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    public class RaceFinishedBanner : CSharpBehaviour
    {
        public GameObject PanelToActivate;

        public void Start()
        {
            this.PanelToActivate.SetActive(false);
        }

        public void Update()
        {
            if (DroneRace.Current.CurrState == DroneRace.States.Finished)
            {
                if (!this.PanelToActivate.activeSelf)
                {
                    this.PanelToActivate.SetActive(true);
                }
            }
        }
    }
}
