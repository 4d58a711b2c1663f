/*
 * Renumbers the .nemo files in a fixed model folder to sequential model_N.bytes names and keeps
 * two comma-separated logs. The map file holds the full mapping, and the delta file holds only the
 * entries renamed in this run. Rename runs a fixed order: it reads the existing map to learn the
 * current count, scans for .nemo files, renames each one with the next number, then rewrites both
 * logs. allCount carries state between these steps, so numbering starts at 1 when no map file
 * exists. The Preview methods only parse a log into a queue.
 */
using System.Collections.Generic;
using System.IO;

public class LocalModelRecode
{
    /// <summary>
    /// Ends with a separator because every method appends file names to it by concatenation.
    /// </summary>
    public static string _dir = "./Assets/Res/ModelFile/";
    public static string path = _dir + "/MapName.txt";
    public string diffPath = _dir + "/Delta.txt";

    static string initEx = ".nemo";

    /// <summary>
    /// Holds the number of entries in the map file. BatRenameNemoFile pre-increments it, so with 3
    /// existing entries the new files become 4, 5 and so on.
    /// </summary>
    int allCount;
    List<NemoFile> Prefile = new List<NemoFile>();
    List<NemoFile> DiffFile = new List<NemoFile>();


    public void Rename()
    {
        // Must run before the rename pass so that allCount holds the existing entry count before
        // new numbers are handed out.
        ReadMapName();
        FindNemoFile(_dir);
        BatRenameNemoFile();
        // Written after the rename so that new entries carry their assigned Num and NewName. The
        // old map lines are written first, then this run's files.
        WriteMapNameFile();
        WriteDiffMapNamesFile();
    }

    public Queue<NemoFile> PreviewMapNameInit()
    {
        return ReadNamesTxt(path);
    }

    public Queue<NemoFile> PreviewDiffMapNameInit()
    {
        return ReadNamesTxt(diffPath);
    }

    Queue<NemoFile> ReadNamesTxt(string path)
    {
        var queue = new Queue<NemoFile>();
        if (File.Exists(path))
        {
            using (var sr = File.OpenText(path))
            {
                // Skips the header line and the count line that the two write methods emit.
                sr.ReadLine();
                sr.ReadLine();
                while (!sr.EndOfStream)
                {
                    // Each remaining line must have the form "num,old,new"; a non-numeric first
                    // field makes int.Parse in SplitLine throw.
                    queue.Enqueue(new NemoFile().SplitLine(sr.ReadLine()));
                }
            }
        }
        return queue;
    }


    /// <summary>
    /// Reads the map name.
    /// </summary>
    void ReadMapName()
    {
        if (File.Exists(path))
        {
            using (var sr = File.OpenText(path))
            {
                sr.ReadLine();
                sr.ReadLine();
                while (!sr.EndOfStream)
                {
                    Prefile.Add(new NemoFile().SplitLine(sr.ReadLine()));
                }
                // Set only when the map file exists; otherwise allCount keeps its previous value,
                // which is 0 on a new instance.
                allCount = Prefile.Count;
            }
        }
    }

    /// <summary>
    /// 读取初始增量地图
    /// </summary>
    public void ReadDiffNames()
    {
        if (File.Exists(diffPath))
        {
            using (var sr = File.OpenText(diffPath))
            {
                sr.ReadLine();
                sr.ReadLine();
                while (!sr.EndOfStream)
                {
                    DiffFile.Add(new NemoFile().SplitLine(sr.ReadLine()));
                }
            }
        }
    }

    /// <summary>
    /// 防止地图名称与排序混乱
    /// </summary>
    void UpdatePrefile()
    {
        // For each mapped entry whose new name is missing from the folder, moves the file with the
        // old name to the new name.
        foreach (var file in Prefile)
        {
            if (!File.Exists(_dir + file.NewName))
            {
                var fi = new FileInfo(_dir + file.OldName);
                fi.MoveTo(_dir + file.NewName);
            }
        }
    }

    /// <summary>
    /// Finds the nemo file.
    /// </summary>
    void FindNemoFile(string path)
    {
        //寻找文件夹中的nemo文件
        string[] paths = Directory.GetFiles(path, "*" + initEx, SearchOption.TopDirectoryOnly);
        foreach (var tPath in paths)
        {
            var nf = new NemoFile().GetNemoFileInfo(tPath);
            DiffFile.Add(nf);
        }
    }

