/*
 * Translates four task scheduling flags to and from Clarity.SubTask.* parameters. Populate reads
 * them from the raw parameters of the task being run, and AddSubTaskParameters writes them out as
 * parameters for a new task. Validate rejects the combination of using the current machine only
 * and not using it at all. The machine-bound flags are stored as Environment.MachineName, so their
 * meaning depends on which machine reads them.
 */
using Clarity.DistributedTasks;
using Telsavia.PluginAPI;
using System.Collections.Generic;
using System.Linq;

namespace Clarity.PluginAPI.Task_Api.Implementation;

internal class TaskOverrides : TaskOverridesBase
{
	private const string subTaskParameterPrefix = "Clarity.SubTask.";

	private const string doNotCombineProp = "Clarity.SubTask.DoNotCombine";

	private const string useTaskServerProp = "Clarity.SubTask.UseTaskServer";

	private const string doNotUseTaskServerProp = "Clarity.SubTask.DoNotUseTaskServer";

	private const string shutDownImmediatelyProp = "Clarity.SubTask.ShutDownImmediately";

	private bool useThisTaskServerOnly;

	private bool doNotUseThisTaskServer;

	private bool shutDownImmediately;

	private bool doNotCombineWithOtherTasks;

	public override bool UseThisTaskServerOnly
	{
		get
		{
			return useThisTaskServerOnly;
		}
		internal set
		{
			useThisTaskServerOnly = value;
		}
	}

	public override bool DoNotUseThisTaskServer
	{
		get
		{
			return doNotUseThisTaskServer;
		}
		internal set
		{
			doNotUseThisTaskServer = value;
		}
	}

	public override bool DoNotCombineWithOtherTasks
	{
		get
		{
			return doNotCombineWithOtherTasks;
		}
		internal set
		{
			doNotCombineWithOtherTasks = value;
		}
	}

	public override bool ShutDownImmediately
	{
		get
		{
			return shutDownImmediately;
		}
		internal set
		{
			shutDownImmediately = value;
		}
	}

	internal TaskOverrides()
	{
	}

	internal TaskOverrides(IList<IRawTaskParameter> parameters)
	{
		Populate(parameters);
	}

	internal override List<TaskParameter> AddSubTaskParameters()
	{
		var list = new List<TaskParameter>();
		Validate();

		if (doNotCombineWithOtherTasks)
		{
			list.Add(new TaskParameter(doNotCombineProp, "TRUE"));
		}

		if (UseThisTaskServerOnly)
		{
			// Round trip: a flag written with machine A's name reads back as UseThisTaskServerOnly
			// on A and as DoNotUseThisTaskServer on any other machine.
			list.Add(new TaskParameter(useTaskServerProp, System.Environment.MachineName));
		}

		if (DoNotUseThisTaskServer)
		{
			list.Add(new TaskParameter(doNotUseTaskServerProp, System.Environment.MachineName));
		}

		if (ShutDownImmediately)
		{
			list.Add(new TaskParameter(shutDownImmediatelyProp, "TRUE"));
		}

		return list;
	}

	internal void Populate(IList<IRawTaskParameter> parameters)
	{
		if (parameters == null)
		{
			return;
		}

		// The prefix filter ignores case, but the switch in mapToValue matches the exact constant
		// names, so a name in different case passes here yet sets no flag.
		foreach (var item in parameters.Where(x => x.Name.ToLower().StartsWith(subTaskParameterPrefix.ToLower())).ToList())
		{
			mapToValue(item.Name, item.Value);
		}
	}

	private void mapToValue(string name, string value)
	{
		if (!name.ToLower().StartsWith(subTaskParameterPrefix.ToLower()))
		{
			return;
		}

		switch (name)
		{
		case doNotCombineProp:
			if (value.ToUpper().Trim() == "TRUE")
			{
				DoNotCombineWithOtherTasks = true;
			}
			break;
		// A task bound to another machine's name is treated as barred from this one.
		case useTaskServerProp:
			if (value.ToUpper().Trim() == System.Environment.MachineName.ToUpper().Trim())
			{
				UseThisTaskServerOnly = true;
			}
			else
			{
				DoNotUseThisTaskServer = true;
			}
			break;
		case doNotUseTaskServerProp:
			// Clearing UseThisTaskServerOnly keeps a matching UseTaskServer read earlier from
			// clashing; read in the other order, the same pair makes Validate throw.
			if (value.ToUpper().Trim() == System.Environment.MachineName.ToUpper().Trim())
			{
				DoNotUseThisTaskServer = true;
				UseThisTaskServerOnly = false;
			}
			break;
		case shutDownImmediatelyProp:
			if (value.ToUpper().Trim() == "TRUE")
			{
				ShutDownImmediately = true;
			}
			break;
		}

		// Running after every mapping makes the conflict surface as soon as the second of the two
		// flags is set.
		Validate();
	}

	protected void Validate()
	{
		if (UseThisTaskServerOnly && DoNotUseThisTaskServer)
		{
			throw new ClarityException("Conflicting values were set for use this task server and do not use this task server in the instructions. Please resolve.", ClarityErrors.ClarityErrorCode.TaskApiInvalidInput);
		}
	}
}
