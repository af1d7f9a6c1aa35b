/*
 * Runs one robot in a race. At start it gathers the propellers, thrusters, wheels, gyroscope and
 * sensors found among its child objects and hands each part this robot and its position in its
 * list. It then loads the chosen controller assembly and builds the controller and its connection
 * through that assembly's Startup class. Each physics step scales body drag by the arena's
 * atmosphere coefficient, lets the controller connection update, and adds travelled distance while
 * DroneRace.Current is in its Racing state. Exceptions from the controller's constructor, its
 * connection and its updates are reported to DroneRace.Current as penalties, and hard collisions
 * while racing add collision penalties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GaldeRio.VirtualRobotRacing.Arenas;
using GaldeRio.VirtualRobotRacing.Controllers;
using GaldeRio.VirtualRobotRacing.Robots;
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    public class DroneExplorer : CSharpBehaviour, IRobotExplorer
    {
        /// <summary>
        /// Impulse magnitude at or above which a collision is penalized while racing; it also
        /// divides the impulse in the penalty time, so with the default 1 an impulse of 3 costs 5 +
        /// 3 = 8.
        /// </summary>
        public float ImpactDamageThreshold = 1f;

        private Assembly ControllerAssembly;
        private IDroneSensor[] Sensors;
        private Propeller[] Propellers;
        private Thruster[] Thrusters;
        private RobotWheel[] Wheels;
        private RobotGyroscope Gyro;
        /// <summary>
        /// Position where distance was last added; set in Start and updated only while racing.
        /// </summary>
        private Vector3 LastPos;
        /// <summary>
        /// The rigidbody's drag as read in Start; FixedUpdate scales this base value and not the
        /// current drag, so the scaling does not compound from step to step.
        /// </summary>
        private float StartDrag;

        public string FormFactorDisplayName;
        public string LoadoutDisplayName;

        public Arena Arena { get; private set; }
        public Rigidbody Rb { get; private set; }

        public RobotController Controller;
        public RobotControllerConnection ContConn { get; private set; }

        public DroneLED[] LEDs;

        public int NumSensors
        {
            get { return this.Sensors.Length; }
        }

        public IRobotGyroscope Gyroscope
        {
            get { return this.Gyro; }
        }

        public int NumPropellers
        {
            get { return this.Propellers.Length; }
        }

        public int NumThrusters
        {
            get { return this.Thrusters.Length; }
        }

        public int NumWheels
        {
            get { return this.Wheels.Length; }
        }

        public bool IsPoweredOn { get; private set; }

        public int NumLEDs
        {
            get { return this.LEDs.Length; }
        }

        public double TotalDistTraveled { get; private set; }

        public void Start()
        {
            // FixedUpdate reads Rb and Arena on every step, so both are resolved here first.
            this.Rb = this.gameObject.GetComponent<Rigidbody>();
            this.Gyro = this.gameObject.GetComponentInChildren<RobotGyroscope>();

            if (this.Arena == null)
            {
                this.Arena = FindObjectOfType<Arena>();
            }

            this.Propellers = this.gameObject.GetComponentsInChildren<Propeller>();

            for (var x = 0; x < this.Propellers.Length; x++)
            {
                // Each part receives this robot and its position in the array, which is the same
                // index that GetPropeller and the other getters take.
                this.Propellers[x].ApplyDrone(this, x);
            }

            this.Thrusters = this.gameObject.GetComponentsInChildren<Thruster>();

            for (var x = 0; x < this.Thrusters.Length; x++)
            {
                this.Thrusters[x].ApplyDrone(this, x);
            }

            this.Wheels = this.gameObject.GetComponentsInChildren<RobotWheel>();

            for (var x = 0; x < this.Wheels.Length; x++)
            {
                this.Wheels[x].ApplyDrone(this, x);
            }

            var sensors = new List<IDroneSensor>();

            // Sensors are found by testing every CSharpBehaviour under this object against
            // IDroneSensor, since any behaviour type can be a sensor by implementing it.
            foreach (var behav in this.gameObject.GetComponentsInChildren<CSharpBehaviour>())
            {
                if (behav is IDroneSensor)
                {
                    sensors.Add((IDroneSensor) behav);
                }
            }

            this.Sensors = sensors.ToArray();

            for (var x = 0; x < this.Sensors.Length; x++)
            {
                this.Sensors[x].ApplyDrone(this, x);
            }

            // The path comes from the session's chosen entry, and the Startup type is looked up
            // under a namespace named after the file, e.g. a path ending in MyBot.dll needs a type
            // MyBot.Startup.
            var assemblyName = session.AiAssemblyNames[session.ChosenAiAssembly];

            this.ControllerAssembly = Assembly.LoadFile(assemblyName);
            var startupType = this.ControllerAssembly.GetType(Path.GetFileNameWithoutExtension(assemblyName) + ".Startup");
            if (startupType == null)
                throw new Exception("Controller Assembly is missing Startup class");

            // Startup is built through its parameterless constructor and only tells which type to
            // use as the controller.
            var startup = (IStartup) startupType.GetConstructor(new Type[0]).Invoke(null);
            var controllerType = startup.GetRobotControllerType();
            var parameterlessConstructor = controllerType.GetConstructor(new Type[0]);
            if (parameterlessConstructor == null)
                throw new Exception("Controller class is missing parameterless constructor");

            // An exception from the controller's constructor is charged as a penalty; Controller
            // then stays null and the check below ends Start with an exception.
            try
            {
                this.Controller = (RobotController) parameterlessConstructor.Invoke(null);
            }
            catch (Exception ex)
            {
                DroneRace.Current.PenalizeException(ex);
            }

            if (this.Controller == null)
                throw new Exception("Controller class failed to construct");

            // A failing connection constructor is penalized the same way and leaves ContConn
            // unset.
            try
            {
                this.ContConn = new RobotControllerConnection(this, this.Controller);
            }
            catch (Exception ex)
            {
                DroneRace.Current.PenalizeException(ex);
            }

            // Distance tracking starts from the spawn position with a zero total.
            this.LastPos = this.transform.position;
            this.TotalDistTraveled = 0;
            this.StartDrag = this.Rb.drag;
        }

        public void OnDestroy()
        {
        }

        public void FixedUpdate()
        {
            // Recomputed every step from the base drag, so a change to the arena's coefficient
            // takes effect at once; e.g. base drag 0.5 and coefficient 2 give drag 1.
            this.Rb.drag = this.Arena.AtmoDragCoefficient * this.StartDrag;

            if (this.Controller != null)
            {
                // An exception during the controller's update is penalized and does not stop the
                // rest of this physics step.
                try
                {
                    this.ContConn.Update();
                }
                catch (Exception ex)
                {
                    DroneRace.Current.PenalizeException(ex);
                }
            }

            if (DroneRace.Current != null && DroneRace.Current.CurrState == DroneRace.States.Racing)
            {
                // Adds the straight-line length between the last recorded position and this one,
                // so the total is a sum of per-step segments.
                var diff = this.transform.position - this.LastPos;
                this.TotalDistTraveled += diff.magnitude;
                this.LastPos = this.transform.position;
            }
        }

        /// <summary>
        /// Looks the arena up whenever it is not yet set, so this works even before Start has found
        /// it.
        /// </summary>
        public IArena GetArena()
        {
            if (this.Arena == null)
            {
                this.Arena = FindObjectOfType<Arena>();
            }

            return this.Arena;
        }

        /// <summary>
        /// Only RobotIsReady has an effect; every other signal is ignored here.
        /// </summary>
        public void SendSignalToArena(ArenaSignals signal)
        {
            if (signal == ArenaSignals.RobotIsReady)
            {
                DroneRace.Current.NotifyReady(this);
            }
        }

        public IRobotSensor GetSensor(int index)
        {
            return this.Sensors[index];
        }

        public IRobotPropeller GetPropeller(int index)
        {
            return this.Propellers[index];
        }

        public IRobotThruster GetThruster(int index)
        {
            return this.Thrusters[index];
        }

        public IRobotWheel GetWheel(int index)
        {
            return this.Wheels[index];
        }

        /// <summary>
        /// Only the race's current goal counts, so touching a later goal or one already passed does
        /// nothing and goals must be hit in order.
        /// </summary>
        public void OnTriggerEnter(Collider other)
        {
            var goalpoint = other.gameObject.GetComponent<GoalPoint>();
            if (goalpoint != null)
            {
                if (goalpoint == DroneRace.Current.CurrentGoal)
                {
                    goalpoint.Hit(this);
                }
            }
        }

        /// <summary>
        /// Power can only be switched on while the race is not yet Finished; after that the call
        /// has no effect.
        /// </summary>
        public void PowerOn()
        {
            if (!this.IsPoweredOn)
            {
                if (DroneRace.Current.CurrState < DroneRace.States.Finished)
                {
                    this.IsPoweredOn = true;
                }
            }
        }

        public void PowerOff()
        {
            if (this.IsPoweredOn)
            {
                this.IsPoweredOn = false;
            }
        }

        /// <summary>
        /// Reports motion when any propeller spins, any thruster pushes, or any gyro torque axis
        /// exceeds 0.01 in magnitude; null part arrays are skipped, so this can be called before
        /// Start.
        /// </summary>
        public bool AreAnyPartsMoving()
        {
            if (this.Propellers != null)
            {
                for (var x = 0; x < this.Propellers.Length; x++)
                {
                    if (this.Propellers[x].CurrentSpeed > 0)
                    {
                        return true;
                    }
                }
            }

            if (this.Thrusters != null)
            {
                for (var x = 0; x < this.Thrusters.Length; x++)
                {
                    if (this.Thrusters[x].CurrentThrustAmount > 0)
                    {
                        return true;
                    }
                }
            }

            if (this.Gyro != null)
            {
                if (Math.Abs(this.Gyro.PitchTorqueX) > 0.01f)
                {
                    return true;
                }

                if (Math.Abs(this.Gyro.YawTorqueY) > 0.01f)
                {
                    return true;
                }

                if (Math.Abs(this.Gyro.RollTorqueZ) > 0.01f)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts sensors assignable to T, so asking for a base sensor interface also counts every
        /// sensor that derives from it.
        /// </summary>
        public int GetSensorCount<T>() where T : IRobotSensor
        {
            var countSoFar = 0;

            for (var x = 0; x < this.Sensors.Length; x++)
            {
                if (this.Sensors[x] is T)
                {
                    countSoFar++;
                }
            }

            return countSoFar;
        }

        /// <summary>
        /// index counts only sensors of type T, in array order; e.g. with sensors [A, B, C] where A
        /// and C are T, index 1 returns C, and an index past the last match throws
        /// IndexOutOfRangeException.
        /// </summary>
        public T GetSensor<T>(int index = 0) where T : IRobotSensor
        {
            var countSoFar = 0;

            for (var x = 0; x < this.Sensors.Length; x++)
            {
                if (this.Sensors[x] is T)
                {
                    if (countSoFar == index)
                    {
                        return (T) this.Sensors[x];
                    }

                    countSoFar++;
                }
            }

            throw new IndexOutOfRangeException("Index [" + index + "] is invalid for type " + typeof(T).Name +
                                               " on this robot.");
        }

        public LEDColors GetLEDColor(int index)
        {
            return this.LEDs[index].CurrentColor;
        }

        public void SetLEDColor(int index, LEDColors col)
        {
            this.LEDs[index].SetColor(col);
        }

        /// <summary>
        /// Impulses under 0.0005 are ignored and larger ones are logged; at or above the threshold
        /// while racing they add a penalty of 5 plus impulse over threshold, e.g. impulse 2 with
        /// threshold 1 gives 7.
        /// </summary>
        public void OnCollisionEnter(Collision collision)
        {
            var impulse = collision.impulse.magnitude;

            if (impulse >= 0.0005f)
            {
                Debug.Log("Robot Collision: " + impulse.ToString("0.000"));

                if (impulse >= this.ImpactDamageThreshold)
                {
                    if (DroneRace.Current.CurrState == DroneRace.States.Racing)
                    {
                        DroneRace.Current.Penalize(RacePenalty.Types.Collision,
                            5 + impulse / this.ImpactDamageThreshold);
                    }
                }
            }
        }

        /// <summary>
        /// Sensor parts implement this so Start can hand them this robot and their index in the
        /// sensor list.
        /// </summary>
        public interface IDroneSensor : IRobotSensor
        {
            void ApplyDrone(DroneExplorer drone, int index);
        }
    }
}
