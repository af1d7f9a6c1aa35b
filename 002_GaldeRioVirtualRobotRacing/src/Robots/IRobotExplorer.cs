using GaldeRio.VirtualRobotRacing.Arenas;

namespace GaldeRio.VirtualRobotRacing.Robots
{
    /// <summary>
    /// The robot as its controller sees it. Parts are reached by zero-based index, up to the
    /// matching count minus one.
    /// </summary>
    public interface IRobotExplorer
    {
        // Power controls
        bool IsPoweredOn { get; }

        void PowerOn();
        void PowerOff();


        // Arena communications
        IArena GetArena();

        void SendSignalToArena(ArenaSignals signal);


        // LEDs
        int NumLEDs { get; }

        LEDColors GetLEDColor(int index);

        void SetLEDColor(int index, LEDColors col);



        /// <summary>
        /// Gets the total number of this type of sensor on the robot.
        /// </summary>
        int NumSensors { get; }

        /// <summary>
        /// Explicitly gets the robot sensor without trying to cast to specific
        /// derived sensor types. Sometimes this is useful if the user code is not
        /// referencing the base project due to some symbol conflict.
        /// </summary>
        IRobotSensor GetSensor(int index);

        /// <summary>
        /// The number of sensors on the robot of the type T. This is the rough
        /// equivalent of NumSensors except it is able to filter out the subset
        /// of sensor of a specific type, such as only GyroscopeSensors.
        /// </summary>
        int GetSensorCount<T>() where T : IRobotSensor;

        /// <summary>
        /// Safely gets a sensor of the type T with the specified index. This is
        /// similar to accessing the list of sensors directly except when a
        /// specific type is given, it will return only that subset of sensors and
        /// their index. For example, If one wishes to get a list of
        /// accelerometers, the index of which would start at 0 and count up to
        /// GetSensorCount<IAccelerometerSensor>() - 1.
        /// </summary>
        T GetSensor<T>(int index = 0) where T : IRobotSensor;


        // Gyroscopes
        IRobotGyroscope Gyroscope { get; }



        // Props

        int NumPropellers { get; }

        /// <summary>
        /// Gets the robot's propeller object that allows the controller to setup
        /// the propeller's target speed.
        /// </summary>
        IRobotPropeller GetPropeller(int index);




        // Thrusters

        /// <summary>
        /// The total number of thrusters.
        /// </summary>
        int NumThrusters { get; }

        /// <summary>
        /// Gets the robot's thruster object that allows the controller to setup
        /// the thruster's target thrusting force.
        /// </summary>
        IRobotThruster GetThruster(int index);




        // Wheels

        /// <summary>
        /// The total number of wheels.
        /// </summary>
        int NumWheels { get; }

        /// <summary>
        /// Gets the robot's wheel object that allows the controller to setup the
        /// wheel's target drive, brake, and steering torques.
        /// </summary>
        IRobotWheel GetWheel(int index);


        /// <summary>
        /// Tells whether any part is moving. Moving before StartRacing counts as a MovedBeforeStart
        /// fault.
        /// </summary>
        bool AreAnyPartsMoving();
    }
}
