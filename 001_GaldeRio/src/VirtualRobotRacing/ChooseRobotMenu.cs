/*
 * Stores the chosen drone index in the session. ChooseRobot does not change scene, and GoBack
 * returns to the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GaldeRio.VirtualRobotRacing
{
    public class ChooseRobotMenu : CSharpBehaviour
    {
        public void ChooseRobot(int index)
        {
            this.session.ChosenDroneIndex = index;
        }

        public void GoBack()
        {
            SceneManager.LoadScene("MainMenu");
        }
    }
}
