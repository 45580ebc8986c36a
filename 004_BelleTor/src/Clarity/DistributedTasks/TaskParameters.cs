using Clarity.DistributedTasks.TaskService;

namespace Clarity.DistributedTasks
{
	/// <summary>
	/// A task parameter as the task servers hand it on: a name and its value, either of which may
	/// be empty.
	/// </summary>
	public class IRawTaskParameter
	{
		public IRawTaskParameter(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; }
		public string Value { get; }

		public override string ToString() => Name + "=" + Value;
	}
}

namespace Clarity.DistributedTasks.Proxies
{
	/// <summary>A parameter of an on-premise task, taken from the task service's data.</summary>
	public class TaskParameter : IRawTaskParameter
	{
		internal TaskParameter(TaskParameterData data) : base(data.Name, data.Value) { }
	}
}

namespace Clarity.DistributedTasks.ClarityCloud.Models
{
	/// <summary>A parameter of a cloud task.</summary>
	public class CloudTaskParameter : IRawTaskParameter
	{
		public CloudTaskParameter(string name, string value) : base(name, value) { }
	}
}
