namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// Measures along the direction the sensor faces.
    /// </summary>
    public interface IDistanceSensor : IRobotSensor, IOrientedSensor
    {
        /// <summary>
        /// Gets the measured distance to the nearest object.
        /// </summary>
        double GetDistance();
    }
}
