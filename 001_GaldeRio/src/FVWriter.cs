/*
 * A BinaryWriter whose output FVReader reads back. It replaces the base string format with a
 * byte-count-prefixed UTF-16 string and adds Unity vectors, byte-per-channel colours and
 * size-prefixed textures.
 */
using UnityEngine;
using System.IO;
using System.Text;

namespace GaldeRio
{
    public class FVWriter : BinaryWriter
    {
        public FVWriter(Stream str) : base(str) { }

        public override void Write(string value)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(value);
            // Writes an Int32 byte length instead of the base class's 7-bit encoded length.
            // Streams with strings therefore need FVReader, not a plain BinaryReader.
            this.Write(bytes.Length);
            for(int i=0; i<bytes.Length; i++)
            {
                this.Write(bytes[i]);
            }
        }

        public void Write(Vector4 vec)
        {
            this.Write(vec.x);
            this.Write(vec.y);
            this.Write(vec.z);
            this.Write(vec.w);
        }

        public void Write(Vector3 vec)
        {
            this.Write(vec.x);
            this.Write(vec.y);
            this.Write(vec.z);
        }

        public void Write(Vector2 vec)
        {
            this.Write(vec.x);
            this.Write(vec.y);
        }

        public void Write(Color col)
        {
            // Each channel is scaled to 0..255 and rounded. For example, 0.2 becomes 51, which
            // FVReader reads back as 0.2. Channels are expected to lie in 0..1.
            this.Write( (byte) Mathf.RoundToInt(col.r * 255.0f));
            this.Write( (byte) Mathf.RoundToInt(col.g * 255.0f));
            this.Write( (byte) Mathf.RoundToInt(col.b * 255.0f));
            this.Write( (byte) Mathf.RoundToInt(col.a * 255.0f));
        }

        public void Write(Texture2D tex)
        {
            // A null texture is written as width 0 and height 0 with no pixels, which FVReader
            // turns back into null.
            if(tex == null)
            {
                this.Write(0);
                this.Write(0);
                return;
            }

            this.Write(tex.width);
            this.Write(tex.height);
            Color[] pix = tex.GetPixels();
            for(int i=0; i<pix.Length; i++)
            {
                this.Write(pix[i]);
            }
        }
    }
}
