namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// A sensor that is capable of measuring the acceleration of the robot.
    /// </summary>
    public interface IAccelerometerSensor : IRobotSensor
    {
        /// <summary>
        /// Gets the acceleration, in meters / sec^2, measured by this accelerometer.
        /// Any GroundTrackSensors will need to be averaged with the numFrames parameter.
        /// </summary>
        void GetAcceleration(int numFrames, out double x, out double y, out double z);

        /// <summary>
        /// Gets the angular velocity acceleration, in radians / sec.
        /// </summary>
        void GetAngularVelocity(out double x, out double y, out double z);

        /// <summary>
        /// Gets the direction and magnitude, in meters / sec^2, of gravity.
        /// </summary>
        void GetGravity(out double x, out double y, out double z);
    }
}
