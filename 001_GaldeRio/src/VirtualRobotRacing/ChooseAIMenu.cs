/*
 * Builds one button per AI DLL listed by GameSession, cloning the first button as a template. It
 * records the picked index and then loads the options scene. It shows a "none" panel instead when
 * no DLLs were found.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GaldeRio.VirtualRobotRacing
{
    public class ChooseAIMenu : CSharpBehaviour
    {
        public ChooseAIMenuButton FirstBtn;

        private List<ChooseAIMenuButton> Buttons;

        public GameObject PanelNone;

        public void Start()
        {
            // The list is built only on the first visit in a session. Later visits reuse it, so
            // DLLs added meanwhile do not appear.
            if(this.session.AiAssemblyNames == null)
            {
                this.session.LoadAiAssemblyOptions();
            }

            // With no assemblies, the template button is hidden and no buttons are made.
            if(this.session.AiAssemblyNames == null || this.session.AiAssemblyNames.Length == 0)
            {
                this.PanelNone.SetActive(true);
                this.FirstBtn.gameObject.SetActive(false);
                return;
            }
            else
            {
                this.PanelNone.SetActive(false);
            }

            this.Buttons = new List<ChooseAIMenuButton>();
            // FirstBtn is both the template and the button for index 0.
            this.Buttons.Add(this.FirstBtn);

            for(int i=0; i<this.session.AiAssemblyNames.Length; i++)
            {
                // Clones only when there are more files than buttons. For example, 3 files give
                // the template plus 2 clones.
                if(i >= this.Buttons.Count)
                {
                    GameObject clone = GameObject.Instantiate(this.FirstBtn.gameObject);
                    // After reparenting, the clone's local transform is reset so it sits in the
                    // same space as the template.
                    clone.transform.parent = this.FirstBtn.transform.parent;
                    clone.transform.localScale = Vector3.one;
                    clone.transform.localRotation = Quaternion.identity;
                    clone.transform.localPosition = Vector3.zero;
                    this.Buttons.Add(clone.GetComponent<ChooseAIMenuButton>());
                }

                this.Buttons[i].gameObject.SetActive(true);
                this.Buttons[i].Apply(this, i, this.session.AiAssemblyNames[i] );
            }

            for(int i = this.session.AiAssemblyNames.Length; i < this.Buttons.Count; i++)
            {
                this.Buttons[i].gameObject.SetActive(false);
            }
        }

        public void GoBack()
        {
            SceneManager.LoadScene("NewChooseCourse");
        }

        /// <summary>
        /// Stores the array index, not the file name. The index stays valid only while
        /// AiAssemblyNames is unchanged.
        /// </summary>
        public void ChooseAI(int index)
        {
            this.session.ChosenAiAssembly = index;
            SceneManager.LoadScene("NewChooseOptions");
        }

        public void ExitGame()
        {
            Application.Quit();
        }
    }
}
