/*
 * Builds REST clients for a cloud task service and supplies an empty server-settings provider. The
 * constructor of CloudRestClientBase reads task configuration once to pick a base URL, and
 * getRESTClient builds one RestClient from it on first use and reuses it afterwards.
 * CloudSettingsMgr answers every IServerSettings query with an empty collection, an empty string
 * or the caller's default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Text.Json;
using Clarity.DistributedTasks.Common;
using Clarity.DistributedTasks.Proxies;
using Clarity.DistributedTasks.Exceptions;
using Clarity.DistributedTasks.Interfaces;
using log4net;
using log4net.Util;
using RestSharp;
using IRestClient = Clarity.Common.IRestClient;


namespace Clarity
{
    namespace DistributedTasks.ClarityCloud
    {
        // stuff for clarity cloud
        public class CloudRestClientBase : RestClientBase
        {
            /// <summary>
            /// The constructor always overwrites this value, so the initializer only matters before
            /// it runs.
            /// </summary>
            private string _UrlBase = _Production;
        private static readonly ILog _Log = LogManager.GetLogger(typeof(CloudTaskManager));
        private const string _Production = "https://taskcreate-api-prod.example/";
        private const string _Dev = "https://taskcreate-api-dev.example";

            public CloudRestClientBase()
            {
                // Allow for PROD',  custom hosting or Dev
                TaskConfiguration config = TaskConfiguration.Read();
                // A missing configuration is treated as "PROD", so the production URL is chosen.
                string clarityCloudLocationUrl = config == null ? "PROD" : config.ClarityCloudLocationUrl;

                if (String.IsNullOrEmpty(clarityCloudLocationUrl))
                {
                    // An empty or null configured location stops construction before any URL is
                    // chosen.
                    throw new ArgumentNullException("CloudHostUrl");
                }

                // The comparison ignores case, so "prod" or "Prod" also selects production; any
                // other value is used as the base URL exactly as written.
                if (clarityCloudLocationUrl.ToUpper() == "PROD")
                {
                    _UrlBase = _Production;
                }
                else
                {
                    _UrlBase = clarityCloudLocationUrl;
                }

                // This logs the configured location, which can differ from the URL actually used
                // when the debugger check below switches to the dev host.
                _Log.Info("Clarity Cloud Connection: " + clarityCloudLocationUrl);
                // With a debugger attached, the dev host replaces whatever was chosen above,
                // including a custom URL.
                if (System.Diagnostics.Debugger.IsAttached)
                    _UrlBase = _Dev;
            }

            protected override void log(string msg)
            {
                _Log?.Info(msg);
            }

            protected override void log(string msg, Exception ex)
            {
                _Log?.Error(msg, ex);
            }

            protected override RestClient getRESTClient()
            {
                // The base URL is read only when the client is first built, so later changes to
                // _UrlBase do not reach the cached client.
                if (_restClient != null)
                    return _restClient;

                _restClient = new RestClient(_UrlBase);

                return _restClient;
            }
        }

        internal class CloudSettingsMgr : IServerSettings
        {
            public IList<SystemSetting> GetServerSettings(string category, bool logAsError = true)
            {
                List<SystemSetting> rv = new List<SystemSetting>();
                return rv;
            }

            public Dictionary<string, string> LookupClarityProjectSettings(string projectId)
            {
                Dictionary<string, string> rv = new Dictionary<string, string>();
                return rv;
            }

            public string[] LookupProjectSettings(string projectId, string category, string[] names)
            {
                string[] rv = new string[] { };
                return rv;
            }

            public string LookupServerSetting(string name)
            {
                return string.Empty;
            }

            public bool LookupServerSettingBool(string name, bool defaultValue)
            {
                // Returns defaultValue, as no setting is looked up.
                bool v = defaultValue;
                return v;
            }

            public string ParseServerUrl(Task t, string pattern)
            {
                return string.Empty;
            }
        }
    }
}
