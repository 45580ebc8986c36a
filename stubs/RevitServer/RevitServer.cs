// Revit Server stand-in (not the vendor's server): the Revit Server services that the Clarity
// add-in calls — the model service and the local (accelerator) service, each asked whether it is
// alive — as WCF services at http://{host}:{port}/RevitServer{release}/{ModelService|LocalService}.svc,
// the addresses that the add-in builds from a Revit Server host name. Only the operations that
// the add-in calls are on the wire contracts below; the admin service is called by no job.
// Usage: mono RevitServer.exe <host-address> [port] [release]   (defaults: port 80, release 2025)
using System;
using System.ServiceModel;
using System.Threading;
using System.Xml.Serialization;

namespace RevitServerStandIn
{
    internal static class Ns
    {
        public const string Model = "http://Autodesk.RevitServer.Enterprise.Services.Protected.Model";
        public const string Local = "http://Autodesk.RevitServer.Enterprise.Services.Protected.Local";
        public const string SessionToken = "http://Autodesk.RevitServer.Enterprise.DataContract.SessionToken";
    }

    /// <summary>Who is asking: the session token that every model-service call carries.</summary>
    [XmlType(Namespace = Ns.SessionToken)]
    public class ServiceSessionToken
    {
        public string SessionGUID { get; set; }
        public string UserName { get; set; }
        public string MachineName { get; set; }
        public string ClientVersion { get; set; }
    }

    [MessageContract(WrapperName = "IsServiceAlive", WrapperNamespace = Ns.Model, IsWrapped = true)]
    public class IsServiceAliveRequest
    {
        [MessageBodyMember(Namespace = Ns.Model, Order = 0)]
        [XmlElement(IsNullable = true)]
        public ServiceSessionToken sessionToken;
    }

    [MessageContract(WrapperName = "IsServiceAliveResponse", WrapperNamespace = Ns.Model, IsWrapped = true)]
    public class IsServiceAliveResponse
    {
        [MessageBodyMember(Namespace = Ns.Model, Order = 0)]
        public bool IsServiceAliveResult;
    }

    [ServiceContract(Namespace = Ns.Model, Name = "ModelService")]
    public interface IModelService
    {
        [OperationContract(Action = Ns.Model + "/ModelService/IsServiceAlive", ReplyAction = Ns.Model + "/ModelService/IsServiceAliveResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        IsServiceAliveResponse IsServiceAlive(IsServiceAliveRequest request);
    }

    [ServiceContract(Namespace = Ns.Local, Name = "LocalService")]
    public interface ILocalService
    {
        [OperationContract(Action = Ns.Local + "/LocalService/IsServiceAlive", ReplyAction = Ns.Local + "/LocalService/IsServiceAliveResponse")]
        bool IsServiceAlive();
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ModelService : IModelService
    {
        public IsServiceAliveResponse IsServiceAlive(IsServiceAliveRequest request)
        {
            var token = request.sessionToken;
            Console.WriteLine("[model service] alive, asked by " + (token == null ? "(no session)" : token.UserName + " on " + token.MachineName + " (Revit " + token.ClientVersion + ")"));
            return new IsServiceAliveResponse { IsServiceAliveResult = true };
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class LocalService : ILocalService
    {
        public bool IsServiceAlive()
        {
            Console.WriteLine("[local service] alive");
            return true;
        }
    }

    public class RevitServer
    {
        public static int Main(string[] args)
        {
            int port = 80;
            if (args.Length < 1 || (args.Length > 1 && !int.TryParse(args[1], out port)))
            {
                Console.Error.WriteLine("Usage: RevitServer.exe <host-address> [port] [release]");
                return 2;
            }
            var server = new RevitServer(args[0], port, args.Length > 2 ? args[2] : "2025");
            server.Start();
            Console.WriteLine("Revit Server stand-in listening on " + server.BaseAddress + " (Ctrl+C to stop)");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
            return 0;
        }

        private readonly ServiceHost[] _hosts;

        public string BaseAddress { get; }

        public RevitServer(string host, int port, string release)
        {
            BaseAddress = "http://" + host + ":" + port + "/RevitServer" + release + "/";
            _hosts = new[]
            {
                Host(new ModelService(), typeof(IModelService), "ModelService.svc"),
                Host(new LocalService(), typeof(ILocalService), "LocalService.svc"),
            };
        }

        private ServiceHost Host(object service, Type contract, string path)
        {
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(contract, new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, HostNameComparisonMode = HostNameComparisonMode.Exact }, new Uri(BaseAddress + path));
            return host;
        }

        public void Start()
        {
            foreach (var host in _hosts)
                host.Open();
        }

        public void Stop()
        {
            foreach (var host in _hosts)
                host.Close();
        }
    }
}
