/*
 * Loads the named scene, replacing the currently loaded scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GaldeRio.VirtualRobotRacing
{
    public class SceneSwitcher : CSharpBehaviour
    {
        public void SwitchScene(string newSceneName)
        {
            SceneManager.LoadScene(newSceneName);
        }
    }
}
