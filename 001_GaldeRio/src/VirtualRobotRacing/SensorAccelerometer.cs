using GaldeRio.VirtualRobotRacing.Robots;
using System;
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    // Simulates a 3D accelerometer sensor by averaging 10 physics frames of data (or fewer if fewer are requested)
    public class SensorAccelerometer : CSharpBehaviour, IAccelerometerSensor, DroneExplorer.IDroneSensor
    {
        // Private fields used for maintaining the state needed to calculate the accelerometer data
        private Vector3[] Acceleration;
        private Vector3 LastVel;
        private Vector3 LastCOM;
        public Transform ForwardSensor;
        public Transform UpSensor;
        public Transform RightSensor;
        private Vector3 LastForward;
        private Vector3 LastUp;
        private Vector3 LastRight;
        private Vector3 LastAngularVelocity;

        public DroneExplorer Drone { get; private set; }

        public IRobotExplorer Robot { get { return Drone; } }

        public int SensorIndex { get; private set; }

        public void ApplyDrone(DroneExplorer drone, int index)
        {
            Drone = drone;
            SensorIndex = index;

            // Ten slots set the averaging limit in GetAcceleration. ApplyDrone must run before
            // FixedUpdate, or the buffer is null.
            Acceleration = new Vector3[10];
        }

        public void FixedUpdate()
        {
            // Shift the acceleration readings by 1 spot in the ring buffer
            for (int i = Acceleration.Length - 2; i >= 0; i--)
                Acceleration[i + 1] = Acceleration[i];

            // Derive the acceleration by comparing the last velocity reading to the current, and send that as positional data as it will be an input to the simulation
            Acceleration[0] = Drone.transform.InverseTransformVector(Drone.Rb.velocity - LastVel);

            // Subtract the movement delta from the sensor positions so we can measure only the rotational delta
            var centerMovement = Drone.Rb.worldCenterOfMass - LastCOM;

            // Removing the centre-of-mass movement leaves only the movement caused by rotation at
            // each sensor point.
            var forwardMovement = ForwardSensor.position - LastForward - centerMovement;
            var upMovement = UpSensor.position - LastUp - centerMovement;
            var rightMovement = RightSensor.position - LastRight - centerMovement;

            // Get the new positions as relative points for the transform conversion
            var invRot = Quaternion.Inverse(Drone.transform.rotation);
            var forward0 = invRot * forwardMovement;
            var up0 = invRot * upMovement;
            var right0 = invRot * rightMovement;

            // For each sensor, calculate the angular diff from the start position to the end position, and that will be an input to the simulation
            var forward1 = ForwardSensor.localPosition - forward0;
            var forward2 = ForwardSensor.localPosition;
            // Each angle is the change in the sensor point's angle in one plane, wrapped to
            // [-180,180]. A jump from 179° to -179° reads as -2°, not 358°.
            float forward_a_x = (Mathf.Atan2(forward2.y, forward2.z) - Mathf.Atan2(forward1.y, forward1.z)) * Mathf.Rad2Deg;
            while (forward_a_x < -180) forward_a_x += 360;
            while (forward_a_x > 180) forward_a_x -= 360;
            float forward_a_y = (Mathf.Atan2(forward2.x, forward2.z) - Mathf.Atan2(forward1.x, forward1.z)) * Mathf.Rad2Deg;
            while (forward_a_y < -180) forward_a_y += 360;
            while (forward_a_y > 180) forward_a_y -= 360;


            var up1 = UpSensor.localPosition - up0;
            var up2 = UpSensor.localPosition;
            float up_a_z = (Mathf.Atan2(up2.x, up2.y) - Mathf.Atan2(up1.x, up1.y)) * Mathf.Rad2Deg;
            while (up_a_z < -180) up_a_z += 360;
            while (up_a_z > 180) up_a_z -= 360;
            float up_a_x = (Mathf.Atan2(up2.z, up2.y) - Mathf.Atan2(up1.z, up1.y)) * Mathf.Rad2Deg;
            while (up_a_x < -180) up_a_x += 360;
            while (up_a_x > 180) up_a_x -= 360;

            var right1 = RightSensor.localPosition - right0;
            var right2 = RightSensor.localPosition;
            float right_a_z = (Mathf.Atan2(right2.y, right2.x) - Mathf.Atan2(right1.y, right1.x)) * Mathf.Rad2Deg;
            while (right_a_z < -180) right_a_z += 360;
            while (right_a_z > 180) right_a_z -= 360;
            float right_a_y = (Mathf.Atan2(right2.z, right2.x) - Mathf.Atan2(right1.z, right1.x)) * Mathf.Rad2Deg;
            while (right_a_y < -180) right_a_y += 360;
            while (right_a_y > 180) right_a_y -= 360;

            // Adjust for sign shifts
            if (Math.Sign(right_a_z) != Math.Sign(up_a_z))
                up_a_z = -up_a_z;
            // Each axis is seen by two sensors; their signs are aligned before averaging.
            if (Math.Sign(up_a_x) != Math.Sign(forward_a_x))
                forward_a_x = -forward_a_x;
            if (Math.Sign(right_a_y) != Math.Sign(forward_a_y))
                forward_a_y = -forward_a_y;

            // Combine the axis deltas to come up with a final answer
            LastAngularVelocity = new Vector3((forward_a_x + up_a_x) * 0.5f, (forward_a_y + right_a_y) * 0.5f, (right_a_z + up_a_z) * -0.5f);

            // These snapshots must be taken after this step's use, so the next step measures the
            // change from this one.
            LastVel = Drone.Rb.velocity;
            LastCOM = Drone.Rb.worldCenterOfMass;
            LastForward = ForwardSensor.position;
            LastUp = UpSensor.position;
            LastRight = RightSensor.position;
        }

        public void GetAcceleration(int numFrames, out double x, out double y, out double z)
        {
            if (!Drone.IsPoweredOn)
            {
                x = y = z = 0;
                return;
            }

            // Requests are capped at the buffer size of 10, and zero or negative requests return
            // zero.
            numFrames = Math.Min(10, numFrames);
            if (numFrames <= 0)
            {
                x = y = z = 0;
                return;
            }

            if (numFrames == 1)
            {
                x = Acceleration[0].x;
                y = Acceleration[0].y;
                z = Acceleration[0].z;
            }

            // The single-frame case also falls through here; averaging one frame gives the same
            // result.
            x = y = z = 0;
            for (int i = 0; i < numFrames; i++)
            {
                x += Acceleration[i].x;
                y += Acceleration[i].y;
                z += Acceleration[i].z;
            }
            x /= numFrames;
            y /= numFrames;
            z /= numFrames;
        }

        public void GetAngularVelocity(out double x, out double y, out double z)
        {
            if (!Drone.IsPoweredOn)
            {
                x = y = z = 0;
                return;
            }

            // Returns degrees turned over the last physics step, not degrees per second.
            x = LastAngularVelocity.x;
            y = LastAngularVelocity.y;
            z = LastAngularVelocity.z;
        }

        public void GetGravity(out double x, out double y, out double z)
        {
            if (!Drone.IsPoweredOn)
            {
                x = y = z = 0;
                return;
            }

            // Gravity in drone-local axes. Level and upright, this is about (0,-9.81,0) with
            // default gravity.
            var localG = Quaternion.Inverse(Drone.transform.rotation) * Physics.gravity;

            x = localG.x;
            y = localG.y;
            z = localG.z;
        }
    }
}
