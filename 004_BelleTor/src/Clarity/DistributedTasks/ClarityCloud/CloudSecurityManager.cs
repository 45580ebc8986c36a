/*
 * Authenticates against the cloud service and caches the access token in the instance. Repeated
 * sign-ins reuse that token until it is within five minutes of expiry. getCloudAuthenticationToken
 * is the shared entry point for the other managers: it looks up host credentials by the name the
 * authenticator reports, calls SignIn and throws when no token comes back. SignIn also records the
 * user name and, when the response carries a tenant header, the tenant name. The remaining
 * interface members return fixed values.
 */
using System;
using System.Linq;
using System.Net;
using Clarity.DistributedTasks.ClarityCloud.Models;
using Clarity.DistributedTasks.Proxies;
using Clarity.DistributedTasks.Interfaces;

using RestSharp;
using log4net;

namespace Clarity.DistributedTasks.ClarityCloud {
    internal class CloudSecurityManager : ClarityCloudConnection, IServerAuthenticator {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CloudTaskManager));

        private string _apiKey;
        /// <summary>
        /// Null until the first sign-in, then replaced by each fresh authentication response.
        /// </summary>
        private Authentication _authentication;
        private TaskDefinitions.TaskServerProcessingTypes _tsType;

        private string _tenantName;
        public string TenantName {
            get { return _tenantName; }
        }

        public CloudSecurityManager(TaskDefinitions.TaskServerProcessingTypes tsType) {
            _tsType = tsType;
        }


        public WorkerProfile GetSecurityManifest(string v, string clarityProjectId) {
            return null;
        }

        // Always return the server name "ClarityCloud"
        public string GetServerName(string userName, bool secure = true) {
            return "ClarityCloud";
        }

        // Always return "true" as yes, FIPS encryption has been setup
        public bool SetupFIPSFromServerManifest(string hostName, string password, bool secure) {
            return true;
        }

        public string SignIn(HostConfig hc, bool FIPSEncryption) {
            if (_authentication != null) {
                // expires is parsed with the current culture and compared against local time; an
                // unparsable value makes DateTime.Parse throw.
                DateTime expire = DateTime.Parse(_authentication.expires);
                TimeSpan remainingTime = expire - DateTime.Now;
                // For example, a token expiring in 10 minutes is reused, while one expiring in 4
                // minutes triggers a new sign-in.
                if (DateTime.Now < expire && remainingTime.TotalMinutes > 5) {
                    return _authentication.accessToken;
                }
            }
            var client = getRESTClient();

            // The server type sent with the credentials comes from the processing type given to
            // the constructor.
            AuthenticationRequest ccc = new AuthenticationRequest(hc.UserName, hc.Password, CloudTaskManager.GetCloudServerType(_tsType));
            var req = new RestRequest("/Authentication/Authenticate", Method.Post);
            req.RequestFormat = DataFormat.Json;
            req.AddJsonBody(ccc, "application/json");
            var response = client.Execute<Authentication>(req);
            checkAuthorizationResponse("SignIntoClarityCloud", req, response, HttpStatusCode.OK);

            _authentication = response.Data;
            _apiKey = hc.UserName;

            // The tenant name changes only when this header is present, so a response without it
            // keeps the earlier value.
            var tenantName = response.Headers.FirstOrDefault(x => x.Name == "x-authenticated-tenant-name");
            if (tenantName != null)
                _tenantName = tenantName.Value.ToString();

            return _authentication.accessToken;
        }

        internal static string getCloudAuthenticationToken(IServerAuthenticator securityManager, TaskDefinitions.TaskServerProcessingTypes processingTypes) {
            if (securityManager == null) {
                throw new ArgumentNullException("Failed to find Clarity Cloud Security Manager instance!");
            }
            // Credentials are found under the server name the authenticator reports, which for
            // this class is always the same fixed name.
            HostConfig config = HostConfig.GetHostConfig(securityManager.GetServerName(null, true), (s) => { Log.Info(s); });
            string at = securityManager.SignIn(config, true);
            // A null or empty token is turned into an exception, so callers building a Bearer
            // header always receive a non-empty value.
            if (string.IsNullOrEmpty(at)) {
                throw new ApplicationException("Failed to authorize username with Clarity Cloud!");
            }
            return at;
        }

        private class Authentication {
            public string accessToken { get; set; }
            public string expires { get; set; }
        }
    }
}
