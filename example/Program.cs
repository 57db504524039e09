using System;

/// <summary>
/// The start: builds the scene as Unity would load it, then plays it on commands read from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var scene = Scene.Build(args);
        scene.Run(Console.In, Console.Out);
        return 0;
    }
}
