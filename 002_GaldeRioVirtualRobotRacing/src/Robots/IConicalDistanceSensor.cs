namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// Provides the distance to a target across a robot's sensor's FOV.
    /// Useful for obstacle detection.
    /// </summary>
    public interface IConicalDistanceSensor : IRobotSensor
    {
        /// <summary>
        /// Current field of view angle of sensor in degrees.
        /// </summary>
        double ConeAngle { get; }

        /// <summary>
        /// Minimum field of view angle of sensor in degrees.
        /// </summary>
        double MinConeAngle { get; }

        /// <summary>
        /// Maximum field of view angle of sensor in degrees.
        /// </summary>
        double MaxConeAngle { get; }

        /// <summary>
        /// Gets the distance to the target direction.
        /// </summary>
        double GetDistance(ConicalDistanceTargets tgt);

        /// <summary>
        /// Sets the sensor's cone angle in degrees.
        /// </summary>
        void SetConeAngle(double angle);
    }
}
