/*
 * Reports the drone's rigidbody velocity in the drone's own axes, and zeros while the drone is
 * unpowered. ApplyDrone must bind the drone first.
 */
using GaldeRio.VirtualRobotRacing.Robots;

namespace GaldeRio.VirtualRobotRacing
{
    /// <summary>
    /// A sensor that detects velocity in the drone's local axes.
    /// </summary>
    public class SensorVelocity : CSharpBehaviour, IVelocitySensor, DroneExplorer.IDroneSensor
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

        public void GetVelocity(out double x, out double y, out double z)
        {
            if (!Drone.IsPoweredOn)
            {
                x = y = z = 0;
                return;
            }

            // Rotating world velocity by the inverse of the drone's rotation gives local axes; a
            // drone yawed 90 degrees, facing world x and moving along world x at 5, reads z = 5.
            var relVelocity = UnityEngine.Quaternion.Inverse(Drone.transform.rotation) * Drone.Rb.velocity;

            x = relVelocity.x;
            y = relVelocity.y;
            z = relVelocity.z;
        }
    }
}
