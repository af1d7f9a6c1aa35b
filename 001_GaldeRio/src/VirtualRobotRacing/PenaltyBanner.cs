/*
 * Shows a banner for the latest race penalty. Whenever the penalty count grows, the banner
 * restarts, grows to full height over half a second, shrinks over the next 9.5 seconds and hides
 * at 10 seconds. A timer of -1 means no banner is pending.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace GaldeRio.VirtualRobotRacing
{
    public class PenaltyBanner : CSharpBehaviour
    {
        private float Timer;
        private float BannerMaxHeight;
        private int LastPenaltyCount;

        public RectTransform Banner;
        public Text TxtFault;

        public void Start()
        {
            // -1 marks the idle state; Update animates only while the timer is zero or more.
            this.Timer = -1;

            this.BannerMaxHeight = Banner.rect.height;
            this.Banner.gameObject.SetActive(false);
        }

        public void Update()
        {
            // A new penalty restarts the timer and shows the newest penalty's text, also when the
            // banner is already showing.
            if (DroneRace.Current.Penalties.Count > this.LastPenaltyCount)
            {
                this.LastPenaltyCount = DroneRace.Current.Penalties.Count;
                this.Timer = 0;
                // Deactivated here so that the block below reactivates it and writes the new
                // penalty's text.
                this.Banner.gameObject.SetActive(false);
            }

            if (this.Timer >= 0)
            {
                if (this.Timer < 10f)
                {
                    if (!this.Banner.gameObject.activeSelf)
                    {
                        this.Banner.gameObject.SetActive(true);
                        var pen = DroneRace.Current.Penalties.Last();
                        // The penalty time is shown with at most one decimal, e.g. 20 as 20 and
                        // 6.5 as 6.5.
                        this.TxtFault.text = "PENALTY (" + pen.Penalty.ToString("0.#") + "s): " + pen.ToString();
                    }

                    // e.g. at 5.25 seconds the height fraction is 1 - 4.75/9.5 = 0.5.
                    var val = this.Timer / 0.5f;

                    if (this.Timer >= 0.5f)
                    {
                        val = 1 - ((this.Timer - 0.5f) / 9.5f);
                    }

                    val = Mathf.Clamp01(val);

                    this.Banner.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, val * this.BannerMaxHeight);

                    this.Timer += Time.deltaTime;
                }
                else
                {
                    if (this.Banner.gameObject.activeSelf)
                    {
                        this.Banner.gameObject.SetActive(false);
                    }

                    // Back to idle until the next penalty arrives.
                    this.Timer = -1;
                }
            }
        }
    }
}
