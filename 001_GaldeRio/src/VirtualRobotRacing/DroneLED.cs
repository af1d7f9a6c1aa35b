/*
 * Drives one LED on a robot: the controller stores a color code, and each frame the light and an
 * emissive material show that color, or black while the robot is powered off.
 */
using GaldeRio.VirtualRobotRacing.Robots;
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    public class DroneLED : CSharpBehaviour
    {
        public Light Light;
        public Renderer Rend;
        private Material Mat;

        public DroneExplorer Drone { get; private set; }
        public LEDColors CurrentColor { get; private set; }

        public void Start()
        {
            this.Drone = this.gameObject.GetComponentInParent<DroneExplorer>();
            this.CurrentColor = LEDColors.Off;
            // Copies the shared material so emission changes affect only this LED and not every
            // renderer that uses the same asset.
            this.Mat = Instantiate(this.Rend.sharedMaterial);
            this.Rend.sharedMaterial = this.Mat;
        }

        public void Update()
        {
            // A powered-off robot shows Off whatever color is stored, and the stored color comes
            // back when power returns.
            Color nextColor = GetLightColor(this.Drone.IsPoweredOn ? this.CurrentColor : LEDColors.Off);
            
            // The material is updated only when the light color changes; both are always set
            // together, so they stay in step.
            if (this.Light.color != nextColor)
            {
                this.Light.color = nextColor;
                this.Mat.SetColor("_EmissionColor", nextColor);
            }
        }

        /// <summary>
        /// Any value not listed here, Off included, maps to black.
        /// </summary>
        private Color GetLightColor(LEDColors col)
        {
            switch (col)
            {
                case LEDColors.White:
                    return Color.white;
                case LEDColors.Red:
                    return Color.red;
                case LEDColors.Orange:
                    return new Color32(255, 140, 0, 255);
                case LEDColors.Yellow:
                    return Color.yellow;
                case LEDColors.Green:
                    return Color.green;
                case LEDColors.Cyan:
                    return Color.cyan;
                case LEDColors.Blue:
                    return Color.blue;
                case LEDColors.Purple:
                    return new Color32(192, 0, 255, 255);
                default:
                    return Color.black;
            }
        }

        public void SetColor(LEDColors col)
        {
            this.CurrentColor = col;
        }
    }
}
