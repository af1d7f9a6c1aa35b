/*
 * Names the signals exchanged between the arena and robot controllers; Unknown, listed first, is
 * the default value.
 */
namespace GaldeRio.VirtualRobotRacing.Arenas
{
    public enum ArenaSignals
    {
        Unknown,
        RobotsPowerOn,
        RobotsPowerOff,
        RequestReadyStatus,
        RobotIsReady,
        StartRacing,
        GoalAchieved,
    }
}
