/*
 * Fetches the saved worksets of a model from the central server's REST endpoint. GetWorksetManager
 * is the only way to build a manager, since the constructor is private, and it resolves the server
 * through the stored host configuration when one matches. GetWorksets sends one GET request
 * carrying a generated service token, with the project guid and model name as query parameters. It
 * then maps the outcome to a list, null or an exception.
 */
using Clarity.DistributedTasks.Proxies;
using Clarity.Tasks.Helpers;
using log4net;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Net;

namespace Clarity.DistributedTasks {
	// Gets the worksets of a model from the central server over REST.
	internal class WorksetManager : RestUrlHelper, Interfaces.IWorksetProvider {
		private WorksetManager(string server, bool secure) : base(server, secure) {
			_server = server;
		}

		/// <summary>
		/// Creates the workset manager for the central server.
		/// </summary>
		/// <param name="centralServer">The central server.</param>
		/// <returns></returns>
		public static WorksetManager GetWorksetManager(string centralServer) {
			var hc = HostConfig.GetHostConfig(centralServer, (m) => { _log.Info(m); });
			string hostName = centralServer;
			if (hc != null) {
				_log.Info("Found matching host: " + hc.HostName);
				hostName = hc.HostName;
			} else {
				_log.Info("NOTE: did not find matching HostConfig for " + centralServer);
			}
			bool secure = false;
			if (hc != null) {
				secure = hc.Secure;
			}
			return new WorksetManager(hostName, secure);

		}

		#region Interface Methods
		/// <summary>
		/// Get Worksets.
		/// </summary>
		/// <returns></returns>
		public IList<SavedView> GetWorksets(string projectExternalId, string modelName) {
			// Returns null rather than throwing, so callers must handle null for this case as well
			// as for the 404 and empty-data cases below.
			if (string.IsNullOrEmpty(projectExternalId)) {
				_log.Warn("No clarity project id available to get worksets for model " + modelName);
				return null;
			}
			RestRequest request = new RestRequest("/REST/Workset", Method.Get);
			request.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());
			request.AddQueryParameter("projectguid", projectExternalId);
			request.AddQueryParameter("modelname", modelName);
			var response = getRESTClient().Execute<List<SavedView>>(request);
			// 404 is tested before the status checks below, so a model with no exported data
			// yields null instead of an exception.
			if (response.StatusCode == HttpStatusCode.NotFound) {
				_log.Info("GetWorksets Not Found for " + projectExternalId + "/" + modelName + ". May need a Revit Database Export." + response.Content);
				return null;
			}
			// Transport-level failures throw with the ResponseStatus. After that, any HTTP status
			// other than 200 throws with the status description.
			if (response.ResponseStatus != ResponseStatus.Completed) {
				_log.Error("GetWorksets Error: " + response.ResponseStatus.ToString(), response.ErrorException);
				throw new ApplicationException("Unable to call GetWorksets: " + response.ResponseStatus.ToString());
			}
			if (response.StatusCode != HttpStatusCode.OK) {
				_log.Error("GetWorksets Response: " + response.StatusCode.ToString());
				throw new ApplicationException("Unable to call GetWorksets. " + response.StatusDescription);
			}
			// An empty list is also turned into null, so a non-null result always holds at least
			// one workset.
			if (response.Data == null || response.Data.Count == 0)  {
				_log.Warn("No data returned from GetWorksets?");
				return null;
			}
			return response.Data;
		}
		#endregion

		#region Private Methods

		private static ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#endregion
	}
}
