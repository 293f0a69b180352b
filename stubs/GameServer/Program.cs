// Stand-in for the game's login and game server: the console start (`dotnet run --project stubs/GameServer`).
// Serves on http://localhost:12475/ until Ctrl+C, SIGTERM, or the end of input on a terminal (Ctrl+D).
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServerHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var stop = new ManualResetEventSlim(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
            {
                context.Cancel = true;
                stop.Set();
            }))
            using (var server = new GameServer())
            {
                server.Start();
                Console.WriteLine("GameServer listening on " + server.Prefix + " (Ctrl+C to stop)");
                if (!Console.IsInputRedirected)
                {
                    // Input from a file or /dev/null (a background run) ends at once, so only a terminal's end stops the server.
                    new Thread(() =>
                    {
                        while (Console.In.ReadLine() != null)
                        {
                        }
                        stop.Set();
                    }) { IsBackground = true }.Start();
                }
                stop.Wait();
            }
            return 0;
        }
    }
}
