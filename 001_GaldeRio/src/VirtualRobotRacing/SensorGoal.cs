using GaldeRio.VirtualRobotRacing.Robots;

using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    /// <summary>
    /// A sensor that detects the (x,y,z) offset to the current goal in the drone's local axes.
    /// </summary>
    public class SensorGoal : CSharpBehaviour, IGoalSensor, DroneExplorer.IDroneSensor
    {
        /// <summary>
        /// Drone associated with this sensor.
        /// </summary>
        public DroneExplorer Drone { get; private set; }
        public IRobotExplorer Robot => Drone;

        public int SensorIndex { get; private set; }

        public void ApplyDrone(DroneExplorer drone, int index)
        {
            Drone = drone;
            SensorIndex = index;
        }

        /// <summary>
        /// Gets the most recent reading from the sensor.
        /// </summary>
        /// <param name="x">(x) Relative distance to goal (left is negative, right is positive)</param>
        /// <param name="y">(y) Relative distance to goal (down is negative, up is positive)</param>
        /// <param name="z">(z) Relative distance to goal (back is negative, forward is positive)</param>
        public void GetDetectedOffsetToGoal(out double x, out double y, out double z)
        {
            // Powered off or with no goal, the reading is (0,0,0), which matches sitting exactly
            // on the goal.
            if (!Drone.IsPoweredOn)
            {
                x = y = z = 0;
                return;
            }
            if (DroneRace.Current.CurrentGoal == null)
            {
                x = y = z = 0;
                return;
            }

            // InverseTransformPoint also removes the drone's scale, so a scaled drone reports
            // scaled offsets.
            var offset = Drone.transform.InverseTransformPoint(DroneRace.Current.CurrentGoal.transform.position);
            x = offset.x;
            y = offset.y;
            z = offset.z;
        }

        /// <summary>
        /// Gets the maximum and minimum range at which the sensor can detect offset information.
        /// </summary>
        /// <param name="min">(x) Minimum effective range</param>
        /// <param name="max">(y) Maximum effective range</param>
        public void GetEffectiveRange(out double min, out double max)
        {
            if (!Drone.IsPoweredOn)
            {
                min = max = 0;
                return;
            }

            // These bounds are only reported. GetDetectedOffsetToGoal does not clamp its output to
            // them.
            min = 0.5;
            max = 100;
        }
    }
}
