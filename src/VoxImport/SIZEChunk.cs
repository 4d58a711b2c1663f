using UnityEngine;

namespace VoxImport
{
    /// <summary>
    /// SIZE chunk: the model's extent on x, y and z (z is up).
    /// </summary>
    public class SIZEChunk : VoxChunk
    {
        public int X;
        public int Y;
        public int Z;

        public SIZEChunk()
        {
            ChunkName = "SIZE";
        }

        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            X = vs.ReadInt();
            Y = vs.ReadInt();
            Z = vs.ReadInt();
        }
    }
}
