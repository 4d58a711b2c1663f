using UnityEngine;

namespace VoxImport
{
    /// <summary>
    /// RGBA chunk: 256 colours of 4 bytes. Colour index i is the file's entry i-1, so the palette
    /// is kept with an empty entry 0 and entry i at byte i*4.
    /// </summary>
    public class RGBAChunk : VoxChunk
    {
        public byte[] Palette = new byte[256 * 4];

        public RGBAChunk()
        {
            ChunkName = "RGBA";
        }

        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            var colors = vs.ReadBytes(256 * 4);
            // The file's last entry has no colour index to reach it.
            System.Buffer.BlockCopy(colors, 0, Palette, 4, 255 * 4);
        }
    }
}
