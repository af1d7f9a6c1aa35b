/*
 * Switches a radio prop on: Start gives the renderer's seventh material its own copy, and TurnOn
 * makes that copy glow white and starts the music.
 */
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    public class Radio : CSharpBehaviour
    {
        public AudioSource SndMusic;
        private MeshRenderer Rend;
        private Material LightMat;

        public void Start()
        {
            this.Rend = this.gameObject.GetComponent<MeshRenderer>();

            var mats = this.Rend.sharedMaterials;
            // The copy replaces slot 6 in the array, and the array is written back so the glow
            // changes only this renderer.
            this.LightMat = mats[6] = Instantiate(mats[6]);
            this.Rend.sharedMaterials = mats;
        }

        public void TurnOn()
        {
            this.LightMat.SetColor("_EmissiveColor", new Color(1, 1, 1));
            this.SndMusic.Play();
        }
    }
}
