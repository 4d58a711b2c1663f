/*
 * Checks two editor tools against files in fresh temp folders. LocalModelRecode renumbers unlisted
 * .nemo models after those already in MapName.txt, and LineModelRecode turns a folder's .nemo
 * files into .bytes files of the same name. Each test builds its folder, runs the tool, then
 * checks the disk and the tool's preview lists.
 */
using System.IO;
using System.Linq;
using Xunit;
using static Host;

public class EditorToolTests : System.IDisposable
{
    /// <summary>
    /// xUnit makes one instance per test, so this is the directory before that test; Dispose
    /// restores it after the first test moves it.
    /// </summary>
    readonly string cwd = Directory.GetCurrentDirectory();

    public void Dispose()
    {
        Directory.SetCurrentDirectory(cwd);
    }

    [Fact]
    public void RecodeNumbersNewModelsAfterTheListedOnes()
    {
        // The model folder is found from the working directory, as in the editor.
        Directory.SetCurrentDirectory(TempDir());
        var models = Directory.CreateDirectory("Assets/Res/ModelFile").FullName + "/";
        // Header, count line, then one row per listed model; the two new models must follow as
        // numbers 3 and 4.
        File.WriteAllLines(models + "MapName.txt", new[] { "编号,旧文件名,新文件名", "总数:2", "1,tree,model_1", "2,boat,model_2" });
        File.WriteAllText(models + "cat.nemo", "cat");
        File.WriteAllText(models + "dog.nemo", "dog");

        var recode = new LocalModelRecode();
        recode.Rename();

        var delta = recode.PreviewDiffMapNameInit().ToList();
        Assert.Equal(new[] { 3, 4 }, delta.Select(f => f.Num));
        Assert.Equal(new[] { "cat", "dog" }, delta.Select(f => f.OldName).OrderBy(n => n));
        foreach (var file in delta)
        {
            // A renamed file keeps its content, which here equals its old name.
            Assert.Equal(file.OldName, File.ReadAllText(models + file.NewNameEx));
        }
        Assert.Empty(Directory.GetFiles(models, "*.nemo"));
        // The count line goes from 2 to 4.
        Assert.Equal("总数:4", File.ReadLines(models + "MapName.txt").ElementAt(1));
        Assert.Equal(new[] { "1,tree,model_1", "2,boat,model_2" }.Concat(delta.Select(f => f.GetLine())),
            recode.PreviewMapNameInit().Select(f => f.GetLine()));
    }

    [Fact]
    public void LineFolderNemoFilesBecomeBytesOfTheSameName()
    {
        var dir = TempDir() + "/";
        File.WriteAllText(dir + "a.bytes", "old a");
        // The new a.nemo must replace the existing a.bytes.
        File.WriteAllText(dir + "a.nemo", "new a");
        File.WriteAllText(dir + "b.nemo", "b");

        var line = new LineModelRecode();
        line.ReadLineNemoFile(dir);

        Assert.Equal("new a", File.ReadAllText(dir + "a.bytes"));
        Assert.Equal("b", File.ReadAllText(dir + "b.bytes"));
        Assert.Empty(Directory.GetFiles(dir, "*.nemo"));
        Assert.Equal(new[] { "a", "b" }, line.PreviewInitPath(dir).Select(f => f.OldName).OrderBy(n => n));
    }
}
