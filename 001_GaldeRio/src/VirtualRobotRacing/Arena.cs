/*
 * Sets up the physics of the race scene for the chosen drone and arena. Start applies global
 * gravity and stores the drag coefficient, using a simulation-option override where one exists and
 * the ArenaPreview defaults otherwise.
 */
using GaldeRio.VirtualRobotRacing.Arenas;
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    public class Arena : CSharpBehaviour, IArena
    {
        /// <summary>
        /// The layer of the arena's geometry, the only layer that the distance sensors and
        /// CinematicCamera's line-of-sight tests hit.
        /// </summary>
        public const int ArenaLayer = 15;

        public GoalPoint[] Goals;
        public Transform DroneSpawnLocation;

        /// <summary>
        /// Set in Start from an atmosphere density value, either the override or the arena default.
        /// </summary>
        public float AtmoDragCoefficient;

        public void Start()
        {
            // Requires SimOptions to be set before this scene loads. Physics.gravity is global, so
            // the value stays in effect after this arena is gone.
            if(this.session.SimOptions.GravityOverride.HasValue)
            {
                Physics.gravity = this.session.SimOptions.GravityOverride.Value;
            }
            else
            {
                Physics.gravity = session.DronePrefabs[this.session.ChosenDroneIndex].Arenas[this.session.ChosenArenaIndex].Gravity;
            }

            if(this.session.SimOptions.AtmoDensityOverride.HasValue)
            {
                this.AtmoDragCoefficient = this.session.SimOptions.AtmoDensityOverride.Value;
            }
            else
            {
                this.AtmoDragCoefficient = session.DronePrefabs[this.session.ChosenDroneIndex].Arenas[this.session.ChosenArenaIndex].AtmoDensity;
            }
        }

        public void Update()
        {
        }
    }
}
