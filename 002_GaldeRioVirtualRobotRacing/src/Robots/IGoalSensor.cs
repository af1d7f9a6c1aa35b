/*
 * A sensor interface that reports its effective range and a detected offset to the goal through
 * out parameters.
 */
namespace GaldeRio.VirtualRobotRacing.Robots
{
    public interface IGoalSensor : IRobotSensor
    {
        void GetEffectiveRange(out double min, out double max);

        void GetDetectedOffsetToGoal(out double x, out double y, out double z);
    }
}
