/*
 * Adds identity headers to every request sent by a WCF client. The endpoint behavior only
 * registers the message inspector on the client runtime. The inspector adds four headers to each
 * request: the Windows account name, the Clarity user id, the machine name and a security token;
 * the user id and token are looked up for the target server's host.
 */
using System;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Security.Principal;

namespace ClarityClient
{
    public class SecureEndpointBehavior : IEndpointBehavior
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
            
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Only the client side is affected, because the dispatch and validation hooks are
            // empty.
            clientRuntime.ClientMessageInspectors.Add(new SecureMessageInspector());
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }

    class SecureMessageInspector : IClientMessageInspector
    {
        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // DnsSafeHost is the host name without the port, so endpoints on the same host with
            // different ports get the same user and token.
            string server = channel.RemoteAddress.Uri.DnsSafeHost;

            request.Headers.Add(MessageHeader.CreateHeader("CurrentUser",
                "http://www.w3.org/2005/08/addressing",
                WindowsIdentity.GetCurrent().Name));
            request.Headers.Add(MessageHeader.CreateHeader("ClarityUserId",
                "http://www.w3.org/2005/08/addressing",
                CoreController.GetCurrentUser(server)));
            request.Headers.Add(MessageHeader.CreateHeader("MachineName", 
                "http://www.w3.org/2005/08/addressing",
                Environment.MachineName));
            request.Headers.Add(MessageHeader.CreateHeader("SecurityToken",
                "http://www.w3.org/2005/08/addressing",
                CoreController.GetCurrentToken(server)));
            // No correlation state is returned because AfterReceiveReply does nothing with
            // replies.
            return null;
        }
    }
}
