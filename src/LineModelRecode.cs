/*
 * Collects the .nemo files at the top level of a folder and moves each one to a .bytes file with
 * the same base name. ReadLineNemoFile runs the steps in order: it stores the folder, scans it,
 * then renames every collected entry. The scan, the rename pass and ReadDiffNames share one list,
 * and entries are only ever appended to it. The two Preview methods read file names into queues
 * and leave the disk unchanged.
 */
using System.Collections.Generic;
using System.IO;

public class LineModelRecode
{
    public string linePath;

    string initEx = ".nemo";
    string outEx = ".bytes";

    List<NemoFile> DiffFile = new List<NemoFile>();

    /// <summary>
    /// 读取外部路线的Nemo文件
    /// </summary>
    public void ReadLineNemoFile(string path)
    {
        linePath = path;
        FindNemoFile(linePath);
        // Runs after the scan so that each found file has its path set. The target is linePath +
        // OldName + ".bytes", joined by plain concatenation, so linePath needs a trailing
        // separator.
        BatRenameNemoFile();
    }

    void FindNemoFile(string path)
    {
        string[] paths = Directory.GetFiles(path, "*" + initEx, SearchOption.TopDirectoryOnly);
        for (int i = 0; i < paths.Length; i++)
        {
            DiffFile.Add(new NemoFile().GetNemoFileInfo(paths[i]));
        }
    }

    void BatRenameNemoFile()
    {
        for (int i = 0; i < DiffFile.Count; i++)
        {
            DiffFile[i].Rename(linePath);
        }
    }

    public void ReadDiffNames(string path)
    {
        if (File.Exists(path))
        {
            using (var sr = File.OpenText(path))
            {
                // The first two lines are the header and the count line, the layout that
                // LocalModelRecode's write methods produce, so they are skipped.
                sr.ReadLine();
                sr.ReadLine();
                while (!sr.EndOfStream)
                {
                    // Entries parsed from text have no path, so a later Rename pass skips them.
                    DiffFile.Add(new NemoFile().SplitLine(sr.ReadLine()));
                }
            }
        }
    }

    bool ContainsOldName(List<NemoFile> collect, NemoFile nf)
    {
        for (int i = 0; i < collect.Count; i++)
        {
            if (collect[i].OldName == nf.OldName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 读取文件夹内初始文件信息
    /// </summary>
    /// <returns>The init path.</returns>
    /// <param name="path">Path.</param>
    public Queue<NemoFile> PreviewInitPath(string path)
    {
        var queue = new Queue<NemoFile>();
        string[] paths = Directory.GetFiles(path, "*" + outEx, SearchOption.TopDirectoryOnly);
        for (int i = 0; i < paths.Length; i++)
        {
            // i is the file's position in the directory listing and is stored as Num, so the third
            // .bytes file gets 2.
            queue.Enqueue(new NemoFile().GetNemoFileInfo(paths[i], i));
        }
        return queue;
    }


    /// <summary>
    /// 读取文件信息
    /// </summary>
    /// <returns>The init path.</returns>
    /// <param name="path">Path.</param>
    public Queue<NemoFile> PreviewInitFile(string path)
    {
        var queue = new Queue<NemoFile>();
        queue.Enqueue(new NemoFile().GetNemoFileInfo(path));
        return queue;
    }

}
