/*
 * Each test starts a race with Game.Race and the passive AI, sets part targets or the robot's
 * pose, then advances with Engine.Frame or Engine.RunSeconds. Readings are compared with values
 * traced from the parts' clamps and ramps and the engine's physics. The engine runs at 50 ticks a
 * second, so one frame is 0.02 s. Offsets, directions and sensor readings are read right after the
 * rotation is set, with no frame between, so they come from the current transform.
 */
using System;
using System.Linq;
using GaldeRio.VirtualRobotRacing;
using GaldeRio.VirtualRobotRacing.Robots;
using UnityEngine;
using Xunit;

namespace GaldeRio.Tests
{
    /// <summary>
    /// The example robots' parts and sensors, driven through IRobotExplorer as
    /// an AI drives them, while the passive AI only answers the arena.
    /// </summary>
    public class PartsTests
    {
        /// <summary>
        /// Sensors report doubles; this packs three into a Vector3 so Near can compare them.
        /// </summary>
        private static Vector3 V(double x, double y, double z) => new Vector3((float)x, (float)y, (float)z);

        /// <summary>
        /// Compares by distance, within 0.01 unless given, because the readings pass through float
        /// rotations.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual, float within = 0.01f) =>
            Assert.True(Vector3.Distance(expected, actual) < within, $"expected {expected}, got {actual}");

        [Fact]
        public void PropellersRampLiftAndSpinTheirRotors()
        {
            IRobotExplorer robot = Game.Race("Quadcopter", "SkyTower", "PassiveAI");
            var drone = (DroneExplorer)robot;
            Game.Put(drone, new Vector3(20, 0.15f, 20));
            var y = drone.transform.position.y;
            for (int i = 0; i < robot.NumPropellers; i++) robot.GetPropeller(i).TargetSpeed = 1500;
            Engine.Frame();
            // After one tick toward 1500 the speed is 10, so the propellers ramp 10 a tick.
            Assert.Equal(10, robot.GetPropeller(0).CurrentSpeed);
            Assert.True(robot.AreAnyPartsMoving());

            Engine.RunSeconds(4);
            // At 10 a tick, 1500 takes 150 ticks, 3 seconds, which fits in the 4-second run.
            Assert.Equal(1500, robot.GetPropeller(3).CurrentSpeed);
            Assert.Equal(1500, ((Propeller)robot.GetPropeller(3)).Rotater.RotationPerSecond);
            Assert.True(drone.transform.position.y > y + 1);

            for (int i = 0; i < robot.NumPropellers; i++) robot.GetPropeller(i).TargetSpeed = robot.GetPropeller(i).HoverSpeed;
            Engine.Frame();
            Assert.Equal(1480, robot.GetPropeller(0).CurrentSpeed);
            Engine.RunSeconds(1);
            Game.Put(drone, drone.transform.position);
            Engine.RunSeconds(2);
            // After Put, two seconds at HoverSpeed keep the vertical speed within 0.01 of zero, so
            // that speed's lift balances gravity.
            Assert.InRange(drone.Rb.velocity.y, -0.01f, 0.01f);

            drone.transform.rotation = Quaternion.Euler(0, 90, 0);
            robot.GetPropeller(0).GetOffsetFromRobotCenterOfMass(out var x, out var oy, out var z);
            Near(new Vector3(-0.5f, 0.15f, 0.5f), V(x, oy, z));

            robot.PowerOff();
            Engine.Frame();
            // One tick after power off the speed is 1000 × 0.975 = 975. It falls by a factor, not
            // by the fixed 20 a tick seen from 1500 to 1480.
            Assert.Equal(1000 * 0.975, robot.GetPropeller(0).CurrentSpeed, 6);
        }

