/*
 * Holds a finished race's time, distance, average speed, fault and penalties; DroneRace stores
 * these in the session before loading the results scene.
 */
using System;

namespace GaldeRio.VirtualRobotRacing
{
    public class RaceResults
    {
        public TimeSpan OverallTime;
        public double AvgSpeed;
        public double DistanceTraveled;
        public RaceFault Fault;
        public RacePenalty[] Penalties;
    }
}
