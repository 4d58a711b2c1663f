using UnityEngine;
using System.Collections.Generic;

namespace VoxImport
{
    /// <summary>
    /// An attribute dictionary stored as an Int32 pair count followed by key and value strings.
    /// </summary>
    public class DICT
    {
        public int ID;

        /// <summary>
        /// Initializes a new instance of the <see cref="VoxImport.DICT"/> class.
        /// </summary>
        /// <param name="vs">Vs.</param>
        public DICT(VoxStream vs)
        {
            Read(vs);
        }

        public DICT(int id, VoxStream vs) : this(vs)
        {
            ID = id;
        }

        /// <summary>
        /// This field initializer runs before the constructor body, so DIC exists when Read is
        /// called.
        /// </summary>
        Dictionary<string, string> DIC = new Dictionary<string, string>();

        public void Read(VoxStream vs)
        {
            int keyNum = vs.ReadInt();
            for (int i = 0; i < keyNum; i++)
            {
                // A duplicate key overwrites the earlier value instead of throwing. The key is
                // read before the value because the left side of the assignment is evaluated
                // first.
                DIC[vs.ReadSTRING()] = vs.ReadSTRING();
            }
        }

        /// <summary>
        /// Return a <see cref="System.String"/> that represents the current <see cref="VoxImport.DICT"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="VoxImport.DICT"/>.</returns>
        public override string ToString()
        {
            string s = string.Empty;
            foreach (var item in DIC)
            {
                // Pairs are joined with no separator between them.
                s += item.Key + ":" + item.Value;
            }
            return s;
        }
    }
}
