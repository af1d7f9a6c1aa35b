/*
 * One entry in the arena list. It shows the arena's name and preview and passes its index to the
 * menu when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GaldeRio.VirtualRobotRacing
{
    public class ChooseArenaMenuButton : CSharpBehaviour
    {
        private ChooseArenaMenu Menu;
        private int ArenaIndex;

        public Text TxtName;
        public Image ImgPreview;

        /// <summary>
        /// Keeps the menu and index so that OnClick can report the choice without searching.
        /// </summary>
        public void Apply(ChooseArenaMenu menu, int index, string arenaName, Sprite preview)
        {
            this.Menu = menu;
            this.ArenaIndex = index;
            this.TxtName.text = arenaName;
            this.ImgPreview.sprite = preview;
        }

        public void OnClick()
        {
            this.Menu.ChooseArena(this.ArenaIndex);
        }
    }
}