        [Fact]
        public void ThrustersClampRampAndPushAlongTheNozzle()
        {
            IRobotExplorer robot = Game.Race("Rover", "RoadCourse", "PassiveAI");
            var drone = (DroneExplorer)robot;
            var thruster = (Thruster)robot.GetThruster(0);
            thruster.TargetThrustAmount = 5;
            Engine.Frame();
            // The target of 5 is clamped to 1.
            Assert.Equal(1, thruster.TargetThrustAmount);
            // The thrust rises 0.02 a tick, so it reaches full thrust after 50 ticks, one second,
            // inside the 2-second run.
            Assert.Equal(0.02, thruster.CurrentThrustAmount, 6);

            var z = drone.transform.position.z;
            Engine.RunSeconds(2);
            Assert.Equal(1, thruster.CurrentThrustAmount, 2);
            Assert.True(drone.transform.position.z > z + 5);
            // At full thrust the light's intensity is 2 and the sound's volume is 1. The flame's
            // scale only has to fall within 0.89 to 1.11.
            Assert.Equal(2, thruster.Light.intensity, 2);
            Assert.Equal(1, thruster.SndThrust.volume, 2);
            Assert.InRange(thruster.FlameScaler.localScale.x, 0.89f, 1.11f);

            drone.transform.rotation = Quaternion.Euler(0, -90, 0);
            thruster.GetThrusterFacingDirection(out var fx, out var fy, out var fz);
            Near(Vector3.forward, V(fx, fy, fz));
            thruster.GetOffsetFromRobotCenterOfMass(out var ox, out var oy, out var oz);
            Near(new Vector3(0, 0, -1.3f), V(ox, oy, oz));

            robot.PowerOff();
            Engine.Frame();
            // PowerOff sets the target itself to zero.
            Assert.Equal(0, thruster.TargetThrustAmount);
        }

        [Fact]
        public void WheelsClampTheirControlsAndEaseIntoTorqueAndSteering()
        {
            IRobotExplorer robot = Game.Race("Rover", "RoadCourse", "PassiveAI");
            var drone = (DroneExplorer)robot;
            var front = (RobotWheel)robot.GetWheel(0);
            var rear = (RobotWheel)robot.GetWheel(2);
            front.Control(2, -1, 100);
            rear.Control(1, 3, -100);
            // Front: drive 2 is clamped to 1, brake -1 to 0 and steer 100 to 30. Rear: brake 3 is
            // clamped to 1 and steer -100 gives 0, so the rear wheels do not steer.
            Assert.Equal((1, 0, 30), (front.TargetDrive, front.TargetBrake, front.TargetSteer));
            Assert.Equal((1, 1, 0), (rear.TargetDrive, rear.TargetBrake, rear.TargetSteer));
            Engine.Frame();
            Engine.Frame();
            // Each frame closes half the gap to the target: steering goes 0 → 15 → 22.5 toward 30,
            // and torque 0 → 10 → 15 toward 20.
            Assert.Equal((15f, 0f, 22.5f), (front.Wheel.motorTorque, front.Wheel.brakeTorque, front.Wheel.steerAngle));
            Assert.Equal(30, rear.Wheel.brakeTorque);

            for (int i = 0; i < robot.NumWheels; i++) robot.GetWheel(i).Control(1, 0, 0);
            var z = drone.transform.position.z;
            Engine.RunSeconds(1);
            Assert.True(drone.transform.position.z > z + 1);
            Assert.True(front.Wheel.rpm > 0);
            // The wheel's graphics have turned, so the model follows the wheel's rolling or
            // steering.
            Assert.NotEqual(Quaternion.identity, front.Graphics.localRotation);

            front.Control(-1, 0, 0);
            Engine.RunSeconds(0.5f);
            // After half a second of full reverse, the torque has settled at -1 × 20 × 0.5 = -10.
            Assert.Equal(-1 * 20 * 0.5, front.Wheel.motorTorque, 2);
            front.MaxBwdTorque = 0;
            front.Control(-1, 0, 0);
            // With MaxBwdTorque at 0, a reverse drive request is clamped to 0.
            Assert.Equal(0, front.TargetDrive);

            drone.transform.rotation = Quaternion.Euler(0, 90, 0);
            front.GetWheelSpinAxis(out var ax, out var ay, out var az);
            Near(Vector3.right, V(ax, ay, az));
            front.GetOffsetFromRobotCenterOfMass(out var ox, out var oy, out var oz);
            Near(new Vector3(-0.9f, 0.1f, 1), V(ox, oy, oz));
        }

        [Fact]
        public void GyroscopeTorquesKeepTheirSignAndStabilizingDampsSpin()
        {
            IRobotExplorer robot = Game.Race("Quadcopter", "SkyTower", "PassiveAI");
            var drone = (DroneExplorer)robot;
            robot.Gyroscope.YawTorqueY = 0.5;
            robot.Gyroscope.RollTorqueZ = 3;
            Engine.Frame();
            var spin = drone.Rb.angularVelocity.y;
            Engine.Frame();
            Assert.Equal(0.5, robot.Gyroscope.YawTorqueY);
            // The yaw torque keeps 0.5, but a roll torque of 3 is clamped to 1.
            Assert.Equal(1, robot.Gyroscope.RollTorqueZ);
            // A positive YawTorqueY gives a negative spin about y, and the spin grows over the
            // second frame.
            Assert.True(spin < 0 && drone.Rb.angularVelocity.y < spin);

            robot.Gyroscope.StabilizeSpin = true;
            Engine.Frame();
            // Stabilizing sets the body's angular drag to 10; turning it off brings it back to 2.
            Assert.Equal(10, drone.Rb.angularDrag);
            Assert.True(Math.Abs(drone.Rb.angularVelocity.y) < Math.Abs(spin) * 2);
            robot.Gyroscope.StabilizeSpin = false;
            Engine.Frame();
            Assert.Equal(2, drone.Rb.angularDrag);
        }

