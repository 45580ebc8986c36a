/*
 * Forwards sign-in, authentication, SAML lookup, REST token and password reset calls to the
 * Security service over one WCF channel. Each operation has a blocking and a Task-returning form
 * that pass their arguments through unchanged and return exactly what the service sends back.
 * Faults surface as exceptions, and a faulted client must be aborted and replaced.
 */
namespace ClaritySOAP.SecurityService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SecuritySoapClient : System.ServiceModel.ClientBase<SecuritySoap>, SecuritySoap {

        public SecuritySoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        /// <summary>
        /// The returned string is whatever the service produces for this user and machine; nothing
        /// here interprets it.
        /// </summary>
        public string ClaritySignIn(string userId, string password, string machineName) {
            return base.Channel.ClaritySignIn(userId, password, machineName);
        }

        public System.Threading.Tasks.Task<string> ClaritySignInAsync(string userId, string password, string machineName) {
            return base.Channel.ClaritySignInAsync(userId, password, machineName);
        }

        public string AuthenticateClarityUser(string userId, string password) {
            return base.Channel.AuthenticateClarityUser(userId, password);
        }

        public System.Threading.Tasks.Task<string> AuthenticateClarityUserAsync(string userId, string password) {
            return base.Channel.AuthenticateClarityUserAsync(userId, password);
        }

        /// <summary>
        /// Looks up the authenticated user by requestId and machineName and returns the
        /// deserialized SAMLAuthenticatedUser.
        /// </summary>
        public SAMLAuthenticatedUser GetSAMLResponse(string requestId, string machineName) {
            return base.Channel.GetSAMLResponse(requestId, machineName);
        }

        public System.Threading.Tasks.Task<SAMLAuthenticatedUser> GetSAMLResponseAsync(string requestId, string machineName) {
            return base.Channel.GetSAMLResponseAsync(requestId, machineName);
        }

        /// <summary>
        /// Uses message-contract wrappers, so the caller fills GetRESTTokenRequest and reads the
        /// result from GetRESTTokenResponse.
        /// </summary>
        public GetRESTTokenResponse GetRESTToken(GetRESTTokenRequest request) {
            return base.Channel.GetRESTToken(request);
        }

        public System.Threading.Tasks.Task<GetRESTTokenResponse> GetRESTTokenAsync(GetRESTTokenRequest request) {
            return base.Channel.GetRESTTokenAsync(request);
        }

        /// <summary>
        /// Only the user id is sent; the returned string is passed back to the caller unchanged.
        /// </summary>
        public string ResetPassword(string userId) {
            return base.Channel.ResetPassword(userId);
        }

        public System.Threading.Tasks.Task<string> ResetPasswordAsync(string userId) {
            return base.Channel.ResetPasswordAsync(userId);
        }

    }
}
