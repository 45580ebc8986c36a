/*
 * Database entity classes that are plain property bags with no behaviour, alongside two small
 * value classes declared under other namespaces. SkyscraperProject and TaskSchedule start their
 * collections as empty lists, so code can add to them or iterate over them without checking for
 * null. The lists of TaskScheduleInputParameter have no initializer and stay null until they are
 * set.
 */
using System;
using System.Collections.Generic;

namespace AdministratorConsole.Core.Models.DB
{
	// Database entities that the models map from. Project, RevitUser (with its roles) and Office
	// are CentralServerSecurity.DataAccess's (see SharedEntities.cs).

	public class PaperSize
	{
		public string Name { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
		public string Unit { get; set; }
	}

	public class ProjectPluginSetting
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Type { get; set; }
		public bool IsDefault { get; set; }
	}

	public class OauthToken
	{
		public int Id { get; set; }
		public string Alias { get; set; }
		public string AuthenticatedBy { get; set; }
		/// <summary>
		/// Nullable, so a token with no stored expiry holds null rather than a date.
		/// </summary>
		public DateTime? Expires { get; set; }
		public bool InvalidToken { get; set; }
		public bool IsPrimary { get; set; }
	}

	public class SkyscraperProject
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string HostName { get; set; }
		public string HubType { get; set; }
		public string SkyscraperId { get; set; }
		/// <summary>
		/// Null when no query time has been stored.
		/// </summary>
		public DateTime? LastQueried { get; set; }
		/// <summary>
		/// Starts as an empty list rather than null.
		/// </summary>
		public ICollection<SkyscraperProjectOAuthToken> SkyscraperProjectOAuthTokens { get; set; } = new List<SkyscraperProjectOAuthToken>();
	}

	public class SkyscraperProjectOAuthToken
	{
		/// <summary>
		/// Each link entry holds just the token it refers to, reached through this property.
		/// </summary>
		public OauthToken OauthToken { get; set; }
	}

	public class ServerProcess
	{
		public DateTime Created { get; set; }
		public string CreatedBy { get; set; }
		public string Status { get; set; }
		/// <summary>
		/// Nullable, unlike Created, which always holds a value.
		/// </summary>
		public DateTime? Completed { get; set; }
	}

	public class TaskSchedule
	{
		/// <summary>
		/// Starts empty, so a schedule without parameters iterates as an empty list.
		/// </summary>
		public ICollection<TaskScheduleParameter> TaskScheduleParameters { get; set; } = new List<TaskScheduleParameter>();
	}

	public class TaskScheduleParameter
	{
		public string Name { get; set; }
		public string Value { get; set; }
	}

	public class TaskScheduleInputParameter
	{
		public string Type { get; set; }
		public string Name { get; set; }
		public string DisplayName { get; set; }
		public string Dialog { get; set; }
		public string HintTip { get; set; }
		public string ParameterDefault { get; set; }
		public string Autocomplete { get; set; }
		/// <summary>
		/// Both option lists have no initializer and are null unless set.
		/// </summary>
		public IList<string> AutocompleteOptions { get; set; }
		public List<string> Options { get; set; }
		public bool ReadOnly { get; set; }
		public bool Required { get; set; }
		public string IsViewExpressionAvailable { get; set; }
		public string IsFilename { get; set; }
		public string FilenameWholeModel { get; set; }
		public string ProjectType { get; set; }
		public string Scope { get; set; }
		public string Parent { get; set; }
		public string ChildAction { get; set; }
		public string ParentCondition { get; set; }
		public string ParentValue { get; set; }
	}
}

namespace AdministratorConsole.ProjectType.SpacePlanning.Models
{
	/// <summary>A custom parameter value of a room type.</summary>
	public class RoomTypeParameterModel
	{
		/// <summary>
		/// The value is matched to its parameter by ExternalId.
		/// </summary>
		public string ExternalId { get; set; }
		public string Value { get; set; }
	}
}

namespace CentralServerWebServices.Models.REST
{
	/// <summary>A key and its shown text, as listed in a task parameter's selections.</summary>
	public class KeyValuePair
	{
		/// <summary>
		/// Key is the stored value and Value the text that is shown for it.
		/// </summary>
		public string Key { get; set; }
		public string Value { get; set; }
	}
}
