// Central server stand-in, task-server side: sign-in (Security.asmx) on the core's own contract
// (ISecurityService, namespace http://www.taskservices.example/Security). The password comes
// encrypted with the transmit key and is checked against the stand-in's users.
using System.ServiceModel;
using Clarity.DistributedTasks;
using Clarity.DistributedTasks.SecurityService;

namespace CentralServerStandIn.TaskServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class SecuritySoap : Client.ClientSecurityService, ISecurityService
    {
        private readonly ServerState _state;

        /// <summary>Answers the add-in's contract at Security.asmx too (the base class): one listener per address.</summary>
        public SecuritySoap(Client.ClientState client) : base(client)
        {
            _state = client.State;
        }

        ClaritySignInResponse ISecurityService.ClaritySignIn(ClaritySignInRequest request)
            => new ClaritySignInResponse { ClaritySignInResult = _state.SignIn(request.userId, ClaritySecurityClient.Decrypt(request.password ?? "")) };

        AuthenticateClarityUserResponse ISecurityService.AuthenticateClarityUser(AuthenticateClarityUserRequest request)
            => throw new FaultException("AuthenticateClarityUser is not served by the central server stand-in.");

        ResetPasswordResponse ISecurityService.ResetPassword(ResetPasswordRequest request)
            => throw new FaultException("ResetPassword is not served by the central server stand-in.");
    }
}
