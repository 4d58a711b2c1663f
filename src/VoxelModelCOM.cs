using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The model: its colours and voxels, read from a .vox or a .nemo model, written as .nemo, and
/// the paint rules. The voxels hang under the first child, the dummy.
/// </summary>
public class VoxelModelCOM : MonoBehaviour
{
    /// <summary>
    /// While set, the video review does not fill its progress bar.
    /// </summary>
    public static bool IsProgress = false;
    static readonly byte[] version = { 1, 0, 0, 0 };

    public List<VoxelMaterial> voxelMates = new List<VoxelMaterial>();     //颜色序号 = 下标
    public List<Voxel> AllVoxels = new List<Voxel>();
    /// <summary>
    /// Raised by a released touch for the ad service.
    /// </summary>
    public bool AdQuest;
    public int Selected;

    Dictionary<string, Voxel> flagDic = new Dictionary<string, Voxel>();

    /// <summary>
    /// Fills the model from a MagicaVoxel file: both colours of each colour index come from the
    /// palette.
    /// </summary>
    public void ReadVox(string path)
    {
        var decode = new VoxelDecode();
        decode.ReadVoxFile(path);
        var xyzi = decode.VoxelXYZI;
        for (int i = 0; i < xyzi.Length; i += 4)
        {
            NewVoxel().SetVoxelData(xyzi, i, decode.GetColorByPaletteIndex(xyzi[i + 3]));
        }
        foreach (var index in AllVoxels.Select(v => v.I).Distinct().OrderBy(i => i))
        {
            Color32 color = decode.GetColorByPaletteIndex(index);
            voxelMates.Add(new VoxelMaterial(index, color, color));
        }
        // The middle of the voxels' bounds.
        Voxel.CenterOffset = new Vector3(AllVoxels.Min(v => v.X) + AllVoxels.Max(v => v.X),
            AllVoxels.Min(v => v.Y) + AllVoxels.Max(v => v.Y),
            AllVoxels.Min(v => v.Z) + AllVoxels.Max(v => v.Z)) * 0.5f;
        PlaceVoxels();
    }

    /// <summary>
    /// Opens a .nemo/.bytes model in the order NemoVoxelWriter writes it.
    /// </summary>
    public void ReadNemo(string path)
    {
        var reader = new NemoVoxelReader(path);
        reader.ReadVersion();
        reader.ReadString();                    //"NEMO"
        Voxel.CenterOffset = reader.ReadVec3();
        var colors = reader.ColorData();
        var nums = new Dictionary<byte, int>();
        for (int i = 0; i < colors.Length; i += 9)
        {
            nums[colors[i]] = voxelMates.Count;
            voxelMates.Add(new VoxelMaterial(colors[i],
                new Color32(colors[i + 1], colors[i + 2], colors[i + 3], colors[i + 4]),
                new Color32(colors[i + 5], colors[i + 6], colors[i + 7], colors[i + 8])));
        }
        var voxels = reader.VoxelData();
        reader.Dispose();
        for (int i = 0; i < voxels.Length; i += Voxel.Size)
        {
            var vox = NewVoxel();
            vox.SetVoxelColorData(voxels, i);
            vox.SetRenderNum(nums[vox.I], voxelMates[nums[vox.I]]);
        }
        PlaceVoxels();
        // No tap can reach a voxel whose six neighbours are all voxels of the model.
        foreach (var vox in AllVoxels)
        {
            vox.Contain = vox.RoundVoxel.All(flagDic.ContainsKey);
        }
        CheckValidPaint();
    }

    public void WriteNemo(string path)
    {
        var writer = new NemoVoxelWriter(path);
        writer.Write(version, this);
        writer.WriteToFile();
    }

    Voxel NewVoxel()
    {
        var go = new GameObject("Voxel");
        go.tag = "Voxel";
        go.AddComponent<MeshRenderer>();
        go.AddComponent<BoxCollider>();
        var vox = go.AddComponent<Voxel>();
        AllVoxels.Add(vox);
        return vox;
    }

    void PlaceVoxels()
    {
        foreach (var vox in AllVoxels)
        {
            vox.SetParentWithLocalPos(transform.GetChild(0));
            flagDic[vox.Flag] = vox;
        }
    }

    /// <summary>
    /// Paints the voxel only when it is of the selected colour.
    /// </summary>
    public bool Paint(Voxel vox)
    {
        return vox.SetTouch(Selected, Selected, true);
    }

    bool ToPaint(Voxel vox)
    {
        return !vox.Painted && !vox.Contain;
    }

    public bool PaintComplete
    {
        get
        {
            return !AllVoxels.Any(ToPaint);
        }
    }

    /// <summary>
    /// Keeps the selected colour while it has a voxel to paint, else selects the next one that
    /// has.
    /// </summary>
    public void CheckValidPaint()
    {
        for (int i = 0; i < voxelMates.Count; i++)
        {
            int num = (Selected + i) % voxelMates.Count;
            if (AllVoxels.Any(v => v.ColorNum == num && ToPaint(v)))
            {
                voxelMates[Selected].Select(false);
                Selected = num;
                voxelMates[num].Select(true);
                return;
            }
        }
    }

    /// <summary>
    /// Once the reachable voxels are done, the enclosed ones count as painted too.
    /// </summary>
    public void PretendPaintedComplete()
    {
        if (PaintComplete)
        {
            foreach (var vox in AllVoxels.Where(v => v.Contain))
            {
                vox.SetTouch(vox.ColorNum, false);
            }
        }
    }

    /// <summary>
    /// Hands the zoom to the colours' default material.
    /// </summary>
    public void UpdateMaskWeight()
    {
        foreach (var mate in voxelMates)
        {
            mate.DefaultMate.SetFloat("_MaskWeight", transform.localScale.x);
        }
    }
}
