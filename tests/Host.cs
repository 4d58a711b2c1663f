using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part in the tests, as the engine and the editor would do it: frames, touches, .vox
/// files and a started room.
/// </summary>
static class Host
{
    public const float Step = 1f / 60f;

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.RunFrame(Step);
        }
    }

    public static Touch Finger(int id, TouchPhase phase, Vector2 position, Vector2 delta = default)
    {
        return new Touch { fingerId = id, phase = phase, position = position, deltaPosition = delta };
    }

    /// <summary>
    /// One frame with these fingers on the screen.
    /// </summary>
    public static void Touches(params Touch[] touches)
    {
        Input.touches = touches;
        Frames(1);
        Input.touches = new Touch[0];
    }

    public static void Tap(Vector2 position)
    {
        Touches(Finger(0, TouchPhase.Began, position));
        Touches(Finger(0, TouchPhase.Ended, position));
    }

    public static string TempDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), "voxtest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static byte[] Chunk(string id, byte[] content, byte[] children = null)
    {
        children = children ?? new byte[0];
        var bytes = new List<byte>(System.Text.Encoding.ASCII.GetBytes(id));
        bytes.AddRange(BitConverter.GetBytes(content.Length));
        bytes.AddRange(BitConverter.GetBytes(children.Length));
        bytes.AddRange(content);
        bytes.AddRange(children);
        return bytes.ToArray();
    }

    public static byte[] Ints(params int[] values)
    {
        return values.SelectMany(BitConverter.GetBytes).ToArray();
    }

    /// <summary>
    /// Colour index i is the palette's entry i-1.
    /// </summary>
    public static Color32 PaletteColor(int index)
    {
        return new Color32((byte)(index * 10), (byte)(255 - index), (byte)index, 255);
    }

    /// <summary>
    /// A .vox with SIZE, XYZI (x, y, z, colour index each) and RGBA, and any other chunks after
    /// MAIN's first child.
    /// </summary>
    public static string WriteVox(string path, byte[] xyzi, params byte[][] others)
    {
        var palette = new byte[256 * 4];
        for (int i = 1; i <= 256; i++)
        {
            var c = PaletteColor(i);
            palette[(i - 1) * 4] = c.r;
            palette[(i - 1) * 4 + 1] = c.g;
            palette[(i - 1) * 4 + 2] = c.b;
            palette[(i - 1) * 4 + 3] = c.a;
        }
        var children = others.Prepend(Chunk("SIZE", Ints(3, 3, 3)))
            .Append(Chunk("XYZI", Ints(xyzi.Length / 4).Concat(xyzi).ToArray()))
            .Append(Chunk("RGBA", palette));
        File.WriteAllBytes(path, System.Text.Encoding.ASCII.GetBytes("VOX ").Concat(Ints(150))
            .Concat(Chunk("MAIN", new byte[0], children.SelectMany(c => c).ToArray())).ToArray());
        return path;
    }

    /// <summary>
    /// Converts a .vox into a .nemo as the editor does.
    /// </summary>
    public static string Convert(string vox)
    {
        var model = NewModel();
        model.ReadVox(vox);
        var nemo = Path.ChangeExtension(vox, ".nemo");
        model.WriteNemo(nemo);
        UnityEngine.Object.DestroyImmediate(model.gameObject);
        return nemo;
    }

    /// <summary>
    /// A model object with its dummy, as the scene holds it.
    /// </summary>
    public static VoxelModelCOM NewModel()
    {
        var go = new GameObject("Model");
        new GameObject("Dummy").transform.SetParent(go.transform);
        return go.AddComponent<VoxelModelCOM>();
    }

    /// <summary>
    /// A 3x3x3 cube: colour index 2 in the middle layer (z = 1), 1 elsewhere; its centre is
    /// enclosed.
    /// </summary>
    public static byte[] Cube()
    {
        var xyzi = new List<byte>();
        for (byte x = 0; x < 3; x++)
        {
            for (byte y = 0; y < 3; y++)
            {
                for (byte z = 0; z < 3; z++)
                {
                    xyzi.AddRange(new byte[] { x, y, z, (byte)(z == 1 ? 2 : 1) });
                }
            }
        }
        return xyzi.ToArray();
    }

    /// <summary>
    /// Starts the room on a model as the engine starts the scene.
    /// </summary>
    public static SceneRoot StartRoom(string model)
    {
        var root = new GameObject("SceneRoot").AddComponent<SceneRoot>();
        root.ModelPath = model;
        Frames(2);
        return root;
    }

    /// <summary>
    /// The pixel a point of the world shows at, for the room's camera before it turns.
    /// </summary>
    public static Vector2 ScreenOf(Vector3 world)
    {
        var d = world - SceneRoot.Instance.CameraMgr.transform.position;
        float k = Screen.height / 2f / (float)System.Math.Tan(System.Math.PI / 6) / d.z;
        return new Vector2(Screen.width / 2f + d.x * k, Screen.height / 2f + d.y * k);
    }

    /// <summary>
    /// Unity's near-equality of vectors.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(expected == actual, "expected " + expected + ", got " + actual);
    }
}
