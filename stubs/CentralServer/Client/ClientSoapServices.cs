// Central server stand-in, Revit add-in side: the SOAP operations that the add-in calls beyond the
// task server's — password sign-in with the transmitted (encrypted) password, the REST token, the
// change-request service and the health service — answered from ServerState and ClientState.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using CentralServerWebServices.Helpers;
using CentralServerWebServices.Models.SOAP;

namespace CentralServerStandIn.Client
{
    using ClaritySOAP.SecurityService;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ClientSecurityService : SecurityService
    {
        private readonly ClientState _client;

        public ClientSecurityService(ClientState client) : base(client.State)
        {
            _client = client;
        }

        /// <summary>
        /// The password comes encrypted with the transmit key (EncryptionHelper, as the add-in sends
        /// it). A value that is no cipher text of that key is taken as sent, as the stand-in's own
        /// SOAP callers send it.
        /// </summary>
        public override string ClaritySignIn(string userId, string password, string machineName)
        {
            return base.ClaritySignIn(userId, decrypt(password), machineName);
        }

        private string decrypt(string password)
        {
            if (string.IsNullOrEmpty(password)) return password;
            try
            {
                return EncryptionHelper.Decrypt(password, _client.TransmitKey, true);
            }
            catch (FormatException)
            {
                return password;
            }
            catch (CryptographicException)
            {
                return password;
            }
        }

        /// <summary>Hands a signed-in user (by the header's SOAP token) an access token for the REST routes.</summary>
        public override GetRESTTokenResponse GetRESTToken(GetRESTTokenRequest request)
        {
            var header = SerializableHeader.Read(request.ClarityServiceHeader?.UserName, request.ClarityServiceHeader?.Token, "http://www.Clarity.com/Security");
            var user = _client.State.Authenticate(header.UserName ?? request.userId, header.Token);
            if (user == null || !string.Equals(user.UserName, request.userId, StringComparison.OrdinalIgnoreCase))
                throw new FaultException("Invalid or expired token.");
            string access = Guid.NewGuid().ToString("N");
            lock (_client.Lock) _client.RestTokens[access] = user.UserName;
            return new GetRESTTokenResponse(new WebRESTToken { AccessToken = access, RefreshToken = Guid.NewGuid().ToString("N"), Expires = DateTime.UtcNow.AddHours(8) });
        }
    }
}

namespace CentralServerStandIn.Client
{
    /// <summary>
    /// The caller's ClarityServiceHeader when Mono's client wrote it with the data contract
    /// serializer from a [Serializable] generated type: its elements are then the backing fields
    /// (userNameField, tokenField). Otherwise as SoapHeader reads it.
    /// </summary>
    internal static class SerializableHeader
    {
        public static (string UserName, string Token) Read(string userName, string token, string ns)
        {
            var read = SoapHeader.Read(userName, token, ns);
            if (read.UserName != null || read.Token != null)
                return read;
            var headers = OperationContext.Current.IncomingMessageHeaders;
            int index = headers.FindHeader("ClarityServiceHeader", ns);
            if (index < 0)
                return read;
            var element = System.Xml.Linq.XElement.Load(headers.GetReaderAtHeader(index));
            return ((string)element.Elements().FirstOrDefault(e => e.Name.LocalName == "userNameField"),
                (string)element.Elements().FirstOrDefault(e => e.Name.LocalName == "tokenField"));
        }
    }
}

