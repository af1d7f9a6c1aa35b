namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// Generic sensor device that reports all the have enough information to be
    /// recognized and accessed by their type and index.
    /// </summary>
    public interface IRobotSensor
    {
        /// <summary>
        /// The robot controller maintaining this sensor.
        /// </summary>
        IRobotExplorer Robot { get; }

        /// <summary>
        /// Each robot can have multiple sensors, wheels, or propellers and this
        /// represents the index in the list of such objects.
        /// </summary>
        int SensorIndex { get; }
    }
}
