/*
 * Marks one goal of the course. The robot's trigger calls Hit, which records the hit once, swaps
 * in the hit material, plays a sound, raises OnAccomplish and tells the robot's controller
 * GoalAchieved. After a hit, each frame fades the hit material out.
 */
using GaldeRio.VirtualRobotRacing.Arenas;
using UnityEngine;
using UnityEngine.Events;

namespace GaldeRio.VirtualRobotRacing
{
    public class GoalPoint : CSharpBehaviour
    {
        private Renderer Rend;
        private Color MatHitColor;
        private Color MatHitEms;

        public Material MatHit;
        public AudioSource SndHit;
        public UnityEvent OnAccomplish;

        public bool HasBeenHit { get; private set; }

        public void Start()
        {
            this.HasBeenHit = false;
            this.Rend = this.gameObject.GetComponent<Renderer>();
            // Copied so that fading this goal does not change the material asset that other goals
            // use.
            this.MatHit = Instantiate(this.MatHit);
            this.MatHitColor = this.MatHit.GetColor("_Color");
            this.MatHitEms = this.MatHit.GetColor("_EmissionColor");
        }

        public void Update()
        {
            if (this.HasBeenHit)
            {
                // Alpha and each emission channel drop by one per second down to zero, e.g. an
                // alpha of 0.8 is gone after 0.8 seconds.
                this.MatHitColor.a = Mathf.Max(0, this.MatHitColor.a - Time.deltaTime);
                this.MatHitEms.r = Mathf.Max(0, this.MatHitEms.r - Time.deltaTime);
                this.MatHitEms.g = Mathf.Max(0, this.MatHitEms.g - Time.deltaTime);
                this.MatHitEms.b = Mathf.Max(0, this.MatHitEms.b - Time.deltaTime);
                this.MatHit.SetColor("_Color", this.MatHitColor);
                this.MatHit.SetColor("_EmissionColor", this.MatHitEms);
                this.Rend.sharedMaterial = this.MatHit;
            }
        }

        public void Hit(DroneExplorer hitter)
        {
            // Later hits are ignored, so the event and the signal fire only once per goal.
            if (!this.HasBeenHit)
            {
                this.HasBeenHit = true;
                this.Rend.sharedMaterial = this.MatHit;
                this.SndHit.Play();
                if (this.OnAccomplish != null)
                {
                    this.OnAccomplish.Invoke();
                }

                hitter.ContConn.ReceiveSignal(ArenaSignals.GoalAchieved);
            }
        }
    }
}
