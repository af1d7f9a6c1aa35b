using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    /// <summary>
    /// Options that apply to the current game session.
    /// </summary>
    public class SimulationOptions
    {
        /// <summary>
        /// Overridden gravity magnitude and direction (R3Box).
        /// </summary>
        public Vector3? GravityOverride = null;

        /// <summary>
        /// Overridden drone air resistance (R3Box).
        /// </summary>
        public float? AtmoDensityOverride = null;

        /// <summary>
        /// Whether to run in "cinematic mode", which enhances visuals, but can run slow even on a really good machine.
        /// </summary>
        public bool CinematicMode = false;

        /// <summary>
        /// Whether to show a visual representation of distance sensors on the drone's body.
        /// </summary>
        public bool VisibleDistanceSensors = false;
    }
}
