/*
 * Tests drive Scene with typed lines, as Main does, and check the panel state, the field texts and
 * the saved and run results. Each test gets a fresh temporary folder as the current directory. The
 * constructor makes the folder and Dispose removes it, so saved paths do not carry over between
 * tests. The run test puts an executable script in that folder in place of the batch file and
 * reads back what the script recorded.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// The scripts read and write DefaultPath.xml in the current directory, which the tests change.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneTests : IDisposable
{
    private readonly string before = Environment.CurrentDirectory;
    /// <summary>
    /// A new random folder is made for each test instance, and xUnit makes one instance per test.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public SceneTests()
    {
        Directory.CreateDirectory(folder);
        Environment.CurrentDirectory = folder;
    }

    public void Dispose()
    {
        // The old directory is restored before the delete, so the folder is no longer the current
        // directory when it is removed.
        Environment.CurrentDirectory = before;
        Directory.Delete(folder, true);
    }

    [Fact]
    public void EmailButtonShowsThenHidesThePanel()
    {
        Scene scene = new Scene();
        scene.Type("Button_Email");
        Assert.True(scene.Canvas.Function_Email.active);
        scene.Type("Button_Email");
        Assert.False(scene.Canvas.Function_Email.active);
    }

    [Fact]
    public void StartWithoutSavedPathsKeepsTheDefaults()
    {
        MeshConvertor convertor = new Scene().Convertor;
        Assert.Equal(@"D:\Desktop\OneKeyShoes\ExportedObj", convertor.iFolder.text);
        Assert.Equal(@"D:\Desktop\Poisson", convertor.oFolder.text);
        Assert.Equal("obj", convertor.iFormat.text);
        Assert.Equal("ply", convertor.oFormat.text);
        Assert.Equal(@"D:\Desktop\MeshLab", convertor.MeshlabServerPath);
        Assert.Equal(@"D:\Desktop\MeshLab\ScreenedPoisson.mlx", convertor.XMLScriptPath.text);
    }

    [Fact]
    public void SavedPathsAreShownAtTheNextStart()
    {
        Scene scene = new Scene();
        // A bare "iFormat" sets that field to an empty string, because Type uses "" when no text
        // follows the name.
        foreach (string line in new[] { "iFolder in", "oFolder out", "iFormat", "oFormat stl", "serverPath server", "XMLScriptPath a.mlx" }) scene.Type(line);
        scene.Type("SavePath_button");

        MeshConvertor convertor = new Scene().Convertor;
        Assert.Equal(new[] { "in", "out", "", "stl", "server", "a.mlx", "server" },
            new[] { convertor.iFolder.text, convertor.oFolder.text, convertor.iFormat.text, convertor.oFormat.text, convertor.serverPath.text, convertor.XMLScriptPath.text, convertor.MeshlabServerPath });
    }

    [Fact]
    public void RunCreatesTheOutputFolderAndStartsTheBatchInTheServerFolder()
    {
        // Stands in for MeshConvertor.bat, which Mono looks for in the current directory: it records
        // where it ran and what it got.
        string record = Path.Combine(folder, "record");
        // The script writes to a .part file and then renames it, so the polling below sees the
        // record only once it is complete.
        File.WriteAllText("MeshConvertor.bat", "#!/bin/sh\n{ pwd; printf '%s\\n' \"$@\"; } > " + record + ".part && mv " + record + ".part " + record + "\n");
        Process.Start("chmod", "+x MeshConvertor.bat").WaitForExit();
        string server = Directory.CreateDirectory(Path.Combine(folder, "server")).FullName;
        string output = Path.Combine(folder, "out", "new");
        Scene scene = new Scene();
        foreach (string line in new[] { "iFolder " + folder + "/in\"put", "iFormat .o b.j", "oFolder " + output, "oFormat p-l y", "serverPath " + server, "XMLScriptPath a.mlx" }) scene.Type(line);
        scene.Type("run_button");

        Assert.True(Directory.Exists(output));
        // This waits up to 100 tries of 100 ms, about ten seconds, because the script runs in its
        // own process.
        for (int i = 0; i < 100 && !File.Exists(record); i++) Thread.Sleep(100);
        // The expected arguments show the quote, dots, spaces and dash removed from the typed
        // folder and formats.
        Assert.Equal(new[] { server, "a.mlx", folder + "/input", "obj", output, "ply", server, "Poisson" }, File.ReadAllLines(record));
    }
}
