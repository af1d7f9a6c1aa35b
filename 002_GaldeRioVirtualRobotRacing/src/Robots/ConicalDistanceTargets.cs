/*
 * Names the directions within a conical distance sensor's field of view that distances can be
 * queried for.
 */
namespace GaldeRio.VirtualRobotRacing.Robots
{
    public enum ConicalDistanceTargets
    {
        Unknown,
        Center,
        Left,
        Right,
        Top,
        Bottom,
    }
}
