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
        private readonly TaskServer.TaskServerHost _taskServer;

        public string BaseAddress { get; }

        public ServerState State { get; }

        /// <summary>What the Revit add-in leaves beside State (Client/).</summary>
        public Client.ClientState ClientState { get; }
        private readonly Client.ClientRoutes _clientRoutes;

        public Program(ServerState state, int port)
        {
            State = state;
            BaseAddress = "http://127.0.0.1:" + port + "/CentralServerWebServices/";
            ClientState = CentralServerStandIn.Client.ClientState.Load(state);
            _taskServer = new TaskServer.TaskServerHost(state, ClientState, BaseAddress);
            _hosts = new[]
            {
                Host(_taskServer.AdminService, typeof(ClaritySOAP.ClarityAdminService.AdminServiceSoap), "AdminService.asmx"),
                Host(_taskServer.SecurityService, typeof(ClaritySOAP.SecurityService.SecuritySoap), "Security.asmx"),
                Host(_taskServer.TaskService, typeof(ClaritySOAP.TaskService.TaskServiceSoap), "TaskService.asmx"),
                Host(new Client.ChangeRequestsService(ClientState), typeof(Client.IChangeRequests), "ChangeRequests.asmx"),
                Host(new Client.HealthService(ClientState), typeof(ClaritySOAP.HealthService.HealthServicesSoap), "HealthServices.asmx"),
            };
            _taskServer.AddEndpoints(_hosts);
            _rest = new RestServer(state, BaseAddress);
            _clientRoutes = new Client.ClientRoutes(ClientState, BaseAddress);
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
            _clientRoutes.Start();
            _taskServer.Start();
        }

        public void Stop()
        {
            _clientRoutes.Stop();
            _taskServer.Stop();
            _rest.Stop();
            foreach (var host in _hosts)
                host.Close();
        }
    }
}
