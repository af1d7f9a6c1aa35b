/*
 * Shows a banner with the race fault once DroneRace.Current has one: it grows to full height over
 * half a second, shrinks back over the next 14.5 seconds, and is hidden from 15 seconds on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GaldeRio.VirtualRobotRacing
{
    public class FaultBanner : CSharpBehaviour
    {
        private float Timer;
        private float BannerMaxHeight;

        public RectTransform Banner;
        public Text TxtFault;

        public void Start()
        {
            this.Timer = 0;

            // The banner's height as laid out at start is taken as its full height.
            this.BannerMaxHeight = Banner.rect.height;
            this.Banner.gameObject.SetActive(false);
        }

        public void Update()
        {
            if (DroneRace.Current.Fault != null)
            {
                if (this.Timer < 15f)
                {
                    if (!this.Banner.gameObject.activeSelf)
                    {
                        this.Banner.gameObject.SetActive(true);
                        // The text is written when the banner is activated, using the fault
                        // recorded at that moment.
                        this.TxtFault.text = "FAULT: " + DroneRace.Current.Fault.ToString();
                    }

                    // Height fraction: e.g. 0.5 at 0.25 seconds, full at 0.5 seconds, and 1 -
                    // 7.25/14.5 = 0.5 again at 7.75 seconds, clamped to 0..1.
                    var val = this.Timer / 0.5f;

                    if (this.Timer >= 0.5f)
                    {
                        val = 1 - ((this.Timer - 0.5f) / 14.5f);
                    }

                    val = Mathf.Clamp01(val);

                    this.Banner.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, val * this.BannerMaxHeight);
                }
                else
                {
                    if (this.Banner.gameObject.activeSelf)
                    {
                        this.Banner.gameObject.SetActive(false);
                    }
                }

                // The timer keeps running while a fault exists, so after 15 seconds the banner
                // stays hidden.
                this.Timer += Time.deltaTime;
            }
        }
    }
}
