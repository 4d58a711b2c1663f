/*
 * Material chunk tagged "MATL". After the base class reads the common chunk header, it reads a
 * material id and then a key-value dictionary of properties.
 */
using UnityEngine;

namespace VoxImport
{
    public class MATLChunk : VoxChunk
    {
        public int MateID;
        public DICT Properties;

        public MATLChunk()
        {
            ChunkName = "MATL";
        }
        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            MateID = vs.ReadInt();
            Properties = new DICT(vs);
        }

        public override string ToString()
        {
            return string.Format("'{0}',MateID:{1},{2}", base.ToString(), MateID, Properties);    //和nTRNChunk类似的结构
        }
    }
}
