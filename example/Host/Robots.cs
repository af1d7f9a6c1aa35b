/*
 * Builds the robot templates and the arena choices that the main menu hands to GameSession. Each
 * option pairs one robot template with ArenaPreview objects, and each preview names a scene the
 * robot can race in along with the gravity and atmosphere density it carries. Body gives every
 * robot the same rigidbody, collider, two LEDs and basic sensors. Quadcopter and Rover then add
 * their own actuators and sensors. Every robot and preview is passed to Engine.MakeTemplate before
 * it is returned.
 */
using GaldeRio;
using GaldeRio.VirtualRobotRacing;
using GaldeRio.VirtualRobotRacing.Robots;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The robot templates and the arenas each can race in, as the main menu's GameSession holds
    /// them. Art is blank: materials and lights hold only what the scripts read.
    /// </summary>
    public static class Robots
    {
        /// <summary>
        /// These strings are also the names under which Scenes registers the arena scenes, so a
        /// preview's SceneName loads the arena of the same name.
        /// </summary>
        public const string TowerArena = "SkyTower";
        public const string MoonArena = "MoonTower";
        public const string RoadArena = "RoadCourse";

        public static GameSession.DroneOption[] Options()
        {
            return new[]
            {
                new GameSession.DroneOption
                {
                    // The quadcopter can race in both tower arenas; the rover races only on the
                    // road course.
                    Prefab = Quadcopter(),
                    Arenas = new[] { Arena(TowerArena, new Vector3(0, -9.81f, 0), 1), Arena(MoonArena, new Vector3(0, -1.62f, 0), 0.2f) },
                },
                new GameSession.DroneOption { Prefab = Rover(), Arenas = new[] { Arena(RoadArena, new Vector3(0, -9.81f, 0), 1) } },
            };
        }

        private static ArenaPreview Arena(string scene, Vector3 gravity, float density)
        {
            // The preview object's name and its SceneName are the same string.
            var preview = Add<ArenaPreview>(scene);
            preview.SceneName = scene;
            preview.PreviewImage = new Sprite();
            preview.Gravity = gravity;
            preview.AtmoDensity = density;
            Engine.MakeTemplate(preview.gameObject);
            return preview;
        }

        private static DroneExplorer Body(string name, string loadout, float mass, float drag, float angularDrag, Vector3 size)
        {
            var root = Go(name);
            // Mass, drag and angular drag go on a single Rigidbody at the robot's root, and every
            // part below is a child of that root.
            root.AddComponent<Rigidbody>().With(rb => { rb.mass = mass; rb.drag = drag; rb.angularDrag = angularDrag; });
            root.AddComponent<Collider>().size = size;
            var drone = root.AddComponent<DroneExplorer>();
            drone.FormFactorDisplayName = name;
            drone.LoadoutDisplayName = loadout;
            // The two LEDs sit 0.2 up and 0.3 to either side of the centre; their order in this
            // array is the index passed to SetLEDColor.
            drone.LEDs = new[] { LED(root.transform, -0.3f), LED(root.transform, 0.3f) };
            Add<SensorTime>("Clock", root.transform);
            Add<SensorVelocity>("Velocity", root.transform);
            Add<SensorGoal>("GoalFinder", root.transform);
            // The front range sensor sits on the body's front face, half the depth forward: 0.5
            // for the quadcopter's 1-deep box and 1.3 for the rover's 2.6.
            Add<SensorDistance>("FrontRange", root.transform, 0, 0, size.z / 2).Orientation = SensorOrientations.RobotForward;
            return drone;
        }

        private static DroneLED LED(Transform parent, float x)
        {
            var led = Add<DroneLED>("LED", parent, x, 0.2f, 0);
            led.Light = led.gameObject.AddComponent<Light>();
            led.Rend = led.gameObject.AddComponent<MeshRenderer>();
            // Each LED starts with its own material whose emission is black.
            led.Rend.sharedMaterial = Material(("_EmissionColor", Color.black));
            return led;
        }

        /// <summary>
        /// Four propellers whose MaxForce lets them hold the robot at HoverSpeed under Earth's
        /// gravity, a gyroscope, and every sensor a flyer uses.
        /// </summary>
        public static DroneExplorer Quadcopter()
        {
            var drone = Body("Quadcopter", "Flight Sensors", 1, 0.5f, 2, new Vector3(1, 0.3f, 1));
            var root = drone.transform;
            foreach (var (x, z) in new[] { (-0.5f, 0.5f), (0.5f, 0.5f), (-0.5f, -0.5f), (0.5f, -0.5f) })
            {
                var prop = Add<Propeller>("Propeller", root, x, 0.15f, z);
                // 9.81 * 3 / 4 is about 7.36 per propeller, so the four together give about 29.4,
                // three times the weight of the 1-mass body under 9.81 gravity.
                prop.MaxForce = 9.81f * 3 / 4;
                prop.SndProp = prop.gameObject.AddComponent<AudioSource>();
                // The rotor is a child of the propeller and spins about its local Y axis.
                prop.Rotater = Add<RotateBehaviour>("Rotor", prop.transform).With(r => r.LocalAxis = RotateBehaviour.Axes.Y);
            }

            var gyro = Add<RobotGyroscope>("Gyroscope", root);
            gyro.Drone = drone;
            gyro.SndGyro = gyro.gameObject.AddComponent<AudioSource>();

            var accel = Add<SensorAccelerometer>("Accelerometer", root);
            // Reference points half a unit forward, up and right of the accelerometer give it its
            // three axes.
            accel.ForwardSensor = Go("Forward", accel.transform, 0, 0, 0.5f).transform;
            accel.UpSensor = Go("Up", accel.transform, 0, 0.5f, 0).transform;
            accel.RightSensor = Go("Right", accel.transform, 0.5f, 0, 0).transform;

            // The altimeter sits on the underside and points along gravity.
            Add<SensorDistance>("Altimeter", root, 0, -0.15f, 0).Orientation = SensorOrientations.WithGravity;
            var custom = Add<SensorDistance>("SideRange", root, 0.5f, 0, 0);
            custom.Orientation = SensorOrientations.Custom;
            custom.CustomOrientation = Go("Facing", custom.transform).transform;
            // The turn of 90 degrees about Y points the sensor's facing from +Z to +X, the side it
            // is mounted on.
            custom.CustomOrientation.localRotation = Quaternion.Euler(0, 90, 0);
            Add<SensorConicalDistance>("Cone", root, 0, 0, 0.5f);
            return Template(drone);
        }

        /// <summary>
        /// Four wheels (the front two steer), a booster thruster and a road-track sensor.
        /// </summary>
        public static DroneExplorer Rover()
        {
            var drone = Body("Rover", "Road Sensors", 10, 0.3f, 5, new Vector3(1.6f, 0.5f, 2.6f));
            var root = drone.transform;
            foreach (var (x, z) in new[] { (-0.9f, 1f), (0.9f, 1f), (-0.9f, -1f), (0.9f, -1f) })
            {
                var wheel = Add<RobotWheel>("Wheel", root, x, 0.1f, z);
                wheel.MaxFwdTorque = 20;
                wheel.MaxBwdTorque = 10;
                wheel.MaxBrake = 40;
                // Only the front wheels (z > 0) get a steering range of -30 to 30; for the rear
                // wheels both limits are 0.
                wheel.MinSteer = z > 0 ? -30 : 0;
                wheel.MaxSteer = z > 0 ? 30 : 0;
                wheel.WheelCenterAxis = wheel.transform;
                wheel.Wheel = wheel.gameObject.AddComponent<WheelCollider>().With(w => { w.radius = 0.4f; w.suspensionDistance = 0.3f; });
                wheel.Graphics = Go("Tyre", wheel.transform).transform;
                wheel.SndWhir = wheel.gameObject.AddComponent<AudioSource>();
            }

            var thruster = Add<Thruster>("Booster", root, 0, 0, -1.3f);
            thruster.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Material(("_EmissionColor", Color.black));
            thruster.ThrustEnd = Go("Nozzle", thruster.transform).transform;
            // Turned 180 degrees about Y, the nozzle faces backwards from the rear of the body at
            // z = -1.3.
            thruster.ThrustEnd.localRotation = Quaternion.Euler(0, 180, 0);
            thruster.FlameScaler = Go("Flame", thruster.ThrustEnd).transform;
            thruster.Light = thruster.ThrustEnd.gameObject.AddComponent<Light>().With(l => l.intensity = 2);
            thruster.SndThrust = thruster.gameObject.AddComponent<AudioSource>();

            // The road tracker sits under the body, 0.25 below the root.
            Add<SensorRoadTrack>("RoadTracker", root, 0, -0.25f, 0);
            return Template(drone);
        }

        private static DroneExplorer Template(DroneExplorer drone)
        {
            Engine.MakeTemplate(drone.gameObject);
            return drone;
        }
    }
}
