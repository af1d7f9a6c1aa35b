/*
 * One entry in the AI list. It shows a DLL's name and reports its index back to the menu when
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace GaldeRio.VirtualRobotRacing
{
    public class ChooseAIMenuButton : CSharpBehaviour
    {
        private ChooseAIMenu Menu;
        private int AssemblyIndex;

        public Text TxtName;

        public void Apply(ChooseAIMenu menu, int index, string assemblyName)
        {
            this.Menu = menu;
            this.AssemblyIndex = index;
            // Shows just the file name. For example, ".../AI/Pilot.dll" is shown as "Pilot".
            this.TxtName.text = Path.GetFileNameWithoutExtension(assemblyName);
        }

        public void OnClick()
        {
            this.Menu.ChooseAI(this.AssemblyIndex);
        }
    }
}
