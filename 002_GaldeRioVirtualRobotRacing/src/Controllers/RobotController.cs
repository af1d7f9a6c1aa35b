/*
 * Base class for a robot AI that is driven one tick at a time. A robot is attached through
 * SetRobot. After that, each Update call runs InitializeRobot on the first pass, handles at most
 * one queued arena signal, and then calls UpdateRobot. ReceiveSignal only buffers signals in a
 * first-in, first-out queue, so they are handled later, in arrival order, inside Update.
 */
using System.Collections.Generic;
using GaldeRio.VirtualRobotRacing.Arenas;
using GaldeRio.VirtualRobotRacing.Robots;

namespace GaldeRio.VirtualRobotRacing.Controllers
{
    public abstract class RobotController
    {
        /// <summary>
        /// Set on the first Update that finds a robot attached, so InitializeRobot runs once per
        /// controller instance even if SetRobot later replaces the robot.
        /// </summary>
        private bool IsInitialized;

        public IRobotExplorer Robot { get; private set; }

        private Queue<ArenaSignals> ArenaSignalQueue;



        protected RobotController()
        {
            Robot = null;
            IsInitialized = false;
            ArenaSignalQueue = new Queue<ArenaSignals>();
        }



        protected abstract void InitializeRobot();

        protected abstract void UpdateRobot();

        protected abstract void ProcessSignalFromArena(ArenaSignals signal);




        internal void SetRobot(IRobotExplorer robot)
        {
            Robot = robot;
        }

        internal void Update()
        {
            // Until a robot is attached, Update does nothing, and any signals received in the
            // meantime stay queued.
            if (Robot == null)
            {
                return;
            }

            if (!IsInitialized)
            {
                InitializeRobot();
                IsInitialized = true;
            }

            // Only one signal is dequeued per call. Three queued signals take three Update calls
            // to handle, and UpdateRobot runs after each one.
            if (ArenaSignalQueue.Count > 0)
            {
                ProcessSignalFromArena(ArenaSignalQueue.Dequeue());
            }

            UpdateRobot();
        }

        internal void ReceiveSignal(ArenaSignals signal)
        {
            ArenaSignalQueue.Enqueue(signal);
        }
    }
}
