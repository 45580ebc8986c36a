using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CentralServerStandIn;

namespace Clarity.Tests.CentralServer
{
    /// <summary>The central server stand-in, seeded from its shipped data file, on a free 127.0.0.1 port.</summary>
    public sealed class CentralServerFixture : IDisposable
    {
        public Program Server { get; }
        public string Host { get; }

        public CentralServerFixture()
        {
            // Port 0 lets the operating system choose a free port; the probe is stopped so that
            // the server can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string data = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "CentralServer.json");
            Server = new Program(ServerState.Load(data), port);
            Server.Start();
            Host = "127.0.0.1:" + port;
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }
}
