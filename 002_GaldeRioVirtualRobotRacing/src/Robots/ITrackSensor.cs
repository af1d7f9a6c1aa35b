namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// Detects the edges of the ground track the robot is driving over.
    /// </summary>
    public interface ITrackSensor : IRobotSensor
    {
        /// <summary>
        /// Provides the offset to the nearest detected edge of the track. -1
        /// indicates the left edge and +1 indicates the right edge of the track.
        /// </summary>
        void GetOffsetToTrack(out double x);
    }
}
