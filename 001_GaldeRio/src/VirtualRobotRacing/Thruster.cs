/*
 * Turns a requested thrust fraction into a physics force on the bound drone, and drives the flame,
 * light, emission and sound from the smoothed level. ApplyDrone must bind the drone before
 * FixedUpdate runs. FixedUpdate clamps the target, eases the current level toward it and applies
 * force; Update only reads that level for visuals.
 */
using GaldeRio.VirtualRobotRacing.Robots;

using UnityEngine;


namespace GaldeRio.VirtualRobotRacing
{
    /// <summary>
    /// A drone thruster: a fixed nozzle whose force pushes against ThrustEnd's forward.
    /// </summary>
    public class Thruster : CSharpBehaviour, IRobotThruster
    {
        /// <summary>
        /// Drone associated with this thruster.
        /// </summary>
        public DroneExplorer Drone { get; private set; }
        public IRobotExplorer Robot => Drone;

        public int PropellerIndex { get; private set; }
        public double MaxThrust => MaxThrustAmt;
        public double CurrentThrustAmount { get; private set; }
        public double TargetThrustAmount { get; set; }

        public float MaxThrustAmt = 100;
        public Transform ThrustEnd;

        Renderer Rend;
        Material Material;
        Color FullEms;

        public Light Light;
        float MaxLightIntensity;

        public Transform FlameScaler;

        public AudioSource SndThrust;

        public void Start()
        {
            Rend = gameObject.GetComponent<Renderer>();
            // The material is copied so the emission changes affect only this thruster's renderer.
            Material = Object.Instantiate(Rend.sharedMaterial);
            Rend.sharedMaterial = Material;
            Material.SetColor("_EmissionColor", new Color(0, 0, 0, 0));

            // The light's starting intensity is the full-thrust value that Update scales from.
            MaxLightIntensity = Light.intensity;
        }

        public void FixedUpdate()
        {
            // The target is a fraction of MaxThrust kept within 0 to 1; an unpowered drone is
            // forced to 0.
            if (Drone.IsPoweredOn)
            {
                TargetThrustAmount = System.Math.Max(0, System.Math.Min(1, TargetThrustAmount));
            }
            else
            {
                TargetThrustAmount = 0;
            }


            // Scale up/down asymptotically
            var diff = System.Math.Max(-0.1, System.Math.Min(0.1, TargetThrustAmount - CurrentThrustAmount));
            // The level climbs at most 0.02 per step at 0.02 s steps until it is within 0.1 of the
            // target, then closes 20% of the remaining gap each step.
            CurrentThrustAmount += diff * Time.fixedDeltaTime * 10.0D;

            // Apply Thrust
            if (CurrentThrustAmount > 0.001)
            {
                // The force pushes against ThrustEnd.forward at ThrustEnd's position, so an
                // off-centre thruster also turns the drone.
                Drone.Rb.AddForceAtPosition(
                    ThrustEnd.forward * -(float)(CurrentThrustAmount * MaxThrust),
                    ThrustEnd.position,
                    ForceMode.Force
                );
            }
        }

        public void Update()
        {
            float displayThrust = 0;
            if (CurrentThrustAmount > 0.01)
            {
                // Any level above 0.01 shows at least 0.2, so weak thrust still shows a flame.
                displayThrust = Mathf.Clamp((float)CurrentThrustAmount, 0.2f, 1f);
            }

            // Adds 10% flicker: at 0.5 the scale falls between 0.45 and 0.55 if NextDouble returns
            // values from 0 to 1.
            var flameScale = (float)(displayThrust + session.Random.NextDouble() * (displayThrust * 0.2) - (displayThrust * 0.1));

            FlameScaler.localScale = Vector3.one * flameScale;
            Light.intensity = displayThrust * MaxLightIntensity;
            Material.SetColor("_EmissionColor", new Color(displayThrust, displayThrust, displayThrust, 1f));

            SndThrust.volume = displayThrust;
        }

        public void ApplyDrone(DroneExplorer robot, int index)
        {
            Drone = robot;
            PropellerIndex = index;
            // Resetting both levels keeps thrust from carrying over after rebinding.
            TargetThrustAmount = CurrentThrustAmount = 0;
        }

        public void GetOffsetFromRobotCenterOfMass(out double x, out double y, out double z)
        {
            var xyz = ThrustEnd.position - Drone.Rb.worldCenterOfMass;
            // Rotates the offset from the centre of mass into the drone's local axes.
            xyz = Quaternion.Inverse(Drone.transform.rotation) * xyz;

            x = xyz.x;
            y = xyz.y;
            z = xyz.z;
        }

        public void GetThrusterFacingDirection(out double x, out double y, out double z)
        {
            // This is the direction the force pushes, opposite to ThrustEnd.forward.
            var xyz = -ThrustEnd.forward;
            xyz = Quaternion.Inverse(Drone.transform.rotation) * xyz;

            x = xyz.x;
            y = xyz.y;
            z = xyz.z;
        }
    }
}
