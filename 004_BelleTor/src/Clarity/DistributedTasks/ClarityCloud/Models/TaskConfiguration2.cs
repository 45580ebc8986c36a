using System.Collections.Generic;

namespace Clarity.DistributedTasks.ClarityCloud.Models
{
	/// <summary>
	/// A plug-in's task configuration (its XML of TaskParameter elements) in the form the cloud
	/// service takes it; TaskParameterConverter builds it.
	/// </summary>
	internal class TaskConfiguration2
	{
		public string Validation { get; set; }
		public List<TaskParameter2> TaskParameters { get; set; } = new List<TaskParameter2>();
	}

	/// <summary>One TaskParameter element: its attributes, and the names of its Item elements.</summary>
	internal class TaskParameter2
	{
		public string Type { get; set; }
		public string Name { get; set; }
		public string Default { get; set; }
		public string HintTip { get; set; }
		public List<string> Items { get; set; }

		/// <summary>A parameter that the task server sets itself; users neither see nor set it.</summary>
		public static TaskParameter2 InternalParameter(string name, string value)
		{
			return new TaskParameter2 { Type = "Internal", Name = name, Default = value, HintTip = "" };
		}
	}
}
