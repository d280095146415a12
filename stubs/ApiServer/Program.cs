// Stand-in for the archive's REST server: a console program over a data folder.
// Usage: ApiServer.exe <port> <dataFolder> [--version N] [--search-delay S]
// (N: the server version it reports, 4 by default; S: seconds a new search runs before its results are ready)
using System;
using System.Threading;

namespace ApiServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: ApiServer.exe <port> <dataFolder> [--version N] [--search-delay S]");
                return 2;
            }
            int version = 4;
            int at = Array.IndexOf(args, "--version");
            if (at >= 2 && at + 1 < args.Length) version = int.Parse(args[at + 1]);
            var server = new ArchiveServer(int.Parse(args[0]), args[1], version);
            at = Array.IndexOf(args, "--search-delay");
            if (at >= 2 && at + 1 < args.Length) server.SearchDelay = TimeSpan.FromSeconds(int.Parse(args[at + 1]));
            server.Start();
            Console.WriteLine("Archive server version {0} listening on {1} (data: {2})", version, server.Url, args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
