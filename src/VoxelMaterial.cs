using UnityEngine;

/// <summary>
/// One colour of the model: its palette index, the colour shown before painting and the painted
/// colour, each with its material.
/// </summary>
public class VoxelMaterial
{
    public byte ColorIndex;
    public Color32 DefaultColor;
    public Color32 PaintColor;
    public Material DefaultMate;
    public Material PaintMate;

    public VoxelMaterial(byte colorIndex, Color32 defaultColor, Color32 paintColor)
    {
        ColorIndex = colorIndex;
        DefaultColor = defaultColor;
        PaintColor = paintColor;
        DefaultMate = new Material(Shader.Find("Voxel")) { color = defaultColor };
        PaintMate = new Material(Shader.Find("Voxel")) { color = paintColor };
    }

    /// <summary>
    /// Marks the colour's unpainted voxels as the ones to paint through the shader's select
    /// float.
    /// </summary>
    public void Select(bool state)
    {
        DefaultMate.SetFloat("_Select", state ? 1f : 0f);
    }
}
