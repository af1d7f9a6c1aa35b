namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// Reports the robot's velocity in meters per second along three axes.
    /// </summary>
    public interface IVelocitySensor : IRobotSensor
    {
        /// <summary>
        /// Gets the velocity, in meters / sec in three axes, this velocity.
        /// </summary>
        void GetVelocity(out double x, out double y, out double z);
    }
}
