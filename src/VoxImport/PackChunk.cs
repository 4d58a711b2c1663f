using UnityEngine;
using System;

namespace VoxImport
{
    /// <summary>
    /// A PACK chunk holds the model count.
    /// </summary>
    public class PACKChunk : VoxChunk
    {

        public int ModelNum;                    //模型数量

        public PACKChunk()
        {
            // Defaults to 1 because files without a PACK chunk hold a single model.
            ModelNum = 1;
            ChunkName = "PACK";
        }

        /// <summary>
        /// Read the specified vs.
        /// </summary>
        /// <param name="vs">Vs.</param>
        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            ModelNum = vs.ReadInt();                  //读取模型数量
        }
        /// <summary>
        /// Return a <see cref="System.String"/> that represents the current <see cref="VoxImport.PACKChunk"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="VoxImport.PACKChunk"/>.</returns>
        public override string ToString()
        {
            return string.Format("'{0}',模型数量:{1}", base.ToString(), ModelNum);
        }
    }
}
