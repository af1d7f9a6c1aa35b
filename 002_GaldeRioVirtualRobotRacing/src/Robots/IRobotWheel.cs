namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// A wheel driven through Control. Drive, brake and steer are each given on a 0 to 1 scale, not
    /// in physical units.
    /// </summary>
    public interface IRobotWheel
    {
        /// <summary>
        /// Radius of the wheel in meters.
        /// </summary>
        double Radius { get; }

        /// <summary>
        /// Max drive torque in Nm.
        /// </summary>
        double MaxDriveForce { get; }

        /// <summary>
        /// Max torque when reversing in Nm.
        /// </summary>
        double DriveReverseCoefficient { get; }

        /// <summary>
        /// Max brake torque in Nm.
        /// </summary>
        double MaxBrakeForce { get; }

        /// <summary>
        /// Negative extreme angle of the wheel in degrees for steering.
        /// </summary>
        double MinSteeringAngle { get; }

        /// <summary>
        /// Positive extreme angle of the wheel in degrees for steering.
        /// </summary>
        double MaxSteeringAngle { get; }

        /// <summary>
        /// Gets the vector component of the direction the wheel spin axis.
        /// </summary>
        void GetWheelSpinAxis(out double x, out double y, out double z);

        /// <summary>
        /// Gets the offset of this wheel from the robot's center of mass.
        /// </summary>
        void GetOffsetFromRobotCenterOfMass(out double x, out double y, out double z);

        /// <summary>
        /// Sets the drive, braking, and steering torques for the robot's wheel.
        /// All torques are arbitrary from 0 to 1, but are translated onto the
        /// proper unit (Nm). The torque is applied in the direction dictated by
        /// the GetWheelSpinAxis() result. The drive values are inverted when using
        /// the reverse drive when DriveReverseCoefficient is greater than 1. The
        /// steering values follow the angular directions for how the robot moves
        /// based on GetWheelSpinAxis().
        /// </summary>
        void Control(double drive, double brake, double steer);
    }
}
