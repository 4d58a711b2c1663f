using UnityEngine;

namespace VoxImport
{
    /// <summary>
    /// XYZI chunk: a voxel count, then 4 bytes a voxel: x, y, z and colour index.
    /// </summary>
    public class XYZIChunk : VoxChunk
    {
        public int VoxelNum;
        public byte[] Voxels;

        public XYZIChunk()
        {
            ChunkName = "XYZI";
        }

        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            VoxelNum = vs.ReadInt();
            Voxels = vs.ReadBytes(VoxelNum * 4);
        }
    }
}
