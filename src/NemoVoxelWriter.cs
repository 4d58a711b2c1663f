/*
 * Serializes a voxel model into a growable in-memory byte buffer, then writes it to a file in one
 * pass. Write(version, vmc) lays out the full model in this order: the version bytes, a
 * length-prefixed UTF-8 head name, the center offset as three floats, a length-prefixed color
 * table and a length-prefixed voxel block. That order matches the reader's ReadVersion,
 * ReadString, ReadVec3, ColorData and VoxelData. Every typed Write goes through BuffWrite, which
 * grows the buffer via CapacityEx and advances index.
 */
using UnityEngine;

using System.Collections;
using System.Text;
using System.IO;
using System;
using System.Collections.Generic;

/// <summary>
/// Nemo文件全部是小端序
/// </summary>

public class NemoVoxelWriter
{

    string outPath;
    byte[] buff;      //缓冲器
    int index;        //修改索引

    /// <summary>
    /// capacity is only the starting size; the buffer grows as writes need more room.
    /// </summary>
    public NemoVoxelWriter(string outPath, int capacity = 1024 * 1024)
    {
        this.outPath = outPath;
        index = 0;
        buff = new byte[capacity];          //初始大小1M
    }

    /// <summary>
    /// 写入固定头文件
    /// </summary>
    /// <param name="version">Version.</param>
    /// <param name="headName">Head name.</param>
    public void WriteHead(byte[] version, string headName = "NEMO")
    {
        // version is written raw with no length prefix, so the reader must know its size;
        // ReadVersion takes 4 bytes.
        Write(version);
        Write(headName);
    }

    public void Write(byte value)
    {
        BuffWrite(value);
    }

    public void Write(Vector3 v3)
    {
        WriteFloat(v3.x);
        WriteFloat(v3.y);
        WriteFloat(v3.z);
    }

    public void Write(Color32 col)
    {
        Write(col.r);
        Write(col.g);
        Write(col.b);
        Write(col.a);
    }

    public void WriteFloat(float value)
    {
        var bytes = BitConverter.GetBytes(value);
        BuffWrite(bytes);
    }

    public void Write(string str)
    {
        var chbytes = Encoding.UTF8.GetBytes(str);
        // The prefix is the UTF-8 byte count, not the character count: "NEMO" gives 4, and a
        // two-character CJK string gives 6.
        Write(chbytes.Length);              //写入字符长度
        Write(chbytes);
    }

    public void Write(int i)
    {
        Write(BitConverter.GetBytes(i));
    }


    /// <summary>
    /// 缓存写入
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="offset">Offset.</param>
    /// <param name="length">Length.</param>
    public void Write(byte[] data, int offset, int length)
    {
        BuffWrite(data, offset, length);
    }

    public void BuffWrite(byte value)
    {
        CapacityEx(1);
        buff[index++] = value;
    }

    void CapacityEx(int count)
    {
        // Grows when a write would reach or pass the end. At index 1020 with 1024 bytes, writing 4
        // bytes gives 1024 >= 1024, so the new size is (4 + 1020) << 1 = 2048.
        if (count + index >= buff.Length)
        {
            var newbuff = new byte[(count + index) << 1];
            Buffer.BlockCopy(buff, 0, newbuff, 0, index + 1);
            buff = newbuff;
        }
    }

    /// <summary>
    /// 缓存写入
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="offset">Offset.</param>
    /// <param name="length">Length.</param>
    public void BuffWrite(byte[] data, int offset, int length)
    {
        CapacityEx(length);
        Buffer.BlockCopy(data, offset, buff, index, length);
        index += length;
    }

    /// <summary>
    /// Buffers the write.
    /// </summary>
    /// <param name="data">Data.</param>
    public void BuffWrite(byte[] data)
    {
        BuffWrite(data, 0, data.Length);
    }

    /// <summary>
    /// 缓存写入
    /// </summary>
    /// <param name="data">Data.</param>
    public void Write(byte[] data)
    {
        BuffWrite(data);
    }

    /// <summary>
    /// Write the specified vox.
    /// </summary>
    /// <param name="vox">Vox.</param>
    public void Write(Voxel vox)
    {
        Write(vox.VoxelBytes());
        // A voxel record is its 4 coordinate and index bytes followed by the 4-byte paint index, 8
        // bytes in total, matching VoxBase.Size and the read in Voxel.SetNemoFileData.
        Write(vox.PaintIndex);
    }

    public void Write(VoxelMaterial vmate)
    {
        Write(vmate.ColorIndex);
        Write(vmate.DefaultColor);
        Write(vmate.PaintColor);
    }

    public void Write(List<VoxelMaterial> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            Write(list[i]);
        }
    }

    public void WriteDefaultColor(Dictionary<byte, Voxel> dic)
    {
        // Each entry is 9 bytes, one key byte plus two 4-byte colors, so 3 entries give a prefix
        // of 27.
        int length = dic.Keys.Count * 9;
        Write(length);
        foreach (var item in dic)
        {
            Write(item.Key);
            Write(item.Value.Color32);
            Write(item.Value.Color32);
        }
    }

    public void WriteDefaultColor(List<VoxelMaterial> list)
    {
        // The prefix counts 9 bytes per material, while the bytes actually written come from
        // Write(VoxelMaterial).
        Write(list.Count * 9);
        Write(list);
    }

    public void Write(Queue<Voxel> voxs)
    {
        // The prefix is taken before dequeuing, and the loop empties the caller's queue.
        Write(Voxel.Size * voxs.Count);
        while (voxs.Count > 0)
        {
            Write(voxs.Dequeue());
        }
    }

    public void Write(List<Voxel> list)
    {
        Write(Voxel.Size * list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            Write(list[i]);
        }
    }


    /// <summary>
    /// Writes the voxel model COM.
    /// </summary>
    /// <returns><c>true</c>, if nemo was written, <c>false</c> otherwise.</returns>
    /// <param name="version">Version.</param>
    /// <param name="vmc">Vmc.</param>
    public bool Write(byte[] version, VoxelModelCOM vmc)
    {
        // Returns before anything is buffered, so a null model leaves the writer unchanged.
        if (vmc == null)
        {
            return false;
        }
        WriteHead(version);
        Write(Voxel.CenterOffset);
        WriteDefaultColor(vmc.voxelMates);
        Write(vmc.AllVoxels);
        return true;
    }

    public void WriteToFile()
    {
        // Create truncates an existing file. The buffer is released after writing, so the writer
        // cannot be reused.
        using (var fs = new FileStream(outPath, FileMode.Create, FileAccess.Write))
        {
            // Writes only the used part of the buffer, not its whole capacity.
            fs.Write(buff, 0, index);
            buff = null;
        }
    }
}
