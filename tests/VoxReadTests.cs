/*
 * Writes a .vox file whose voxel data is followed by scene, layer, material and object chunks. It
 * then checks that VoxelDecode still returns the exact voxel bytes and palette colours. Str and
 * Dict build the length-prefixed strings and counted key-value lists that those chunks hold.
 */
using System.IO;
using System.Linq;
using Xunit;
using static Host;

public class VoxReadTests
{
    static byte[] Str(string s)
    {
        return Ints(s.Length).Concat(System.Text.Encoding.ASCII.GetBytes(s)).ToArray();
    }

    /// <summary>
    /// The count is half the arguments, because each key and its value follow as two Str entries.
    /// </summary>
    static byte[] Dict(params string[] pairs)
    {
        return Ints(pairs.Length / 2).Concat(pairs.SelectMany(Str)).ToArray();
    }

    [Fact]
    public void ReadsVoxelsAndColoursPastEveryChunk()
    {
        var xyzi = new byte[] { 0, 0, 0, 1, 2, 1, 0, 7, 1, 2, 2, 7 };
        var path = WriteVox(Path.Combine(TempDir(), "all.vox"), xyzi,
            Chunk("PACK", Ints(1)),
            // A transform of two frames: its class reads one, the other is skipped by the size.
            Chunk("nTRN", Ints(0).Concat(Dict()).Concat(Ints(1, -1, 0, 2)).Concat(Dict("_t", "0 0 1"))
                .Concat(Dict("_t", "0 0 2")).ToArray()),
            Chunk("nGRP", Ints(1).Concat(Dict()).Concat(Ints(1, 2)).ToArray()),
            Chunk("nSHP", Ints(2).Concat(Dict()).Concat(Ints(1, 0)).Concat(Dict()).ToArray()),
            Chunk("LAYR", Ints(0).Concat(Dict("_name", "floor")).Concat(Ints(-1)).ToArray()),
            Chunk("MATL", Ints(7).Concat(Dict("_type", "_diffuse", "_weight", "1")).ToArray()),
            Chunk("rOBJ", Dict("_type", "_setting")));

        var decode = new VoxelDecode();
        decode.ReadVoxFile(path);

        // Equal bytes show that none of the extra chunks leaked into the voxel list.
        Assert.Equal(xyzi, decode.VoxelXYZI);
        Assert.Equal(PaletteColor(1), decode.GetColorByPaletteIndex(1));
        Assert.Equal(PaletteColor(7), decode.GetColorByPaletteIndex(7));
    }
}
