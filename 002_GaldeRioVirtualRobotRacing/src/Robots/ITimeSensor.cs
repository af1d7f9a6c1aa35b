namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// Gives the simulation timing that per-step calculations need.
    /// </summary>
    public interface ITimeSensor : IRobotSensor
    {
        /// <summary>
        /// As the physics simulation is processed, this is the number of great
        /// physics steps per second. Helpful for calculations that are dependent
        /// on the amount of time elapsed per world update.
        /// </summary>
        int TicksPerSecond { get; }

        /// <summary>
        /// The scalar for how fast the world updates in real world time to in sim
        /// world time.
        /// </summary>
        double TimeScale { get; }
    }
}
