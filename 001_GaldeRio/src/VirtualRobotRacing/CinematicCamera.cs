/*
 * A candidate camera for the cinematic view. Every frame it scores how well it sees the drone and
 * stores the score in CurrentDisplayScore, which CinematicManager reads. While a viewscreen has
 * enabled it, it tracks the drone with a small wobble and picks a stepped field of view from
 * distance, easing to each new step.
 */
using System;
using System.Linq;
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    [RequireComponent(typeof(Camera))]
    public class CinematicCamera : CSharpBehaviour
    {
        public Camera Camera { get; private set; }
        private Vector3 StartFwd;
        private Vector3 StartUp;

        public string Label;
        public float CurrentDisplayScore;
        private DroneExplorer Drone;

        private float? SwitchToFOV;
        private float CurrFOV;
        private Vector3 FocusFloatOffset;

        public void Start()
        {
            this.Camera = this.gameObject.GetComponent<Camera>();
            // Starts off and rendering nowhere. CinematicViewscreen turns it on and gives it a
            // target texture.
            this.Camera.targetTexture = null;
            this.Camera.enabled = false;

            // Keeps the initial facing. The camera rotates while tracking, so scores are measured
            // against where it was set to look, not where it looks now.
            this.StartFwd = this.transform.forward;
            this.StartUp = this.transform.up;
            // A random offset for each camera, so the wobble and breathing of different cameras
            // are out of phase.
            this.FocusFloatOffset = new Vector3((float) (this.session.Random.NextDouble() * 360),
                                                (float) (this.session.Random.NextDouble() * 360),
                                                (float) (this.session.Random.NextDouble() * 360));
        }

        public void Update()
        {
            // Searches each frame until a drone exists. The score stays 0 meanwhile, so the
            // manager skips this camera.
            if(this.Drone == null)
            {
                this.CurrentDisplayScore = 0;
                this.Drone = GameObject.FindObjectOfType<DroneExplorer>();
                return;
            }

            this.CurrentDisplayScore = this.GetCameraScore(this.Drone);

            if(this.Camera.enabled)
            {
                // Aims at a point 0.1 units from the drone that circles it as the Euler angles
                // grow 64 degrees per second on every axis, giving a handheld drift.
                Vector3 targVec = (this.Drone.transform.position + Quaternion.Euler(this.FocusFloatOffset + Vector3.one * Time.timeSinceLevelLoad * 64) * Vector3.right * 0.1f) - this.transform.position;
                float dist = targVec.magnitude;
                this.transform.rotation = Quaternion.LookRotation(targVec / dist, this.StartUp);

                // The field of view narrows with distance. For example, 50 units gives 90 − 13·√25
                // = 25. At 0 units it is 90. From about 187 units on, the result falls to the
                // floor of 1.
                float desiredFov = Math.Max(1, 90 - 13 * Mathf.Sqrt(dist * 0.5f));
                int granularity = 5;
                if(desiredFov < 6)
                {
                    granularity = 1;
                }
                else if(desiredFov < 16)
                {
                    granularity = 2;
                }

                // Truncates to a multiple of the step. For example, 23.7 becomes 20 with step 5,
                // and 13.4 becomes 12 with step 2.
                int roundedFov = ((int)(desiredFov / granularity)) * granularity;

                // Changes only when the new step is more than half a step from the current one, so
                // small changes in distance do not retrigger the ease.
                if(Mathf.Abs(roundedFov - this.CurrFOV) > granularity * 0.5f)
                {
                    this.SwitchToFOV = this.CurrFOV = roundedFov;
                }

                if(this.SwitchToFOV.HasValue)
                {
                    // Moves halfway to the target each frame. For example, going from 60 to 20
                    // passes 40, 30, 25 and so on, then snaps once within 0.01.
                    this.Camera.fieldOfView = (this.Camera.fieldOfView * 0.5f) + (this.SwitchToFOV.Value * 0.5f);
                    if(Mathf.Abs(this.Camera.fieldOfView - this.SwitchToFOV.Value) < 0.01f)
                    {
                        this.Camera.fieldOfView = this.SwitchToFOV.Value;
                        this.SwitchToFOV = null;
                    }
                }
                else
                {
                    // Between changes the field of view breathes by up to 5% of itself, capped at
                    // 1 degree. For example, a field of view of 10 swings ±0.5 over a period of
                    // about 6.3 seconds.
                    this.Camera.fieldOfView = this.CurrFOV + (Mathf.Sin(Time.timeSinceLevelLoad + this.FocusFloatOffset.x) * Mathf.Min(1, this.CurrFOV * 0.05f));
                }
            }
        }

        private float GetCameraScore(DroneExplorer drone)
        {
            Vector3 targVec = drone.transform.position - this.transform.position;
            float dist = targVec.magnitude;
            // Scores 0 when arena geometry on the arena layer blocks the line to the drone.
            if(Physics.Raycast(new Ray(this.transform.position, targVec / dist), out RaycastHit hit, dist + 1, 1 << Arena.ArenaLayer))
            {
                if(hit.distance < dist)
                {
                    return 0;
                }
            }

            // The two factors multiply. For example, 45° off the initial facing gives 0.5 and 125
            // units gives 0.5, so the score is 25. At 90° or more, or at 250 units or more, the
            // score is 0.
            float angleScore = 1f - Mathf.Clamp01(Vector3.Angle(this.StartFwd, targVec / dist) / 90);
            float distScore = 1f - Mathf.Clamp01(dist / 250);
            return 100 * distScore * angleScore;
        }
    }
}
