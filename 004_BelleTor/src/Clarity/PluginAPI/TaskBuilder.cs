/*
 * Assembles the schedule id, target and parameter list for a new task and submits them to an
 * ITaskScheduler. GetTaskCreator copies a template's parameters, leaving out those that start with
 * "clarity."; the With methods then adjust the set, and Create sends it. The constructor and the
 * With methods keep parameter names unique when case is ignored, so TaskParametersAsDictionary can
 * add them to a case-sensitive dictionary without clashes.
 */
using Clarity.DistributedTasks.Interfaces;
using Clarity.PluginAPI.Task_Api.Implementation;
using Telsavia.PluginAPI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Clarity.PluginAPI;

internal sealed class TaskBuilder
{
	private readonly ITaskScheduler _taskCreateApi;

	internal string Target { get; private set; } = string.Empty;

	internal string ScheduleId { get; private set; } = string.Empty;

	internal List<TaskParameter> Parameters { get; set; } = new List<TaskParameter>();

	internal static TaskBuilder GetTaskCreator(string taskScheduleId, string target, List<TaskParameterProxy> taskParameters, ITaskScheduler taskCreatorApi)
	{
		if (taskCreatorApi == null)
		{
			throw new ClarityException("Task Creation Manager input missing!", ClarityErrors.ClarityErrorCode.TaskCreationError, TaskProxy.TargetErrorType.Revit);
		}

		var list = new List<TaskParameter>();
		foreach (var taskParameter in taskParameters)
		{
			// The filter ignores case, so "Clarity.ScheduleId" and "CLARITY.SubTask.DoNotCombine"
			// are both left out of the copy.
			if (!taskParameter.Name.ToLower().StartsWith("clarity."))
			{
				list.Add(new TaskParameter(taskParameter.Name, taskParameter.Value));
			}
		}

		return new TaskBuilder(taskScheduleId, target, list, taskCreatorApi);
	}

	private TaskBuilder(string taskScheduleId, string target, List<TaskParameter> taskParameters, ITaskScheduler taskCreateApi)
	{
		ScheduleId = taskScheduleId;
		Target = target;

		foreach (var taskParameter in taskParameters)
		{
			// Duplicate names merge: "Mode"=A followed by "MODE"=B leaves one entry named "Mode"
			// with value B.
			var itemToUpdate = Parameters.FirstOrDefault(x => x.Name.ToLower() == taskParameter.Name.ToLower());
			if (itemToUpdate != null)
			{
				itemToUpdate.Value = taskParameter.Value;
			}
			else
			{
				Parameters.Add(taskParameter);
			}
		}
		_taskCreateApi = taskCreateApi;
	}

	internal bool Create(out int taskId)
	{
		if (string.IsNullOrEmpty(ScheduleId))
		{
			throw new ClarityException("Unable to create a task with no inputted scheduleId!", ClarityErrors.ClarityErrorCode.TaskApiInvalidInput);
		}

		if (string.IsNullOrEmpty(Target))
		{
			throw new ClarityException("Unable to create a task with no inputted target!", ClarityErrors.ClarityErrorCode.TaskApiInvalidInput);
		}

		var result = _taskCreateApi.CreateTask(ScheduleId, Target, TaskParametersAsDictionary());
		// A null or empty result from the scheduler throws. If the scheduler returns ids, only the
		// first is reported, and an id of zero or less just makes Create return false.
		if (result == null || result.Count == 0)
		{
			throw new ClarityException("Failed to create tasks via the task API!", ClarityErrors.ClarityErrorCode.TaskCreationError);
		}

		taskId = result.FirstOrDefault();
		return taskId > 0;
	}

	internal TaskBuilder WithScheduleId(string scheduleId)
	{
		ScheduleId = scheduleId;
		return this;
	}

	internal TaskBuilder WithTarget(string target)
	{
		Target = target;
		return this;
	}

	internal TaskBuilder WithModifiedParameters(List<TaskParameter> taskParameters)
	{
		if (taskParameters == null)
		{
			return this;
		}

		foreach (var taskParameter in taskParameters)
		{
			// Only names already present are updated; unknown names are ignored rather than added.
			var itemToUpdate = Parameters.FirstOrDefault(x => x.Name.ToLower() == taskParameter.Name.ToLower());
			if (itemToUpdate != null)
			{
				itemToUpdate.Value = taskParameter.Value;
			}
		}

		return this;
	}

	internal TaskBuilder WithAddedParameters(List<TaskParameter> taskParameters)
	{
		if (taskParameters == null)
		{
			return this;
		}

		foreach (var taskParameter in taskParameters)
		{
			// Check if already exist
			var itemToUpdate = Parameters.Any(x => x.Name.ToLower() == taskParameter.Name.ToLower());
			if (!itemToUpdate)
			{
				Parameters.Add(new TaskParameter(taskParameter.Name, taskParameter.Value));
			}
		}

		return this;
	}

	internal Dictionary<string, string> TaskParametersAsDictionary()
	{
		var dict = new Dictionary<string, string>();
		foreach (var taskParameter in Parameters)
		{
			// Leaves out clarity.* parameters except clarity.subtask.* ones, so sub task overrides
			// reach the scheduler while template internals such as Clarity.ScheduleId do not.
			if (!taskParameter.IgnoreParameterOnCreate)
			{
				dict.Add(taskParameter.Name, taskParameter.Value);
			}
		}

		return dict;
	}
}
