using System.Collections.Generic;
using System.Linq;
using Clarity.DistributedTasks.Proxies;
using Clarity.DistributedTasks.TaskService;

namespace Clarity.DistributedTasks
{
	/// <summary>The action that the central server has queued to run after a task, with its parameters.</summary>
	public class TaskPostAction
	{
		internal TaskPostAction(TaskParameterSet set)
		{
			TypeName = set.TypeName;
			Parameters = (set.Parameters ?? new TaskParameterData[0]).Select(p => (IRawTaskParameter)new TaskParameter(p)).ToList();
		}

		public string TypeName { get; }
		public IList<IRawTaskParameter> Parameters { get; }
	}
}
