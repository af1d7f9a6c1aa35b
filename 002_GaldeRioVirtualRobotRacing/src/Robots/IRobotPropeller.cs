namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// A propeller whose speed the controller sets. Speeds are in RPM and run from MinSpeed to
    /// MaxSpeed.
    /// </summary>
    public interface IRobotPropeller
    {
        /// <summary>
        /// The robot controller maintaining this propeller.
        /// </summary>
        IRobotExplorer Robot { get; }

        /// <summary>
        /// Each robot can have multiple propellers, wheels, etc and this
        /// represents the index in the list of such objects.
        /// </summary>
        int PropellerIndex { get; }

        /// <summary>
        /// Min speed this propeller can run at in RPM.
        /// </summary>
        double MinSpeed { get; }

        /// <summary>
        /// Max speed this propeller can run at in RPM.
        /// </summary>
        double MaxSpeed { get; }

        /// <summary>
        /// The propeller's current speed in RPM.
        /// </summary>
        double CurrentSpeed { get; }

        /// <summary>
        /// The desired speed to set this propeller to in RPM.
        /// </summary>
        double TargetSpeed { get; set; }

        /// <summary>
        /// Gets the speed of the propeller in RPM that the robot is roughly
        /// hovering at. Note that the robot is not guaranteed to be perfectly in
        /// the air at this speed. Given elevation may still cause falling or
        /// various other issues can prevent a perfect hover.
        /// </summary>
        double HoverSpeed { get; }

        /// <summary>
        /// Gets the direction this propeller is facing. Useful for a robot's
        /// physics simulation.
        /// </summary>
        void GetPropellerFacingDirection(out double x, out double y, out double z);

        /// <summary>
        /// Gets the offset of this propeller from the robot's center of mass.
        /// Useful for a robot's physics simulation.
        /// </summary>
        void GetOffsetFromRobotCenterOfMass(out double x, out double y, out double z);
    }
}
