using GaldeRio.VirtualRobotRacing.Robots;
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    /// <summary>
    /// A sensor that detects the (x) offset from the center of the road.
    /// Notes:
    ///  - This ignores all road vertices and treats the track as an infinite line.
    ///  - This sensor has no data about the elevation of the road.
    /// </summary>
    public class SensorRoadTrack : CSharpBehaviour, ITrackSensor, DroneExplorer.IDroneSensor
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

        public void GetOffsetToTrack(out double x)
        {
            // With no centre line or fewer than 3 nodes, the offset is 0.
            if (RoadCenterLine.Current != null && RoadCenterLine.Current.Nodes.Length >= 3)
            {
                // Find nearest two center line vertices
                var minDist = float.MaxValue;
                var minVector1 = Vector3.zero;
                var minVector2 = Vector3.zero;
                for (int i = 0; i < RoadCenterLine.Current.Nodes.Length; i++)
                {
                    var vector1 = RoadCenterLine.Current.Nodes[i].transform.position;
                    // The modulo pairs the last node with the first, treating the line as a closed
                    // loop.
                    var vector2 = RoadCenterLine.Current.Nodes[(i + 1) % RoadCenterLine.Current.Nodes.Length].transform.position;
                    // Segments are ranked by the summed squared distance to both endpoints, not by
                    // distance to the segment itself.
                    var dist = (vector1 - transform.position).sqrMagnitude + (vector2 - transform.position).sqrMagnitude;
                    if (dist < minDist)
                    {
                        minVector1 = vector1;
                        minVector2 = vector2;
                        minDist = dist;
                    }
                }

                // Calc x: project drone onto road by converting to projected local vector (such that road is straight ahead)
                var track = Quaternion.LookRotation((minVector2 - minVector1).normalized);
                var trackOffset = Quaternion.Inverse(track) * (transform.position - minVector1);
                // Positive means right of the line from node i to i+1, as ITrackSensor has it. A
                // drone 2 units to the right reads 2.
                x = trackOffset.x;
            }
            else
            {
                x = 0;
            }
        }
    }
}
