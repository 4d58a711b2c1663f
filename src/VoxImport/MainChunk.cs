/*
 * Root chunk tagged "MAIN". Its Read consumes only the common header, so the chunk and child sizes
 * that the base class fills are all it holds.
 */
using UnityEngine;

namespace VoxImport
{
    public class MAINChunk : VoxChunk
    {
        public MAINChunk()
        {
            ChunkName = "MAIN";
        }

        /// <summary>
        /// Read the specified vs.
        /// </summary>
        /// <param name="vs">Vs.</param>
        public override void Read(VoxStream vs)
        {
            base.Read(vs);
        }

        public override string ToString()
        {
            return string.Format("'{0}: ChunkSize:{1}, ChildChunkSize:{2}", ChunkName, ChunkSize, ChildChunkSize);
        }
    }

}