        [Fact]
        public void FlyerSensorsReadTheRobotsRealState()
        {
            IRobotExplorer robot = Game.Race("Quadcopter", "SkyTower", "PassiveAI");
            var drone = (DroneExplorer)robot;
            var time = robot.GetSensor<ITimeSensor>();
            // 50 ticks a second at time scale 1 gives 1 / 50 = 0.02 seconds a tick.
            Assert.Equal((50, 1.0, 0.02), (time.TicksPerSecond, time.TimeScale, time.GetSecondsPerTick()));

            Game.Put(drone, new Vector3(0, 2, 0));
            drone.transform.rotation = Quaternion.Euler(0, 90, 0);
            drone.Rb.velocity = new Vector3(3, 0, 0);
            robot.GetSensor<IVelocitySensor>().GetVelocity(out var vx, out var vy, out var vz);
            // Turned 90° about y, the drone's forward is world +x, so a world velocity of (3, 0,
            // 0) reads as 3 along the robot's z.
            Near(new Vector3(0, 0, 3), V(vx, vy, vz));
            robot.GetSensor<IGoalSensor>().GetDetectedOffsetToGoal(out var gx, out var gy, out var gz);
            Near(new Vector3(0, 2, 0), V(gx, gy, gz));
            robot.GetSensor<IGoalSensor>().GetEffectiveRange(out var min, out var max);
            Assert.Equal((0.5, 100.0), (min, max));

            Assert.Equal(3, robot.GetSensorCount<IDistanceSensor>());
            var ranges = Enumerable.Range(0, 3).Select(i => robot.GetSensor<IDistanceSensor>(i)).ToArray();
            Assert.Equal(new[] { SensorOrientations.RobotForward, SensorOrientations.WithGravity, SensorOrientations.Custom }, ranges.Select(r => r.GetOrientation()));
            Assert.Equal(69, ranges[0].GetDistance(), 3);
            Assert.Equal(1.85, ranges[1].GetDistance(), 3);
            Assert.Equal(30 - 0.5 - 0.5, ranges[2].GetDistance(), 3);
            ranges[2].GetCustomOrientation(out var cx, out var cy, out var cz);
            Near(Vector3.right, V(cx, cy, cz));
            // Only a sensor with the Custom orientation has a custom direction; asking any other
            // sensor throws.
            Assert.Throws<InvalidOperationException>(() => ranges[0].GetCustomOrientation(out _, out _, out _));
            // Index 3 is past the three distance sensors, and the error names the sensor type.
            var error = Assert.Throws<IndexOutOfRangeException>(() => robot.GetSensor<IDistanceSensor>(3));
            Assert.Contains("IDistanceSensor", error.Message);

            var cone = robot.GetSensor<IConicalDistanceSensor>();
            Assert.Equal(ranges[0].GetDistance(), cone.GetDistance(ConicalDistanceTargets.Center), 3);
            // The cone's rays are 10° off centre at height 2: the bottom ray meets the floor at 2
            // / sin 10° ≈ 11.5, the top ray hits nothing, and the side rays reach the wall 69
            // ahead at 69 / cos 10° ≈ 70.06.
            Assert.Equal(2 / Math.Sin(10 * Math.PI / 180), cone.GetDistance(ConicalDistanceTargets.Bottom), 2);
            Assert.Equal(double.PositiveInfinity, cone.GetDistance(ConicalDistanceTargets.Top));
            Assert.Equal(69 / Math.Cos(10 * Math.PI / 180), cone.GetDistance(ConicalDistanceTargets.Left), 2);
            Assert.Equal(69 / Math.Cos(10 * Math.PI / 180), cone.GetDistance(ConicalDistanceTargets.Right), 2);
            cone.SetConeAngle(60);
            // A new cone angle takes effect on the next frame.
            Assert.Equal(10, cone.ConeAngle);
            Engine.Frame();
            Assert.Equal(60, cone.ConeAngle);

            drone.transform.rotation = Quaternion.Euler(-90, 0, 0);
            // With the nose pitched straight up, the forward ray finds nothing.
            Assert.Equal(double.PositiveInfinity, ranges[0].GetDistance());
            var accel = robot.GetSensor<IAccelerometerSensor>();
            accel.GetGravity(out var fx, out var fy, out var fz);
            // Pitched -90° about x, the robot's forward is world up, so gravity (0, -9.81, 0)
            // reads as -9.81 along the robot's z.
            Near(new Vector3(0, 0, -9.81f), V(fx, fy, fz));

            drone.transform.rotation = Quaternion.identity;
            Game.Put(drone, new Vector3(0, 20, 0));
            drone.Rb.angularVelocity = new Vector3(0, 1, 0);
            Engine.RunSeconds(0.3f);
            var before = drone.Rb.velocity;
            Engine.Frame();
            var change = drone.Rb.velocity - before;
            Engine.Frame();
            accel.GetAcceleration(1, out var ax, out var ay, out var az);
            // The one-tick reading matches a one-tick velocity change, so acceleration is given
            // per tick, not per second.
            Near(new Vector3(0, change.y, 0), V(ax, ay, az), 0.001f);
            accel.GetAcceleration(5, out ax, out ay, out az);
            // Over 5 ticks it is about -9.81 × 0.02 ≈ -0.196 a tick, somewhat less with drag.
            Assert.InRange(ay, -0.2, -0.15);
            accel.GetAngularVelocity(out var wx, out var wy, out var wz);
            // Degrees turned in the last step, about the same axis; the sensor counts a turn to the right as negative.
            Near(new Vector3(0, -drone.Rb.angularVelocity.y * 0.02f * Mathf.Rad2Deg, 0), V(wx, wy, wz), 0.05f);

            robot.PowerOff();
            accel.GetGravity(out fx, out fy, out fz);
            robot.GetSensor<IVelocitySensor>().GetVelocity(out vx, out vy, out vz);
            // Once powered off, every reading is zero, even the distance and the tick rate.
            Assert.Equal(new[] { 0.0, 0, 0, 0, 0, 0, 0 }, new[] { fx, fy, fz, vx, vy, vz, ranges[0].GetDistance() });
            Assert.Equal(0, time.TicksPerSecond);
        }

