using GaldeRio.VirtualRobotRacing.Robots;
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    /// <summary>
    /// A sensor that detects simulation time information.
    /// </summary>
    public class SensorTime : CSharpBehaviour, ITimeSensor, DroneExplorer.IDroneSensor
    {
        /// <summary>
        /// Drone associated with this sensor.
        /// </summary>
        public DroneExplorer Drone { get; private set; }
        public IRobotExplorer Robot => Drone;

        public int SensorIndex { get; private set; }
        /// <summary>
        /// With fixedDeltaTime 0.02, this gives 50. Both values read 0 while powered off.
        /// </summary>
        public int TicksPerSecond => Drone.IsPoweredOn ? Mathf.RoundToInt(1.0f / Time.fixedDeltaTime) : 0;
        public double TimeScale => Drone.IsPoweredOn ? Time.timeScale : 0;

        public void ApplyDrone(DroneExplorer drone, int index)
        {
            Drone = drone;
            SensorIndex = index;
        }
    }
}
