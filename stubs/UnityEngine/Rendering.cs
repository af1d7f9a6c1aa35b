// Stand-in for the game engine (see README): cameras, lights, materials, textures, sound and
// particles only hold their values; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public float fieldOfView = 60;
    }

    public class Texture : Object { }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The sizes are ignored here; Unity's RenderTexture keeps them as its width, height and
        /// depth-buffer bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { }
    }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public int width { get; }
        public int height { get; }
        public TextureWrapMode wrapMode;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public Color[] GetPixels() => (Color[])pixels.Clone();
        /// <summary>
        /// Does nothing here; in Unity it uploads the set pixels to the graphics card.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object { }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
    }

    public class Renderer : Component
    {
        Material[] materials = new Material[1];

        public Material sharedMaterial
        {
            get => materials.Length > 0 ? materials[0] : null;
            set => materials[0] = value;
        }

        /// <summary>A copy of the array, as in the engine: set it back to change a slot.</summary>
        public Material[] sharedMaterials
        {
            get => (Material[])materials.Clone();
            set => materials = (Material[])value.Clone();
        }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Holds the shader properties by name.</summary>
    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out var v) ? v : default;
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0;
        public void SetFloat(string name, float value) => floats[name] = value;

        internal Material Copy() => new Material
        {
            name = name,
            colors = new Dictionary<string, Color>(colors),
            vectors = new Dictionary<string, Vector4>(vectors),
            floats = new Dictionary<string, float>(floats),
        };
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }
}
