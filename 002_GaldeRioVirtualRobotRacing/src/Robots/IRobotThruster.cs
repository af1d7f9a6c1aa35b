namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// A thruster whose force the controller sets, in Newtons, up to MaxThrust.
    /// </summary>
    public interface IRobotThruster
    {
        /// <summary>
        /// The robot controller maintaining this thruster.
        /// </summary>
        IRobotExplorer Robot { get; }

        /// <summary>
        /// Each robot can have multiple propellers, wheels, thrusters, etc and
        /// this represents the index in the list of such objects.
        /// </summary>
        int PropellerIndex { get; }

        /// <summary>
        /// Max thrust in Newtons that this thruster can supply.
        /// </summary>
        double MaxThrust { get; }

        /// <summary>
        /// The thruster's current applied thrust in Newtons.
        /// </summary>
        double CurrentThrustAmount { get; }

        /// <summary>
        /// The desired thrust amount to set this thruster to in Newtons.
        /// </summary>
        double TargetThrustAmount { get; set; }

        /// <summary>
        /// Gets the direction this thruster is facing. Useful for a robot's physics simulation.
        /// </summary>
        void GetThrusterFacingDirection(out double x, out double y, out double z);

        /// <summary>
        /// Gets the offset of this thruster from the robot's center of mass.
        /// Useful for a robot's physics simulation.
        /// </summary>
        void GetOffsetFromRobotCenterOfMass(out double x, out double y, out double z);
    }
}
