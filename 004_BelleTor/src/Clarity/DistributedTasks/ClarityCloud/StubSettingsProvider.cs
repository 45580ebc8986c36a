/*
 * Implements ISettingsManager with no store behind it. Each lookup returns an empty list,
 * dictionary, array or string, and the bool lookup returns the caller's default. Code given this
 * provider therefore sees every server and project setting as absent.
 */
using Clarity.DistributedTasks.Interfaces;
using ServerContext = Clarity.DistributedTasks.DistributedTask;
using Clarity.DistributedTasks.Proxies;
using System.Collections.Generic;

namespace Clarity.DistributedTasks.ClarityCloud
{
    internal class StubSettingsProvider : ISettingsManager
    {
        public StubSettingsProvider()
        {
        }
        public IList<NameValuePair> GetServerSettings(string category, bool logAsError = true)
        {
            return new List<NameValuePair>();
        }

        public Dictionary<string, string> LookupClarityProjectSettings(string projectId)
        {
            return new Dictionary<string, string>();
        }

        public string[] LookupProjectSettings(string projectId, string category, string[] names)
        {
            // Returns an empty array, not one entry per requested name.
            return new string[] { };
        }

        public string LookupServerSetting(string name)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns defaultValue, as no setting is looked up.
        /// </summary>
        public bool LookupServerSettingBool(string name, bool defaultValue)
        {
            return defaultValue;
        }

        /// <summary>
        /// Returns an empty string whatever the task or pattern.
        /// </summary>
        public string ParseServerUrl(ServerContext t, string pattern)
        {
            return string.Empty;
        }
    }
}
