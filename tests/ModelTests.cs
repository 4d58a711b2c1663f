/*
 * Builds voxel models from small .vox byte lists through Convert, opens them with ReadNemo, and
 * checks placement, colour slots, paint rules and saving, then a lone voxel's placement, spin and
 * recycling. Open records each model so Dispose can destroy every one of them after the test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;

public class ModelTests : System.IDisposable
{
    readonly string dir = TempDir();
    readonly List<VoxelModelCOM> models = new List<VoxelModelCOM>();

    VoxelModelCOM Open(string nemo)
    {
        var model = NewModel();
        model.ReadNemo(nemo);
        models.Add(model);
        return model;
    }

    public void Dispose()
    {
        models.ForEach(m => Object.DestroyImmediate(m.gameObject));
    }

    [Fact]
    public void VoxConvertsToNemoThatOpensTheSameModel()
    {
        // x, y, z (up), colour index
        var nemo = Convert(WriteVox(Path.Combine(dir, "a.vox"), new byte[] { 0, 0, 0, 1, 2, 0, 1, 5, 1, 1, 0, 1 }));
        var model = Open(nemo);

        Near(new Vector3(1f, 0.5f, 0.5f), Voxel.CenterOffset);
        // Flags read x, then the file's z, then its y. So the voxel stored as 2, 0, 1 gets
        // "2,1,0", and the file's up axis becomes the second value.
        Assert.Equal(new[] { "0,0,0", "2,1,0", "1,0,1" }, model.AllVoxels.Select(v => v.Flag));
        // Local position is the flag minus CenterOffset: (2,1,0) − (1,0.5,0.5) = (1,0.5,−0.5).
        Near(new Vector3(1f, 0.5f, -0.5f), model.AllVoxels[1].transform.localPosition);
        // There is one slot per distinct colour, in order of first appearance. So the colour-5
        // voxel gets ColorNum 1, which is a slot index and not the palette index.
        Assert.Equal(new byte[] { 1, 5 }, model.voxelMates.Select(m => m.ColorIndex));
        Assert.Equal(PaletteColor(5), model.voxelMates[1].DefaultColor);
        Assert.Equal(PaletteColor(5), model.voxelMates[1].PaintColor);
        var vox = model.AllVoxels[1];
        Assert.Equal(1, vox.ColorNum);
        Assert.False(vox.Painted);
        Assert.Same(model.voxelMates[1].DefaultMate, vox.Render.sharedMaterial);
    }

    [Fact]
    public void PaintedVoxelStaysPaintedWhenSavedAndReopened()
    {
        var saved = Path.Combine(dir, "saved.bytes");
        // The cube's file is longer than what the two-voxel model writes, so the equality check
        // below fails if any old tail is left behind.
        File.Copy(Convert(WriteVox(Path.Combine(dir, "big.vox"), Cube())), saved);
        var model = Open(Convert(WriteVox(Path.Combine(dir, "b.vox"), new byte[] { 0, 0, 0, 3, 1, 0, 0, 3 })));
        // Both voxels share colour 3, which is slot 0 and is selected at open, so the paint is
        // accepted.
        Assert.True(model.Paint(model.AllVoxels[1]));
        // Saved over a larger model's file, the file holds the new model alone.
        model.WriteNemo(saved);
        var fresh = Path.Combine(dir, "fresh.bytes");
        model.WriteNemo(fresh);
        Assert.Equal(File.ReadAllBytes(fresh), File.ReadAllBytes(saved));

        var reopened = Open(saved);

        Assert.False(reopened.AllVoxels[0].Painted);
        Assert.True(reopened.AllVoxels[1].Painted);
        Assert.Equal(0, reopened.AllVoxels[1].PaintIndex);
        Assert.Same(reopened.voxelMates[0].PaintMate, reopened.AllVoxels[1].Render.sharedMaterial);
    }

    [Fact]
    public void PaintRulesFollowTheSelectedColourAndTheEnclosedVoxel()
    {
        var model = Open(Convert(WriteVox(Path.Combine(dir, "cube.vox"), Cube())));
        var red = model.AllVoxels.Where(v => v.ColorNum == 0).ToList();
        var white = model.AllVoxels.Where(v => v.ColorNum == 1).ToList();
        var centre = Assert.Single(model.AllVoxels, v => v.Contain);
        Assert.Equal("1,1,1", centre.Flag);
        Assert.Equal(0, model.Selected);
        Assert.Equal(1f, model.voxelMates[0].DefaultMate.GetFloat("_Select"));

        Assert.False(model.Paint(white[0]));
        foreach (var vox in red)
        {
            Assert.True(model.Paint(vox));
            // Calling CheckValidPaint after each paint lets the selection move on once the last
            // red voxel is painted, and the _Select flag moves with it.
            model.CheckValidPaint();
        }
        Assert.Equal(1, model.Selected);
        Assert.Equal(0f, model.voxelMates[0].DefaultMate.GetFloat("_Select"));
        Assert.Equal(1f, model.voxelMates[1].DefaultMate.GetFloat("_Select"));

        var rest = white.Where(v => v != centre).ToList();
        foreach (var vox in rest.Skip(1))
        {
            Assert.True(model.Paint(vox));
        }
        model.PretendPaintedComplete();
        Assert.False(model.PaintComplete);
        Assert.False(centre.Painted);
        // Painting the last open voxel completes the model while the enclosed centre is still
        // unpainted; the second PretendPaintedComplete then paints the centre.
        Assert.True(model.Paint(rest[0]));
        Assert.True(model.PaintComplete);
        model.PretendPaintedComplete();
        Assert.True(centre.Painted);
    }

    [Fact]
    public void VoxelBlockPlacesSpinsAndRecycles()
    {
        var vox = new GameObject("Voxel").AddComponent<Voxel>();
        var parent = new GameObject("Dummy").transform;
        // Stored X, Z, Y, I, then the paint index.
        vox.SetNemoFileData(new byte[] { 9, 9, 3, 5, 4, 1, 255, 255, 255, 255 }, 2);
        // CenterOffset is static and is set here before placing, giving (3,4,5) − (1,1,1) =
        // (2,3,4).
        Voxel.CenterOffset = Vector3.one;
        vox.SetParentWithLocalPos(parent);

        Assert.Equal("3,4,5", vox.Flag);
        Assert.Equal(new[] { "4,4,5", "2,4,5", "3,5,5", "3,3,5", "3,4,6", "3,4,4" }, vox.RoundVoxel);
        // VoxelBytes returns the four stored bytes in file order, without the paint index.
        Assert.Equal(new byte[] { 3, 5, 4, 1 }, vox.VoxelBytes());
        Assert.Equal(-1, vox.PaintIndex);
        Near(new Vector3(2f, 3f, 4f), vox.transform.localPosition);

        vox.SetDeltaRotate();
        Frames(1);
        Assert.Equal(Quaternion.Euler(174f, 0f, 0f), vox.transform.localRotation);
        Frames(60);
        Near(Vector3.zero, vox.transform.localEulerAngles);

        var pool = new GameObject("Pool").transform;
        Assert.Same(vox, vox.Recycle(pool));
        Assert.Same(pool, vox.transform.parent);
        Near(Vector3.zero, vox.transform.position);
        Assert.False(vox.gameObject.activeSelf);
        vox.Destroy();
        Object.DestroyImmediate(parent.gameObject);
        Object.DestroyImmediate(pool.gameObject);
    }
}
