using Clarity.DistributedTasks.Proxies;
using Clarity.Tasks.Helpers;
using log4net;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using CentralServerWebServices.Models.REST;
using OnPremRestClientBase = Clarity.DistributedTasks.BaseServiceClient;
using SecurityHelper = Clarity.Tasks.Helpers.ServiceTokenHelper;

namespace Clarity.DistributedTasks
{
    /// <summary>
    /// Manager for returning general setting data about CLARITY itself.
    /// </summary>
    public class GeneralSettingManager : OnPremRestClientBase
    {
        /// <summary>
        /// For Logging
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Constructor to be used for all GeneralSettingManager instances.
        /// </summary>
        /// <returns>GeneralSettingManager or throws an exception.</returns>
        public static GeneralSettingManager GetGeneralSettingManager(string serverName)
        {
            // The manager is built from the stored host name and secure flag; nothing is signed in
            // here.
            HostConfig hostConfig = HostConfig.GetHostConfig(serverName, m => { _log.Info(m); });

            if (hostConfig != null)
            {
                return new GeneralSettingManager(hostConfig.HostName, hostConfig.Secure);
            }
            else
            {
                throw new SystemException($@"Unable to find HostConfig using Server Name {serverName} to create GeneralSettingManager.");
            }
        }

        /// <summary>
        /// Retrieves the System Alert Manager for server executions.
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="secure"></param>
        /// <returns></returns>
        public static GeneralSettingManager GetSystemAlertManager(string serverName, bool secure)
        {
            // The name and flag are used as given, with no stored host settings lookup.
            return new GeneralSettingManager(serverName, secure);
        }

        /// <summary>
        /// Private constructor.
        /// </summary>
        private GeneralSettingManager(string server, bool secure) : base(server, secure)
        {
        }

        /// <summary>
        /// Gets the information returned as part of the Manifest each time a connection is made. This is what we use to check what is connected/installed on the CLARITY Host.
        /// </summary>
        /// <param name="manifestFunctionality"></param>
        public bool ManifestSupportsFunctionality(string manifestFunctionality)
        {
            // The cloud host is matched by name, ignoring case, and always reports the module as
            // installed without asking the host.
            if (_server.ToUpper() == "CLARITYCLOUD")
            {
                _log.Info("NOTE: We are not yet doing System Alerts on ClarityCloud...");

                return true;
            }

            var client = getRESTClient();

            var request = new RestRequest("/REST/Manifest", Method.Get);

            // Each manifest request gets a fresh service token.
            request.AddHeader("Token", SecurityHelper.GenerateServiceToken());

            var response = client.Execute<ManifestModel>(request);

            // Any status other than OK is dealt with inside this check before the body is parsed.
            checkResponse("ManifestSupportsFunctionality", request, response, new[] { HttpStatusCode.OK });

            // The body is parsed again from the raw content instead of using the typed data the
            // client already parsed.
            var manifest = JsonConvert.DeserializeObject<ManifestModel>(response.Content);

            // Module names are compared ignoring case; a missing module list or an unnamed module
            // would throw here.
            if (manifest.AdditionalModules.FirstOrDefault(m => m.Name.ToUpper() == manifestFunctionality.ToString().ToUpper()) == null)
            {
                _log.Info($"{manifestFunctionality} not installed...");

                return false;
            }

            _log.Info($"{manifestFunctionality} is installed...");

            return true;

        }
    }
}
