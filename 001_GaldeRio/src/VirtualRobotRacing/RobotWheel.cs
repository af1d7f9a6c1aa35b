/*
 * Drives one WheelCollider of a drone from normalized commands. Control clamps drive, brake and
 * steer into targets; FixedUpdate moves the current values halfway toward those targets each
 * physics step and turns them into motor torque, brake torque and steer angle; Update spins and
 * offsets the wheel graphics from the collider and sets the whir sound. ApplyDrone binds the wheel
 * to its drone and resets all command state, and the offset and axis getters report geometry in
 * the drone's local frame.
 */
using GaldeRio.VirtualRobotRacing.Robots;
using System;
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    public class RobotWheel : CSharpBehaviour, IRobotWheel
    {
        public DroneExplorer Drone { get; private set; }

        public IRobotExplorer Robot { get { return Drone; } }

        public int WheelIndex { get; private set; }

        public double Radius { get { return Wheel.radius; } }

        public double MaxDriveForce { get { return MaxFwdTorque; } }

        public double DriveReverseCoefficient
        {
            get
            {
                // Ratio of reverse to forward torque, for example 100 / 200 = 0.5; it is 0 when
                // there is no forward torque, which also blocks reverse in Control.
                return MaxFwdTorque > 0 ? MaxBwdTorque / MaxFwdTorque : 0;
            }
        }

        public double MaxBrakeForce { get { return MaxBrake; } }

        public double MinSteeringAngle { get { return MinSteer; } }

        public double MaxSteeringAngle { get { return MaxSteer; } }

        public double MaxFwdTorque;
        public double MaxBwdTorque;
        public double MaxBrake;
        public double MinSteer;
        public double MaxSteer;

        public double TargetDrive { get; private set; }
        public double TargetBrake { get; private set; }
        public double TargetSteer { get; private set; }

        private double CurrDrive;
        private double CurrBrake;
        private double CurrSteer;

        public Transform WheelCenterAxis;
        public WheelCollider Wheel;
        public Transform Graphics;

        private float GfxRot;
        private float CurrSusp;
        private Vector3 GfxStartPos;
        public AudioSource SndWhir;
        private float SndPitchOffset;

        public void ApplyDrone(DroneExplorer robot, int index)
        {
            Drone = robot;
            WheelIndex = index;

            TargetDrive = TargetBrake = TargetSteer = 0;
            CurrDrive = CurrBrake = CurrSteer = 0;
        }

        public void Start()
        {
            GfxStartPos = Graphics.localPosition;
            // A random pitch offset in [0, 0.1) gives each wheel a slightly different whir.
            SndPitchOffset = (float)(session.Random.NextDouble() * 0.1f);
        }

        public void FixedUpdate()
        {
            // Implement some damping since control can come in at unpredictable intervals and times
            // by averaging the current value with the target to smoothly change over time rather than immediately jump
            CurrDrive = CurrDrive * 0.5 + TargetDrive * 0.5;
            // Starting at 0 with target 1, drive goes 0.5, 0.75, 0.875 over three steps. Reverse
            // multiplies forward force by the coefficient, which equals MaxBwdTorque: drive -0.5
            // with forward 200 and reverse 100 gives -0.5 * 200 * 0.5 = -50.
            if (CurrDrive > 0)
                Wheel.motorTorque = (float)(CurrDrive * MaxDriveForce);
            else if (CurrDrive < 0)
                Wheel.motorTorque = (float)(CurrDrive * MaxDriveForce * DriveReverseCoefficient);

            CurrBrake = CurrBrake * 0.5 + TargetBrake * 0.5;
            Wheel.brakeTorque = (float)(CurrBrake * MaxBrakeForce);

            CurrSteer = CurrSteer * 0.5 + TargetSteer * 0.5;
            Wheel.steerAngle = (float)CurrSteer;
        }

        public void Update()
        {
            GfxRot += Wheel.rpm / 60.0f;
            while (GfxRot > 360)
                GfxRot -= 360;

            Graphics.localRotation = Quaternion.Euler(0, Wheel.steerAngle, 0) * Quaternion.Euler(0, 0, -GfxRot);

            float susp = Wheel.suspensionDistance;
            // With ground contact, the suspension length is the distance from the wheel center to
            // the contact point raised by the radius; without contact it stays at full travel.
            if (Wheel.GetGroundHit(out WheelHit hit))
                susp = Vector3.Distance(hit.point + Wheel.transform.up * Wheel.radius, Wheel.transform.position);
            CurrSusp = CurrSusp * 0.5f + susp * 0.5f;
            // The smoothed length shifts the graphics along local right from its start position,
            // centered on half the suspension travel.
            Graphics.localPosition = GfxStartPos + Vector3.right * (Wheel.suspensionDistance * 0.5f - CurrSusp);

            // Volume reaches only 0.15 at full drive; pitch rises with both drive and the drone's
            // speed.
            SndWhir.volume = Mathf.Clamp01((float)Math.Abs(CurrDrive * 0.15f));
            SndWhir.pitch = 0.6f + SndPitchOffset + (float)(Math.Abs(CurrDrive) * Drone.Rb.velocity.magnitude * 0.1f);
        }

        public void Control(double drive, double brake, double steer)
        {
            // Drive is forced to 0 without forward force, limited to [0, 1] when reverse is
            // unavailable and to [-1, 1] otherwise; brake is limited to [0, 1] and steer to the
            // wheel's angle range.
            if (MaxDriveForce > 0)
            {
                if (DriveReverseCoefficient > 0)
                {
                    TargetDrive = Math.Max(-1, Math.Min(1, drive));
                }
                else
                {
                    TargetDrive = Math.Max(0, Math.Min(1, drive));
                }
            }
            else
            {
                TargetDrive = 0;
            }

            if (MaxBrakeForce > 0)
            {
                TargetBrake = Math.Max(0, Math.Min(1, brake));
            }
            else
            {
                TargetBrake = 0;
            }
            TargetSteer = Math.Max(MinSteeringAngle, Math.Min(MaxSteeringAngle, steer));
        }

        public void GetOffsetFromRobotCenterOfMass(out double x, out double y, out double z)
        {
            // The world offset is rotated by the inverse of the drone rotation to express it in
            // the drone's local axes.
            Vector3 locOffset = WheelCenterAxis.position - Drone.Rb.worldCenterOfMass;
            locOffset = Quaternion.Inverse(Drone.transform.rotation) * locOffset;
            x = locOffset.x;
            y = locOffset.y;
            z = locOffset.z;
        }

        public void GetWheelSpinAxis(out double x, out double y, out double z)
        {
            // The wheel's right axis serves as its spin axis and is returned in the drone's local
            // frame.
            Vector3 spinAxis = WheelCenterAxis.right;
            spinAxis = Quaternion.Inverse(Drone.transform.rotation) * spinAxis;
            x = spinAxis.x;
            y = spinAxis.y;
            z = spinAxis.z;
        }
    }
}
