using System;

namespace GaldeRio.VirtualRobotRacing
{
    /// <summary>
    /// An interface for a Startup class for loading user-made robot packages
    /// </summary>
    public interface IStartup
    {
        /// <summary>
        /// Returns the RobotController type of the robot AI.
        /// </summary>
        Type GetRobotControllerType();
    }
}
