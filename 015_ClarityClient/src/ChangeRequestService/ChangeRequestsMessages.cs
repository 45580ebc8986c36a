// Message contracts and client of the Clarity change-request service (ChangeRequestsSoap), in the
// generated style. The requests are the server's ChangeRequest model (013).
using CentralServerWebServices.Models.SOAP;

namespace ClarityClient.ChangeRequestService
{
    /// <summary>
    /// SOAP header that both request contracts below carry. The controller fills UserName and Token
    /// from the sign-in of the target host, and MachineName from Environment.MachineName.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.product.example/ChangeRequests")]
    public class ClarityServiceHeader
    {
        public string UserName { get; set; }
        public string Token { get; set; }
        public string MachineName { get; set; }
    }

    /// <summary>
    /// Wrapped contract: the body members are written inside a GetActiveChangeRequests element in
    /// this namespace, so the wrapper name and namespace must match the operation the service
    /// expects. The header travels outside that wrapper.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetActiveChangeRequests", WrapperNamespace = "http://www.product.example/ChangeRequests", IsWrapped = true)]
    internal class GetActiveChangeRequestsRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.product.example/ChangeRequests")]
        public ClarityServiceHeader ClarityServiceHeader;

        /// <summary>
        /// Order sets where the element sits inside the wrapper. Here it is the only body member.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.product.example/ChangeRequests", Order = 0)]
        public string modelIdentifier;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetActiveChangeRequestsResponse", WrapperNamespace = "http://www.product.example/ChangeRequests", IsWrapped = true)]
    internal class GetActiveChangeRequestsResponse
    {
        /// <summary>
        /// May come back null when the reply carries no result element.
        /// Controller.GetChangeRequests turns a null into an empty list.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.product.example/ChangeRequests", Order = 0)]
        public ChangeRequest[] GetActiveChangeRequestsResult;
    }

    /// <summary>
    /// The three body members are written in Order 0, 1, 2, so the wrapper holds changeRequestId,
    /// then status, then comment.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateChangeRequest", WrapperNamespace = "http://www.product.example/ChangeRequests", IsWrapped = true)]
    internal class UpdateChangeRequestRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.product.example/ChangeRequests")]
        public ClarityServiceHeader ClarityServiceHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.product.example/ChangeRequests", Order = 0)]
        public string changeRequestId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.product.example/ChangeRequests", Order = 1)]
        public string status;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.product.example/ChangeRequests", Order = 2)]
        public string comment;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateChangeRequestResponse", WrapperNamespace = "http://www.product.example/ChangeRequests", IsWrapped = true)]
    internal class UpdateChangeRequestResponse
    {
        /// <summary>
        /// The server's answer, passed back unchanged by UpdateChangeRequest below and by
        /// Controller.UpdateChangeRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.product.example/ChangeRequests", Order = 0)]
        public bool UpdateChangeRequestResult;
    }

    /// <summary>
    /// ClientBase supplies the channel. The explicit interface members send message contracts, and
    /// the public overloads wrap plain arguments into those contracts and unwrap the result.
    /// Controller builds one client per call, with its binding and address chosen by the host's SSL
    /// setting.
    /// </summary>
    internal class ChangeRequestsSoapClient : System.ServiceModel.ClientBase<ChangeRequestsSoap>, ChangeRequestsSoap
    {
        public ChangeRequestsSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// An explicit implementation, so the message-contract form is reachable only through the
        /// ChangeRequestsSoap interface. The public overload below reaches it by casting this.
        /// </summary>
        GetActiveChangeRequestsResponse ChangeRequestsSoap.GetActiveChangeRequests(GetActiveChangeRequestsRequest request)
        {
            return Channel.GetActiveChangeRequests(request);
        }

        /// <summary>
        /// Builds the request from the header and model id, sends it, and returns only the result
        /// array. Faults and communication errors from the channel are not caught here.
        /// </summary>
        public ChangeRequest[] GetActiveChangeRequests(ClarityServiceHeader header, string modelIdentifier)
        {
            var request = new GetActiveChangeRequestsRequest { ClarityServiceHeader = header, modelIdentifier = modelIdentifier };
            return ((ChangeRequestsSoap)this).GetActiveChangeRequests(request).GetActiveChangeRequestsResult;
        }

        UpdateChangeRequestResponse ChangeRequestsSoap.UpdateChangeRequest(UpdateChangeRequestRequest request)
        {
            return Channel.UpdateChangeRequest(request);
        }

        /// <summary>
        /// Same pattern as GetActiveChangeRequests: the arguments become body members 0 to 2, and
        /// only the bool result is returned.
        /// </summary>
        public bool UpdateChangeRequest(ClarityServiceHeader header, string changeRequestId, string status, string comment)
        {
            var request = new UpdateChangeRequestRequest { ClarityServiceHeader = header, changeRequestId = changeRequestId, status = status, comment = comment };
            return ((ChangeRequestsSoap)this).UpdateChangeRequest(request).UpdateChangeRequestResult;
        }
    }
}
