/*
 * Runs a single race as a state machine stepped in FixedUpdate. It finds the arena, spawns the
 * chosen robot at the arena's spawn point, then moves through NotStarted, AwaitingPowerOn,
 * AwaitingReady, Racing and Finished. It sends the controller a signal at each change and waits
 * one second of physics time before each of the three start-up signals. While racing it times the
 * run and moves through the arena's goals in order, ending on the last goal or on any fault. Other
 * components report faults, penalties, exceptions and readiness through the static Current, and
 * once finished a Space press stores the results in the session and loads the Results scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRio.VirtualRobotRacing.Arenas;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GaldeRio.VirtualRobotRacing
{
    public class DroneRace : CSharpBehaviour
    {
        /// <summary>
        /// The single live race; a second DroneRace destroys its own object in Start, so the first
        /// one stays Current.
        /// </summary>
        public static DroneRace Current { get; private set; }

        /// <summary>
        /// Seconds left before the next start-up step; it is reset to 1 at each state change and
        /// counted down by fixed steps, e.g. about 50 steps at 0.02 seconds each.
        /// </summary>
        private float WaitTimer;
        /// <summary>
        /// Set by NotifyReady only during AwaitingReady; a ready report in any other state is
        /// dropped.
        /// </summary>
        private bool DroneIsReady;
        /// <summary>
        /// Counts how often each exception text has been seen, so that the first occurrence can be
        /// charged more.
        /// </summary>
        private Dictionary<string, int> ExceptionTypes;

        public Arena Arena { get; private set; }
        public DroneExplorer Drone { get; private set; }

        public GoalPoint[] Goals
        {
            get { return this.Arena.Goals; }
        }

        public int CurrentGoalIndex { get; private set; }

        /// <summary>
        /// Null once the index has passed the last goal, which marks the end of the course.
        /// </summary>
        public GoalPoint CurrentGoal
        {
            get
            {
                if (this.CurrentGoalIndex >= 0 && this.CurrentGoalIndex < this.Goals.Length)
                    return this.Goals[this.CurrentGoalIndex];
                return null;
            }
        }

        public States CurrState { get; private set; }

        public float RaceTimer { get; private set; }
        public RaceFault Fault { get; private set; }
        public List<RacePenalty> Penalties { get; private set; }

        public AudioSource SndFault;
        public AudioSource SndPenalty;
        public AudioSource SndReady;
        public AudioSource SndStart;
        public AudioSource SndFinish;

        public void Start()
        {
            if (Current != null && Current != this)
            {
                Destroy(this.gameObject);
                return;
            }

            Current = this;

            this.CurrState = States.NotStarted;
            this.WaitTimer = 1;
            this.RaceTimer = 0;
            this.Fault = null;
            this.Penalties = new List<RacePenalty>();
            this.ExceptionTypes = new Dictionary<string, int>();
        }

        public void Update()
        {
            // Results are handed over only after the race is Finished and Space is pressed.
            if (this.CurrState == States.Finished)
            {
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    var results = new RaceResults();
                    results.OverallTime = TimeSpan.FromSeconds(this.RaceTimer);
                    results.DistanceTraveled = this.Drone.TotalDistTraveled;
                    results.AvgSpeed = this.Drone.TotalDistTraveled / this.RaceTimer;
                    results.Fault = this.Fault;
                    results.Penalties = this.Penalties.ToArray();
                    session.Results = results;
                    SceneManager.LoadScene("Results");
                }
            }
        }

        public void FixedUpdate()
        {
            // Each NotStarted step does at most one thing, in order: find the arena, then spawn
            // the robot, then count down.
            if (this.CurrState == States.NotStarted)
            {
                if (this.Arena == null)
                {
                    this.Arena = FindObjectOfType<Arena>();
                }
                else if (this.Drone == null)
                {
                    var dronePrefab = session.DronePrefabs[session.ChosenDroneIndex];
                    var go = Instantiate(dronePrefab.Prefab.gameObject);
                    // Detached with unit scale so the robot takes the spawn point's world position
                    // and rotation at its prefab size.
                    go.transform.parent = null;
                    go.transform.localScale = Vector3.one;
                    go.transform.position = this.Arena.DroneSpawnLocation.position;
                    go.transform.rotation = this.Arena.DroneSpawnLocation.rotation;
                    this.Drone = go.GetComponent<DroneExplorer>();
                }
                else
                {
                    // Powering on before the RobotsPowerOn signal is a PoweredOnPrematurely fault, and this is
                    // checked every step until the state advances.
                    if (this.Drone.IsPoweredOn)
                    {
                        this.ActivateFault(RaceFault.Types.PoweredOnPrematurely);
                    }

                    if (this.WaitTimer > 0)
                    {
                        this.WaitTimer -= Time.fixedDeltaTime;
                    }
                    else
                    {
                        // After one second the controller is told to power on; from this state on,
                        // being powered is no longer a fault.
                        this.Drone.ContConn.ReceiveSignal(ArenaSignals.RobotsPowerOn);
                        this.WaitTimer = 1;
                        this.CurrState = States.AwaitingPowerOn;
                        this.SndReady.Play();
                    }
                }
            }
            else if (this.CurrState == States.AwaitingPowerOn)
            {
                // Nothing advances until the controller powers the robot on; then one more second
                // passes before readiness is requested.
                if (this.Drone.IsPoweredOn)
                {
                    if (this.WaitTimer > 0)
                    {
                        this.WaitTimer -= Time.fixedDeltaTime;
                    }
                    else
                    {
                        this.Drone.ContConn.ReceiveSignal(ArenaSignals.RequestReadyStatus);
                        this.WaitTimer = 1;
                        this.CurrState = States.AwaitingReady;
                        this.SndReady.Play();
                    }
                }
            }
            else if (this.CurrState == States.AwaitingReady)
            {
                if (this.DroneIsReady)
                {
                    if (this.WaitTimer > 0)
                    {
                        this.WaitTimer -= Time.fixedDeltaTime;
                    }
                    else
                    {
                        // Racing starts one second after the robot reports ready, and RaceTimer
                        // counts from the next step.
                        this.Drone.ContConn.ReceiveSignal(ArenaSignals.StartRacing);
                        this.CurrState = States.Racing;
                        this.SndStart.Play();
                    }
                }
            }
            else if (this.CurrState == States.Racing)
            {
                this.RaceTimer += Time.fixedDeltaTime;

                // The goal index moves on by at most one per step.
                if (this.CurrentGoal != null)
                {
                    if (this.CurrentGoal.HasBeenHit)
                    {
                        this.CurrentGoalIndex++;
                    }
                }

                // The race ends on the last goal or on any fault; the finish sound plays only when
                // all goals are passed with no fault.
                if (this.CurrentGoalIndex >= this.Goals.Length || this.Fault != null)
                {
                    if (this.CurrentGoalIndex >= this.Goals.Length && this.Fault == null)
                    {
                        this.SndFinish.Play();
                    }

                    this.CurrState = States.Finished;
                    this.Drone.ContConn.ReceiveSignal(ArenaSignals.RobotsPowerOff);
                }
            }

            // Any power-on outside the start-to-race window gets the RobotsPowerOff signal again on every
            // step.
            if (this.CurrState < States.AwaitingPowerOn || this.CurrState >= States.Finished)
            {
                if (this.Drone != null && this.Drone.IsPoweredOn)
                {
                    this.Drone.ContConn.ReceiveSignal(ArenaSignals.RobotsPowerOff);
                }
            }
        }

        /// <summary>
        /// A later fault replaces an earlier one, and the stored time is the race time when the
        /// fault happened; the sound is not restarted while it is still playing.
        /// </summary>
        public void ActivateFault(RaceFault.Types faultTp)
        {
            if (!this.SndFault.isPlaying)
            {
                this.SndFault.Play();
            }

            this.Fault = new RaceFault(faultTp, this.RaceTimer);
        }

        /// <summary>
        /// The key is the full exception text, including its stack trace, so the first occurrence
        /// costs 15 and each repeat of the same text costs 1.
        /// </summary>
        public void PenalizeException(Exception e)
        {
            var msg = e.ToString();
            if (this.ExceptionTypes.ContainsKey(msg))
            {
                this.ExceptionTypes[msg]++;
                this.Penalize(RacePenalty.Types.CodeException, 1f);
            }
            else
            {
                this.ExceptionTypes.Add(msg, 1);
                this.Penalize(RacePenalty.Types.CodeException, 15f);
            }

            Debug.LogException(e);
        }

        /// <summary>
        /// A penalty of a type already recorded is added again only when the new penalty allows
        /// multiples; otherwise it is dropped without sound.
        /// </summary>
        public void Penalize(RacePenalty.Types penaltyTp, float timeToPenalize)
        {
            var newPenalty = new RacePenalty(penaltyTp, this.RaceTimer, timeToPenalize);

            if (this.Penalties.Any(u => u.Type == penaltyTp))
            {
                if (!newPenalty.CanHaveMultiple())
                {
                    return;
                }
            }

            if (!this.SndPenalty.isPlaying)
            {
                this.SndPenalty.Play();
            }

            this.Penalties.Add(newPenalty);
        }

        public void NotifyReady(DroneExplorer drone)
        {
            if (this.CurrState == States.AwaitingReady)
            {
                this.DroneIsReady = true;
            }
        }

        /// <summary>
        /// Declaration order matters, because checks such as CurrState &lt; Finished compare states
        /// by their position.
        /// </summary>
        public enum States
        {
            NotStarted,
            AwaitingPowerOn,
            AwaitingReady,
            Racing,
            Finished
        }
    }
}
