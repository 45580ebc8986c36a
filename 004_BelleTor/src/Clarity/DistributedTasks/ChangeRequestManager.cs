/*
 * Wraps a change-request service client so callers can list a model's active change requests and
 * set the status and comment of several requests at once. GetChangeRequestManager looks up a
 * stored host configuration by server name, signs in through a security manager, and builds a
 * manager that holds the host name, project id, user, sign-in token and a client for that host.
 * Both service methods build a header from the machine name, the stored user and the token. Each
 * binds a client method to a private delegate and passes it, with its argument array, to the
 * inherited attemptCallWithRetry with 3 and 100.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using Clarity.Tasks.Helpers;
using Clarity.DistributedTasks.Proxies;
using Clarity.DistributedTasks.Helpers;
using System.Reflection;
using Clarity.DistributedTasks.ChangeRequestService;

namespace Clarity.DistributedTasks {
	internal class ChangeRequestManager : ManagerBase {
		private string _user;
		private string _server;
		private string _projectId;
		private ChangeRequestClient _client;
		private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// The token goes into the inherited _token field and is reused unchanged in every header.
		/// Nothing in this class replaces it later.
		/// </summary>
		public ChangeRequestManager(string server, string projectId, string user, string token, bool secure) {
			_server = server;
			_projectId = projectId;
			_user = user;
			_token = token;
			_client = Helpers.ServiceClientFactory.CreateChangeRequest(server, secure);
		}

		public string Server {
			get { return _server; }
		}

		/// <summary>
		/// Creates the change request manager using the stored host config.
		/// </summary>
		/// <param name="serverName">Name of the server.</param>
		/// <param name="projectid">The external/guid projectid.</param>
		/// <returns></returns>
		public static ChangeRequestManager GetChangeRequestManager(string serverName, string projectid) {
			var hc = HostConfig.GetHostConfig(serverName, (m) => { log.Info(m); });
			if (hc != null) {
				Interfaces.IServerAuthenticator security = ServerManagerFactory.GetSecurityManager(hc.HostName, hc.Secure, TaskServerContracts.TaskServerProcessingTypes.ClarityRevitTaskServer, null);
				// The FIPS check against the server manifest runs before SignIn because SignIn
				// takes the flag it returns.
				bool isfips = security.SetupFIPSFromServerManifest(hc.HostName, hc.UserName, hc.Secure);
				string token = security.SignIn(hc, isfips);
				// A null or empty token counts as bad stored credentials and throws, so this
				// method never returns a manager without a token.
				if (string.IsNullOrEmpty(token)) {
					throw new SystemException("The Stored HostConfig appears to have incorrect credentials for " + hc.HostName);
				}
				return new ChangeRequestManager(hc.HostName, projectid, hc.UserName, token, hc.Secure);
			} else {
				// A missing HostConfig also throws rather than returning null, so callers get
				// either a signed-in manager or an exception.
				throw new SystemException(string.Format("Unable to find HostConfig using Server Name {0} to create ChangeRequest Manager.", serverName));
			}

		}
		#region Interface Methods
		/// <summary>
		/// Gets any active change requests.
		/// </summary>
		/// <param name="modelId">The model id.</param>
		/// <returns></returns>
		public IList<ChangeRequestView> GetChangeRequests(string modelId) {
			ChangeRequestServiceHeader header = new ChangeRequestServiceHeader() {
				MachineName = System.Environment.MachineName,
				UserName = _user,
				Token = _token
			};
			var multi = new RetrieveChangesByProjectDelegate<ChangeRequestRecord>(_client.GetActiveChangeRequests);
			ChangeRequestRecord[] erequests = attemptCallWithRetry(3, 100, multi, new object[] { header, modelId }) as ChangeRequestRecord[];
			List<ChangeRequestView> rv = new List<ChangeRequestView>();
			// Each record is wrapped into a ChangeRequestView, and the list keeps the order the
			// service returned.
			foreach (ChangeRequestRecord e in erequests) {
				rv.Add(new ChangeRequestView(e));
			}
			return rv;
		}
		/// <summary>
		/// Updates the ChangeRequests.
		/// </summary>
		/// <param name="requestIds">The request ids.</param>
		/// <param name="status">The status.(checkout,etc)</param>
		/// <param name="comment">The comment.</param>
		/// <returns></returns>
		public bool UpdateRequests(IList<string> requestIds, string status, string comment) {
			ChangeRequestServiceHeader header = new ChangeRequestServiceHeader() {
				MachineName = System.Environment.MachineName,
				UserName = _user,
				Token = _token
			};
			var multi = new UpdateChangesDelegate(_client.UpdateChangeRequest);
			// The ids are copied to an array because the delegate takes string[]. The boxed result
			// is then unboxed to bool.
			return (bool)attemptCallWithRetry(3, 100, multi, new object[] { header, requestIds.ToArray(), status, comment });
		}

		/// <summary>
		/// These private delegates give attemptCallWithRetry a typed target for each client method.
		/// The generic parameter T is the element type of the returned array.
		/// </summary>
		private delegate T[] RetrieveChangesByProjectDelegate<T>(ChangeRequestServiceHeader header, string ident);
		private delegate bool UpdateChangesDelegate(ChangeRequestServiceHeader header, string[] requests, string status, string comment);
		#endregion
	}
}
