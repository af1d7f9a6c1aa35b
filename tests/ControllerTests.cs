/*
 * Checks how a RobotControllerConnection drives a RobotController. A controller that records every
 * call shows the order. Signals received before any update wait in a queue. Each Update first
 * initializes once, then handles at most one queued signal, then calls UpdateRobot. A connection
 * built with no robot throws before it binds or runs the controller.
 */
using System;
using System.Collections.Generic;
using GaldeRio.VirtualRobotRacing;
using GaldeRio.VirtualRobotRacing.Arenas;
using GaldeRio.VirtualRobotRacing.Controllers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GaldeRio.Tests
{
    public class ControllerTests
    {
        class RecordingController : RobotController
        {
            public readonly List<string> Log = new List<string>();
            protected override void InitializeRobot() => Log.Add("init");
            protected override void UpdateRobot() => Log.Add("update");
            protected override void ProcessSignalFromArena(ArenaSignals signal) => Log.Add(signal.ToString());
        }

        [Fact]
        public void InitializesOnceThenHandlesOneQueuedSignalPerUpdateInOrder()
        {
            Engine.Reset();
            var robot = new GameObject("robot").AddComponent<DroneExplorer>();
            var controller = new RecordingController();
            var connection = new RobotControllerConnection(robot, controller);

            connection.ReceiveSignal(ArenaSignals.RobotsPowerOn);
            connection.ReceiveSignal(ArenaSignals.RequestReadyStatus);
            // Receiving a signal only queues it: the controller sees nothing until the first
            // Update.
            Assert.Empty(controller.Log);

            connection.Update();
            connection.Update();
            connection.Update();

            Assert.Same(robot, controller.Robot);
            // Traced: the first Update gives init, the first signal and update; the second gives
            // the second signal and update; the third finds the queue empty and gives only update.
            Assert.Equal(new[] { "init", "RobotsPowerOn", "update", "RequestReadyStatus", "update", "update" }, controller.Log);
        }

        [Fact]
        public void WithoutARobotNothingIsBoundAndNothingRuns()
        {
            var controller = new RecordingController();
            Assert.Throws<NullReferenceException>(() => new RobotControllerConnection(null, controller));
            // The constructor fails before it sets Robot, so the controller stays unbound and its
            // log stays empty.
            Assert.Null(controller.Robot);
            Assert.Empty(controller.Log);
        }
    }
}
