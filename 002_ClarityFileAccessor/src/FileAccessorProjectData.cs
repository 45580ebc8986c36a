using System.Linq;

namespace Clarity.FileAccessor
{
	/// <summary>
	/// Holds the connection and project details for one accessor; the legacy constructors leave
	/// UserName, Password and ProjectGuid null.
	/// </summary>
	public class FileAccessorProjectData
	{
		#region Constructors

		/// <summary>
		/// Satisfy legacy API
		/// </summary>
		public FileAccessorProjectData(string project, string clarityProjectId)
		{
			this.Project = project;
			// The legacy path has no platform id, so it is set to empty rather than left null.
			this.PlatFormProjectId = "";
			this.ClarityProjectId = clarityProjectId;
			this.RevitModelsOnly = true;
		}

		/// <summary>
		/// Chains to the legacy constructor first, so ModelTarget is the only field this one adds.
		/// </summary>
		public FileAccessorProjectData(string project, string clarityProjectId, string targetFilePath) : this(project, clarityProjectId)
		{
			this.ModelTarget = targetFilePath;
		}
		/// <summary>
		/// New API
		/// </summary>
		public FileAccessorProjectData(string project, string platformProjectId, string clarityProjectId, string username, string password)
		{
			this.Project = project;
			this.PlatFormProjectId = platformProjectId;
			this.ClarityProjectId = clarityProjectId;
			this.UserName = username;
			this.Password = password;
			// Every constructor starts with RevitModelsOnly true; callers must clear it to include
			// other file types.
			this.RevitModelsOnly = true;
		}

		#endregion

		#region Props

		public string UserName { get; private set; }
		public string Password { get; private set; }
		/// <summary>
		/// The name, not the datasource itself
		/// </summary>
		public string Server {get;set;}
		/// <summary>
		/// This is the path on local disk of the target model folder
		/// e.g. c:\temp\abcd\XYZ
		/// </summary>
		public string ModelTarget { get; protected set; }
		/// <summary>
		/// The GUID of the PW Project Name
		/// </summary>
		public string Project { get; private set; }
		/// <summary>
		/// This is our platform project number (id)
		/// </summary>
		public string PlatFormProjectId { get; set; }
		/// <summary>
		/// GUID
		/// </summary>
		public string ProjectGuid { get; private set; }
		/// <summary>
		/// The Project Wise Attribute Config XML file as text (after any reads from PW)
		/// </summary>
		public string ConfigXML {get;private set;}
		
		public string ClarityProjectId {get;private set;}
		public bool RevitModelsOnly { get; set; }

		#endregion
	
		/// <summary>
		/// ConfigXML can only be set through here, so readers see whatever text was passed last,
		/// including null.
		/// </summary>
		public void SetConfigXML(string attributeMappingFile)
		{
			this.ConfigXML = attributeMappingFile;
		}

	}
}
