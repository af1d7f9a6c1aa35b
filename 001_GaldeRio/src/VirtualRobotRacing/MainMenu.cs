/*
 * Lets the main menu quit the application.
 */
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    public class MainMenu : CSharpBehaviour
    {
        public void ExitGame()
        {
            Application.Quit();
        }
    }
}
