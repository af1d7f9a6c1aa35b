/*
 * Edits simulation options for the chosen arena. Start fills the fields with the arena's defaults.
 * SubmitForm checks every field, keeps overrides only for values the user changed, stores the
 * options in the session and loads the arena scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GaldeRio.VirtualRobotRacing
{
    public class ChooseSimOptionsMenu : CSharpBehaviour
    {
        public InputField InpGravX;
        public InputField InpGravY;
        public InputField InpGravZ;
        public InputField InpAtmoDens;

        public Toggle TglCinematic;
        public Toggle TglVisDistSensors;

        public Text TxtError;

        public void Start()
        {
            ArenaPreview arena = this.session.DronePrefabs[this.session.ChosenDroneIndex].Arenas[this.session.ChosenArenaIndex];

            this.TxtError.text = "";

            // Shows two to four decimals. For example, -9.81 appears as "-9.81" and 0 appears as
            // "0.00". Formatting and parsing both use the current culture.
            this.InpGravX.text = arena.Gravity.x.ToString("0.00##");
            this.InpGravY.text = arena.Gravity.y.ToString("0.00##");
            this.InpGravZ.text = arena.Gravity.z.ToString("0.00##");
            this.InpAtmoDens.text = arena.AtmoDensity.ToString("0.0###");

            this.TglCinematic.isOn = true;
            this.TglVisDistSensors.isOn = false;
        }

        public void SubmitForm()
        {
            SimulationOptions opts = new SimulationOptions();
            this.TxtError.text = "";

            Vector3 inputGrav = default(Vector3);
            // Fields are checked in order, and the first invalid one sets its error and stops.
            // Nothing is stored and no scene loads until all four parse.
            if(!float.TryParse(this.InpGravX.text, out inputGrav.x))
            {
                this.TxtError.text = "Gravity X value is not a valid number.";
                return;
            }
            if(!float.TryParse(this.InpGravY.text, out inputGrav.y))
            {
                this.TxtError.text = "Gravity Y value is not a valid number.";
                return;
            }
            if(!float.TryParse(this.InpGravZ.text, out inputGrav.z))
            {
                this.TxtError.text = "Gravity Z value is not a valid number.";
                return;
            }
            if(!float.TryParse(this.InpAtmoDens.text, out float inputDens))
            {
                this.TxtError.text = "Atmosphere Density value is not a valid number.";
                return;
            }

            ArenaPreview defaults = this.session.DronePrefabs[this.session.ChosenDroneIndex].Arenas[this.session.ChosenArenaIndex];
            // Compares squared distance, so a change of about 0.001 or more counts. For example,
            // editing gravity Y from -9.81 to -9.8 gives 0.0001, which creates an override.
            // Untouched fields parse back to the default and stay unset.
            if((inputGrav - defaults.Gravity).sqrMagnitude > 0.000_001f)
            {
                opts.GravityOverride = inputGrav;
            }
            // Density uses a plain absolute difference with the same 0.000001 limit.
            if(Math.Abs(inputDens - defaults.AtmoDensity) > 0.000_001f)
            {
                opts.AtmoDensityOverride = inputDens;
            }

            opts.CinematicMode = this.TglCinematic.isOn;
            opts.VisibleDistanceSensors = this.TglVisDistSensors.isOn;

            // Replaces the whole options object, so overrides from an earlier visit do not carry
            // over.
            this.session.SimOptions = opts;

            SceneManager.LoadScene(defaults.SceneName);
        }

        public void GoBack()
        {
            SceneManager.LoadScene("NewChooseAI");
        }
    }
}
