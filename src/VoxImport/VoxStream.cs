using System;
using System.IO;
using System.Text;

namespace VoxImport
{
    /// <summary>
    /// Little-endian reads over a whole .vox file held in memory; each read advances Position.
    /// </summary>
    public class VoxStream
    {
        byte[] buf;
        public int Position;

        public VoxStream(string path)
        {
            buf = File.ReadAllBytes(path);
        }

        public byte[] ReadBytes(int count)
        {
            var bytes = new byte[count];
            Buffer.BlockCopy(buf, Position, bytes, 0, count);
            Position += count;
            return bytes;
        }

        public int ReadInt()
        {
            return BitConverter.ToInt32(ReadBytes(4), 0);
        }

        public float ReadFloat()
        {
            return BitConverter.ToSingle(ReadBytes(4), 0);
        }

        /// <summary>
        /// A chunk id or the file magic: 4 ASCII characters.
        /// </summary>
        public string ReadID()
        {
            return Encoding.ASCII.GetString(ReadBytes(4));
        }

        /// <summary>
        /// STRING: an Int32 byte count followed by that many bytes.
        /// </summary>
        public string ReadSTRING()
        {
            var bytes = ReadBytes(ReadInt());
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
