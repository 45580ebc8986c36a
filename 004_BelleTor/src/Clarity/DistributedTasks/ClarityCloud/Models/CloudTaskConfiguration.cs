using System.Collections.Generic;

namespace Clarity.DistributedTasks.ClarityCloud.Models
{
	/// <summary>
	/// A plug-in's task configuration (its XML of TaskParameter elements) in the form the cloud
	/// service takes it; TaskParameterConverter builds it.
	/// </summary>
	internal class CloudTaskConfiguration
	{
		public string Validation { get; set; }
		public List<CloudTaskParameterDefinition> TaskParameters { get; set; } = new List<CloudTaskParameterDefinition>();
	}

	/// <summary>One TaskParameter element: its attributes, and the names of its Item elements.</summary>
	internal class CloudTaskParameterDefinition
	{
		public string Type { get; set; }
		public string Name { get; set; }
		public string Default { get; set; }
		public string HintTip { get; set; }
		public List<string> Items { get; set; }

		/// <summary>A parameter that the task server sets itself; users neither see nor set it.</summary>
		public static CloudTaskParameterDefinition InternalParameter(string name, string value)
		{
			return new CloudTaskParameterDefinition { Type = "Internal", Name = name, Default = value, HintTip = "" };
		}
	}
}
