// Stand-in for the Unity host: the player's command line - `Player [--script FILE] [--data DIR] [--assets DIR]`.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string script = null, data = null, assets = null;
            for (int i = 0; i < args.Length; i++)
            {
                string next = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--script": script = next; i++; break;
                    case "--data": data = next; i++; break;
                    case "--assets": assets = next; i++; break;
                    default: Console.Error.WriteLine("usage: Player [--script FILE] [--data DIR] [--assets DIR]"); return 2;
                }
            }
            Host host = Host.Boot(data, assets);

            // Commands come one a line; frames keep running while none is waiting.
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                TextReader r = script != null ? new StreamReader(script) : Console.In;
                string line;
                while ((line = r.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            while (!host.QuitRequested)
            {
                if (lines.TryTake(out string line))
                {
                    // the log goes to standard output as it is written; the command's own output follows
                    Console.Write(host.Execute(line, false));
                    continue;
                }
                if (lines.IsCompleted) break;
                host.Frame();
            }
            host.Quit();
            return 0;
        }
    }
}
