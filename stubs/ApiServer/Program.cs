// Stand-in for the archive's REST server: a console program over a data folder.
// Usage: ApiServer.exe <port> <dataFolder> [--version N]   (N: the server version it reports, 4 by default)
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
                Console.Error.WriteLine("usage: ApiServer.exe <port> <dataFolder> [--version N]");
                return 2;
            }
            int version = 4;
            int at = Array.IndexOf(args, "--version");
            if (at >= 2 && at + 1 < args.Length) version = int.Parse(args[at + 1]);
            var server = new ArchiveServer(int.Parse(args[0]), args[1], version);
            server.Start();
            Console.WriteLine("Archive server version {0} listening on {1} (data: {2})", version, server.Url, args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
