// The host's part, as the engine and the editor would do it: the editor's convert, recode and
// line tools, and the player's frames and taps on a model.
using System;
using System.Linq;
using UnityEngine;

class Program
{
    /// <summary>
    /// Length of each frame run by Frames, in seconds.
    /// </summary>
    const float step = 1f / 60f;

    static int Main(string[] args)
    {
        // With no arguments the empty string matches no case, so the usage text is printed and 1
        // is returned.
        switch (args.Length > 0 ? args[0] : "")
        {
            case "convert":
                Convert(args[1], args[2]);
                return 0;
            case "recode":
                var recode = new LocalModelRecode();
                recode.Rename();
                Console.WriteLine("MapName.txt:");
                // The map-name preview is listed after Rename has run on the same recode object.
                foreach (var file in recode.PreviewMapNameInit())
                {
                    Console.WriteLine(file.GetLine());
                }
                Console.WriteLine("Delta.txt:");
                foreach (var file in recode.PreviewDiffMapNameInit())
                {
                    Console.WriteLine(file.GetLine());
                }
                return 0;
            case "line":
                var line = new LineModelRecode();
                // The directory is read first and then passed again to PreviewInitPath; its
                // entries print as number and old name.
                line.ReadLineNemoFile(args[1]);
                foreach (var file in line.PreviewInitPath(args[1]))
                {
                    Console.WriteLine(file.Num + "," + file.OldNameEx);
                }
                return 0;
            case "play":
                Play(args[1], args.Skip(2).ToArray());
                return 0;
        }
        Console.Error.WriteLine("usage: convert in.vox out.nemo | recode | line dir/ | play model.bytes [x,y ...]");
        return 1;
    }

    static void Convert(string vox, string nemo)
    {
        var model = new GameObject("Model");
        // The dummy must exist before reading, since VoxelModelCOM places every voxel under its
        // first child.
        new GameObject("Dummy").transform.SetParent(model.transform);
        var vmc = model.AddComponent<VoxelModelCOM>();
        vmc.ReadVox(vox);
        vmc.WriteNemo(nemo);
        // CenterOffset is a static that ReadVox sets to the middle of the voxels' bounds, e.g. x
        // from 0 to 9 gives 4.5.
        Console.WriteLine("{0}: {1} voxels, {2} colours, centre {3}", nemo, vmc.AllVoxels.Count, vmc.voxelMates.Count, Voxel.CenterOffset);
    }

    static void Play(string path, string[] points)
    {
        var root = new GameObject("SceneRoot").AddComponent<SceneRoot>();
        // Set before any frame runs, because SceneRoot.Start reads ModelPath; the two frames let
        // Start build the scene and fill Model before it is read.
        root.ModelPath = path;
        Frames(2);
        var model = root.Model;
        Console.WriteLine("{0} voxels, {1} colours, screen {2}x{3}", model.AllVoxels.Count, model.voxelMates.Count, Screen.width, Screen.height);
        foreach (var point in points)
        {
            // Each point is an "x,y" screen position, e.g. "120,340" gives 120 and 340.
            var xy = point.Split(',').Select(float.Parse).ToArray();
            // Snapshots taken before the tap: the selected colour, and the unpainted voxels, so
            // those the tap paints can be picked out afterwards.
            var unpainted = model.AllVoxels.Where(v => !v.Painted).ToList();
            int selected = model.Selected;
            // A tap is a Began then an Ended touch at one spot, each seen for one frame; one more
            // frame runs before the result is read.
            Send(TouchPhase.Began, xy);
            Send(TouchPhase.Ended, xy);
            Frames(1);
            var painted = unpainted.Where(v => v.Painted).ToList();
            Console.WriteLine("tap {0}: colour {1} selected, painted {2}", point, selected,
                painted.Count == 0 ? "nothing" : string.Join(" ", painted.Select(v => "(" + v.Flag + ")")));
            Console.WriteLine("  selected colour {0}, painted {1}/{2}, finished {3}", model.Selected,
                model.AllVoxels.Count(v => v.Painted), model.AllVoxels.Count, model.PaintComplete);
        }
    }

    static void Send(TouchPhase phase, float[] xy)
    {
        // The touch is visible for exactly one frame and then removed, so no phase is seen twice.
        Input.touches = new[] { new Touch { fingerId = 0, phase = phase, position = new Vector2(xy[0], xy[1]) } };
        Frames(1);
        Input.touches = new Touch[0];
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.RunFrame(step);
        }
    }
}
