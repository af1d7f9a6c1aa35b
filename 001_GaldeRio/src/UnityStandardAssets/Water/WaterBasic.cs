/*
 * Scrolls a water material's wave offset over time, every frame and in the editor, using the
 * material's own wave speed and scale values.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    public class WaterBasic : MonoBehaviour
    {

        void Update()
        {
            var r = GetComponent<Renderer>();
            // A missing renderer or material ends the frame with no change.
            if (!r)
                return;

            var mat = r.sharedMaterial;
            if (!mat)
                return;

            Vector4 waveSpeed = mat.GetVector("WaveSpeed");
            float waveScale = mat.GetFloat("_WaveScale");
            float t = Time.time / 20.0f;

            Vector4 offset4 = waveSpeed * (t * waveScale);
            // Each component wraps into the range 0 to 1, so the offset stays small as time grows;
            // for example, 2.3 becomes 0.3.
            Vector4 offsetClamped = new Vector4(
                Mathf.Repeat(offset4.x, 1.0f),
                Mathf.Repeat(offset4.y, 1.0f),
                Mathf.Repeat(offset4.z, 1.0f),
                Mathf.Repeat(offset4.w, 1.0f)
            );

            mat.SetVector("_WaveOffset", offsetClamped);
        }
    }
}
