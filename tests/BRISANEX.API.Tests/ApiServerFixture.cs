/*
 * Starts one archive server on a free loopback port and fetches its RSA public key once. The
 * server's URL, key and data folder are shared with every test class in the "server" collection,
 * and the server is disposed after the last of them.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ApiServer;
using BRISANEX.API.Client;
using Xunit;

namespace BRISANEX.API.Tests
{
    // Runs the archive-server stand-in in-process on a free port over its shipped data folder.
    public class ApiServerFixture : IDisposable
    {
        public readonly ArchiveServer Server;
        public readonly string Url;
        public readonly string PublicKey;
        public readonly string DataFolder;

        public ApiServerFixture()
        {
            // Climbs up from the test output folder until one holds stubs/ApiServer/data, so the
            // shipped data is found wherever the build puts its output.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "ApiServer", "data"))) dir = dir.Parent;
            DataFolder = Path.Combine(dir.FullName, "stubs", "ApiServer", "data");
            Server = new ArchiveServer(FreePort(), DataFolder, 4);
            Server.Start();
            Url = Server.Url;
            string error;
            // A non-zero code fails fixture setup, so every test in the collection fails at once
            // instead of each one on its own.
            Assert.Equal(0, REST.GetPublicKey(Url, "1", out PublicKey, out error));
        }

        public static int FreePort()
        {
            // Port 0 lets the operating system pick a free port; the listener is stopped at once,
            // leaving the number for the server or, in RestTests, with nothing listening.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>
    /// xUnit builds one ApiServerFixture for all classes marked [Collection("server")], and tests
    /// in one collection do not run in parallel.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ApiServerFixture> { }
}
