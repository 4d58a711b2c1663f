using UnityEngine;

namespace VoxImport
{
    /// <summary>
    /// Reads a MagicaVoxel .vox file: "VOX ", the version, then MAIN and the chunks under it.
    /// </summary>
    public class VoxRead
    {
        public XYZIChunk XYZI;
        public RGBAChunk RGBA;

        public VoxRead(string path)
        {
            var vs = new VoxStream(path);
            vs.ReadID();                            //"VOX "
            vs.ReadInt();                           //version 150 or 200
            vs.ReadID();                            //"MAIN"
            var main = new MAINChunk();
            main.Read(vs);
            int end = vs.Position + main.ChunkSize + main.ChildChunkSize;
            while (vs.Position < end)
            {
                string id = vs.ReadID();
                int start = vs.Position;
                var chunk = NewChunk(id);
                chunk.Read(vs);
                // Content a class leaves unread, and any children, are skipped by the sizes.
                vs.Position = start + 8 + chunk.ChunkSize + chunk.ChildChunkSize;
            }
        }

        VoxChunk NewChunk(string id)
        {
            switch (id)
            {
                case "PACK":
                    return new PACKChunk();
                case "SIZE":
                    return new SIZEChunk();
                case "XYZI":
                    return XYZI = new XYZIChunk();
                case "RGBA":
                    return RGBA = new RGBAChunk();
                case "nTRN":
                    return new NTRNChunk();
                case "nGRP":
                    return new NGRPChunk();
                case "nSHP":
                    return new NSHPChunk();
                case "LAYR":
                    return new LAYRChunk();
                case "MATL":
                    return new MATLChunk();
                case "MATT":
                    return new MATTChunk();
            }
            return new VoxChunk() { ChunkName = id };
        }

        /// <summary>
        /// The voxels' bytes as in the file: x, y, z, colour index each.
        /// </summary>
        public byte[] VoxelXYZI()
        {
            return XYZI.Voxels;
        }
    }
}
