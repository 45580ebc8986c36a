// Central server stand-in: the SOAP operations that the add-in calls, on the project's own
// contracts (ClaritySOAP), answered from ServerState.
using System;
using System.Linq;
using System.ServiceModel;

namespace CentralServerStandIn
{
    /// <summary>
    /// The caller's ClarityServiceHeader. Mono's WCF writes and reads message-contract headers with
    /// the data contract serializer even under XmlSerializerFormat, so when the typed header comes in
    /// empty its elements are read from the incoming message by their local names.
    /// </summary>
    internal static class SoapHeader
    {
        public static (string UserName, string Token) Read(string userName, string token, string ns)
        {
            if (userName != null || token != null)
                return (userName, token);
            var headers = OperationContext.Current.IncomingMessageHeaders;
            int index = headers.FindHeader("ClarityServiceHeader", ns);
            if (index < 0)
                return (null, null);
            var element = System.Xml.Linq.XElement.Load(headers.GetReaderAtHeader(index));
            return ((string)element.Elements().FirstOrDefault(e => e.Name.LocalName == "UserName"),
                (string)element.Elements().FirstOrDefault(e => e.Name.LocalName == "Token"));
        }
    }
}

namespace CentralServerStandIn
{
    using ClaritySOAP.ClarityAdminService;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AdminService : AdminServiceBase
    {
        private readonly ServerState _state;

        public AdminService(ServerState state)
        {
            _state = state;
        }

        public override GetCentralServerManifestResponse GetCentralServerManifest(GetCentralServerManifestRequest request)
        {
            var m = _state.Manifest;
            return new GetCentralServerManifestResponse
            {
                GetCentralServerManifestResult = new CentralServerManifest { LicenseType = m.LicenseType, ClarityVersion = m.ClarityVersion, ServerName = m.ServerName, AuthorizationCode = m.AuthorizationCode }
            };
        }

        public override string GetMinimumClientVersion()
        {
            return _state.MinimumClientVersion;
        }

        /// <summary>Stores the fields that the signed-in user sends about themself (the add-in sends
        /// the Autodesk user id as RevitUserName).</summary>
        public override UpdateUserResponse UpdateUser(UpdateUserRequest request)
        {
            var header = SoapHeader.Read(request.ClarityServiceHeader?.UserName, request.ClarityServiceHeader?.Token, "http://www.Clarity.com/AdminService");
            var user = _state.Authenticate(header.UserName, header.Token);
            if (user == null)
                throw new FaultException("Invalid or expired token.");
            lock (_state.Lock)
            {
                if (!string.IsNullOrEmpty(request.user?.RevitUserName))
                    user.RevitUserName = request.user.RevitUserName;
            }
            return new UpdateUserResponse { UpdateUserResult = true };
        }
    }
}

namespace CentralServerStandIn
{
    using ClaritySOAP.SecurityService;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SecurityService : SecurityServiceBase
    {
        private readonly ServerState _state;

        public SecurityService(ServerState state)
        {
            _state = state;
        }

        public override string ClaritySignIn(string userId, string password, string machineName)
        {
            return _state.SignIn(userId, password);
        }

        public override SAMLAuthenticatedUser GetSAMLResponse(string requestId, string machineName)
        {
            return _state.SignInSaml(requestId);
        }
    }
}

namespace CentralServerStandIn
{
    using ClaritySOAP.TaskService;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class TaskService : TaskServiceBase
    {
        private readonly ServerState _state;

        public TaskService(ServerState state)
        {
            _state = state;
        }

        private void Authenticate(ClarityServiceHeader typed)
        {
            var header = SoapHeader.Read(typed?.UserName, typed?.Token, "http://www.Clarity.com/TaskService");
            if (_state.Authenticate(header.UserName, header.Token) == null)
                throw new FaultException("Invalid or expired token.");
        }

        public override DoesModelExistInProjectResponse DoesModelExistInProject(DoesModelExistInProjectRequest request)
        {
            Authenticate(request.ClarityServiceHeader);
            return new DoesModelExistInProjectResponse { DoesModelExistInProjectResult = _state.FindModelProject(request.modelIdentifier) != null };
        }

        public override GetModelProjectResponse GetModelProject(GetModelProjectRequest request)
        {
            Authenticate(request.ClarityServiceHeader);
            return new GetModelProjectResponse { GetModelProjectResult = _state.FindModelProject(request.modelIdentifier)?.Id };
        }

        public override GetProjectModelTaskSchedulesResponse GetProjectModelTaskSchedules(GetProjectModelTaskSchedulesRequest request)
        {
            Authenticate(request.ClarityServiceHeader);
            ProjectRecord project = _state.FindProject(request.projectIdentifier);
            return new GetProjectModelTaskSchedulesResponse
            {
                GetProjectModelTaskSchedulesResult = project == null ? new WebTaskSchedule[0]
                    : project.TaskSchedules.Select(s => new WebTaskSchedule { Id = s.Id, Name = s.Name, FileScoped = s.FileScoped }).ToArray()
            };
        }
    }
}
