// Central server stand-in (not the product's server): hosts, on 127.0.0.1, the SOAP services that
// the add-in calls with the project's own contracts (ClaritySOAP, WCF BasicHttpBinding) and the
// REST routes under /CentralServerWebServices/REST/, answering from state seeded from a JSON file.
// Usage: mono CentralServer.exe <port> [data-file]   (default data file: CentralServer.json beside it)
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;

namespace CentralServerStandIn
{
    public class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: CentralServer.exe <port> [data-file]");
                return 2;
            }
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CentralServer.json");
            var server = new Program(ServerState.Load(dataFile), port);
            server.Start();
            Console.WriteLine("Central server stand-in listening on " + server.BaseAddress + " (Ctrl+C to stop)");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
            return 0;
        }

        private readonly ServiceHost[] _hosts;
        private readonly RestServer _rest;

        public string BaseAddress { get; }

        public ServerState State { get; }

        public Program(ServerState state, int port)
        {
            State = state;
            BaseAddress = "http://127.0.0.1:" + port + "/CentralServerWebServices/";
            _hosts = new[]
            {
                Host(new AdminService(state), typeof(ClaritySOAP.ClarityAdminService.AdminServiceSoap), "AdminService.asmx"),
                Host(new SecurityService(state), typeof(ClaritySOAP.SecurityService.SecuritySoap), "Security.asmx"),
                Host(new TaskService(state), typeof(ClaritySOAP.TaskService.TaskServiceSoap), "TaskService.asmx"),
            };
            _rest = new RestServer(state, BaseAddress);
        }

        private ServiceHost Host(object service, Type contract, string path)
        {
            var host = new ServiceHost(service);
            // Mono's dispatcher sends a thrown FaultException as an internal error unless exception
            // details are included; with them, its message reaches the client as the fault reason.
            host.Description.Behaviors.Find<System.ServiceModel.Description.ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.AddServiceEndpoint(contract, new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, HostNameComparisonMode = HostNameComparisonMode.Exact }, new Uri(BaseAddress + path));
            return host;
        }

        public void Start()
        {
            foreach (var host in _hosts)
                host.Open();
            _rest.Start();
        }

        public void Stop()
        {
            _rest.Stop();
            foreach (var host in _hosts)
                host.Close();
        }
    }
}
