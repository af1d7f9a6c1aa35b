/*
 * Converts a time sensor's tick rate into seconds per tick. For example, 50 ticks per second gives
 * 0.02.
 */
using GaldeRio.VirtualRobotRacing.Robots;

namespace GaldeRio.VirtualRobotRacing
{
    public static class Extensions
    {
        public static double GetSecondsPerTick(this ITimeSensor time)
        {
            // The cast makes this a floating-point division, so a rate of zero gives infinity
            // instead of throwing.
            return 1 / (double)time.TicksPerSecond;
        }
    }
}
