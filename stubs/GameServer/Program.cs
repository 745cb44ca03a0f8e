// The game server stand-in's console program: dotnet run --project stubs/GameServer -- 5080
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            GameServer server = new GameServer();
            server.Start(port);
            Console.WriteLine("Game server stand-in on " + server.Url);
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            server.Stop();
        }
    }
}
