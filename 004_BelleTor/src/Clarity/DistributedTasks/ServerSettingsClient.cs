/*
 * Reads server-wide and project settings from an admin service, and builds server URLs for
 * distributed tasks. Each lookup method creates an admin client and refuses to go on without a
 * HostConfig. It then sends an AdminRequestHeader made from the configured user name, this
 * machine's name and a security token. The supplied generator produces the token on first use; it
 * is then cached and reused by all later lookups on this instance. ParseServerUrl relies on
 * LookupServerSetting for the public server name and on the three private path helpers for the
 * placeholder values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Clarity.DistributedTasks.AdminService;
using Clarity.DistributedTasks.Helpers;
using Clarity.DistributedTasks.Proxies;
using Clarity.Tasks.Helpers;

namespace Clarity.DistributedTasks
{
    internal class ServerSettingsClient : Interfaces.ISettingsManager
    {
        private static log4net.ILog _log = log4net.LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );

        private string _server;
        /// <summary>
        /// Chooses http or https in ParseServerUrl and supplies the secure flag for the project and
        /// category lookups; LookupServerSetting takes its flag from _hostConfig.Secure instead.
        /// </summary>
        private bool _useSSL;
        private HostConfig _hostConfig;
        private FipsConfigurator _fipsManager;
        private Func<string> _generateSecurityToken;
        /// <summary>
        /// Null or empty until the first lookup, then filled once from _generateSecurityToken and
        /// shared by every lookup method of this instance.
        /// </summary>
        private string _securityToken;

        public ServerSettingsClient(string server, bool useSSL, HostConfig hostCfg, FipsConfigurator fipsManager, Func<string> generateSecurityToken)
        {
            _server = server;
            _useSSL = useSSL;
            _hostConfig = hostCfg;
            _fipsManager = fipsManager;
            _generateSecurityToken = generateSecurityToken;
        }

        public string ParseServerUrl(DistributedTask t, string pattern)
        {
            string v = "";
            var serverPublicName = LookupServerSetting("Server Public Name");
            string adminBaseUrl = "http://";
            if (_useSSL)
            {
                adminBaseUrl = "https://"; 
            }
            adminBaseUrl += serverPublicName + "/CentralAdministrator";
            
            v = pattern;
            v = v.Replace("{Base}", adminBaseUrl);

            // Parameter names are compared lowercased, so any casing matches; if the parameter is
            // absent, the {Project} placeholder stays in the result unchanged.
            var p = t.Parameters.FirstOrDefault(p => p.Name.ToLower() == "clarity.projectexternalid");
            if (p != null)
            {
                v = v.Replace("{Project}", p.Value);
            }
            v = v.Replace("{ModelPath}", getUrlTarget(t));
            v = v.Replace("{ArtifactPath}", getArtifactUrlTarget(t));
            v = v.Replace("{FullPath}", getUrlFullTarget(t));
            return v;
        }

        /// <summary>
        /// Fetches one named server setting. The client is created before the HostConfig check, so
        /// a missing config still ends in the SystemException, which the catch logs and rethrows.
        /// </summary>
        public string LookupServerSetting(string name)
        {
            try
            {
                bool useSecure = false;
                if (_hostConfig != null)
                    useSecure = _hostConfig.Secure;

                var client = ServiceClientFactory.CreateAdmin(_server, useSecure);

                if (_hostConfig == null)
                    throw new System.SystemException("No HostConfig was supplied - needed for security purposes!");

                _fipsManager.setupFIPSFromServerManifest(_server, _hostConfig);

                // A token is generated only when none is cached yet, and nothing here clears it
                // once it is set.
                if (string.IsNullOrEmpty(_securityToken))
                {
                    _securityToken = _generateSecurityToken();
                }
                AdminRequestHeader auth = new AdminRequestHeader()
                {
                    UserName = _hostConfig.UserName,
                    MachineName = System.Environment.MachineName,
                    Token = _securityToken
                };

                return client.GetSetting(auth, name);
            }
            catch (Exception ex)
            {
                _log.Error("Error retrieving setting: " + name, ex);
                throw;
            }
        }

        /// <summary>
        /// A failed lookup or a null or empty value yields defaultValue. Otherwise the value is
        /// compared in upper case, so "yes", "True" or "1" give true, and anything else, such as
        /// "no" or "2", gives false.
        /// </summary>
        public bool LookupServerSettingBool(string name, bool defaultValue)
        {
            string currentValue = null;
            try
            {
                currentValue = LookupServerSetting(name);
            }
            catch (Exception ex)
            {
                // The error is logged as a warning and swallowed so that the default can be
                // returned.
                _log.Warn("Error trying to get system setting " + name + " - falling back to default: " + defaultValue.ToString(), ex);
            }

            if (string.IsNullOrEmpty(currentValue))
                return defaultValue;

            if (currentValue.ToUpper() == "YES" || currentValue.ToUpper() == "TRUE" || currentValue.ToUpper() == "1" || currentValue.ToUpper() == Boolean.TrueString.ToUpper())
                return true;

            return false;
        }

        /// <summary>
        /// This looks up all project settings in a category
        /// </summary>
        public string[] LookupProjectSettings(string projectId, string category, string[] names)
        {
            // Names ending in '*' mark values that are stored encrypted. The marker is stripped
            // before the request, and the value at the same index is decrypted afterwards, so the
            // result lines up with names by position. For ["Host", "Password*"], the service is
            // asked for ["Host", "Password"] and only element 1 is decrypted.
            try
            {
                // The secure flag comes from _useSSL here, and this method makes no FIPS setup
                // call of its own.
                var client = ServiceClientFactory.CreateAdmin(_server, _useSSL);

                if (_hostConfig == null)
                    throw new System.SystemException("No HostConfig was supplied - needed for security purposes!");

                if (string.IsNullOrEmpty(_securityToken))
                {
                    _securityToken = _generateSecurityToken();
                }
                AdminRequestHeader auth = new AdminRequestHeader()
                {
                    UserName = _hostConfig.UserName,
                    MachineName = Environment.MachineName,
                    Token = _securityToken
                };

                // Get list of encrypted values
                List<bool> isEncrypted = new List<bool>();
                List<string> cleanNames = new List<string>();
                foreach (string name in names)
                {
                    if (name.EndsWith("*"))
                    {
                        isEncrypted.Add(true);
                        // Replace removes every '*' in the name, not only the trailing one, so
                        // "A*B*" is sent as "AB".
                        cleanNames.Add(name.Replace("*", ""));
                    }
                    else
                    {
                        isEncrypted.Add(false);
                        cleanNames.Add(name);
                    }
                }

                // Get all values
                string[] allValues = client.GetProjectSettings(auth, projectId, category, cleanNames.ToArray());

                // Loop through all encrypted values and decrypt
                for (int i = 0; i < isEncrypted.Count; i++)
                {
                    // Indexing allValues by position in names relies on the service returning one
                    // value per requested name, in the same order.
                    if (isEncrypted[i])
                    {
                        allValues[i] = CryptoHelper.Decrypt(allValues[i], "SYMMETRIC_PASSWORD_PLACEHOLDER", true, false);
                    }
                }

                // Return
                return allValues;
            }
            catch (Exception ex)
            {
                _log.Error("Error retrieving settings in category : " + category, ex);
                throw;
            }
        }

        /// <summary>
        /// A null result from the service yields an empty dictionary. Settings with a null or empty
        /// name are skipped, and when a name repeats, the later value overwrites the earlier one.
        /// </summary>
        public Dictionary<string, string> LookupClarityProjectSettings(string projectId)
        {
            try
            {
                var client = ServiceClientFactory.CreateAdmin(_server, _useSSL);

                if (_hostConfig == null)
                    throw new System.SystemException("No HostConfig was supplied - needed for security purposes!");

                if (string.IsNullOrEmpty(_securityToken))
                {
                    _securityToken = _generateSecurityToken();
                }
                AdminRequestHeader auth = new AdminRequestHeader()
                {
                    UserName = _hostConfig.UserName,
                    MachineName = Environment.MachineName,
                    Token = _securityToken
                };

                ProjectSetting[] allValues = client.GetClarityProjectSettings(auth, projectId);
                Dictionary<string, string> settings = new Dictionary<string, string>();

                //convert to a Dictionary<string, string>
                if (allValues != null)
                {
                    foreach (ProjectSetting setting in allValues)
                    {
                        if (!string.IsNullOrEmpty(setting.Name))
                        {
                            settings[setting.Name] = setting.Value;
                        }
                    }
                }

                // Return
                return settings;
            }
            catch (Exception ex)
            {
                _log.Error("Error retrieving Clarity Project Settings for " + projectId, ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the escaped {ModelPath} value. For example, Target "Proj\Sub\a b.rvt" with
        /// Project "Proj" and type REVITSERVER is cut to "Sub\a b.rvt". It then becomes
        /// "Projects#Proj#Sub#a b.rvt" and finally "Projects%23Proj%23Sub%23a%20b.rvt".
        /// </summary>
        private static string getUrlTarget(DistributedTask task)
        {
            var target = task.Target;
            if (task.Scope == TaskServerContracts.TaskScopeEnum.File)
            {
                //Revit links break navigation here if not handled
                if (task.TargetType == "REVITSERVER")
                {
                    //find and remove project substring from path if it exists
                    var index = target.IndexOf(task.Project);
                    // IndexOf finds the first occurrence of the project name anywhere in the
                    // target, and the extra +1 drops the separator after it. When the name is
                    // absent, the whole target is kept and still prefixed below.
                    if (index >= 0)
                    {
                        index += task.Project.Length;
                        target = target.Substring(index + 1);
                    }

                    target = "Projects/" + task.Project + "/" + target;
                }
                //double encode the target path to work around API URL changes in updates
                target = target.Replace(@"\", "#");
                target = target.Replace("/", "#");
            }

            // Split string on # - we use this so // isn't interpretted as http://
            string[] parts = target.Split(new char[] { '#' });
            // For targets that are not file-scoped, no slashes are converted, so only '#'
            // characters already in the target split it; EscapeDataString then turns any '/' into
            // %2F.
            for (int i = 0; i < parts.Length; i++)
            {
                // Escape 1 platform way
                parts[i] = Uri.EscapeDataString(parts[i]);

                //"Escapedatastring" got the + encoded, but we know that we don't have actual "+" in names, it's always %20
                parts[i] = parts[i].Replace("+", "%20");
            }

            // Joining with %23 means the separators reach the URL as an encoded '#', never as a
            // literal fragment marker.
            target = String.Join("%23", parts);
            return target;
        }

        /// <summary>
        /// Builds {FullPath} without any escaping and for every scope. For example, Project "Proj"
        /// and Target "Sub\a.rvt" give "Projects#Proj#Sub#a.rvt", while a REVITSERVER target is
        /// rooted under Projects/ without the project name.
        /// </summary>
        private static string getUrlFullTarget(DistributedTask task)
        {
            var target = "";
            if (task.TargetType == "REVITSERVER")
                target = "Projects/" + task.Target;
            else
                target = "Projects/" + task.Project + "/" + task.Target;
            target = target.Replace(@"\", "/");
            target = target.Replace("/", "#");
            return target;
        }

        /// <summary>
        /// Like getUrlTarget, except that every file-scoped target, not only REVITSERVER ones, is
        /// prefixed with Projects/&lt;project&gt;/, and segments are escaped with
        /// Uri.EscapeUriString. With Project "Proj" and Target "Sub\a.rvt", the result is
        /// "Projects%23Proj%23Sub%23a.rvt".
        /// </summary>
        private static string getArtifactUrlTarget(DistributedTask task)
        {
            var target = task.Target;
            if (task.Scope == TaskServerContracts.TaskScopeEnum.File)
            {
                //Revit links break navigation here if not handled
                if (task.TargetType == "REVITSERVER")
                {
                    //find and remove project substring from path if it exists
                    var index = target.IndexOf(task.Project);
                    if (index >= 0)
                    {
                        index += task.Project.Length;
                        target = target.Substring(index + 1);
                    }
                }

                target = "Projects/" + task.Project + "/" + target;
                //double encode the target path to work around API URL changes in updates
                target = target.Replace(@"\", "#");
                target = target.Replace("/", "#");
            }

            // Split string on # - we use this so // isn't interpretted as http://
            string[] parts = target.Split(new char[] { '#' });
            for (int i = 0; i < parts.Length; i++)
            {
                // Escape 1 platform way
                parts[i] = Uri.EscapeUriString(parts[i]);

                //"Escapedatastring" got the + encoded, but we know that we don't have actual "+" in names, it's always %20
                parts[i] = parts[i].Replace("+", "%20");
            }

            target = String.Join("%23", parts);
            return target;
        }

        /// <summary>
        /// A null result throws an ApplicationException, which, like any other failure, is logged
        /// and rethrown. logAsError true logs at Warn level and false logs at Debug level.
        /// </summary>
        public IList<NameValuePair> GetServerSettings(string category, bool logAsError = true)
        {
            try
            {
                List<NameValuePair> settings = new List<NameValuePair>();
                var client = ServiceClientFactory.CreateAdmin(_server, _useSSL);

                if (_hostConfig == null)
                    throw new System.SystemException("No HostConfig was supplied - needed for security purposes!");

                _fipsManager.setupFIPSFromServerManifest(_server, _hostConfig);

                if (string.IsNullOrEmpty(_securityToken))
                {
                    _securityToken = _generateSecurityToken();
                }
                AdminRequestHeader auth = new AdminRequestHeader()
                {
                    UserName = _hostConfig.UserName,
                    MachineName = System.Environment.MachineName,
                    Token = _securityToken
                };

                ProjectSetting[] result = client.GetCategorySettings(auth, category);
                if (result == null)
                    throw new ApplicationException("No settings for category: " + category);

                foreach (ProjectSetting setting in result)
                {
                    // Names and values are copied as returned, including empty names, unlike
                    // LookupClarityProjectSettings, which skips them.
                    settings.Add(new NameValuePair(setting.Name, setting.Value));
                }

                return settings;
            }
            catch (Exception ex)
            {
                if (logAsError)
                    _log.Warn("Error retrieving setting: " + category, ex);
                else
                    _log.Debug("Error retrieving setting: " + category, ex);
                throw;
            }
        }
    }
}
