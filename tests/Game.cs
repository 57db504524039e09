using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene on a data folder of the test's own and runs its commands.</summary>
public static class Game
{
    public static string NewDataDir() { return Directory.CreateTempSubdirectory("neko").FullName; }

    public static Scene Start(string dataDir, params string[] flags)
    {
        return Scene.Build(new[] { "--data", dataDir, "--lang", "Japanese", "--version", "1.0" }.Concat(flags).ToArray());
    }

    public static string Run(Scene scene, params string[] lines)
    {
        var output = new StringWriter();
        foreach (var line in lines) scene.Command(line, output);
        return output.ToString();
    }
}
