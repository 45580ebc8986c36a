/*
 * Identifies a project for a file accessor: a display name, platform and Clarity project ids,
 * optional credentials, a model target and related settings. getDataForProjectwiseConnection
 * builds one from the PROJECTWISE plugin settings stored for a Clarity project on a given server.
 * It validates those settings and throws ApplicationException when anything required is missing.
 */
using System.Linq;
namespace Clarity.FileAccessor
{
    public class ProjectConnection
    {
        /// <summary>
        /// PlatFormProjectId starts empty and RevitModelsOnly true; credentials, Server and
        /// ModelTarget stay null until set.
        /// </summary>
        public ProjectConnection(string project, string clarityProjectId)
        {
            Project = project;
            PlatFormProjectId = "";
            ClarityProjectId = clarityProjectId;
            RevitModelsOnly = true;
        }

        public ProjectConnection(string project, string clarityProjectId, string targetFilePath) : this(project, clarityProjectId)
        {
            ModelTarget = targetFilePath;
        }

        /// <summary>
        /// This constructor does not chain to the first one, so it sets RevitModelsOnly itself;
        /// ModelTarget and Server stay null.
        /// </summary>
        public ProjectConnection(string project, string platformProjectId, string clarityProjectId, string username, string password)
        {
            Project = project;
            PlatFormProjectId = platformProjectId;
            ClarityProjectId = clarityProjectId;
            UserName = username;
            Password = password;
            RevitModelsOnly = true;
        }

        public string UserName { get; private set; }
        public string Password { get; private set; }
        public string Server { get; set; }
        public string ModelTarget { get; protected set; }
        public string Project { get; private set; }
        public string PlatFormProjectId { get; set; }
        public string ProjectGuid { get; private set; }
        public string ConfigXML { get; private set; }
        public string ClarityProjectId { get; private set; }
        public bool RevitModelsOnly { get; set; }

        public static ProjectConnection getDataForProjectwiseConnection(string projName, string clarityProjectId, string clarityServer, string dataSource = "")
        {
            if (string.IsNullOrEmpty(clarityServer))
                throw new System.ApplicationException("Empty server name passed into ProjectWise data!");

            string ds = "";

            // Pull the PW settings out of the clarity project plug-in settings
            var PSM = new Clarity.DistributedTasks.ProjectPluginSettingsManager(clarityServer);
            // Settings are read on each call from the given server. A null result means the
            // project has no PROJECTWISE settings.
            var pwdbSettings = PSM.GetProjectSettings("PROJECTWISE", clarityProjectId);

            if (pwdbSettings == null)
                throw new System.ApplicationException("Unable to find ProjectWise settings for clarity project " + clarityProjectId + "!");

            // Keys are compared upper-cased, so a stored "SERVER" or "server" both match
            // PluginConstants.Server.
            var pwServer = pwdbSettings.FirstOrDefault(x => x.Key.ToUpper() == PluginConstants.Server.ToUpper()).Value;
            var pwDb = pwdbSettings.FirstOrDefault(x => x.Key.ToUpper() == PluginConstants.Database.ToUpper()).Value;
            var pwUser = pwdbSettings.FirstOrDefault(x => x.Key.ToUpper() == PluginConstants.UserName.ToUpper()).Value;
            var pwPass = pwdbSettings.FirstOrDefault(x => x.Key.ToUpper() == PluginConstants.Password.ToUpper()).Value;

            // Allow manual override of server & database if needed
            if (!string.IsNullOrEmpty(dataSource))
            {
                // Use passed-in values to build datasource
                var parts = dataSource.Split(':');
                // An override must split on ':' into exactly two parts. "srv:db" is used as given,
                // while "srv" or "a:b:c" is rejected.
                if (parts.Length != 2)
                    throw new System.ApplicationException("Invalid data source " + dataSource + " passed into ProjectWise!");

                ds = dataSource;
            }
            else
                ds = PluginConstants.FormatDSName(pwServer, pwDb);

            if (string.IsNullOrEmpty(ds))
                throw new System.ApplicationException("Invalid data source " + dataSource + " set for project " + projName + "!");

            // The user name must be present; the password is not checked and may be empty or null.
            if (string.IsNullOrEmpty(pwUser))
                throw new System.ApplicationException("Invalid user " + pwUser + " set for project " + projName + "!");

            // The chosen data source string becomes the PlatFormProjectId of the returned
            // connection.
            ProjectConnection fapd = new ProjectConnection(projName, ds, clarityProjectId, pwUser, pwPass);
            return fapd;
        }

        /// <summary>
        /// Stores the argument unchanged as ConfigXML; nothing is read or parsed here.
        /// </summary>
        public void SetConfigXML(string attributeMappingFile)
        {
            ConfigXML = attributeMappingFile;
        }
    }
}
