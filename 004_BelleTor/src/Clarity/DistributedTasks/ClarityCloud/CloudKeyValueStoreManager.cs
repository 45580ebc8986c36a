/*
 * Reads and writes string values by key through a REST endpoint. Each call first asks the
 * authenticator built in the constructor for a bearer token. A read treats 404 as an absent key
 * and returns null. A write sends the value wrapped in a JSON object and accepts either 200 or
 * 201.
 */
using RestSharp;
using System.Net;
using Clarity.DistributedTasks.Proxies;
using log4net;
using System.Net.Sockets;
using Clarity.DistributedTasks.Interfaces;
using SecurityManagerFactory = Clarity.DistributedTasks.ServerManagerFactory;

namespace Clarity.DistributedTasks.ClarityCloud {
    internal class CloudKeyValueStoreManager : ClarityCloudConnection, IKeyValueStore {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CloudTaskManager));

        private IServerAuthenticator _securityManager;
        private string _serverName;
        TaskDefinitions.TaskServerProcessingTypes processorType;

        public CloudKeyValueStoreManager(string serverName, TaskDefinitions.TaskServerProcessingTypes processorType) {
            _serverName = serverName;
            this.processorType = processorType;
            // Built once per instance and used for every request's token lookup; the callback
            // sends the factory's messages to this class's logger.
            _securityManager = SecurityManagerFactory.GetSecurityManager(serverName, true, processorType, (m) => { Log.Info(m); });
        }

        internal static IKeyValueStore GetCloudKeyValueStoreManager(string serverName, TaskDefinitions.TaskServerProcessingTypes processorType) {
            return new CloudKeyValueStoreManager(serverName, processorType);
        }

        public string GetKeyValueStore(string key) {
            var req = new RestRequest("REST/KeyValueStore/" + key, Method.Get);
            req.AddHeader("Authorization", "Bearer " + CloudSecurityManager.getCloudAuthenticationToken(_securityManager, processorType));
            // The key is placed both in the path, concatenated as-is, and in an encoded query
            // parameter.
            req.AddQueryParameter("key", key, true);
            var response = getRESTClient().Execute<ConfigurationEntry>(req);
            // 404 is handled before checkResponse, so a missing key returns null instead of going
            // through the OK-only status check.
            if (response.StatusCode == HttpStatusCode.NotFound) {
                return null;
            }
            checkResponse("GetKeyValueStore", req, response, HttpStatusCode.OK);
            // A successful response with no deserialized body also returns null, so callers cannot
            // tell it apart from a missing key.
            return response.Data != null ? response.Data.Value : null;
        }

        public void SetKeyValueStore(string key, string body) {
            var req = new RestRequest("REST/KeyValueStore/" + key, Method.Post);
            req.AddHeader("Authorization", "Bearer " + CloudSecurityManager.getCloudAuthenticationToken(_securityManager, processorType));
            ValueHolder kvp = new ValueHolder() { Value = body };
            // The value is sent inside an object holding Value, not as a raw string body.
            req.AddJsonBody(kvp, "application/json");
            var response = getRESTClient().Execute(req);
            checkResponse("SetKeyValueStore", req, response, HttpStatusCode.OK, HttpStatusCode.Created);
        }
    }
}
