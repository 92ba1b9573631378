// Starts the server stand-ins and the game, and reads commands from standard input (see README.md).
using System;
using System.IO;
using Servers;

public static class Program
{
    public static void Main(string[] args)
    {
        string saveDir = args.Length > 0 ? args[0] : "save";
        // The update server and the web service on the config's URLs (the web service's records in the save
        // folder's webservice.txt); a taken port leaves that one out.
        foreach (Func<IDisposable> start in new Func<IDisposable>[] {
            () => new UpdateServer(GameHost.ConfigValue("DOWNLOAD_URL"), Path.Combine(GameHost.ServersFolder, "update")),
            () => new WebService(GameHost.ConfigValue("NET_URL"), Path.Combine(GameHost.ServersFolder, "codes.txt"), Path.Combine(saveDir, "webservice.txt")) })
            try { start(); } catch (Exception e) { Console.Error.WriteLine("server stand-in not started: " + e.Message); }
        GameHost host = new GameHost(saveDir);
        host.Frames(1);
        string line;
        while ((line = Console.ReadLine()) != null && host.Execute(line, Console.Out)) { }
        foreach (Exception e in UnityEngine.EngineLoop.Errors) Console.Error.WriteLine(e.Message);
    }
}
