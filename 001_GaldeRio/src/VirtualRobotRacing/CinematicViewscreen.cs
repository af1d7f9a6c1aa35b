/*
 * One screen slot showing a single CinematicCamera through a RenderTexture. HoldTime counts the
 * seconds since the slot last changed, which CinematicManager uses to decide replacements.
 * ChangeCamera detaches the old camera before attaching the new one, and passing null blanks the
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GaldeRio.VirtualRobotRacing
{
    public class CinematicViewscreen : CSharpBehaviour
    {
        public RawImage Viewscreen;
        public Text TxtLabel;
        public RenderTexture RenderTexture;

        public CinematicCamera CurrCam { get; private set; }
        public float HoldTime { get; private set; }

        public void Start()
        {
            this.CurrCam = null;
            this.HoldTime = 0;
        }

        public void Update()
        {
            // Unscaled time, matching the manager's cooldown, so hold times keep counting during a
            // pause.
            this.HoldTime += Time.unscaledDeltaTime;
        }

        public void ChangeCamera(CinematicCamera nextCam)
        {
            if(this.CurrCam != null)
            {
                // Re-assigning the current camera returns early without resetting HoldTime.
                if(nextCam != null && this.CurrCam == nextCam)
                {
                    return;
                }

                // Turns the old camera off and takes its texture away, so it no longer renders
                // into this screen.
                this.CurrCam.Camera.targetTexture = null;
                this.CurrCam.Camera.enabled = false;
                this.CurrCam = null;
            }

            if(nextCam != null)
            {
                this.CurrCam = nextCam;
                this.Viewscreen.enabled = true;
                this.CurrCam.Camera.targetTexture = this.RenderTexture;
                this.CurrCam.Camera.enabled = true;
                this.TxtLabel.text = this.CurrCam.Label;
            }
            else
            {
                this.CurrCam = null;
                this.Viewscreen.enabled = false;
                this.TxtLabel.text = "";
            }

            // Every real change, including blanking, restarts the hold clock.
            this.HoldTime = 0;
        }
    }
}
