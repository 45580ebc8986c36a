/*
 * Gives access to the content service of a central server: it reads all corporate content items
 * and asks the service to rebuild its index. GetContentManager resolves the stored host
 * configuration, signs in, and creates the manager with the host name, secure flag, user and
 * token. The constructor takes secure before user, unlike the change-request manager. Each call
 * builds a fresh header from the machine name, user and token, and passes a delegate over the
 * client method to attemptCallWithRetry with 3 and 100.
 */
using Clarity.DistributedTasks.ContentService;
using Clarity.DistributedTasks.Proxies;
using Clarity.Tasks.Helpers;
using log4net;
using System;
using System.Collections.Generic;
using Clarity.DistributedTasks.Helpers;
using System.Reflection;

namespace Clarity.DistributedTasks {
	internal class ContentManager : ManagerBase {
		string _server;
		string _user;

		private static ILog _Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private ContentServiceClient _client;

		/// <summary>
		/// The token is stored in the inherited _token field and reused for every header this
		/// manager builds.
		/// </summary>
		public ContentManager(string server, bool secure, string user, string token) {
			_server = server;
			_client = Helpers.ServiceClientFactory.CreateContent(server, secure);
			_token = token;
			_user = user;
		}

		/// <summary>
		/// Creates the content manager for the central server.
		/// </summary>
		/// <param name="serverName">Name of the server.</param>
		/// <returns></returns>
		public static ContentManager GetContentManager(string serverName) {
			var hc = HostConfig.GetHostConfig(serverName, (m) => { _Log.Info(m); });
			if (hc != null) {
				Interfaces.IServerAuthenticator security = ServerManagerFactory.GetSecurityManager(hc.HostName, hc.Secure, TaskServerContracts.TaskServerProcessingTypes.ClarityRevitTaskServer, null);
				bool isfips = security.SetupFIPSFromServerManifest(hc.HostName, hc.UserName, hc.Secure);
				string token = security.SignIn(hc, isfips);
				// An empty sign-in token means the stored credentials failed, so creation throws
				// instead of returning a manager that cannot authenticate.
				if (string.IsNullOrEmpty(token)) {
					throw new SystemException("The Stored HostConfig appears to have incorrect credentials for " + hc.HostName);
				}
				return new ContentManager(hc.HostName, hc.Secure, hc.UserName, token);
			} else {
				throw new SystemException(string.Format("Unable to find ContentManager HostConfig using Server Name {0} to create ContentManager.", serverName));
			}
		}
        /// <summary>
        /// Gets the active corporate content. There isn't any facility in the Library Interfaces
        /// or ClarityWrapper to get the corporate content without the user's sid/Timestamp tuple.
        /// </summary>
        /// <returns></returns>
        public IList<CorporateContent> GetAllCorporateContent() {
            ContentServiceHeader header = new ContentServiceHeader() { MachineName = System.Environment.MachineName, UserName = _user, Token = _token };
            var multi = new OneCallWithHeaderGivesArray<ContentItem>(_client.GetAllCorpContent);
            // The result is cast with as, and each ContentItem becomes a CorporateContent in the
            // returned list, in service order.
            ContentItem[] imanageitems = attemptCallWithRetry(3, 100, multi, new object[] { header }) as ContentItem[];
            List<CorporateContent> rv = new List<CorporateContent>();
            foreach (ContentItem imanageitem in imanageitems){
                rv.Add(new CorporateContent(imanageitem));
            }
            return rv;
        }

        /// <summary>
        /// Asks the content service to re-index the content.
        /// </summary>
        /// <returns></returns>
        public bool ReIndexContent() {
            ContentServiceHeader header = new ContentServiceHeader() { MachineName = System.Environment.MachineName, UserName = _user, Token = _token };
            var multi = new OneCallWithHeaderGivesBool(_client.ReIndexContent);
            // Only the header is sent, and the service's boolean reply is unboxed and returned as
            // is.
            return (bool)attemptCallWithRetry(3, 100, multi, new object[] { header });
        }


		#region Private Methods

		/// <summary>
		/// These delegates match the header-only client methods, one returning an array of T and
		/// one a bool, so both fit attemptCallWithRetry.
		/// </summary>
		private delegate T[] OneCallWithHeaderGivesArray<T>(ContentServiceHeader header);
		private delegate bool OneCallWithHeaderGivesBool(ContentServiceHeader header);

		#endregion
	}
}
