/*
 * Each test starts a race through the Game helper with a form factor, an arena, an AI name and
 * sometimes a race state. It then moves the simulation on with Engine frames or seconds and checks
 * what the race shows. The checks cover the race state, goals, LEDs, penalties and faults, and the
 * text on the results screen. Tests read shared state through DroneRace.Current,
 * GameSession.Session and the console text gathered in Game.Output.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRio.VirtualRobotRacing;
using GaldeRio.VirtualRobotRacing.Controllers;
using GaldeRio.VirtualRobotRacing.Robots;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace GaldeRio.Tests
{
    /// <summary>The race, AI loading, power and LEDs, faults and penalties.</summary>
    public class RaceTests
    {
        /// <summary>
        /// Only active status texts are returned, so an index counts visible lines only:
        /// ResultLines()[4] is the fifth line actually shown.
        /// </summary>
        private static string[] ResultLines() =>
            Object.FindObjectOfType<ResultsScreen>().TxtStatus.Where(t => t.gameObject.activeSelf).Select(t => t.text).ToArray();

        [Fact]
        public void ARaceRunsItsStartSequenceGoalsAndFinishToTheResults()
        {
            // The race is started at NotStarted so that the loop below sees every state from the
            // first one.
            var robot = Game.Race("Quadcopter", "SkyTower", "SampleAI", DroneRace.States.NotStarted);
            var race = DroneRace.Current;
            // The drone may not exist yet, so the test waits for it before checking that it sits
            // within 0.01 of the arena's spawn point.
            Game.Until(() => race.Drone != null);
            Assert.InRange(Vector3.Distance(race.Arena.DroneSpawnLocation.position, race.Drone.transform.position), 0, 0.01f);

            var changes = new List<(DroneRace.States state, int frame)>();
            Game.Until(() =>
            {
                // A pair is added only when the state differs from the last one recorded, so the
                // list holds one entry per transition, each with the frame on which it was first
                // seen.
                if (changes.Count == 0 || changes.Last().state != race.CurrState) changes.Add((race.CurrState, Engine.FrameCount));
                // The comparison uses the enum's declared order, so every state before Racing must
                // keep the race timer at exactly zero.
                if (race.CurrState < DroneRace.States.Racing) Assert.Equal(0, race.RaceTimer);
                return race.CurrState == DroneRace.States.Finished;
            });
            Assert.Equal(new[] { DroneRace.States.NotStarted, DroneRace.States.AwaitingPowerOn, DroneRace.States.AwaitingReady, DroneRace.States.Racing, DroneRace.States.Finished },
                changes.Select(c => c.state));
            // The wait from AwaitingPowerOn to AwaitingReady, and the wait from AwaitingReady to
            // Racing (next line), must each last between 50 and 60 frames.
            Assert.InRange(changes[2].frame - changes[1].frame, 50, 60);
            Assert.InRange(changes[3].frame - changes[2].frame, 50, 60);
            Assert.All(race.Goals, g => Assert.True(g.HasBeenHit));
            // SampleAI shows cyan after the first and third GoalAchieved signal, green after StartRacing and the second.
            Assert.Equal(LEDColors.Cyan, race.Drone.GetLEDColor(0));
            Assert.True(race.SndFinish.isPlaying);
            Assert.Null(race.Fault);

            // Once the race has finished, a further second must leave the timer unchanged and the
            // drone powered off.
            var time = race.RaceTimer;
            Engine.RunSeconds(1);
            Assert.Equal(time, race.RaceTimer);
            Assert.False(race.Drone.IsPoweredOn);

            Game.Run("space");
            Assert.Equal("Results", Engine.CurrentScene);
            Assert.Contains("Result: Complete", ResultLines());
            // No penalty was added in this race, so the session's overall time must equal the
            // frozen race timer to three decimals.
            Assert.Equal(time, GameSession.Session.Results.OverallTime.TotalSeconds, 3);
        }

        [Fact]
        public void OnlyTheCurrentGoalCounts()
        {
            var robot = Game.Race("Quadcopter", "SkyTower", "PassiveAI");
            var goals = DroneRace.Current.Goals;
            // Placing the robot on the second goal first must not count, because only the goal at
            // CurrentGoalIndex registers a hit.
            Game.Put(robot, goals[1].transform.position);
            Engine.RunSeconds(0.1f);
            Assert.False(goals[1].HasBeenHit);
            Assert.Equal(0, DroneRace.Current.CurrentGoalIndex);

            // Hitting goal 0 marks it and moves the index on to 1.
            Game.Put(robot, goals[0].transform.position);
            Engine.RunSeconds(0.1f);
            Assert.True(goals[0].HasBeenHit);
            Assert.Equal(1, DroneRace.Current.CurrentGoalIndex);
        }

        [Fact]
        public void TheChosenDllsStartupBuildsTheController()
        {
            var robot = Game.Race("Rover", "RoadCourse", "SampleAI", DroneRace.States.AwaitingPowerOn);
            Assert.IsAssignableFrom<RobotController>(robot.Controller);
            // The controller's full type name shows it was built from the type that SampleAI's
            // Startup returned, and Controller.Robot must point back at the same robot.
            Assert.Equal("SampleAI.SampleController", robot.Controller.GetType().FullName);
            Assert.Same(robot, robot.Controller.Robot);
        }

        [Theory]
        [InlineData("NoStartup", "Controller Assembly is missing Startup class")]
        [InlineData("NoCtorAI", "Controller class is missing parameterless constructor")]
        [InlineData("BadCtorAI", "Controller class failed to construct")]
        public void AnAIThatCannotBeBuiltIsReported(string ai, string message)
        {
            var robot = Game.Race("Quadcopter", "SkyTower", ai, DroneRace.States.AwaitingPowerOn);
            Assert.Contains(message, Game.Output.ToString());
            Assert.Null(robot.Controller);
            // Only the controller whose constructor throws costs time, one penalty of 15 seconds.
            // The two AIs whose controller cannot even be created add no penalty.
            Assert.Equal(ai == "BadCtorAI" ? new[] { 15f } : new float[0], DroneRace.Current.Penalties.Select(p => p.Penalty));
        }

        [Fact]
        public void PowerAndLEDs()
        {
            var robot = Game.Race("Quadcopter", "SkyTower", "PassiveAI");
            robot.SetLEDColor(1, LEDColors.Orange);
            Engine.Frame();
            Assert.Equal(LEDColors.Orange, robot.GetLEDColor(1));
            // LED 1 must light with the RGB value 255, 140, 0 for Orange, and the unset LED 0
            // stays black.
            Assert.Equal((Color)new Color32(255, 140, 0, 255), robot.LEDs[1].Light.color);
            Assert.Equal(Color.black, robot.LEDs[0].Light.color);

            // Powering off darkens the light but keeps the stored colour, so GetLEDColor still
            // returns Orange.
            robot.PowerOff();
            Engine.Frame();
            Assert.Equal(Color.black, robot.LEDs[1].Light.color);
            Assert.Equal(LEDColors.Orange, robot.GetLEDColor(1));

            // Placing the robot on each goal in list order finishes the race.
            foreach (var goal in DroneRace.Current.Goals)
            {
                Game.Put(robot, goal.transform.position);
                Engine.RunSeconds(0.1f);
            }

            Assert.Equal(DroneRace.States.Finished, DroneRace.Current.CurrState);
            robot.PowerOn();
            // Once the race has finished, PowerOn is refused and the robot stays off.
            Assert.False(robot.IsPoweredOn);
        }

        [Fact]
        public void PoweringOnEarlyIsAFaultThatFailsTheRaceAtItsFirstStep()
        {
            // EarlyAI powers on inside InitializeRobot. The race must record PoweredOnPrematurely
            // after a timer of a single fixed step, before any goal is hit.
            var robot = Game.Race("Quadcopter", "SkyTower", "EarlyAI", DroneRace.States.Finished);
            var race = DroneRace.Current;
            Assert.Equal(RaceFault.Types.PoweredOnPrematurely, race.Fault.Type);
            Assert.True(race.SndFault.isPlaying);
            Assert.Equal(Time.fixedDeltaTime, race.RaceTimer, 4);
            Assert.False(race.Goals[0].HasBeenHit);

            Game.Run("space");
            Assert.Equal("Result: Failed", ResultLines()[4]);
            Assert.Equal("Fault: The robot powered on before the Arena sent it an ArenaSignals.RobotsPowerOn signal.", ResultLines()[5]);
        }

        [Fact]
        public void ALeakedExceptionCosts15SecondsThenOneForEachRepeat()
        {
            Game.Race("Quadcopter", "SkyTower", "ThrowingAI", DroneRace.States.AwaitingPowerOn);
            // The test waits for three penalties: 15 seconds for the first leaked exception, then
            // 1 second for each repeat, all of type CodeException.
            Game.Until(() => DroneRace.Current.Penalties.Count >= 3);
            Assert.Equal(new[] { 15f, 1f, 1f }, DroneRace.Current.Penalties.Take(3).Select(p => p.Penalty));
            Assert.All(DroneRace.Current.Penalties, p => Assert.Equal(RacePenalty.Types.CodeException, p.Type));
            Assert.Contains("InvalidOperationException: sensor math went wrong", Game.Output.ToString());
        }

        [Fact]
        public void AHardCollisionCostsTimeOnlyWhileRacing()
        {
            var robot = Game.Race("Quadcopter", "SkyTower", "PassiveAI", DroneRace.States.NotStarted);
            // The assignment both captures the spawned drone and serves as the wait condition.
            Game.Until(() => robot = DroneRace.Current.Drone);
            Game.Put(robot, new Vector3(0, 3, 0));
            robot.Rb.velocity = new Vector3(0, -5, 0);
            Engine.RunSeconds(0.5f);
            Assert.Contains("Robot Collision:", Game.Output.ToString());
            // A drop from 3 m at 5 m/s before racing is only logged, and adds no penalty.
            Assert.Empty(DroneRace.Current.Penalties);

            Game.Until(() => DroneRace.Current.CurrState == DroneRace.States.Racing);
            // The impact threshold is lowered to 2 so that the same drop during Racing is certain
            // to exceed it.
            robot.ImpactDamageThreshold = 2;
            Game.Put(robot, new Vector3(0, 3, 0));
            robot.Rb.velocity = new Vector3(0, -5, 0);
            Engine.RunSeconds(0.5f);
            // The impulse is read back from the last "Robot Collision: " line in the log.
            var impulse = float.Parse(Game.Output.ToString().Split("Robot Collision: ").Last().Split('\n')[0]);
            Assert.True(impulse >= robot.ImpactDamageThreshold);
            var penalty = Assert.Single(DroneRace.Current.Penalties);
            Assert.Equal(RacePenalty.Types.Collision, penalty.Type);
            // The penalty is 5 seconds plus half the impulse, so an impulse of 3 costs 6.5
            // seconds.
            Assert.Equal(5 + impulse / 2, penalty.Penalty, 2);
        }

        [Fact]
        public void FaultAndPenaltyTexts()
        {
            var fault = new RaceFault(RaceFault.Types.PoweredOnPrematurely, 3725.5f);
            // 3725.5 seconds is 3600 + 120 + 5.5, which prints as 1:02:05 with the fraction
            // dropped. The undefined type 99 falls back to the unknown text and description.
            Assert.Equal("1:02:05: Powered On Prematurely Fault", fault.ToString());
            Assert.Equal("0:00:01: Unknown Fault", new RaceFault((RaceFault.Types)99, 1).ToString());
            Assert.Equal("This is an unknown error code.", new RaceFault((RaceFault.Types)99, 1).GetDescription());
            var penalty = new RacePenalty(RacePenalty.Types.Collision, 62, 2.5f);
            // A penalty prints its timestamp, its type and its time with one decimal, so 2.5 shows
            // as +2.5s and 15 as +15.0s.
            Assert.Equal("0:01:02: Collision (+2.5s)", penalty.ToString());
            Assert.StartsWith("The robot collided", penalty.GetDescription());
            Assert.Equal("0:00:00: Leaked Exception (+15.0s)", new RacePenalty(RacePenalty.Types.CodeException, 0, 15).ToString());
        }
    }
}
