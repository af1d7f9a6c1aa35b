using GaldeRio.VirtualRobotRacing.Robots;
using System;
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    // Simulates a gyroscope that applies the requested pitch, yaw and roll torque to the drone
    public class RobotGyroscope : CSharpBehaviour, IRobotGyroscope
    {
        public DroneExplorer Drone;
        public float ForceMultiplier = 1f;
        public AudioSource SndGyro;

        public double PitchTorqueX { get; set; }
        public double YawTorqueY { get; set; }
        public double RollTorqueZ { get; set; }
        public bool StabilizeSpin { get; set; }

        private float OrigAngularDrag;

        /// <summary>
        /// Records the rigidbody's starting angular drag, so normal control can restore it after a
        /// stabilize.
        /// </summary>
        public void Start()
        {
            if (Drone == null)
                Drone = gameObject.GetComponentInParent<DroneExplorer>();

            OrigAngularDrag = Drone.Rb.angularDrag;
        }

        public void FixedUpdate()
        {
            if (!Drone.IsPoweredOn)
            {
                SndGyro.volume = 0;
            }
            else if (StabilizeSpin)
            {
                // While stabilizing, high angular drag damps spin and the requested torques are
                // ignored.
                Drone.Rb.angularDrag = 10;
                SndGyro.volume = 0.5f;
                SndGyro.pitch = 0.9f;
            }
            else
            {
                // Each step outside stabilize puts the original drag back.
                Drone.Rb.angularDrag = OrigAngularDrag;

                // Clamps to [-1,1] and writes the value back. Yaw and roll are applied negated,
                // while the controller's own values keep their sign from step to step.
                PitchTorqueX = Math.Max(-1, Math.Min(1, PitchTorqueX));
                YawTorqueY = Math.Max(-1, Math.Min(1, YawTorqueY));
                RollTorqueZ = Math.Max(-1, Math.Min(1, RollTorqueZ));

                Drone.Rb.AddRelativeTorque((float)PitchTorqueX * ForceMultiplier, (float)-YawTorqueY * ForceMultiplier, (float)-RollTorqueZ * ForceMultiplier, ForceMode.Acceleration);

                // The mean of the absolute torques, cubed, keeps quiet sounds quiet. For example,
                // all at 1 gives 0.75 volume, and all at 0.5 gives 0.125 × 0.75 ≈ 0.094.
                SndGyro.volume = Mathf.Pow((float)(Math.Abs(PitchTorqueX) + Math.Abs(YawTorqueY) + Math.Abs(RollTorqueZ)) / 3, 3) * 0.75f;
                // Pitch rises from 0.9 up to 3.9 when all three torques are at full magnitude.
                SndGyro.pitch = 0.9f + (float)(Math.Abs(PitchTorqueX) + Math.Abs(YawTorqueY) + Math.Abs(RollTorqueZ));
            }
        }

    }
}
