/*
 * Turns the worksets that the cloud's /ModelData/Workset endpoint returns for a model into
 * SavedView objects. The constructor gets a security manager for the named server. Each
 * GetWorksets call signs in again through getCloudAuthenticationToken to get a bearer token. It
 * then sends a GET with the project id and model name as query parameters and passes the response
 * to the inherited checkResponse with HttpStatusCode.OK as the expected status. Last, it converts
 * every workset id from string to int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Clarity.DistributedTasks.Interfaces;
using SecurityManagerFactory = Clarity.DistributedTasks.ServerManagerFactory;
using Clarity.DistributedTasks.ClarityCloud.Models;
using System.Security;
using RestSharp;
using Newtonsoft.Json;
using Clarity.DistributedTasks.Proxies; 
using System.Net;
using log4net;
using log4net.Repository.Hierarchy;
using System.ServiceModel;
using Clarity.DistributedTasks.TaskService;

namespace Clarity.DistributedTasks.ClarityCloud
{
    /// <summary>
    /// Fetches the worksets of a model from the Clarity Cloud service.
    /// </summary>
    class ClarityCloudWorksetClient : ClarityCloudConnection, IWorksetProvider
    {
        private IServerAuthenticator _securityManager;
        private string _serverName;
        private TaskDefinitions.TaskServerProcessingTypes processorType;

        public ClarityCloudWorksetClient(string serverName, TaskDefinitions.TaskServerProcessingTypes processorType)
        {
            _serverName = serverName;
            this.processorType = processorType;

            // The factory result may be null, and that is only detected when a token is first
            // requested.
            _securityManager = SecurityManagerFactory.GetSecurityManager(_serverName, true, this.processorType, (m) => { Log.Info(m); });
        }

        IList<SavedView> IWorksetProvider.GetWorksets(string projectExternalId, string modelName)
        {
            // An empty or null project id logs a warning and returns null rather than an empty
            // list, so callers must handle null.
            if(string.IsNullOrEmpty(projectExternalId)==true)
            {
                Log.Warn("No clarity project id available to get worksets for model " + modelName);
                return null;
            }
            
            var request = new RestRequest("/ModelData/Workset", Method.Get);
            // A new token is fetched for every request, because getCloudAuthenticationToken signs
            // in on each call.
            request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());

            request.AddQueryParameter("projectExternalId", projectExternalId);
            request.AddQueryParameter("modelname", modelName);

            var response = getRESTClient().Execute(request);
            checkResponse("GetWorksets", request, response, HttpStatusCode.OK);

            var wsReturned = JsonConvert.DeserializeObject<List<WorksetResponse>>(response.Content);

            IList<SavedView> worksets = new List<SavedView>();
            foreach(WorksetResponse ws in wsReturned)
            {
                int parsedworksetId = 0;
                // Ids are checked one by one, and a single non-numeric id such as "12a" aborts the
                // whole call with FormatException, so no partial list is returned.
                if (int.TryParse(ws.Id, out parsedworksetId))
                {
                    worksets.Add(new SavedView() { Id = parsedworksetId, Name = ws.Name });
                }
                else
                {
                    throw new FormatException(string.Format("Workset '{0}' has an invalid ID '{1}' and cannot be parse to to an integer", ws.Name, ws.Id));
                }
            }

            return worksets;
        }

        /// <summary>
        /// Throws if there is no security manager, or if SignIn returns an empty token for the host
        /// config loaded for _serverName.
        /// </summary>
        private string getCloudAuthenticationToken()
        {
            if (this._securityManager == null)
            {
                throw new ArgumentNullException("Failed to find Clarity Cloud Security Manager instance!");
            }

            var helperUserConfig = HostConfig.GetHostConfig(this._serverName, (m) => { Log.Info(m); });
            var token = this._securityManager.SignIn(helperUserConfig, true);
            if (string.IsNullOrEmpty(token))
                throw new ApplicationException("Failed to authorize username with Clarity Cloud!");

            return token;
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(CloudTaskManager));
    }
}