        [Fact]
        public void TheRoadTrackSensorReadsPositiveRightOfTheCentreLine()
        {
            IRobotExplorer robot = Game.Race("Rover", "RoadCourse", "PassiveAI");
            var drone = (DroneExplorer)robot;
            Game.Put(drone, new Vector3(2, 0.25f, 12));
            robot.GetSensor<ITrackSensor>().GetOffsetToTrack(out var right);
            Game.Put(drone, new Vector3(35 + 1.5f, 0.25f, 20));
            robot.GetSensor<ITrackSensor>().GetOffsetToTrack(out var left);
            // The two places read 2 to the right and 1.5 to the left of the centre line, and the
            // sign shows which side.
            Assert.Equal((2, -1.5), (right, left));
        }

        [Fact]
        public void VisibleSensorsHoldLaserPointersThatFollowTheirRays()
        {
            Game.Start();
            Game.Run("Play", "Quadcopter", "SkyTower", "PassiveAI", "toggle VisibleSensors", "Start");
            Game.Until(() => DroneRace.Current.Drone != null);
            Engine.Frame();
            var drone = DroneRace.Current.Drone;
            // Index 1 is the altimeter, the WithGravity sensor in the order listed above.
            var altimeter = drone.GetComponentsInChildren<SensorDistance>()[1];
            Assert.Equal("LaserPointer(Clone)", altimeter.LaserPointer.name);
            Assert.Same(altimeter.transform, altimeter.LaserPointer.transform.parent);
            Near(Vector3.down, altimeter.LaserPointer.transform.forward);
            var cone = drone.GetComponentInChildren<SensorConicalDistance>();
            var pointers = cone.transform.GetComponentsInChildren<Transform>().Skip(1).ToArray();
            // The cone holds five pointers, one for each of its five targets.
            Assert.Equal(5, pointers.Count(p => p.gameObject.name == "LaserPointerCyan(Clone)"));
            // A positive turn of 10° about x tips forward downward, so pointers[1] is the bottom
            // ray.
            Near(Quaternion.Euler(10, 0, 0) * Vector3.forward, pointers[1].forward);

            var robot = Game.Race("Quadcopter", "SkyTower", "PassiveAI");
            // A race started without the VisibleSensors option makes no pointers: the cone has
            // only its own transform.
            Assert.All(robot.GetComponentsInChildren<SensorDistance>(), s => Assert.Null(s.LaserPointer));
            Assert.Single(robot.GetComponentInChildren<SensorConicalDistance>().GetComponentsInChildren<Transform>());
        }
    }
}
