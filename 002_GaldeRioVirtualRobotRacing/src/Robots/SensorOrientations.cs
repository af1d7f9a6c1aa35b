namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// Custom is the first member and therefore the default value. It means the direction comes
    /// from GetCustomOrientation.
    /// </summary>
    public enum SensorOrientations
    {
        // Specific fixed sensor orientations
        Custom, // A custom angle that does not fit one of these fixed orientations
        RobotForward,
        RobotBackward,
        RobotLeft,
        RobotRight,
        RobotDown,
        RobotUp,
        WithGravity,
        AntiGravity,
    }
}
