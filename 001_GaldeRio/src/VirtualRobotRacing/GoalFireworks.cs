/*
 * Sets off fireworks once for a goal: when the goal reports a hit, a coroutine waits a random
 * real-time delay, plays the launch sound at a random pitch, starts every particle system and
 * fades a light out over eleven frames.
 */
using System.Collections;
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    public class GoalFireworks : CSharpBehaviour
    {
        public AudioSource SndFire;
        public ParticleSystem[] PS;
        public Light Light;
        private float MaxLightIntensity;
        public GoalPoint Goal;
        private bool HasLitFuse;

        public void Start()
        {
            this.Light.enabled = false;
            this.MaxLightIntensity = this.Light.intensity;
        }

        public void Update()
        {
            if (!this.HasLitFuse)
            {
                if (this.Goal.HasBeenHit)
                {
                    this.StartCoroutine(this.LightFuse());
                }
            }
        }

        private IEnumerator LightFuse()
        {
            // Set before the first yield so that Update does not start the coroutine again while
            // it waits.
            this.HasLitFuse = true;
            // The delay is from 0.1 up to just under 1.1 real seconds and does not depend on time
            // scale.
            yield return new WaitForSecondsRealtime((float) session.Random.NextDouble() + 0.1f);
            // Pitch falls between 0.8 and just under 1.2.
            this.SndFire.pitch = (0.8f + (float) (session.Random.NextDouble() * 0.4f));
            this.SndFire.Play();

            for (int x = 0; x < this.PS.Length; x++)
            {
                this.PS[x].Play();
            }

            this.Light.enabled = true;
            // Intensity steps from full down to zero in tenths, one step per frame.
            for (int i = 10; i >= 0; i--)
            {
                this.Light.intensity = (i / 10f) * this.MaxLightIntensity;
                yield return 0;
            }

            this.Light.enabled = false;
        }
    }
}
