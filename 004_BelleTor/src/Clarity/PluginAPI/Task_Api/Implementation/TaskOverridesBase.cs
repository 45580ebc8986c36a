/*
 * Abstract contract for per-task scheduling flags and for turning them into TaskParameters;
 * Default supplies a TaskOverrides with every flag false.
 */
using System.Collections.Generic;

namespace Clarity.PluginAPI.Task_Api.Implementation;

internal abstract class TaskOverridesBase
{
	public abstract bool UseThisTaskServerOnly { get; internal set; }

	public abstract bool DoNotUseThisTaskServer { get; internal set; }

	public abstract bool DoNotCombineWithOtherTasks { get; internal set; }

	public abstract bool ShutDownImmediately { get; internal set; }

	internal abstract List<TaskParameter> AddSubTaskParameters();

	internal static TaskOverrides Default()
	{
		return new TaskOverrides();
	}

	protected TaskOverridesBase()
	{
	}
}
