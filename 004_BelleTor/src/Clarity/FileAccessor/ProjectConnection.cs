namespace Clarity.FileAccessor
{
    /// <summary>
    /// Connection details for one project. Each constructor sets RevitModelsOnly to true.
    /// </summary>
    public class ProjectConnection
    {
        public ProjectConnection(string project, string clarityProjectId)
        {
            Project = project;
            // The platform ID defaults to an empty string, not null.
            PlatFormProjectId = "";
            ClarityProjectId = clarityProjectId;
            RevitModelsOnly = true;
        }

        public ProjectConnection(string project, string clarityProjectId, string targetFilePath) : this(project, clarityProjectId)
        {
            ModelTarget = targetFilePath;
        }

        /// <summary>
        /// This constructor does not chain to the others, so ModelTarget stays null here.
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

        /// <summary>
        /// Despite its name, the parameter is stored directly as ConfigXML.
        /// </summary>
        public void SetConfigXML(string attributeMappingFile)
        {
            ConfigXML = attributeMappingFile;
        }
    }
}
