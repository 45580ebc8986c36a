/*
 * Carries a project's settings, including flags for which parts to copy from a source project.
 * Several string properties ignore null or empty assignments, so once one is set it can only be
 * replaced with another non-empty value and cannot be cleared through its setter. The three
 * obsolete properties are aliases over the backing fields of current properties:
 * RevitServerVersion shares ProjectType, SkyscraperProject shares BIM360Project, and
 * SkyscraperRevitVersion shares ExternalProjectRevitVersion. Writing either name of a pair changes
 * both.
 */
using System;
using System.Collections.Generic;

namespace CentralServerWebServices.Models.REST
{
	public class ProjectModel
	{
		/// <summary>
		/// These backing fields start null, and the guarded setters below are the only code that
		/// writes them.
		/// </summary>
		private string _bim360Project;
		private string _externalProjectRevitVersion;
		private string _projectType;
		private string _projectExternalDataSource;
		private string _externalProjectId;

		public string WorkingFolder { get; set; }

		public string Name { get; set; }

		public string Number { get; set; }

		public string Office { get; set; }

		public string Address { get; set; }

		/// <summary>
		/// Example: setting ProjectType to "X" and then RevitServerVersion to "" leaves both
		/// reading "X", because the empty write is dropped.
		/// </summary>
		[Obsolete]
		public string RevitServerVersion
		{
			get { return _projectType; }
			set
			{
				if (!string.IsNullOrEmpty(value))
					_projectType = value;
			}
		}

		public string ProjectType
		{
			get { return _projectType; }
			set
			{
				if (!string.IsNullOrEmpty(value))
					_projectType = value;
			}
		}

		public List<string> Tags { get; set; }

		public string SourceProject { get; set; }

		public bool CopyProjectMessage { get; set; }

		public bool CopyAssignedUsers { get; set; }

		public bool CopyReports { get; set; }

		public bool CopyDatasheets { get; set; }

		public bool CopyFolderStructure { get; set; }

		public bool CopyFileFilters { get; set; }

		public bool CopyGlueSettings { get; set; }

		public bool CopyViewerSettings { get; set; }

		public bool CopyDatabaseScripts { get; set; }

		public bool CopyTasks { get; set; }

		public bool CopyTaskProcessors { get; set; }

		public bool CopyWebEditingAttributes { get; set; }

		public bool CopySpacePlanningTables { get; set; }

		public bool IsSecure { get; set; }

		public string ImportModelsFrom { get; set; }

		public bool RemoteMonitored { get; set; }

		public string RemoteMachine { get; set; }

		public string BIM360Project
		{
			get { return _bim360Project; }
			set
			{
				if (!string.IsNullOrEmpty(value))
					_bim360Project = value;
			}
		}

		/// <summary>
		/// When both BIM360Project and SkyscraperProject are assigned, the last non-empty
		/// assignment wins for both names.
		/// </summary>
		[Obsolete]
		public string SkyscraperProject
		{
			get { return _bim360Project; }
			set
			{
				if (!string.IsNullOrEmpty(value))
					_bim360Project = value;
			}
		}

		[Obsolete]
		public string SkyscraperRevitVersion
		{
			get { return _externalProjectRevitVersion; }
			set
			{
				if (!string.IsNullOrEmpty(value))
					_externalProjectRevitVersion = value;
			}
		}

		public string ExternalProjectRevitVersion
		{
			get { return _externalProjectRevitVersion; }
			set
			{
				if (!string.IsNullOrEmpty(value))
					_externalProjectRevitVersion = value;
			}
		}

		public bool RevitSupport { get; set; }

		public bool AutocadSupport { get; set; }

		public bool IncludeSubfolders { get; set; }

		public List<ProjectParameterModel> ProjectParameters { get; set; }

		public List<ProjectPluginSettingModel> ProjectPluginSettings { get; set; }

		public string ProjectExternalDataSource
		{
			get { return _projectExternalDataSource; }
			set
			{
				if (!string.IsNullOrEmpty(value))
					_projectExternalDataSource = value;
			}
		}

		/// <summary>
		/// Uses the same guard as the other backing-field setters, so an incoming null or empty id
		/// keeps any earlier value.
		/// </summary>
		public string ExternalProjectId
		{
			get
			{
				return _externalProjectId;
			}
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					_externalProjectId = value;
				}
			}
		}
	}
}
