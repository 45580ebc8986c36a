using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CloudDocs;

namespace Clarity.Tests.PathMigration
{
    /// <summary>
    /// The CloudDocs stand-in on a free loopback port, seeded from its data file.
    /// </summary>
    public sealed class CloudDocsHost : IDisposable
    {
        /// <summary>
        /// The token the server accepts. Others, such as "expired", get Unauthorized.
        /// </summary>
        public const string Token = "clarity-test-token";
        public CloudDocsServer Server { get; }
        public string BaseUrl => Server.BaseUrl;

        public CloudDocsHost()
        {
            // Port 0 lets the system pick a free loopback port. The probe is stopped so the server
            // can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new CloudDocsServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "clouddocs-seed.json"));
            Server.Start();
        }

        public void Dispose() => Server.Dispose();
    }
}
