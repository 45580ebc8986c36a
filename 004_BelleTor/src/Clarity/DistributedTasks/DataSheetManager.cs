/*
 * Reads data sheet information from the data sheet service for one project. It can return the
 * tables of a category and template as a DataSet, the item ids, the printable content of one item,
 * and the templates of a category. Unlike the other managers, it authenticates each call with a
 * freshly generated service token, not a sign-in token. GetDataSheetManager still signs in with
 * the stored host configuration, but only to check that the credentials yield a token, which it
 * does not pass on. Every service method overwrites the inherited _token, binds a client method to
 * a private delegate, and passes the token, the strings and the stored project id to
 * attemptCallWithRetry with 3 and 100.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Clarity.Tasks.Helpers;
using Clarity.DistributedTasks.Proxies;
using Clarity.DistributedTasks.DataSheetService;
using Clarity.DistributedTasks.Helpers;
using System.Reflection;

namespace Clarity.DistributedTasks {
	internal class DataSheetManager : ManagerBase {
		private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private string _server;
		private string _projectId;
		private DataSheetService.DataSheetServiceClient _client;

		/// <summary>
		/// The project id given here is sent with every request, so one manager serves one project.
		/// The token generated here is replaced before each service call.
		/// </summary>
		public DataSheetManager(string server, string projectId, bool secure) {
			_server = server;
			_projectId = projectId;
			_token = ServiceTokenHelper.GenerateServiceToken();
			_client = Helpers.ServiceClientFactory.CreateDataSheet(server, secure);
		}


		/// <summary>
		/// Creates the data sheet manager.
		/// </summary>
		/// <param name="serverName">Name of the server.</param>
		/// <param name="projectid">The external/guid projectid.</param>
		/// <returns></returns>
		public static DataSheetManager GetDataSheetManager(string serverName, string projectid) {
			var hc = HostConfig.GetHostConfig(serverName, (m) => { log.Info(m); });
			if (hc != null) {
				Interfaces.IServerAuthenticator security = ServerManagerFactory.GetSecurityManager(hc.HostName, hc.Secure, TaskServerContracts.TaskServerProcessingTypes.ClarityRevitTaskServer, null);
				bool isfips = security.SetupFIPSFromServerManifest(hc.HostName, hc.UserName, hc.Secure);
				string token = security.SignIn(hc, isfips);
				// The sign-in token is only tested for emptiness and is not handed to the
				// constructor.
				if (string.IsNullOrEmpty(token)) {
					throw new SystemException("The Stored HostConfig appears to have incorrect credentials for " + hc.HostName);
				}
				return new DataSheetManager(hc.HostName, projectid, hc.Secure);
			} else {
				throw new SystemException(string.Format("Unable to find HostConfig using Server Name {0} to create Revit Warnings Manager.", serverName));
			}

		}

		#region Service Methods

		public DataSet GetDataSheetInfo(string category, string template) {
			// A new token is generated before each call, so a long-lived manager never sends one
			// made at construction.
			_token = ServiceTokenHelper.GenerateServiceToken();
			var multi = new FourStringsGivesDataSet(_client.GetDataSheetTables);
			// The argument order must match the delegate: token, category, template, project id. A
			// result that is not a DataSet comes back as null.
			object x = attemptCallWithRetry(3, 100, multi, new object[] { _token, category, template, _projectId });
			return x as DataSet;
		}
		/// <summary>
		/// Get a list of guids for the DataSheet's category and template.
		/// </summary>
		/// <param name="category"></param>
		/// <param name="template"></param>
		/// <returns></returns>
		public IList<string> GetDataSheetItems(string category, string template) {
			_token = ServiceTokenHelper.GenerateServiceToken();
			var multi = new FourStringsGivesAnArray(_client.GetDataSheetItems);
			// The string[] from the service is returned directly as an IList<string>, and a result
			// of any other type yields null.
			return attemptCallWithRetry(3, 100, multi, new object[] { _token, category, template, _projectId }) as string[];
		}
		/// <summary>
		/// Retrieve the Content for the desired DataSheet tuple.
		/// </summary>
		/// <param name="category"></param>
		/// <param name="template"></param>
		/// <param name="itemId"></param>
		/// <returns></returns>
		public string GetDataSheetContent(string category, string template, string itemId) {
			_token = ServiceTokenHelper.GenerateServiceToken();
			var multi = new FiveStringsGivesAString(_client.GetDataSheetPrintable);
			// The item id comes last, after the project id, which matches the five-string shape of
			// GetDataSheetPrintable.
			return attemptCallWithRetry(3, 100, multi, new object[] { _token, category, template, _projectId, itemId }) as string;
		}
		/// <summary>
		/// Gets the available templates for the category.
		/// </summary>
		/// <param name="category">The category.</param>
		/// <returns></returns>
		public IList<string> GetDataSheetTemplates(string category) {
			_token = ServiceTokenHelper.GenerateServiceToken();
			var multi = new ThreeStringsGivesAnArray(_client.GetDataSheetTemplates);
			// Only the category and the project id follow the token here.
			return attemptCallWithRetry(3, 100, multi, new object[] { _token, category, _projectId }) as string[];
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Each delegate's name counts the token among its strings. The parameters s1 to s4 take
		/// the positional arguments in the order the calls above build them.
		/// </summary>
		private delegate string[] FourStringsGivesAnArray(string token, string s1, string s2, string s3);
		private delegate string[] ThreeStringsGivesAnArray(string token, string s1, string s2);
		private delegate string FourStringsGivesAString(string token, string s1, string s2, string s3);
		private delegate string FiveStringsGivesAString(string token, string s1, string s2, string s3, string s4);
		private delegate DataSet FourStringsGivesDataSet(string token, string s1, string s2, string s3);


		#endregion
	}
}
