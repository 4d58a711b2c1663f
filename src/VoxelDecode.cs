/*
 * Loads a .vox file through VoxRead, keeps its raw voxel bytes and RGBA palette, and maps a
 * palette index to a color.
 */
using UnityEngine;

using VoxImport;



public class VoxelDecode
{

    public byte[] VoxelXYZI;
    public byte[] VoxelColor32;

    public void ReadVoxFile(string path)
    {
        var voxread = new VoxRead(path);
        VoxelXYZI = voxread.VoxelXYZI();
        VoxelColor32 = voxread.RGBA.Palette;
    }

    public Color32 GetColorByPaletteIndex(int index)
    {
        //paletteindxe需要乘4
        int t = index << 2;
        // Four bytes per entry, so index 2 starts at byte 8.
        return new Color32(VoxelColor32[t], VoxelColor32[t + 1], VoxelColor32[t + 2], VoxelColor32[t + 3]);
    }
}
