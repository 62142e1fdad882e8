// Part of the stand-in game server (a stand-in for the game's real server).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Runs the server from the console. Settings: GAME_SERVER_PORT (default 3001) and
    /// GAME_SERVER_DATA (the state folder, default "data" under the current directory).
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            int port;
            if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port))
            {
                port = 3001;
            }
            string dataDir = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
            if (string.IsNullOrEmpty(dataDir))
            {
                dataDir = Path.Combine(Directory.GetCurrentDirectory(), "data");
            }

            var server = new Server(dataDir);
            Console.WriteLine("Game server at " + server.Start(port) + " (state in " + dataDir + ")");
            Console.WriteLine("Press Enter to stop.");
            if (Console.ReadLine() == null)
            {
                // No console input (e.g. started in the background): run until killed.
                Thread.Sleep(Timeout.Infinite);
            }
            server.Stop();
        }
    }
}
