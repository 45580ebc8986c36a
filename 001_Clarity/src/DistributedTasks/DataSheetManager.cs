using Clarity.DistributedTasks.DataSheetService;
using Clarity.DistributedTasks.Helpers;
using Clarity.Tasks.Helpers;
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Clarity.DistributedTasks
{
    /// <summary>
    /// Manager for calls to the DataSheet web service.
    /// </summary>
    public class DataSheetManager : WebServiceManager
    {
        /// <summary>
        /// For Logging
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger
          (MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Server Name used to create this Manager.
        /// </summary>
        private string _server;

        /// <summary>
        /// The ProjectID to be used for any call this instance contains.
        /// </summary>
        private string _projectId;

        /// <summary>
        /// The client that is built for these files created in the service references section for Datasheets.
        /// </summary>
        private DataSheetService.DatasheetServicesSoapClient _client;

        /// <summary>
        /// Primary constructor.
        /// </summary>
        /// <param name="server">The Server being connected to.</param>
        public DataSheetManager(string server,string projectId, bool secure)
        {
            // Only the host name and project id are kept, and every call below passes the project
            // id as its final data argument.
            this._server = server;
            this._projectId = projectId;

            // This token is replaced before each call below, so this first value only matters
            // until the first fetch.
            this._token = SecurityHelper.GenerateServiceToken();

            // The secure flag passed in picks the kind of client made here; the project id plays
            // no part in it.
            this._client = ClientFactory.CreateDataSheet(server, secure);
        }

        /// <summary>
        /// DataSheetDelegate -- used for strongly typed calls below in the attemptCallWithRetry with the DataSheetItem.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="s1"></param>
        /// <returns></returns>
        private delegate string[] FourStringsGivesAnArray(string token, string s1, string s2, string s3);

        /// <summary>
        /// DataSheetDelegate -- used for strongly typed calls below in the attemptCallWithRetry with the DataSheetTable.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="s1"></param>
        /// <returns></returns>
        private delegate DataSet FourStringsGivesDataSet(string token, string s1, string s2, string s3);

        /// <summary>
        /// DataSheetDelegate -- four strings giving a single string.
        /// </summary>
        private delegate string FourStringsGivesAString(string token, string s1, string s2, string s3);

        /// <summary>
        /// DataSheetDelegate -- used for strongly typed calls below in the attemptCallWithRetry with the DataSheetTemplate.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="s1"></param>
        /// <returns></returns>
        private delegate string[] ThreeStringsGivesAnArray(string token, string s1, string s2);

        /// <summary>
        /// DataSheetDelegate -- used for strongly typed calls below in the attemptCallWithRetry with the GetItem.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="s1"></param>
        /// <returns></returns>
        private delegate string FiveStringsGivesAString(string token, string s1, string s2, string s3, string s4);

        /// <summary>
        /// Constructor to be used for all DataSheetManager instances.
        /// </summary>
        /// <returns>Connected DataSheetManager or throws an exception.</returns>
        public static DataSheetManager GetDataSheetManager(string serverName, string projectid)
        {
            // A null result means no stored host settings match the name, and that case ends in
            // the exception at the bottom.
            HostConfig hostConfig = HostConfig.GetHostConfig(serverName, m => { log.Info(m); });

            if (hostConfig != null)
            {

                // Sign-in happens here only to prove the stored credentials work; the ticket it
                // returns is never kept by the manager.
                Interfaces.ISecurityManager securityManager = DistributedTasksFactory.GetSecurityManager(hostConfig.HostName, hostConfig.Secure, TaskManagerConsts.TaskServerProcessingTypes.ClarityRevitTaskServer, null);

                // The manifest check runs before sign-in so the encryption mode is settled before
                // the stored password is used.
                var fips = securityManager.SetupFIPSFromServerManifest(hostConfig.HostName, hostConfig.UserName, hostConfig.Secure);

                string ticket = securityManager.SignIn(hostConfig, fips);

                // An empty or null ticket is taken as a credentials failure rather than a host
                // fault, and no manager is made.
                if (string.IsNullOrEmpty(ticket))
                {
                    throw new SystemException($@"The Stored HostConfig appears to have incorrect credentials for {hostConfig.HostName}");
                }
                else
                {
                    // The stored host name is passed on, not the name the caller gave, so later
                    // calls reach the host that was matched.
                    return new DataSheetManager(hostConfig.HostName, projectid, hostConfig.Secure);
                }
            }
            else
            {
                // The message names a warnings manager although this builds a data sheet manager,
                // so search logs by the server name.
                throw new SystemException($@"Unable to find HostConfig using Server Name {serverName} to create Revit Warnings Manager.");
            }
        }

        /// <summary>
        /// Gets the DataSheet Information based on Category and Template (actually terms).
        /// </summary>
        /// <param name="category"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        public DataSet GetDataSheetInfo(string category, string template)
        {
            // A fresh token is made on every fetch so a long-lived manager never sends an old
            // token.
            this._token = SecurityHelper.GenerateServiceToken();

            // The delegate fixes the argument types so the shared retry helper can call this web
            // method.
            DataSheetManager.FourStringsGivesDataSet fourStringsGivesDataSet = new DataSheetManager.FourStringsGivesDataSet(this._client.GetDataSheetTables);

            // Retry up to 3 times. If successful, this is our data we seek to give back.
            return (attemptCallWithRetry(3, 100, fourStringsGivesDataSet, this._token, category, template, this._projectId) as DataSet);
        }

        /// <summary>
        /// Gets the DataSheet Items based on Category and Template (actually terms).
        /// </summary>
        /// <param name="category"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        public IList<String> GetDataSheetItems(string category, string template)
        {
            // Each fetch makes its own fresh token rather than reusing the one from the
            // constructor.
            this._token = SecurityHelper.GenerateServiceToken();
            
            // A null array from the call gives a null list back to the caller.
            DataSheetManager.FourStringsGivesAnArray fourStringsGivesAnArray = new DataSheetManager.FourStringsGivesAnArray(this._client.GetDataSheetItems);

            // Retry up to 3 times. If successful, this is our data we seek to give back.
            return (attemptCallWithRetry(3, 100, fourStringsGivesAnArray, this._token, category, template, this._projectId) as string[]);
        }

        /// <summary>
        /// Gets the DataSheet Item Printable Text based on Category and Template (actually terms) and ItemID.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        public string GetDataSheetContent(string category, string template, string itemId)
        {
            // Argument order is token, category, template, project id, then item id, matching the
            // printable web method.
            this._token = SecurityHelper.GenerateServiceToken();

            // The five-string delegate is used because this call also needs the item id.
            DataSheetManager.FiveStringsGivesAString fiveStringsGivesAString = new DataSheetManager.FiveStringsGivesAString(this._client.GetDataSheetPrintable);

            // Retry up to 3 times. If successful, this is our data we seek to give back.
            return (attemptCallWithRetry(3, 100, fiveStringsGivesAString, this._token, category, template, this._projectId, itemId) as string);
        }

        /// <summary>
        /// Gets the DataSheet Templates based on Category (actually terms) .
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public IList<String> GetDataSheetTemplates(string category)
        {
            // Only the category and project id are sent; there is no template at this level.
            this._token = SecurityHelper.GenerateServiceToken();

            // The cast below gives null if the retry helper returns something other than a string
            // array.
            DataSheetManager.ThreeStringsGivesAnArray threeStringsGivesAnArray = new DataSheetManager.ThreeStringsGivesAnArray(this._client.GetDataSheetTemplates);

            // Retry up to 3 times. If successful, this is our data we seek to give back.
            return (attemptCallWithRetry(3, 100, threeStringsGivesAnArray, this._token, category, this._projectId) as string[]);
        }

    }
}
