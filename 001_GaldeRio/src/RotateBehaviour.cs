/*
 * Spins its transform about one local axis at a fixed rate in degrees per second. Start can first
 * turn it to a random angle using the session's shared Random. RealTime makes it use unscaled
 * time, so it keeps turning while timeScale is zero.
 */
using System;
using UnityEngine;

namespace GaldeRio
{
    public class RotateBehaviour : CSharpBehaviour
    {
        public enum Axes
        {
            X,
            Y,
            Z
        }


        public Axes LocalAxis;

        public float RotationPerSecond;

        public bool RealTime = false;

        public bool StartRandom;


        public void Start()
        {
            if(this.StartRandom)
            {
                Quaternion rand = Quaternion.identity;
                // Picks an angle between 0 and 360 degrees.
                float val = (float) (this.session.Random.NextDouble() * 360);

                if(this.LocalAxis == Axes.X)
                {
                    rand = Quaternion.Euler(val, 0, 0);
                }
                else if(this.LocalAxis == Axes.Y)
                {
                    rand = Quaternion.Euler(0, val, 0);
                }
                else if(this.LocalAxis == Axes.Z)
                {
                    rand = Quaternion.Euler(0, 0, val);
                }

                // Multiplying on the right turns the object about its own local axis and keeps its
                // existing rotation.
                this.transform.localRotation *= rand;
            }
        }

        public void Update()
        {
            Quaternion rot = Quaternion.identity;
            float delta = this.RealTime ? Time.unscaledDeltaTime : Time.deltaTime;

            if(this.LocalAxis == Axes.X)
            {
                // The angle is the rate times frame time. For example, 90 degrees per second over
                // a 0.02 s frame turns 1.8 degrees.
                rot = Quaternion.Euler(this.RotationPerSecond * delta, 0, 0);
            }
            else if(this.LocalAxis == Axes.Y)
            {
                rot = Quaternion.Euler(0, this.RotationPerSecond * delta, 0);
            }
            else if(this.LocalAxis == Axes.Z)
            {
                rot = Quaternion.Euler(0, 0, this.RotationPerSecond * delta);
            }

            this.transform.localRotation *= rot;
        }
    }
}
