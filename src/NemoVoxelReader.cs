/*
 * Reads values in sequence from a byte array that is either loaded whole from a file or passed in.
 * Every read advances one shared cursor, so values must be read in the order they were written.
 * Ints and floats go through BitConverter. Strings, the color block and the voxel block each start
 * with a 4-byte length prefix.
 */
using UnityEngine;
using System.Text;
using System.IO;
using System;

public class NemoVoxelReader
{
    byte[] buf;
    int index;

    public NemoVoxelReader(string path)
    {
        using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            buf = new byte[fs.Length];
            fs.Read(buf, 0, buf.Length);    //读入文件之后 关闭文件
            index = 0;
        }
    }


    public NemoVoxelReader(byte[] data)
    {
        buf = data;
        index = 0;
    }


    /// <summary>
    /// 读取版本头
    /// </summary>
    /// <returns>The version.</returns>
    public byte[] ReadVersion()
    {
        return GetBytes(4);
    }

    public string ReadString()
    {
        // The length prefix comes first: a prefix that decodes to 3 makes the reader take the next
        // 3 bytes as UTF-8.
        var keybuf = GetBytes(ReadInt());
        return Encoding.UTF8.GetString(keybuf, 0, keybuf.Length);
    }

    public int ReadInt()
    {
        var intBuf = GetBytes(4);
        return BitConverter.ToInt32(intBuf, 0);
    }

    public float ReadFloat()
    {
        var floatbuf = GetBytes(4);
        return BitConverter.ToSingle(floatbuf, 0);
    }

    public Vector3 ReadVec3()
    {
        float x = ReadFloat();
        float y = ReadFloat();
        float z = ReadFloat();
        return new Vector3(x, y, z);
    }

    byte[] GetBytes(int count)
    {
        byte[] newbuf = new byte[count];
        // BlockCopy throws when the read would run past the end of buf, and index is left
        // unchanged because the increment comes after the copy.
        Buffer.BlockCopy(buf, index, newbuf, 0, newbuf.Length);
        index += count;
        return newbuf;
    }

    public byte[] ColorData()
    {
        return GetBytes(ReadInt());
    }

    public byte[] VoxelData()
    {
        return GetBytes(ReadInt());
    }

    /// <summary>
    /// Only moves the cursor; a later read throws if the cursor has gone past the end.
    /// </summary>
    public void SkipBytes(int count)
    {
        index += count;
    }

    /// <summary>
    /// Drops the buffer, so any read after this throws.
    /// </summary>
    public void Dispose()
    {
        index = 0;
        buf = null;
    }
}
