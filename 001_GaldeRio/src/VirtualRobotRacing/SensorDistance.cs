using GaldeRio.VirtualRobotRacing.Robots;
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    /// <summary>
    /// A sonar sensor that detects distance from walls/robots.
    /// </summary>
    public class SensorDistance : CSharpBehaviour, IDistanceSensor, DroneExplorer.IDroneSensor
    {
        /// <summary>
        /// Drone associated with this sensor.
        /// </summary>
        public DroneExplorer Drone { get; private set; }
        public IRobotExplorer Robot => Drone;


        public SensorOrientations Orientation;
        [HideInInspector]
        public Transform CustomOrientation;

        /// <summary>
        /// A GameObject to use in visualizing the sensor ray
        /// </summary>
        public GameObject LaserPointer;


        public int SensorIndex { get; private set; }

        /// <summary>
        /// Must be called before Update or GetDistance runs, since both dereference Drone.
        /// </summary>
        public void ApplyDrone(DroneExplorer drone, int index)
        {
            Drone = drone;
            SensorIndex = index;
        }

        public void Start()
        {
            if (session.SimOptions.VisibleDistanceSensors)
            {
                // The pointer exists only when the session option is on. Update skips it while it
                // is null.
                LaserPointer = Instantiate(Resources.Load<GameObject>("LaserPointer"));
                LaserPointer.transform.parent = transform;
                LaserPointer.transform.localPosition = Vector3.zero;
                LaserPointer.transform.localRotation = Quaternion.identity;
                LaserPointer.transform.localScale = Vector3.one;
            }
        }

        public void Update()
        {
            if (LaserPointer != null)
            {
                var ray = GetSensorRay();
                LaserPointer.transform.position = ray.origin;
                LaserPointer.transform.rotation = Quaternion.LookRotation(ray.direction);
            }
        }

        public SensorOrientations GetOrientation() => Orientation;

        public void GetCustomOrientation(out double x, out double y, out double z)
        {
            Vector3 orientVect;

            if (Orientation == SensorOrientations.Custom)
            {
                // Removing the drone's rotation expresses the world-space direction in the drone's
                // local axes. CustomOrientation must be assigned, since it is hidden in the
                // inspector.
                orientVect = Quaternion.Inverse(Drone.transform.rotation) * CustomOrientation.forward;
            }
            else
            {
                throw new System.InvalidOperationException("Orientation is not set to custom, so GetCustomOrientation() should not be called.");
            }

            x = orientVect.x;
            y = orientVect.y;
            z = orientVect.z;
        }

        public double GetDistance()
        {
            // A powered-off drone reads 0, not infinity.
            if (!Drone.IsPoweredOn)
            {
                return 0;
            }

            Ray ray = GetSensorRay();
            // Only the arena layer is hit, within 100 units. A miss returns positive infinity, so
            // callers must treat infinity as nothing in range.
            if (Physics.Raycast(ray, out RaycastHit hit, 100, 1 << Arena.ArenaLayer))
            {
                return hit.distance;
            }

            return double.PositiveInfinity;
        }

        protected virtual Ray GetSensorRay()
        {
            Vector3 dir = Vector3.up;

            // AntiGravity and WithGravity follow gravity rather than the drone's tilt. With zero gravity
            // they fall back to world down and up.
            if (Orientation == SensorOrientations.WithGravity || Orientation == SensorOrientations.AntiGravity)
            {
                // If physics gravity is zero, these will cast straight down/up.
                // You can use this to imagine a planet where "down" is always
                // toward the center of the world, or don't, your call.
                if (Physics.gravity == Vector3.zero)
                {
                    dir = Vector3.down;
                }
                else
                {
                    dir = Physics.gravity.normalized;
                }

                if (Orientation == SensorOrientations.AntiGravity)
                {
                    dir = -dir;
                }
            }
            else
            {
                // These follow the drone's own axes, except Custom, which uses its transform's
                // world forward. An unmatched value keeps world up.
                switch (Orientation)
                {
                    case SensorOrientations.Custom: dir = CustomOrientation.forward; break;
                    case SensorOrientations.RobotForward: dir = Drone.transform.forward; break;
                    case SensorOrientations.RobotBackward: dir = -Drone.transform.forward; break;
                    case SensorOrientations.RobotLeft: dir = -Drone.transform.right; break;
                    case SensorOrientations.RobotRight: dir = Drone.transform.right; break;
                    case SensorOrientations.RobotDown: dir = -Drone.transform.up; break;
                    case SensorOrientations.RobotUp: dir = Drone.transform.up; break;
                }
            }

            // The ray starts at the sensor's own position, not at the drone's centre.
            return new Ray(transform.position, dir);
        }
    }
}
