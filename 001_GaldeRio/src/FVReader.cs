/*
 * A BinaryReader for the layout FVWriter writes. Strings are an Int32 byte count followed by
 * UTF-16 bytes. Colours are four bytes. Textures are a width, a height and then their pixels.
 * Values must be read in the same order they were written.
 */
using UnityEngine;
using System.IO;
using System.Text;

namespace GaldeRio
{
    public class FVReader : BinaryReader
    {
        public FVReader(Stream str) : base(str) { }

        public override string ReadString()
        {
            // The prefix counts bytes, not characters. For example, "ab" is stored as 4 followed
            // by 4 bytes.
            int count = this.ReadInt32();
            byte[] bytes = this.ReadBytes(count);
            return Encoding.Unicode.GetString(bytes);
        }

        public Vector4 ReadVector4()
        {
            float x = this.ReadSingle();
            float y = this.ReadSingle();
            float z = this.ReadSingle();
            float w = this.ReadSingle();
            return new Vector4(x, y, z, w);
        }

        public Vector3 ReadVector3()
        {
            float x = this.ReadSingle();
            float y = this.ReadSingle();
            float z = this.ReadSingle();
            return new Vector3(x, y, z);
        }

        public Vector2 ReadVector2()
        {
            float x = this.ReadSingle();
            float y = this.ReadSingle();
            return new Vector2(x, y);
        }

        public Color ReadColor()
        {
            // Each channel byte becomes 0..1. For example, 255 gives 1.0 and 51 gives 0.2.
            float r = this.ReadByte() / 255.0f;
            float g = this.ReadByte() / 255.0f;
            float b = this.ReadByte() / 255.0f;
            float a = this.ReadByte() / 255.0f;
            return new Color(r, g, b, a);
        }

        public Texture2D ReadTex2D()
        {
            int width = this.ReadInt32();
            int height = this.ReadInt32();

            // A zero or negative size is the writer's marker for a null texture. No pixel data
            // follows it, so reading continues straight after the two sizes.
            if(width <= 0 || height <= 0)
            {
                return null;
            }

            Texture2D result = new Texture2D(width, height);
            result.wrapMode = TextureWrapMode.Repeat;

            // Reads width × height colours of four bytes each. A 2×3 texture takes 6 colours,
            // which is 24 bytes.
            Color[] pix = new Color[width * height];
            for(int i=0; i<pix.Length; i++)
            {
                pix[i] = this.ReadColor();
            }

            // Apply uploads the pixels to the GPU. Without it the texture would keep its initial
            // contents when drawn.
            result.SetPixels(pix);
            result.Apply();

            return result;
        }
    }
}
