// Stand-in for the game's servers: starts the resource (HTTP) server and the game (TCP) server on 127.0.0.1 and runs until killed.
using System;
using System.IO;
using System.Threading;

/// <summary>
/// dotnet run --project stubs/Servers [-- --http-port 8080 --game-port 15800 --assets DIR --bind 127.0.0.1]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int httpPort = 8080;
        int gamePort = 15800;
        string assets = null;
        string bind = "127.0.0.1";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--http-port") httpPort = int.Parse(args[++i]);
            else if (args[i] == "--game-port") gamePort = int.Parse(args[++i]);
            else if (args[i] == "--assets") assets = args[++i];
            else if (args[i] == "--bind") bind = args[++i];
        }

        assets = assets ?? FindAssets();
        if (assets == null)
        {
            Console.Error.WriteLine("No Assets folder found above " + Directory.GetCurrentDirectory());
            return 1;
        }

        ResourceServer resources = new ResourceServer(assets, httpPort);
        GameServer game = new GameServer(gamePort, System.Net.IPAddress.Parse(bind));
        game.DataDir = Path.Combine(assets, "Data");
        game.LoadShopData(assets);
        game.LoadItemData(assets);
        resources.Start();
        game.Start();
        Console.WriteLine(string.Format("Servers running: http 127.0.0.1:{0}, game {3}:{1} (assets {2})", httpPort, gamePort, assets, bind));

        ManualResetEvent quit = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => quit.Set();
        quit.WaitOne();

        game.Stop();
        resources.Stop();
        return 0;
    }

    /// <summary>
    /// The repo's Assets folder: the first one found walking up from the current directory.
    /// </summary>
    static string FindAssets()
    {
        DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory());
        while (dir != null)
        {
            string path = Path.Combine(dir.FullName, "Assets");
            if (Directory.Exists(path))
                return path;
            dir = dir.Parent;
        }
        return null;
    }
}
