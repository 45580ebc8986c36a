/*
 * Builds the RestSharp client for Clarity Cloud calls, with its base address fixed once in the
 * constructor. The constructor reads TaskServerConfig, and a missing config or the value "PROD" in
 * any case selects the production address. Any other non-empty value is used as given.
 * getRESTClient creates the client on its first call and returns the same instance afterwards. The
 * log overrides send base-class messages to a static log4net logger.
 */
using Clarity.DistributedTasks.Proxies;
using log4net;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Diagnostics;
using ClarityCloudSettings = Clarity.DistributedTasks.TaskServerConfig;

namespace Clarity.DistributedTasks.ClarityCloud
{
    internal class ClarityCloudConnection : CloudClientBase
    {
        private const string _Production = "https://tasks-live.example/";
        private const string _Dev = "https://tasks-test.example";
        private string _UrlBase = "https://tasks-live.example/";

        public ClarityCloudConnection()
            : base()
        {
            ClarityCloudSettings config = ClarityCloudSettings.Read();
            // A null config falls back to "PROD", but a config whose ClarityCloudLocationUrl is
            // empty or null throws instead.
            string url = (config == null) ? "PROD" : config.ClarityCloudLocationUrl;
            if (string.IsNullOrEmpty(url))
                throw new ArgumentNullException("CloudHostUrl");

            // Example: "prod" becomes "PROD" after ToUpper and maps to _Production.
            if (url.ToUpper() == "PROD")
                _UrlBase = _Production;
            else
                _UrlBase = url;

            _Log.Info("Clarity Cloud Connection: " + url);

            // The check runs after logging, so the log shows the configured value even when a
            // debugger switches the base to _Dev.
            if (Debugger.IsAttached == true)
                _UrlBase = _Dev;
        }

        protected override void log(string msg)
        {
            if (_Log != null)
                _Log.Info(msg);
        }

        protected override void log(string msg, Exception ex)
        {
            if (_Log != null)
                _Log.Error(msg, ex);
        }

        protected override RestClient getRESTClient()
        {
            if (this._restClient != null)
                return this._restClient;

            // The base address is read only here, so the client keeps the URL chosen in the
            // constructor.
            _restClient = new RestClient(this._UrlBase);

            return _restClient;
        }

        private static readonly ILog _Log = LogManager.GetLogger(typeof(CloudTaskManager));
    }
}
