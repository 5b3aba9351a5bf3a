// The start: Unity would load the scene and run the frame loop; this program does that part.
// It starts the cloud server stand-in, registers the scenes and assets, loads scene 0 and then reads
// one command a line from standard input (see README.md, "Start the game").
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;

public static class HostProgram
{
    public static int Main(string[] args)
    {
        string prefs = "player.prefs", cloud = null;
        bool requireKey = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else if (args[i] == "--cloud" && i + 1 < args.Length) cloud = args[++i];
            else if (args[i] == "--require-key") requireKey = true;
            else { Console.Error.WriteLine("usage: Host [--prefs FILE] [--cloud FILE] [--require-key]"); return 2; }
        }
        prefs = Path.GetFullPath(prefs);
        cloud = Path.GetFullPath(cloud ?? Path.Combine(Path.GetDirectoryName(prefs), "cloud.json"));
        EngineHost.PrefsPath = prefs;

        // The game's server is reached through the HTTP proxy setting, so the URL in src stays as written.
        var server = new CloudServerStandIn.CloudServer(cloud);
        server.Start();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);

        Prefabs.Register();
        Scene.Register(requireKey);
        EngineHost.StartGame();
        Commands.Loop(Console.In, Console.Out);
        server.Dispose();
        return 0;
    }
}