namespace CentralServerStandIn.Client
{
    /// <summary>The wire form of the add-in's change-request service (ChangeRequestsSoap), server side.</summary>
    [ServiceContract(Namespace = ChangeRequestsNs.Value, ConfigurationName = "ChangeRequestService.ChangeRequestsSoap")]
    public interface IChangeRequests
    {
        [OperationContract(Action = ChangeRequestsNs.Value + "/GetActiveChangeRequests", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetActiveChangeRequestsResponse GetActiveChangeRequests(GetActiveChangeRequestsRequest request);

        [OperationContract(Action = ChangeRequestsNs.Value + "/UpdateChangeRequest", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        UpdateChangeRequestResponse UpdateChangeRequest(UpdateChangeRequestRequest request);
    }

    internal static class ChangeRequestsNs
    {
        public const string Value = "http://www.product.example/ChangeRequests";
    }

    [System.Xml.Serialization.XmlType(Namespace = ChangeRequestsNs.Value)]
    public class ChangeRequestHeader
    {
        public string UserName { get; set; }
        public string Token { get; set; }
        public string MachineName { get; set; }
    }

    [MessageContract(WrapperName = "GetActiveChangeRequests", WrapperNamespace = ChangeRequestsNs.Value, IsWrapped = true)]
    public class GetActiveChangeRequestsRequest
    {
        [MessageHeader(Name = "ClarityServiceHeader", Namespace = ChangeRequestsNs.Value)]
        public ChangeRequestHeader ClarityServiceHeader;

        [MessageBodyMember(Namespace = ChangeRequestsNs.Value, Order = 0)]
        public string modelIdentifier;
    }

    [MessageContract(WrapperName = "GetActiveChangeRequestsResponse", WrapperNamespace = ChangeRequestsNs.Value, IsWrapped = true)]
    public class GetActiveChangeRequestsResponse
    {
        [MessageBodyMember(Namespace = ChangeRequestsNs.Value, Order = 0)]
        public ChangeRequest[] GetActiveChangeRequestsResult;
    }

    [MessageContract(WrapperName = "UpdateChangeRequest", WrapperNamespace = ChangeRequestsNs.Value, IsWrapped = true)]
    public class UpdateChangeRequestRequest
    {
        [MessageHeader(Name = "ClarityServiceHeader", Namespace = ChangeRequestsNs.Value)]
        public ChangeRequestHeader ClarityServiceHeader;

        [MessageBodyMember(Namespace = ChangeRequestsNs.Value, Order = 0)]
        public string changeRequestId;

        [MessageBodyMember(Namespace = ChangeRequestsNs.Value, Order = 1)]
        public string status;

        [MessageBodyMember(Namespace = ChangeRequestsNs.Value, Order = 2)]
        public string comment;
    }

    [MessageContract(WrapperName = "UpdateChangeRequestResponse", WrapperNamespace = ChangeRequestsNs.Value, IsWrapped = true)]
    public class UpdateChangeRequestResponse
    {
        [MessageBodyMember(Namespace = ChangeRequestsNs.Value, Order = 0)]
        public bool UpdateChangeRequestResult;
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ChangeRequestsService : IChangeRequests
    {
        /// <summary>Statuses that close a change request.</summary>
        private static readonly string[] Closed = { "Completed", "Rejected" };

        private readonly ClientState _client;

        public ChangeRequestsService(ClientState client)
        {
            _client = client;
        }

        private UserRecord authenticate(ChangeRequestHeader typed)
        {
            var header = SoapHeader.Read(typed?.UserName, typed?.Token, ChangeRequestsNs.Value);
            var user = _client.State.Authenticate(header.UserName, header.Token);
            if (user == null)
                throw new FaultException("Invalid or expired token.");
            return user;
        }

        public GetActiveChangeRequestsResponse GetActiveChangeRequests(GetActiveChangeRequestsRequest request)
        {
            authenticate(request.ClarityServiceHeader);
            lock (_client.Lock)
            {
                return new GetActiveChangeRequestsResponse
                {
                    GetActiveChangeRequestsResult = _client.ChangeRequests
                        .Where(c => string.Equals(c.ModelName, request.modelIdentifier, StringComparison.OrdinalIgnoreCase) && !Closed.Contains(c.Status, StringComparer.OrdinalIgnoreCase))
                        .ToArray()
                };
            }
        }

        public UpdateChangeRequestResponse UpdateChangeRequest(UpdateChangeRequestRequest request)
        {
            var user = authenticate(request.ClarityServiceHeader);
            lock (_client.Lock)
            {
                ChangeRequest change = _client.ChangeRequests.FirstOrDefault(c => c.Id == request.changeRequestId);
                if (change == null)
                    return new UpdateChangeRequestResponse { UpdateChangeRequestResult = false };
                change.Status = request.status;
                change.Comment = request.comment;
                ClientState.Stored("change request " + change.Id + " is " + change.Status + " (" + user.UserName + ": " + change.Comment + ")");
                return new UpdateChangeRequestResponse { UpdateChangeRequestResult = true };
            }
        }
    }
}
