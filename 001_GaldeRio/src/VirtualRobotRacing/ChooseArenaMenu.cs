/*
 * Builds one button per arena available to the chosen drone, cloning the first button as a
 * template. It stores the picked arena index and then moves on to AI selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GaldeRio.VirtualRobotRacing
{
    public class ChooseArenaMenu : CSharpBehaviour
    {
        public ChooseArenaMenuButton FirstBtn;

        private List<ChooseArenaMenuButton> Buttons;

        public void Start()
        {
            this.Buttons = new List<ChooseArenaMenuButton>();
            this.Buttons.Add(this.FirstBtn);

            // Requires ChosenDroneIndex to be set on the robot screen before this scene loads.
            ArenaPreview[] arenas = this.session.DronePrefabs[this.session.ChosenDroneIndex].Arenas;
            for(int i=0; i<arenas.Length; i++)
            {
                // Clones only when there are more arenas than buttons, then fills each button with
                // that arena's scene name and preview.
                if(i >= this.Buttons.Count)
                {
                    GameObject clone = GameObject.Instantiate(this.FirstBtn.gameObject);
                    clone.transform.parent = this.FirstBtn.transform.parent;
                    clone.transform.localScale = Vector3.one;
                    clone.transform.localRotation = Quaternion.identity;
                    clone.transform.localPosition = Vector3.zero;
                    this.Buttons.Add(clone.GetComponent<ChooseArenaMenuButton>());
                }

                this.Buttons[i].gameObject.SetActive(true);
                this.Buttons[i].Apply(this, i, arenas[i].SceneName, arenas[i].PreviewImage);
            }

            // With zero arenas, this loop hides the template itself, leaving no buttons visible.
            for(int i = arenas.Length; i < this.Buttons.Count; i++)
            {
                this.Buttons[i].gameObject.SetActive(false);
            }
        }

        public void GoBack()
        {
            SceneManager.LoadScene("NewChooseRobot");
        }

        public void ChooseArena(int index)
        {
            this.session.ChosenArenaIndex = index;
            SceneManager.LoadScene("NewChooseAI");
        }
    }
}
