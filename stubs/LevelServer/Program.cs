// Stand-in for the game's server: the command line that starts the level server
// (LevelServer.exe [--port N] [--min-version V] [--levels path]); it runs until killed.
using System;
using System.IO;

namespace LevelServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            string minVersion = "1.0";
            string levelsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "levels.json");
            for (int i = 0; i < args.Length; i += 2)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                if (args[i] == "--port" && int.TryParse(value, out int parsedPort))
                {
                    port = parsedPort;
                }
                else if (args[i] == "--min-version" && Version.TryParse(value, out _))
                {
                    minVersion = value;
                }
                else if (args[i] == "--levels" && value != null)
                {
                    levelsPath = value;
                }
                else
                {
                    Console.Error.WriteLine("Usage: LevelServer.exe [--port N] [--min-version V] [--levels path]");
                    return 1;
                }
            }

            Server server = new Server(port, minVersion, levelsPath);
            server.Start();
            Console.WriteLine("LevelServer listening on http://127.0.0.1:" + port + "/");
            Console.Out.Flush();
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }
}
