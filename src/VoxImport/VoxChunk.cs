using UnityEngine;

namespace VoxImport
{
    /// <summary>
    /// A chunk: its 4-char id, then the byte sizes of its content and of its children.
    /// </summary>
    public class VoxChunk
    {
        public string ChunkName;
        public int ChunkSize;
        public int ChildChunkSize;

        /// <summary>
        /// Reads the two sizes that follow the id; subclasses read their content after them.
        /// </summary>
        /// <param name="vs">Vs.</param>
        public virtual void Read(VoxStream vs)
        {
            ChunkSize = vs.ReadInt();
            ChildChunkSize = vs.ReadInt();
        }

        public override string ToString()
        {
            return string.Format("'{0}': ChunkSize:{1}, ChildChunkSize:{2}", ChunkName, ChunkSize, ChildChunkSize);
        }
    }
}
