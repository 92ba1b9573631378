// Starts the game and reads commands from standard input (see README.md).
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        GameHost host = new GameHost(args.Length > 0 ? args[0] : "save");
        host.Frames(1);
        string line;
        while ((line = Console.ReadLine()) != null && host.Execute(line, Console.Out)) { }
        foreach (Exception e in UnityEngine.EngineLoop.Errors) Console.Error.WriteLine(e.Message);
    }
}
