/*
 * Test controllers each change one behaviour of the passive controller. PassiveAI answers the
 * arena's power and ready signals and does nothing else. The others override a single step:
 * powering on early, throwing in every update, throwing from the constructor, or having no
 * parameterless constructor. ProbeAI drives every part and prints sensor readings. Each
 * namespace's Startup returns its controller type, which the game then creates.
 */
using System;
using GaldeRio.VirtualRobotRacing;
using GaldeRio.VirtualRobotRacing.Arenas;
using GaldeRio.VirtualRobotRacing.Controllers;
using GaldeRio.VirtualRobotRacing.Robots;

// Each namespace is one AI: the game looks for "<DLL file name>.Startup", so TestAIs.dll copied
// as PassiveAI.dll is the passive AI, and so on. Copied under any other name it has no Startup.
namespace PassiveAI
{
    /// <summary>Answers the arena's signals and moves nothing: the tests drive the parts.</summary>
    public class Controller : RobotController
    {
        /// <summary>
        /// Both methods are empty so that tests can move the robot themselves.
        /// </summary>
        protected override void InitializeRobot() { }

        protected override void UpdateRobot() { }

        /// <summary>
        /// A controller that did not answer here would never power on or report ready, and the race
        /// could not move through its start sequence.
        /// </summary>
        protected override void ProcessSignalFromArena(ArenaSignals signal)
        {
            if (signal == ArenaSignals.RobotsPowerOn) Robot.PowerOn();
            if (signal == ArenaSignals.RequestReadyStatus) Robot.SendSignalToArena(ArenaSignals.RobotIsReady);
            if (signal == ArenaSignals.RobotsPowerOff) Robot.PowerOff();
        }
    }

    public class Startup : IStartup
    {
        public Type GetRobotControllerType() => typeof(Controller);
    }
}

namespace EarlyAI
{
    /// <summary>Powers on before the arena asks it to.</summary>
    public class Controller : PassiveAI.Controller
    {
        /// <summary>
        /// Powering on here, before RobotsPowerOn has arrived, raises the PoweredOnPrematurely
        /// fault.
        /// </summary>
        protected override void InitializeRobot() => Robot.PowerOn();
    }

    public class Startup : IStartup
    {
        public Type GetRobotControllerType() => typeof(Controller);
    }
}

namespace ThrowingAI
{
    /// <summary>Lets the same exception leak out of every update while powered.</summary>
    public class Controller : PassiveAI.Controller
    {
        protected override void UpdateRobot()
        {
            // The exception is thrown only while powered on, so none leaks during the start
            // sequence. The first leak costs 15 seconds and each repeat costs 1.
            if (Robot.IsPoweredOn) throw new InvalidOperationException("sensor math went wrong");
        }
    }

    public class Startup : IStartup
    {
        public Type GetRobotControllerType() => typeof(Controller);
    }
}

namespace BadCtorAI
{
    public class Controller : PassiveAI.Controller
    {
        /// <summary>
        /// The game reports "failed to construct" and adds a 15-second penalty.
        /// </summary>
        public Controller() => throw new InvalidOperationException("cannot build");
    }

    public class Startup : IStartup
    {
        public Type GetRobotControllerType() => typeof(Controller);
    }
}

namespace NoCtorAI
{
    public class Controller : PassiveAI.Controller
    {
        /// <summary>
        /// The only constructor takes an argument, so the game reports a missing parameterless
        /// constructor.
        /// </summary>
        public Controller(int speed) { }
    }

    public class Startup : IStartup
    {
        public Type GetRobotControllerType() => typeof(Controller);
    }
}

namespace ProbeAI
{
    /// <summary>
    /// Once racing, drives every part it finds and prints every sensor once a second, so a run
    /// from the start command shows what the robot feels.
    /// </summary>
    public class Controller : PassiveAI.Controller
    {
        /// <summary>
        /// Tick counts the updates made while the robot is powered on.
        /// </summary>
        private int Tick;

        protected override void UpdateRobot()
        {
            if (!Robot.IsPoweredOn) return;
            Tick++;
            // Every propeller, wheel and thruster is driven, and the gyroscope only if there is
            // one, on each powered update.
            for (int i = 0; i < Robot.NumPropellers; i++) Robot.GetPropeller(i).TargetSpeed = 1100;
            for (int i = 0; i < Robot.NumWheels; i++) Robot.GetWheel(i).Control(0.5, 0, 10);
            for (int i = 0; i < Robot.NumThrusters; i++) Robot.GetThruster(i).TargetThrustAmount = 0.2;
            if (Robot.Gyroscope != null) Robot.Gyroscope.YawTorqueY = 0.2;
            // Readings are printed only on every 50th tick.
            if (Tick % 50 != 0) return;

            var time = Robot.GetSensor<ITimeSensor>();
            Robot.GetSensor<IVelocitySensor>().GetVelocity(out var vx, out var vy, out var vz);
            Robot.GetSensor<IGoalSensor>().GetDetectedOffsetToGoal(out var gx, out var gy, out var gz);
            // The printed time is Tick times seconds per tick, so at 0.02 seconds per tick, tick
            // 50 prints t=1.0s.
            Console.WriteLine($"probe t={Tick * time.GetSecondsPerTick():0.0}s ticks/s={time.TicksPerSecond} velocity=({vx:0.00}, {vy:0.00}, {vz:0.00}) goal=({gx:0.00}, {gy:0.00}, {gz:0.00}) moving={Robot.AreAnyPartsMoving()}");
            // Each distance sensor is read by index and labelled with its orientation.
            for (int i = 0; i < Robot.GetSensorCount<IDistanceSensor>(); i++)
            {
                var d = Robot.GetSensor<IDistanceSensor>(i);
                Console.WriteLine($"probe distance {d.GetOrientation()}: {d.GetDistance():0.00}");
            }
            if (Robot.GetSensorCount<IConicalDistanceSensor>() > 0)
            {
                var cone = Robot.GetSensor<IConicalDistanceSensor>();
                // The cone angle is set to 30 before the five target directions are read.
                cone.SetConeAngle(30);
                Console.WriteLine($"probe cone {cone.ConeAngle}: center {cone.GetDistance(ConicalDistanceTargets.Center):0.00} bottom {cone.GetDistance(ConicalDistanceTargets.Bottom):0.00} top {cone.GetDistance(ConicalDistanceTargets.Top):0.00} left {cone.GetDistance(ConicalDistanceTargets.Left):0.00} right {cone.GetDistance(ConicalDistanceTargets.Right):0.00}");
            }
            if (Robot.GetSensorCount<IAccelerometerSensor>() > 0)
            {
                var a = Robot.GetSensor<IAccelerometerSensor>();
                a.GetAcceleration(10, out var ax, out var ay, out var az);
                a.GetAngularVelocity(out var wx, out var wy, out var wz);
                a.GetGravity(out var fx, out var fy, out var fz);
                Console.WriteLine($"probe accel ({ax:0.000}, {ay:0.000}, {az:0.000}) angular ({wx:0.00}, {wy:0.00}, {wz:0.00}) gravity ({fx:0.00}, {fy:0.00}, {fz:0.00})");
            }
            if (Robot.GetSensorCount<ITrackSensor>() > 0)
            {
                // The track sensor's offset is printed only when the robot carries one.
                Robot.GetSensor<ITrackSensor>().GetOffsetToTrack(out var road);
                Console.WriteLine($"probe road offset {road:0.00}");
            }
        }
    }

    public class Startup : IStartup
    {
        public Type GetRobotControllerType() => typeof(Controller);
    }
}
