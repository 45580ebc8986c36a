using Clarity.DistributedTasks.Interfaces;
using Clarity.Tasks.Helpers;
using log4net;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace Clarity.DistributedTasks
{
    /// <summary>
    /// Class for managing the FIPS setting for a specific TaskManager.
    /// Once the FIPS information is setup, it cannot be changed.
    /// </summary>
    internal class FIPSManager
    {
        /// <summary>
        /// Logging.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Internal value. Do not use the change the actual setting.
        /// </summary>
        private bool? FIPSEncryption = null;

        /// <summary>
        /// This method combines the setting for the Encryption Helper's FIPS setting and 
        /// the internal setting for this class. Once set, this method DOES NOT change the settings.
        /// </summary>
        /// <param name="server">Server containg the manifest. It has already been used to verify that the matching HostConfig is assigned to this Task Manager. This is making sure of other settings -- not the password.</param>
        /// <param name="config">TaskConfiguration with information about the various servers and their passwords.</param>
        internal void setupFIPSFromServerManifest(string server, HostConfig config)
        {
            // Should we force FIPS for the Encryption (needed for the password)?
            ISecurityManager securityManager = DistributedTasksFactory.GetSecurityManager(server, config.Secure, TaskManagerConsts.TaskServerProcessingTypes.ClarityRevitTaskServer, null);

            // The manifest is read at most once per instance; later calls reuse the first answer
            // even for a different server.
            if (!this.FIPSEncryption.HasValue)
            {
                // The user name is passed where the data sheet manager passes the password; both
                // reach the same manifest call.
                this.FIPSEncryption = securityManager.SetupFIPSFromServerManifest(server, config.UserName, config.Secure);
            }

            // The helper is set on every call, including repeats, so it always matches the stored
            // value.
            EncryptionHelper.SetForceFIPS((bool)this.FIPSEncryption);
        }

        /// <summary>
        /// Get the Boolean setting for if the FIPS Value has been set inside this object.
        /// </summary>
        public bool FIPSEncryptionHasValue { get { return this.FIPSEncryption.HasValue && this.FIPSEncryption.HasValue; } }
        
        /// <summary>
        /// The Boolean setting for if the FIPS Value has been set inside this object.
        /// </summary>
        public bool FIPSEncryptionValue { get { return (bool)this.FIPSEncryption; } }

        /// <summary>
        /// Checks if the instance should force FIPS for encryption. This should be done once per connection.
        /// </summary>
        /// <param name="server">Server containg the manifest. It has already been used to verify that the matching HostConfig is assigned to this Task Manager. This is making sure of other settings -- not the password.</param>
        /// <param name="config">TaskConfiguration with information about the various servers and their passwords.</param>
        internal HostConfig checkForceFips(string server, ref TaskConfiguration config)
        {
            // Stays null unless a stored host matches, so callers must handle a null return.
            HostConfig hostConfig = null;

            try
            {
                // The caller's configuration reference is replaced even when no host matches, and
                // may be set to null.
                config = TaskConfiguration.Read();

                if (config != null)
                {
                    bool doesInfoAccordWithConfigurationServers = false;

                    if (config.HostConfigs != null)
                    {
                        foreach (HostConfig host in config.HostConfigs)
                        {
                            // Only the first matching host is used; the break stops any later
                            // duplicates from being applied.
                            if (host.IsSameMachine(server, true))
                            {
                                doesInfoAccordWithConfigurationServers = true;

                                this.setupFIPSFromServerManifest(server, host);

                                hostConfig = host;

                                break;
                            }
                        }
                    }

                    // When nothing matches, the encryption helper is left as it was.
                    if (!doesInfoAccordWithConfigurationServers)
                    {
                        _log.Info($@"NOTE: No task configuration/hostconfig was found that matched: {server}. FIPS setting will be default.");
                    }
                }
                else
                {
                    _log.Info(@"NOTE: No task configuration file found/readable. FIPS setting will be default.");
                }
            }
            catch (Exception exc)
            {
                // Any failure, including a failed manifest read, is logged and swallowed, so the
                // method returns null rather than throwing.
                _log.Error(@"Error attempting to check the force FIPS setting dynamically. Presuming NOT.", exc);
                // don't worry. will just use default.
            }

            return hostConfig;
        }
    }
}
