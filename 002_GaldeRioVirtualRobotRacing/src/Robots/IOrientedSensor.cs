namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// A sensor that has a facing. When GetOrientation returns Custom, read the actual direction
    /// from GetCustomOrientation.
    /// </summary>
    public interface IOrientedSensor : IRobotSensor
    {
        /// <summary>
        /// For some sensor types, whether they are forward facing, backward facing,
        /// or toward gravity, may effect how they operate.
        /// </summary>
        SensorOrientations GetOrientation();

        /// <summary>
        /// If the sensor's orientation is not one of the arbitrary fixed
        /// orientations, the actual orientation can be retrieved.
        /// </summary>
        void GetCustomOrientation(out double x, out double y, out double z);
    }
}
