using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using RestSharp;
using Clarity.DistributedTasks.Interfaces;
using SecurityManagerFactory = Clarity.DistributedTasks.ServerManagerFactory;
using log4net;
using Clarity.DistributedTasks.ClarityCloud.Models;
using Clarity.DistributedTasks.Proxies;

namespace Clarity.DistributedTasks.ClarityCloud {
    /// <summary>
    /// Manages the Post authorization and Access Token via Clarity Cloud and/or Revit Cloud
    /// if needed for Publish tasks and others
    /// </summary>
    class CloudOAuthManager : ClarityCloudConnection, IOAuthTokenProvider {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CloudTaskManager));

        private IServerAuthenticator _securityManager;
        private string _serverName;
        TaskDefinitions.TaskServerProcessingTypes processorType;

        public CloudOAuthManager(string serverName, TaskDefinitions.TaskServerProcessingTypes processorType) {
            _serverName = serverName;
            this.processorType = processorType;
            _securityManager = SecurityManagerFactory.GetSecurityManager(serverName, true, processorType, (m) => { Log.Info(m); });
        }

        internal static IOAuthTokenProvider GetOAuthManager(string serverName, TaskDefinitions.TaskServerProcessingTypes processorType) {
            return new CloudOAuthManager(serverName, processorType);
        }

        /// <summary>
        /// Returns null, without calling the service, when no project id is given. Spaces are
        /// removed from oAuthType before it goes into the path, so "BIM 360" and "BIM360" hit the
        /// same route.
        /// </summary>
        public Proxies.AccessTokenInfo GetOAuthTokenForProject(string projectExternalId, string oAuthType = "BIM360") {

            // For the Revit Model Publish Task we retrieve the access token and BIM360 hub id from Clarity cloud
            if (string.IsNullOrEmpty(projectExternalId)) {
                Log.Warn("No clarity project id available to get oAuth");
                return null;
            }

            var req = new RestRequest("OAuthToken/" + oAuthType.Replace(" ", "") + "/" + projectExternalId, Method.Get);
            req.AddHeader("Authorization", "Bearer " + CloudSecurityManager.getCloudAuthenticationToken(_securityManager, this.processorType));

            var response = getRESTClient().Execute<Models.AccessTokenInfo>(req);
            checkResponse("GetOAuthTokenForProject", req, response, HttpStatusCode.OK);
            // Relies on checkResponse having rejected non-200 replies; a 200 reply with no body
            // would fail here on null Data.
            return response.Data.convertToOAuthToken();
        }

        // The cloud hands out tokens per project, and each request gets the current one.
        public Proxies.AccessTokenInfo GetOAuthToken(string oAuthType) => GetOAuthTokenForProject(null, oAuthType);

        public bool RefreshOAuthToken(string oAuthType) => false;

        public bool RefreshOAuthTokenForProject(string projectExternalId, string oAuthType) => GetOAuthTokenForProject(projectExternalId, oAuthType) != null;
    }
}
