namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// Applies torque to the robot around each axis. Pitch acts on X, yaw on Y and roll on Z.
    /// </summary>
    public interface IRobotGyroscope
    {
        /// <summary>
        /// Current torque magnitude being applied to the robot by the gyroscope to the X axis.
        /// </summary>
        double PitchTorqueX { get; set; }

        /// <summary>
        /// Current torque magnitude being applied to the robot by the gyroscope to the Z axis.
        /// </summary>
        double RollTorqueZ { get; set; }

        /// <summary>
        /// Current torque magnitude being applied to the robot by the gyroscope to the Y axis.
        /// </summary>
        double YawTorqueY { get; set; }

        /// <summary>
        /// Gets or sets whether the gyroscope should automatically provide spin
        /// correction for the robot.
        /// </summary>
        bool StabilizeSpin { get; set; }
    }
}
