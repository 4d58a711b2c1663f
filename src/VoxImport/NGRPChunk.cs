/*
 * Readers for three scene-graph node chunks: group nodes with a list of child ids, shape nodes
 * with per-model attribute dictionaries, and transform nodes that link one child to a layer and a
 * frame. Each Read first lets the base class consume the common header, then reads its fields in
 * stream order. Fields must therefore be read exactly in file order, since one misplaced read
 * shifts every later value.
 */
using UnityEngine;

namespace VoxImport
{
    /// <summary>
    /// 结点GROUD
    /// </summary>
    public class NGRPChunk : VoxChunk
    {
        public int ID;
        public DICT NodeAtt;
        public int ChildNodesNum;
        public int[] ChildNodesID;

        public NGRPChunk()
        {
            ChunkName = "nGRP";
        }
        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            ID = vs.ReadInt();
            NodeAtt = new DICT(vs);
            ChildNodesNum = vs.ReadInt();
            // The count sizes the array; a count of 0 gives an empty array and no further reads.
            ChildNodesID = new int[ChildNodesNum];
            for (int i = 0; i < ChildNodesID.Length; i++)
            {
                ChildNodesID[i] = vs.ReadInt();
            }
        }

        public override string ToString()
        {
            return string.Format("'{0}'; ID:{1}, Child Nodes Num:{2}:", ChunkName, ID, ChildNodesNum);
        }

    }

    /// <summary>
    /// 结点Shape
    /// </summary>
    public class NSHPChunk : VoxChunk
    {
        public int ID;
        public DICT NodeAtt;
        public int ModelsNum;
        public DICT[] NodeAtts;

        public NSHPChunk()
        {
            ChunkName = "nSHP";
        }
        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            ID = vs.ReadInt();
            NodeAtt = new DICT(vs);
            ModelsNum = vs.ReadInt();
            NodeAtts = new DICT[ModelsNum];
            for (int i = 0; i < ModelsNum; i++)
            {
                // C# evaluates arguments left to right, so the model id int is read before the
                // DICT constructor reads that model's entries.
                NodeAtts[i] = new DICT(vs.ReadInt(), vs);
            }
        }

        public override string ToString()
        {
            return string.Format("'{0}': ID:{1}, ModelsNum:{2}", ChunkName, ID, ModelsNum);
        }
    }


    /// <summary>
    /// 结点Transform
    /// </summary>
    public class NTRNChunk : VoxChunk
    {
        public int ID;
        public DICT NodeAtt;
        public int ChildNodeID;
        public int ReserveID;
        public int LayerID;
        public int FrameNum;
        public DICT FrameAtt;

        public NTRNChunk()
        {
            ChunkName = "nTRN";
        }

        public override void Read(VoxStream vs)
        {
            base.Read(vs);                          //4+4
            ID = vs.ReadInt();                      //ID  4
            NodeAtt = new DICT(vs);                 //DIC
            ChildNodeID = vs.ReadInt();             //childnode id  4
            ReserveID = vs.ReadInt();               //reserve id    4
            LayerID = vs.ReadInt();                 //layer id      4
            FrameNum = vs.ReadInt();                //frame number  4
            FrameAtt = new DICT(vs);                //DIC frameattr
        }

        public override string ToString()
        {
            // Call only after Read, because NodeAtt is null until then and NodeAtt.ToString would
            // throw.
            return string.Format("'{0}': Node ID:{1}, NodeAtt{2} ,Child Node ID:{3} , Layer ID:{4}", ChunkName, ID, NodeAtt.ToString(), ChildNodeID, LayerID);
        }

    }
}
