// Stand-in for the game server (not in the tree): console entry. Usage: GameServer <port> <dataFolder> <apiFile>
using System;
using System.Threading;

namespace StandInServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: GameServer <port> <dataFolder> <apiFile>");
                return 2;
            }

            var server = Server.Start(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("listening on " + server.Url);

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.Wait();

            server.Stop();
            return 0;
        }
    }
}
