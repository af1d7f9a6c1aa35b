/*
 * Supplies a robot controller for the game to load. Startup names the controller type, and
 * SampleController reacts to arena signals and steers on each update. The signals move the robot
 * through power on, ready and racing, turning all LEDs red, then yellow, then green. The Racing
 * flag set by these signals is the only thing that gates UpdateRobot. Each update reads the goal
 * offset and the velocity, then flies if the robot has any propeller and otherwise drives with its
 * wheels and thrusters.
 */
using System;
using GaldeRio.VirtualRobotRacing;
using GaldeRio.VirtualRobotRacing.Arenas;
using GaldeRio.VirtualRobotRacing.Controllers;
using GaldeRio.VirtualRobotRacing.Robots;

namespace SampleAI
{
    /// <summary>
    /// The class the game looks for in SampleAI.dll: it names the controller.
    /// </summary>
    public class Startup : IStartup
    {
        public Type GetRobotControllerType()
        {
            return typeof(SampleController);
        }
    }

    /// <summary>
    /// Answers the arena's signals and heads for each goal in turn: it flies a robot with
    /// propellers and drives one with wheels.
    /// </summary>
    public class SampleController : RobotController
    {
        private bool Racing;
        private int GoalsDone;

        protected override void InitializeRobot()
        {
        }

        protected override void ProcessSignalFromArena(ArenaSignals signal)
        {
            switch (signal)
            {
                case ArenaSignals.RobotsPowerOn:
                    // The robot is powered on before its LEDs are set.
                    Robot.PowerOn();
                    SetLEDs(LEDColors.Red);
                    break;
                case ArenaSignals.RequestReadyStatus:
                    Robot.SendSignalToArena(ArenaSignals.RobotIsReady);
                    SetLEDs(LEDColors.Yellow);
                    break;
                case ArenaSignals.StartRacing:
                    Racing = true;
                    SetLEDs(LEDColors.Green);
                    break;
                case ArenaSignals.GoalAchieved:
                    GoalsDone++;
                    // The colour alternates by count: the first goal gives cyan, the second green,
                    // the third cyan again.
                    SetLEDs(GoalsDone % 2 == 0 ? LEDColors.Green : LEDColors.Cyan);
                    break;
                case ArenaSignals.RobotsPowerOff:
                    Racing = false;
                    // Every wheel gets zero in its first and last argument and 1 in the middle,
                    // the value Drive sets only above speed 8; this happens before power off.
                    for (int i = 0; i < Robot.NumWheels; i++)
                    {
                        Robot.GetWheel(i).Control(0, 1, 0);
                    }

                    Robot.PowerOff();
                    break;
            }
        }

        private void SetLEDs(LEDColors color)
        {
            for (int i = 0; i < Robot.NumLEDs; i++)
            {
                Robot.SetLEDColor(i, color);
            }
        }

        protected override void UpdateRobot()
        {
            if (!Racing)
            {
                return;
            }

            // Only the goal offset and the vertical and forward velocity are used; the sideways
            // velocity is discarded.
            Robot.GetSensor<IGoalSensor>().GetDetectedOffsetToGoal(out var x, out var y, out var z);
            Robot.GetSensor<IVelocitySensor>().GetVelocity(out _, out var vy, out var vz);
            if (Robot.NumPropellers > 0)
            {
                Fly(y, vy);
            }
            else
            {
                Drive(x, z, vz);
            }
        }

        private void Fly(double y, double vy)
        {
            // The hover speed scales with the gravity the robot feels, and the climb rate follows
            // the height still to go.
            Robot.GetSensor<IAccelerometerSensor>().GetGravity(out _, out var gy, out _);
            // The height still to go is clamped to -2 through 3, so a goal 10 above gives 3 and
            // one 5 below gives -2.
            var climb = Math.Max(-2, Math.Min(3, y));
            // Under gy = -9.81, with climb 3 and vy 0, speed is HoverSpeed * 1 * 1.9; once vy
            // reaches 3 the factor falls to 1 and the robot holds at hover speed.
            var speed = Robot.GetPropeller(0).HoverSpeed * Math.Abs(gy) / 9.81 * (1 + 0.3 * (climb - vy));
            for (int i = 0; i < Robot.NumPropellers; i++)
            {
                Robot.GetPropeller(i).TargetSpeed = speed;
            }
        }

        private void Drive(double x, double z, double vz)
        {
            // Steers toward the goal, leaning back toward the road's centre line (+1 is its right
            // edge).
            double road = 0;
            // Without a track sensor, road stays 0 and steering follows the goal alone.
            if (Robot.GetSensorCount<ITrackSensor>() > 0)
            {
                Robot.GetSensor<ITrackSensor>().GetOffsetToTrack(out road);
            }

            // A goal 5 to the right and 5 ahead gives atan2 = 45 degrees; with road = 1 the steer
            // becomes 45 - 5 = 40.
            var steer = Math.Atan2(x, z) * 180 / Math.PI - road * 5;
            // Drive is clamped to 0 through 1: vz 0 gives 1, vz 5 gives 0.5, and vz 6 or more
            // gives 0.
            var drive = Math.Max(0, Math.Min(1, (6 - vz) * 0.5));
            for (int i = 0; i < Robot.NumWheels; i++)
            {
                Robot.GetWheel(i).Control(drive, vz > 8 ? 1 : 0, steer);
            }

            for (int i = 0; i < Robot.NumThrusters; i++)
            {
                // The thrusters fire at 0.3 only while the steer angle is under 10 degrees either
                // way.
                Robot.GetThruster(i).TargetThrustAmount = Math.Abs(steer) < 10 ? 0.3 : 0;
            }
        }
    }
}
