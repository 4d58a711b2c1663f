using UnityEngine;
using System;

namespace VoxImport
{
    /// <summary>
    /// MATT chunk: material id, type, weight, and up to 8 optional float properties.
    /// </summary>
    public class MATTChunk : VoxChunk
    {
        public int Id;
        public int MateType;
        public float MateWeight; //4 bytes
        public int ProperBit;
        public float[] ProperValue;

        public MATTChunk()
        {
            ChunkName = "MATT";
            ProperValue = new float[8];
        }

        /// <summary>
        /// Read the specified vs.
        /// </summary>
        /// <param name="vs">Vs.</param>
        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            Id = vs.ReadInt();
            MateType = vs.ReadInt();
            MateWeight = vs.ReadFloat();
            ProperBit = vs.ReadInt();
            for (int i = 0; i < 8; i++)
            {
                // Only properties whose bit is set in ProperBit are present in the stream. For
                // example, 0b101 reads floats for slots 0 and 2; the other slots stay 0.
                if (((ProperBit >> i) & 1) > 0)
                {
                    ProperValue[i] = vs.ReadFloat();
                }
            }
        }


        /// <summary>
        /// Return a <see cref="System.String"/> that represents the current <see cref="VoxImport.MATTChunk"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="VoxImport.MATTChunk"/>.</returns>
        public override string ToString()
        {
            return string.Format("'{0}:'ID:{1},MateType:{2},MateWeight:{3}", ChunkName, Id, MateType, MateWeight);
        }
    }
}
