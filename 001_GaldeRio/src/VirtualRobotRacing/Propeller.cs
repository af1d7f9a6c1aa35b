/*
 * Simulates one lift propeller on a robot. The controller sets TargetSpeed, and each physics step
 * moves CurrentSpeed toward it by at most +10 or -20 while powered, or lets it decay by 2.5% while
 * unpowered. Above a speed of 1 it pushes the robot's rigidbody along the robot's up axis at the
 * propeller's position, with force proportional to speed over MaxSpeed, and the same speed drives
 * the spinning display and the motor sound. ApplyDrone has to run before the first physics step,
 * since every step reads the robot.
 */
using System;
using GaldeRio.VirtualRobotRacing.Robots;
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    public class Propeller : CSharpBehaviour, IRobotPropeller
    {
        public float MaxForce;
        public float RotaterDisplayScale = 1;

        public RotateBehaviour Rotater;
        public AudioSource SndProp;

        public DroneExplorer Drone { get; private set; }
        public IRobotExplorer Robot
        {
            get { return this.Drone; }
        }

        public int PropellerIndex { get; private set; }

        public double MinSpeed
        {
            get { return 0; }
        }

        public double MaxSpeed
        {
            get { return 3000; }
        }

        public double CurrentSpeed { get; private set; }
        public double TargetSpeed { get; set; }

        /// <summary>
        /// Pitch is speed over this value, so the sound plays at normal pitch at this speed.
        /// </summary>
        public double HoverSpeed { get { return 1000; }}

        public void ApplyDrone(DroneExplorer robot, int index)
        {
            this.Drone = robot;
            this.PropellerIndex = index;
            this.TargetSpeed = 0;
        }

        public void FixedUpdate()
        {
            if (this.Drone.IsPoweredOn)
            {
                // Ramp limits: e.g. going from 0 to a target of 1000 takes 100 steps, and going
                // from 1000 to 0 takes 50.
                var diff = this.TargetSpeed - this.CurrentSpeed;

                if (diff > 0)
                {
                    diff = Math.Min(diff, 10);
                }
                else if (diff < 0)
                {
                    diff = Math.Max(diff, -20);
                }

                this.CurrentSpeed += diff;
            }
            else
            {
                // Unpowered decay: e.g. 1000 falls to 975, then about 951, and only drops below
                // the force cutoff of 1 after many steps.
                this.CurrentSpeed *= 0.975;
            }

            if (this.CurrentSpeed > 1)
            {
                // Force is up × (speed / 3000) × MaxForce, e.g. a third of MaxForce at hover speed
                // 1000; applying it at the propeller's position lets unequal propellers tilt the
                // robot.
                this.Drone.Rb.AddForceAtPosition(this.Drone.transform.up * (float)(this.CurrentSpeed / this.MaxSpeed) * this.MaxForce, this.transform.position, ForceMode.Force);
            }
            
            if (this.Rotater != null)
            {
                this.Rotater.RotationPerSecond = (float)this.CurrentSpeed * this.RotaterDisplayScale;
            }
            
            if (this.CurrentSpeed > 0)
            {
                // Volume runs from 0 to 1 over the speed range and pitch is 1 at hover speed, e.g.
                // 1500 gives volume 0.5 and pitch 1.5.
                this.SndProp.volume = (float) (this.CurrentSpeed / this.MaxSpeed);
                this.SndProp.pitch = (float)(this.CurrentSpeed / this.HoverSpeed);
                if (!this.SndProp.isPlaying)
                {
                    this.SndProp.Play();
                }
            }
            else if (this.SndProp.isPlaying)
            {
                this.SndProp.Stop();
            }
        }

        /// <summary>
        /// The offset from the center of mass is turned into the robot's local frame by the inverse
        /// of its rotation, so the values stay the same as the robot turns.
        /// </summary>
        public void GetOffsetFromRobotCenterOfMass(out double x, out double y, out double z)
        {
            var pos = this.transform.position - this.Drone.Rb.worldCenterOfMass;
            pos = Quaternion.Inverse(this.Drone.transform.rotation) * pos;

            x = pos.x;
            y = pos.y;
            z = pos.z;
        }

        /// <summary>
        /// Always straight up in the robot's frame, matching the up axis used for the force.
        /// </summary>
        public void GetPropellerFacingDirection(out double x, out double y, out double z)
        {
            x = 0;
            y = 1;
            z = 0;
        }
    }
}
