// Central server stand-in, task-server side: what the task server calls beside the add-in's
// services: the core's task service and sign-in contracts (their own XML namespaces), answered at
// TaskService.asmx, Security.asmx and AdminService.asmx by the same service objects as the add-in's contracts there,
// and the task server's REST routes. Uploaded artifacts go to
// the folder named by the CENTRALSERVER_ARTIFACTS environment variable, else a temp folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;

namespace CentralServerStandIn.TaskServer
{
    public class TaskServerHost
    {
        private readonly TaskServerRoutes _routes;

        public TaskServerHost(ServerState state, Client.ClientState client, string baseAddress)
        {
            var folder = Environment.GetEnvironmentVariable("CENTRALSERVER_ARTIFACTS");
            State = new TaskServerState(state, new Uri(baseAddress).Authority, string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "CentralServerArtifacts") : folder);
            _routes = new TaskServerRoutes(State, baseAddress);
            var tasks = new TaskServiceSoap(State);
            tasks.Claimed += _routes.AddTask;
            TaskService = tasks;
            SecurityService = new SecuritySoap(client);
            AdminService = new AdminSoap(state);
        }

        public TaskServerState State { get; }

        /// <summary>The service object for TaskService.asmx (both contracts).</summary>
        public object TaskService { get; }

        /// <summary>The service object for Security.asmx (both contracts).</summary>
        public object SecurityService { get; }

        /// <summary>The service object for AdminService.asmx (both contracts).</summary>
        public object AdminService { get; }

        /// <summary>Adds the core's contracts to the hosts of TaskService.asmx, Security.asmx and AdminService.asmx, at their address and with their binding.</summary>
        public void AddEndpoints(IEnumerable<ServiceHost> hosts)
        {
            foreach (var host in hosts)
            {
                Type contract = host.SingletonInstance == TaskService ? typeof(Clarity.DistributedTasks.TaskService.ITaskService)
                    : host.SingletonInstance == SecurityService ? typeof(Clarity.DistributedTasks.SecurityService.ISecurityService)
                    : host.SingletonInstance == AdminService ? typeof(Clarity.DistributedTasks.AdminService.IAdminService) : null;
                if (contract == null)
                    continue;
                var endpoint = host.Description.Endpoints[0];
                host.AddServiceEndpoint(contract, endpoint.Binding, endpoint.Address.Uri);
            }
        }

        public void Start()
        {
            _routes.Start();
        }

        public void Stop()
        {
            _routes.Stop();
        }
    }
}