    void BatRenameNemoFile()
    {
        for (int i = 0; i < DiffFile.Count; i++)
        {
            // Pre-increment: with allCount at 5 and two files, the files get 6 and 7, and allCount
            // ends at 7, which the map header then records.
            DiffFile[i].Rename(_dir, ++allCount);
        }
    }

    /// <summary>
    /// Writes the map name file.
    /// </summary>
    void WriteMapNameFile()
    {
        using (var sw = new StreamWriter(path))
        {
            sw.WriteLine("编号,旧文件名,新文件名");
            // When the map file was read, this total equals its previous entries plus the files
            // renamed in this run.
            sw.WriteLine("总数:" + allCount);
            for (int i = 0; i < Prefile.Count; i++)
            {
                sw.WriteLine(Prefile[i].GetLine());
            }
            for (int i = 0; i < DiffFile.Count; i++)
            {
                sw.WriteLine(DiffFile[i].GetLine());
            }
        }
    }

    /// <summary>
    /// 写增量地图
    /// </summary>
    void WriteDiffMapNamesFile()
    {
        // StreamWriter on a path overwrites the file, so the delta file lists only what DiffFile
        // holds at this point.
        using (var sw = new StreamWriter(diffPath))
        {
            sw.WriteLine("编号,旧文件名,新文件名");
            sw.WriteLine("增量数:" + DiffFile.Count);
            for (int i = 0; i < DiffFile.Count; i++)
            {
                sw.WriteLine(DiffFile[i].GetLine());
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
}

/// <summary>
/// One mapping record holding a number, the base name before renaming and the base name after. path
/// is set only when the record is built from a real file, and both Rename overloads do nothing
/// without it.
/// </summary>
public class NemoFile
{
    string path;
    public int Num;
    public string OldName;
    public string NewName;

    static string outEx = ".bytes";
    static string prefix = "model_";

    public string OldNameEx
    {
        get
        {
            return OldName + outEx;
        }
    }

    public string NewNameEx
    {
        get
        {
            return NewName + outEx;
        }
    }

    public NemoFile GetNemoFileInfo(string file)
    {
        path = file;
        // The extension is dropped, so "dir/b.nemo" gives an OldName of "b".
        OldName = Path.GetFileNameWithoutExtension(file);
        return this;
    }
    public NemoFile GetNemoFileInfo(string file, int num)
    {
        GetNemoFileInfo(file);
        Num = num;
        return this;
    }

    public NemoFile GetBytesFileInfo(string file)
    {
        NewName = Path.GetFileNameWithoutExtension(file);
        // Expects a name of the form "prefix_number"; "model_12" gives a Num of 12. A name without
        // '_' throws on t[1].
        string[] t = NewName.Split('_');
        Num = int.Parse(t[1]);
        return this;
    }

    public NemoFile SplitLine(string line)
    {
        //编号,旧文件名,新文件名
        string[] t = line.Split(',');
        // Reads the fields by position: number, old name, new name.
        Num = int.Parse(t[0]);
        OldName = t[1];
        NewName = t[2];
        return this;
    }

    /// <summary>
    /// 重命名含序号的模型文件
    /// </summary>
    /// <param name="dir">Dir.</param>
    /// <param name="num">Number.</param>
    public void Rename(string dir, int num)
    {
        if (!string.IsNullOrEmpty(path))
        {
            Num = num;
            NewName = prefix + num;
            var fi = new FileInfo(path);
            string newfile = dir + NewName + outEx;
            // An existing target is deleted first because FileInfo.MoveTo throws when the
            // destination exists, so an earlier model_N file is replaced.
            if (File.Exists(newfile))
            {
                File.Delete(newfile);
            }
            fi.MoveTo(newfile);
        }
    }

    public void Rename(string dir)
    {
        if (!string.IsNullOrEmpty(path))
        {
            var fi = new FileInfo(path);
            // Keeps the old base name and changes only the folder, to dir, and the extension, to
            // .bytes.
            string newfile = dir + OldName + outEx;
            if (File.Exists(newfile))
            {
                File.Delete(newfile);
            }
            fi.MoveTo(newfile);
        }
    }

    public string GetLine()
    {
        // Produces the same "num,old,new" layout that SplitLine parses.
        return string.Format("{0},{1},{2}", Num, OldName, NewName);
    }
}
