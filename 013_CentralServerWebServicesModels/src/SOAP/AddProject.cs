using System.Collections.Generic;

namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// POST /Projects/
    /// </summary>
    [System.Serializable()]
    public class AddProject
    {
        /// <summary>
        /// POST /Projects/
        /// </summary>
        public AddProject()
        {
            // Every copy option starts off, so a request only copies what it sets to true.
            // CopyAssignedUsers, CopyGlueSettings and CopyViewerSettings are not set here and
            // default to false too.
            CopyProjectMessage        = false;
            CopyReports               = false;
            CopyDatasheets            = false;
            CopyFolderStructure       = false;
            CopyFileFilters           = false;
            CopyDatabaseScripts       = false;
            CopyTasks                 = false;
            CopyTaskProcessors        = false;
            CopyWebEditingAttributes  = false;
            // String options start empty rather than null.
            ImportModelsFrom          = string.Empty;
            SkyscraperProject         = string.Empty;
            SkyscraperRevitVersion    = string.Empty;
            CopySpacePlanningTables   = false;
        }

        /// <summary>
        /// The working folder to create.
        /// </summary>
        public string WorkingFolder { get; set; }

        /// <summary>
        /// The name of the project to create.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The number for the new project.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// The office for the new project.
        /// </summary>
        public string Office { get; set; }

        /// <summary>
        /// The address of the new project.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// True if new project should be 'secure'.
        /// </summary>
        public bool IsSecure { get; set; }

        /// <summary>
        /// Revit version for this project.
        /// </summary>
        public string RevitServerVersion { get; set; }

        /// <summary>
        /// (FROM DB-PROJECT) List of tags to assign this project
        /// </summary>
        public List<string> Tags { get; set; }

        /// <summary>
        /// Project to copy from.
        /// </summary>
        public string SourceProject { get; set; }

        /// <summary>
        /// True if Project Message should be copied.
        /// </summary>
        public bool CopyProjectMessage { get; set; }

        /// <summary>
        /// True if assigned users should be copied.
        /// </summary>
        public bool CopyAssignedUsers { get; set; }

        /// <summary>
        /// True if Reports should be copied.
        /// </summary>
        public bool CopyReports { get; set; }

        /// <summary>
        /// True if Datasheet should be copied.
        /// </summary>
        public bool CopyDatasheets { get; set; }

        /// <summary>
        /// True if project specific folder Structure should be copied.
        /// </summary>
        public bool CopyFolderStructure { get; set; }

        /// <summary>
        /// True if project specific filters should be copied.
        /// </summary>
        public bool CopyFileFilters { get; set; }

        /// <summary>
        /// True if project specific clash settings should be copied.
        /// </summary>
        public bool CopyGlueSettings { get; set; }

        /// <summary>
        /// True if project specific viewer settings should be copied.
        /// </summary>
        public bool CopyViewerSettings { get; set; }

        /// <summary>
        /// True if project specific DB scripts should be copied.
        /// </summary>
        public bool CopyDatabaseScripts { get; set; }

        /// <summary>
        /// True if project specific tasks should be copied.
        /// </summary>
        public bool CopyTasks { get; set; }

        /// <summary>
        /// True if project specific Task Processor should be copied.
        /// </summary>
        public bool CopyTaskProcessors { get; set; }

        /// <summary>
        /// True if Space Planning Tables should be copied.
        /// </summary>
        public bool CopySpacePlanningTables { get; set; }

        /// <summary>
        /// True if Document attribute editor definitions should be copied.
        /// </summary>
        public bool CopyWebEditingAttributes { get; set; }

        /// <summary>
        /// Import models from another project.
        /// </summary>
        public string ImportModelsFrom { get; set; }

        /// <summary>
        /// Skyscraper project name.
        /// </summary>
        public string SkyscraperProject { get; set; }

        /// <summary>
        /// Skyscraper Revit version for this project.
        /// </summary>
        public string SkyscraperRevitVersion { get; set; }
    }
}
