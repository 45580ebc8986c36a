/*
 * Holds the connection details a file accessor needs for one project, built through two factory
 * methods. The ProjectWise factory reads the project's plug-in settings from a Clarity server and
 * checks them. It then stores the data source in PlatFormProjectId together with the login. The
 * BIM 360 factory copies the hub, server and model id it is given. Every constructor sets
 * RevitModelsOnly to true, and ConfigXML can only be filled afterwards through SetConfigXML.
 */
using Clarity.DistributedTasks;
using Clarity.ProjectWiseFileAccessor;
using System;
using System.Linq;

namespace Clarity.IProjectMonitor
{
public class FileAccessorProjectData
    {
        /// <summary>
        /// Starts ClarityProjectId as empty text; callers that know it must set it afterwards, as
        /// the BIM 360 factory does.
        /// </summary>
        private FileAccessorProjectData(string project, string projectId)
        {
            Project = project;
            PlatFormProjectId = projectId;
            ClarityProjectId = "";
            RevitModelsOnly = true;
        }

        private FileAccessorProjectData(string project, string platformProjectId, string clarityProjectId, string username, string password)
        {
            Project = project;
            PlatFormProjectId = platformProjectId;
            ClarityProjectId = clarityProjectId;
            UserName = username;
            Password = password;
            RevitModelsOnly = true;
        }

        /// <summary>
        /// FileNameOrModelId is the only extra field this constructor fills; user, password and hub
        /// details stay null.
        /// </summary>
        public FileAccessorProjectData(string project, string projectId, string fileNameOrModelId) : this(project, projectId)
        {
            FileNameOrModelId = fileNameOrModelId;
        }

        public static FileAccessorProjectData getDataForProjectwiseConnection(string projName, string clarityProjectId, string clarityServer, string dataSource = "")
        {
            // Checked first because the server name is needed to reach the plug-in settings store.
            if (string.IsNullOrEmpty(clarityServer))
                throw new System.ApplicationException("Empty server name passed into ProjectWise data!");

            string ds = "";

            // Pull the PW settings out of the clarity project plug-in settings
            ProjectPluginSettingsManager PSM = new ProjectPluginSettingsManager(clarityServer);
            // Settings are looked up under the "PROJECTWISE" plug-in for this Clarity project; a
            // null result means none are stored, and the method throws.
            var pwdbSettings = PSM.GetProjectSettings("PROJECTWISE", clarityProjectId);

            if (pwdbSettings == null)
                throw new System.ApplicationException("Unable to find ProjectWise settings for clarity project " + clarityProjectId + "!");

            // Keys are matched case-insensitively by upper-casing both sides, so a stored key
            // "username" still matches the "Username" constant.
            var pwServer = pwdbSettings.FirstOrDefault(x => x.Key.ToUpper() == ProjectWiseSettingsConsts.Server.ToUpper()).Value;
            var pwDb = pwdbSettings.FirstOrDefault(x => x.Key.ToUpper() == ProjectWiseSettingsConsts.Database.ToUpper()).Value;
            var pwUser = pwdbSettings.FirstOrDefault(x => x.Key.ToUpper() == ProjectWiseSettingsConsts.UserName.ToUpper()).Value;
            var pwPass = pwdbSettings.FirstOrDefault(x => x.Key.ToUpper() == ProjectWiseSettingsConsts.Password.ToUpper()).Value;

            // Allow manual override of server & database if needed
            if (!string.IsNullOrEmpty(dataSource))
            {
                // Use passed-in values to build datasource
                var parts = dataSource.Split(':');
                // An override must split on ':' into exactly two parts: "srv:db" passes, while
                // "srv" or "srv:db:x" throws.
                if (parts.Length != 2)
                    throw new System.ApplicationException("Invalid data source " + dataSource + " passed into ProjectWise!");

                ds = dataSource;
            }
            else
                ds = ProjectWiseSettingsConsts.FormatDSName(pwServer, pwDb);

            if (string.IsNullOrEmpty(ds))
                throw new System.ApplicationException("Invalid data source " + dataSource + " set for project " + projName + "!");

            // A user name is required; an empty password is not rejected here.
            if (string.IsNullOrEmpty(pwUser))
                throw new System.ApplicationException("Invalid user " + pwUser + " set for project " + projName + "!");

            // For ProjectWise connections the data source string becomes PlatFormProjectId.
            FileAccessorProjectData fapd = new FileAccessorProjectData(projName, ds, clarityProjectId, pwUser, pwPass);
            return fapd;
        }

        public static FileAccessorProjectData getDataForBIM360Connection(string projName,
                                                                         string bim360ProjectId,
                                                                         string hubName,
                                                                         string hubId,
                                                                         string clarityProjectId,
                                                                         string centralServer,
                                                                         string modelId)
        {
            // The base constructor puts clarityProjectId into the platform id; it is overwritten
            // on the next line with the BIM 360 id, and ClarityProjectId is then set to clarityProjectId.
            FileAccessorProjectData fapd = new FileAccessorProjectData(projName, clarityProjectId, modelId);
            fapd.PlatFormProjectId = bim360ProjectId;
            fapd.ClarityProjectId = clarityProjectId;
            fapd.HubId = hubId;
            fapd.HubName = hubName;
            // Server, HubId and HubName are set only by this factory; the ProjectWise path leaves
            // them null.
            fapd.Server = centralServer;
            return fapd;
        }

        public string UserName { get; private set; }
        public string Password { get; private set; }
        public string Server { get; private set; }
        public string HubName { get; private set; }
        public string HubId { get; private set; }
        public string Project { get; private set; }
        public string PlatFormProjectId { get; private set; }
        public string ProjectGuid { get; private set; }
        public string FileNameOrModelId { get; private set; }
        public string ConfigXML { get; private set; }
        public string Region { get; private set; }
        public string ClarityProjectId { get; private set; }
        public bool RevitModelsOnly { get; set; }

        /// <summary>
        /// The only way to set ConfigXML; the value is stored as given without being read or
        /// checked.
        /// </summary>
        public void SetConfigXML(string attributeMappingFile)
        {
            ConfigXML = attributeMappingFile;
        }
    }
}
