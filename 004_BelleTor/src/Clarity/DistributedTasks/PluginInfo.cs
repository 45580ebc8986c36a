namespace Clarity.DistributedTasks
{
	/// <summary>A task type that a task server offers, as it registers it with the server.</summary>
	public class PluginInfo
	{
		public string Type { get; set; }
		public string DisplayName { get; set; }
		public string Category { get; set; }
		public string ConfigHeader { get; set; }
		/// <summary>The task configuration XML.</summary>
		public string Configuration { get; set; }
		/// <summary>Comma lists, e.g. "REVIT, HYBRID", "File, Project", ".rvt".</summary>
		public string Platforms { get; set; }
		public string Scopes { get; set; }
		public string Extensions { get; set; }
		public string HasUserSpecificResources { get; set; }
		public bool Disabled { get; set; }

		/// <summary>The program that runs the task: "Windows" for Windows plug-ins, else "Revit".</summary>
		public string GetEngine()
		{
			return (Platforms ?? "").ToUpper().Contains("WINDOWS") ? "Windows" : "Revit";
		}
	}
}
