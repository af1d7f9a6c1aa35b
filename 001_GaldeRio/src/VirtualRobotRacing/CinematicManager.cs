/*
 * Assigns cinematic cameras to viewscreen slots. After a cooldown, each Update takes the
 * best-scoring camera not already on screen. It puts that camera in the first empty slot, or in
 * the first slot held over 5 seconds whose camera scores more than 10 points lower. When cinematic
 * mode is off, Start removes every camera and this component.
 */
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    public class CinematicManager : CSharpBehaviour
    {
        public CinematicViewscreen[] Slots;

        private CinematicCamera[] Cameras;

        private float Cooldown;

        public void Start()
        {
            // Collects cameras once. A camera created later is never considered.
            this.Cameras = GameObject.FindObjectsOfType<CinematicCamera>();
            if(!this.session.SimOptions.CinematicMode)
            {
                for(int i=0; i<this.Cameras.Length; i++)
                {
                    GameObject.Destroy(this.Cameras[i].gameObject);
                }
                // Destroys only this component. Its own object and the slots remain.
                GameObject.Destroy(this);
            }
        }

        public void Update()
        {
            if(this.Cooldown > 0)
            {
                // Uses unscaled time, so switching continues while the game is paused.
                this.Cooldown -= Time.unscaledDeltaTime;
                return;
            }

            CinematicCamera bestCam = null;
            // Starting at 0 means a blocked or unseen camera is never chosen. bestCam stays null
            // when no free camera scores above zero.
            float bestScore = 0;

            for(int c=0; c<this.Cameras.Length; c++)
            {
                bool alreadyPlaying = false;
                for(int s = 0; s<this.Slots.Length; s++)
                {
                    if(this.Slots[s].CurrCam == this.Cameras[c])
                    {
                        alreadyPlaying = true;
                    }
                }
                if(alreadyPlaying)
                {
                    continue;
                }

                float score = this.Cameras[c].CurrentDisplayScore;
                if(score > bestScore)
                {
                    bestCam = this.Cameras[c];
                    bestScore = score;
                }
            }

            float minHoldTime = 5;
            int slotChoice = -1;
            for(int s=0; s<this.Slots.Length; s++)
            {
                // An empty slot is filled first, whatever the score. If bestCam is null,
                // ChangeCamera(null) leaves the slot blank and still starts the cooldown.
                if(this.Slots[s].CurrCam == null)
                {
                    slotChoice = s;
                    break;
                }
                else if(this.Slots[s].HoldTime > minHoldTime && bestScore > this.Slots[s].CurrCam.CurrentDisplayScore + 10)
                {
                    slotChoice = s;
                    break;
                }
            }

            if(slotChoice >= 0)
            {
                this.Slots[slotChoice].ChangeCamera(bestCam);
                // One slot at most changes per second.
                this.Cooldown = 1;
            }
        }
    }
}
