/*
 * A flat project record that is filled either through its setters or by copying from a database
 * Project. The copying constructor mostly maps fields one to one, but it normalizes ProjectType
 * and reduces Office to its name. It leaves RemoteMachine and LastScan null instead of reading
 * them from the record.
 */
using AdministratorConsole.Core.Models.DB;
using System;
using System.Data.Linq.Mapping;

namespace CentralServerWebServices.Models
{
    public class ClarityProject
    {
        public string Name { get; set; }

        /// <summary>
        /// External ID for this project to include in upload paths
        /// </summary>
        public string Id { get; set; }

        public string Database { get; set; }

        public string ProjectType { get; set; }

        public bool Active { get; set; }

        public DateTime? Created { get; set; }

        public string Number { get; set; }

        public string Office { get; set; }

        public bool RemoteMonitored { get; set; }

        public string RemoteMachine { get; set; }

        /// <summary>
        /// Last scan of working folder (zip upload, server side inventory, etc)
        /// </summary>
        public DateTime? LastScan { get; set; }

        public string WorkingFolder { get; set; }

        /// <summary>
        /// External ID for this project - MUST BE UNIQUE
        /// </summary>
        public string ExternalProjectId { get; set; }

        public string ExternalRevitVersion { get; set; }

        public string ExternalDataSource { get; set; }

        public bool IsSecure { get; set; }

        public ClarityProject() { }

        public ClarityProject(Project proj)
        {
            Name = proj.Name;
            Id = proj.ExternalId;
            Database = proj.ProjectDatabase;
            ProjectType = proj.RevitServerVersion;
            // A version that parses as an integer, such as "2020", or equals "remote" in any
            // letter case becomes "RevitServer". Any other text, such as "Local", is kept as the
            // ProjectType unchanged.
            if (Int32.TryParse(proj.RevitServerVersion, out _) || proj.RevitServerVersion.ToUpper() == "REMOTE")
            {
                ProjectType = "RevitServer";
            }
            Active = proj.Active;
            Created = proj.DateCreated;
            Number = proj.Number;
            // A project with no Office gets a null office name instead of throwing.
            Office = proj.Office?.Name ?? null;
            RemoteMonitored = proj.RemoteMonitored;
            // These two are not read from the Project record, so a copied instance always has them
            // null.
            RemoteMachine = null;
            LastScan = null;
            WorkingFolder = proj.WorkingFolder;
            ExternalProjectId = proj.ExternalProjectId;
            ExternalRevitVersion = proj.ExternalProjectRevitVersion;
            ExternalDataSource = proj.ProjectExternalDatasource;
            IsSecure = proj.IsSecure;
        }
    }
}
