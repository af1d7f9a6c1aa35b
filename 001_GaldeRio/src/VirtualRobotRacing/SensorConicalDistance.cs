/*
 * Measures distance by raycasting against the arena layer, either straight ahead or tilted by the
 * cone angle toward one of four sides. SetConeAngle only stores a pending angle that FixedUpdate
 * promotes, so readings and the optional laser-pointer visuals change at a physics step. When
 * visible sensors are enabled, Start creates five pointer objects under the sensor and Update
 * turns four of them to the cone edges.
 */
using GaldeRio.VirtualRobotRacing.Robots;
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    // Simulates a conical distance sensor
    public class SensorConicalDistance : CSharpBehaviour, IConicalDistanceSensor, DroneExplorer.IDroneSensor
    {
        public DroneExplorer Drone { get; private set; }

        public IRobotExplorer Robot { get { return Drone; } }

        public int SensorIndex { get; private set; }

        public double ConeAngle { get; private set; }

        /// <summary>
        /// Pending angle from SetConeAngle, copied to ConeAngle on the next FixedUpdate.
        /// </summary>
        private double NextConeAngle;

        public double MinConeAngle { get { return 10; } }

        public double MaxConeAngle { get { return 90; } }

        private GameObject[] LaserPointers;

        public void Start()
        {
            if (session.SimOptions.VisibleDistanceSensors)
            {
                // Pointer 0 keeps the identity rotation and so marks the straight-ahead ray;
                // pointers 1 to 4 are turned in Update.
                LaserPointers = new GameObject[5];
                for(int i = 0; i < LaserPointers.Length; i++)
                {
                    LaserPointers[i] = Instantiate(Resources.Load<GameObject>("LaserPointerCyan"));
                    LaserPointers[i].transform.parent = transform;
                    LaserPointers[i].transform.localPosition = Vector3.zero;
                    LaserPointers[i].transform.localRotation = Quaternion.identity;
                    LaserPointers[i].transform.localScale = Vector3.one;
                }
            }
        }

        public void ApplyDrone(DroneExplorer drone, int index)
        {
            Drone = drone;
            SensorIndex = index;

            // Both the active and the pending angle start at the 10 degree minimum whenever a
            // drone is bound.
            ConeAngle = NextConeAngle = MinConeAngle;
        }

        public void FixedUpdate()
        {
            ConeAngle = NextConeAngle;
        }

        public void Update()
        {
            if (session.SimOptions.VisibleDistanceSensors)
            {
                // These match GetDistance: Bottom turns about the right axis, and Right
                // turns about the up axis.
                LaserPointers[1].transform.localRotation = Quaternion.Euler((float)ConeAngle, 0, 0);
                LaserPointers[2].transform.localRotation = Quaternion.Euler((float)-ConeAngle, 0, 0);
                LaserPointers[3].transform.localRotation = Quaternion.Euler(0, (float)ConeAngle, 0);
                LaserPointers[4].transform.localRotation = Quaternion.Euler(0, (float)-ConeAngle, 0);
            }
        }

        public double GetDistance(ConicalDistanceTargets tgt)
        {
            Vector3 forward = transform.forward;
            // Any target other than the four sides keeps the straight-ahead direction. With a 30
            // degree cone, Left rotates forward by -30 degrees about the sensor's up axis.
            if (tgt == ConicalDistanceTargets.Bottom)
            {
                forward = Quaternion.AngleAxis((float)ConeAngle, transform.right) * forward;
            }
            else if (tgt == ConicalDistanceTargets.Top)
            {
                forward = Quaternion.AngleAxis((float)-ConeAngle, transform.right) * forward;
            }
            else if (tgt == ConicalDistanceTargets.Left)
            {
                forward = Quaternion.AngleAxis((float)-ConeAngle, transform.up) * forward;
            }
            else if (tgt == ConicalDistanceTargets.Right)
            {
                forward = Quaternion.AngleAxis((float)ConeAngle, transform.up) * forward;
            }

            // Only the arena layer is hit, up to 100 units. A miss returns positive infinity, not
            // 100.
            if (Physics.Raycast(new Ray(transform.position, forward), out RaycastHit hit, 100f, 1 << Arena.ArenaLayer))
            {
                return hit.distance;
            }

            return double.PositiveInfinity;
        }

        public void SetConeAngle(double angle)
        {
            // Takes effect at the next FixedUpdate; until then GetDistance keeps using the
            // previous angle.
            NextConeAngle = angle;
        }
    }
}
