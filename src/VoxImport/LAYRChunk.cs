using UnityEngine;
using System;

namespace VoxImport
{
    /// <summary>
    /// 逻辑图层
    /// </summary>
    public class LAYRChunk : VoxChunk
    {
        /// <summary>
        /// A layer chunk: id, attribute dictionary, and a trailing 4-byte value kept as is.
        /// </summary>
        public int ID;
        public DICT LayerAtt;
        public int Unknow;

        public LAYRChunk()
        {
            ChunkName = "LAYR";
        }

        /// <summary>
        /// Read the specified vs.
        /// </summary>
        /// <param name="vs">Vs.</param>
        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            ID = vs.ReadInt();            //layer id
            LayerAtt = new DICT(vs);       // layer attr
            // This value must be consumed to keep the stream aligned for the next chunk.
            Unknow = vs.ReadInt();         //4  bytes

        }

        /// <summary>
        /// Return a <see cref="System.String"/> that represents the current <see cref="VoxImport.LAYRChunk"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="VoxImport.LAYRChunk"/>.</returns>
        public override string ToString()
        {
            return base.ToString() + "," + string.Format("ID:{0},LayerAtt:{1},Unknow:{2}", ID, LayerAtt.ToString(), Unknow);
        }

    }
}
