/*
 * Pairs a robot with a controller, attaches the robot to it, and forwards update calls and arena
 * signals to the controller's internal methods.
 */
using System;
using GaldeRio.VirtualRobotRacing.Arenas;
using GaldeRio.VirtualRobotRacing.Robots;

namespace GaldeRio.VirtualRobotRacing.Controllers
{
    public class RobotControllerConnection
    {
        private readonly IRobotExplorer Robot;
        private readonly RobotController Controller;



        public RobotControllerConnection(IRobotExplorer robot, RobotController controller)
        {
            // A null robot or controller throws NullReferenceException before any field is
            // assigned.
            if (robot == null || controller == null)
            {
                throw new NullReferenceException();
            }

            Robot = robot;
            Controller = controller;
            // Attaching here lets the controller's Update do work from the first forwarded call
            // onward.
            Controller.SetRobot(robot);
        }



        public void Update()
        {
            Controller.Update();
        }

        public void ReceiveSignal(ArenaSignals signal)
        {
            Controller.ReceiveSignal(signal);
        }
    }
}
