/*
 * Decides whether a task's item list is large enough to split. If it is, the first chunk stays
 * with the current task and TaskApiHelper launches one new task per remaining chunk, each tagged
 * with the SubTaskInfo parameters. Callers build a divider with GetTaskDividerForStrings or the
 * constructor and call Divide to get the items the current task should process itself. They then
 * call Wait or LogAllSubTasksCurrentStatuses to collect the launched tasks' outcomes. The ids of
 * the launched tasks are the only state carried between those calls.
 */
using Clarity.PluginAPI.Task_Api.Implementation;
using Telsavia.PluginAPI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Clarity.PluginAPI.DivideTasks;

internal sealed class TaskDivider<T>
{
	private readonly TaskProxy _t;

	private readonly ITaskSplitSettings _divideTaskParameters;

	private readonly SubTaskInfo _dividedSubTaskParameters;

	private readonly IChunkedItems<T> _dividedSet;

	/// <summary>
	/// Stays null until Divide gets past its early returns; Wait and the status logging pass it to
	/// TaskApiHelper as the set of tasks to check.
	/// </summary>
	private List<int> _taskIdsLaunched;

	public bool SplitTask => _divideTaskParameters.SplitLargeTasks;

	public bool LaunchedOtherTasks
	{
		get
		{
			if (_taskIdsLaunched != null)
			{
				return _taskIdsLaunched.Count() > 0;
			}

			return false;
		}
	}

	private bool IsAProcessingSubTask => _dividedSubTaskParameters.IsAProcessingSubTask;

	/// <summary>
	/// Divide needs this parameter on the template task before it launches any sub task.
	/// </summary>
	public bool TaskScheduleIdMissing => !_t.HasParameter("Clarity.ScheduleId");

	public int ChunkCount
	{
		get
		{
			if (_dividedSet == null)
			{
				// -1 marks a missing set, which is distinct from any real chunk count.
				return -1;
			}

			return _dividedSet.ChunkCount;
		}
	}

	public static TaskDivider<string> GetTaskDividerForStrings(TaskProxy t, string[] listOfStrings, ITaskSplitSettings overrideParameters = null)
	{
		var source = overrideParameters ?? DivideOptions.CreateDefault(t);
		if (t == null)
		{
			throw new ClarityException("No template task provided!", ClarityErrors.ClarityErrorCode.SubTaskProcessingError);
		}

		// An empty or null list, or a batch size of zero or less, yields a null set, which the
		// constructor turns into a ClarityException.
		return new TaskDivider<string>(t, StringDividerSet.GetDividerSetOfStringsForDividing(source.BatchSize, listOfStrings), source);
	}

	public TaskDivider(TaskProxy t, IChunkedItems<T> dividedSet, ITaskSplitSettings overrideParameters = null)
	{
		if (overrideParameters != null)
		{
			log("Overriding default split task parameters with inputted values from user.");
		}

		if (dividedSet == null)
		{
			throw new ClarityException("No divided set provided!", ClarityErrors.ClarityErrorCode.SubTaskProcessingError);
		}

		_t = t;
		_divideTaskParameters = overrideParameters ?? DivideOptions.CreateDefault(t);
		// Sub task state always comes from the task itself, even when the split settings are
		// overridden.
		_dividedSubTaskParameters = SubTaskInfo.Create(t);
		_dividedSet = dividedSet;
	}

	public bool ShouldDivide()
	{
		if (_dividedSet == null)
		{
			return false;
		}

		if (!SplitTask)
		{
			return false;
		}

		// Only the split flag and the threshold are checked here; Divide applies further
		// conditions (batch size, schedule id, sub task state) before it launches anything.
		if (_divideTaskParameters.SplitIfGreaterThanXItems < _dividedSet.TotalCount)
		{
			return true;
		}

		return false;
	}

	public T[] Divide()
	{
		if (_t == null)
		{
			throw new ClarityException("No template task provided!", ClarityErrors.ClarityErrorCode.SubTaskProcessingError);
		}

		if (_dividedSet == null)
		{
			throw new ClarityException("No divided set provided!", ClarityErrors.ClarityErrorCode.SubTaskProcessingError);
		}

		if (_dividedSubTaskParameters == null)
		{
			throw new ClarityException("No divided sub tasks parameters provided!", ClarityErrors.ClarityErrorCode.SubTaskProcessingError);
		}

		if (_divideTaskParameters == null)
		{
			throw new ClarityException("No divided task parameters provided!", ClarityErrors.ClarityErrorCode.SubTaskProcessingError);
		}

		if (!SplitTask)
		{
			return _dividedSet.AllItems;
		}

		// Each early return below hands back every item, so the current task processes the whole
		// list itself.
		if (_dividedSet.TotalCount <= _divideTaskParameters.SplitIfGreaterThanXItems)
		{
			log($"Only {_dividedSet.TotalCount} items(s) - no divide and conquer.");
			return _dividedSet.AllItems;
		}
		// This compares against the configured batch size, not the rebalanced size held in the
		// divider set.
		if (_dividedSet.TotalCount <= _divideTaskParameters.BatchSize)
		{
			log($"The Divide and Conquer chunk size ({_divideTaskParameters.BatchSize}) is larger than the number of items ({_dividedSet.TotalCount}) - we will not do Divide and Conquer in this case?", visible: true);
			return _dividedSet.AllItems;
		}

		if (TaskScheduleIdMissing)
		{
			log("Unable to create a task with no inputted scheduleId!", visible: true);
			return _dividedSet.AllItems;
		}

		// This check comes last, so a sub task whose items fall under the threshold returns them
		// instead of throwing.
		if (IsAProcessingSubTask)
		{
			throw new ClarityException("Sub task processing is already happening, don't divide further!", ClarityErrors.ClarityErrorCode.SubTaskProcessingError);
		}

		log("We WILL divide and conquer the " + _dividedSet.TotalCount + " items(s).", visible: true);
		var chunkCount = _dividedSet.ChunkCount;
		log("Breaking up into " + chunkCount + " chunks.");
		_taskIdsLaunched = new List<int>();

		var listOfItems = new List<T>();
		// Chunk 0 stays with the current task; its items start the list this call returns.
		listOfItems.AddRange(_dividedSet.FirstChunk);

		var num2 = chunkCount - 1;
		for (int i = 1; i < chunkCount; i++)
		{
			var num3 = i + 1;
			// Example: with 4 chunks, chunks 1 to 3 become tasks named "Split into Set: 2/4" to
			// "Split into Set: 4/4", each carrying its items joined by '|'.
			var parameters = new TaskCreationOptions().Add(SubTaskInfo.IsProcessingParameter, true).Add(SubTaskInfo.SubTaskNameParameter, $"Split into Set: {num3}/{chunkCount}").Add(SubTaskInfo.SubTaskItemsParameter, _dividedSet.GetChunkAsSubsetList(i));
			var launchedTaskId = TaskApiHelper.CreateTask(_t, parameters, DivisionTaskOverrides.OverridesForDivision());
			if (launchedTaskId > 0)
			{
				log($" => Created {num3}/{chunkCount} sub task: {launchedTaskId}. Adding to the parent list for main tast run.", visible: true);
				addLaunchedTask(launchedTaskId);
			}
			else
			{
				log($" => Failed to create  {num3}/{num2} sub task: {launchedTaskId}", visible: true);
				// An id of zero or less means the task was not created, so its chunk is added to
				// the local list and those items are still processed here.
				listOfItems.AddRange(_dividedSet.GetChunk(i));
			}
		}

		if (chunkCount <= 1)
		{
			return _dividedSet.AllItems;
		}

		return listOfItems.ToArray();
	}

	/// <summary>
	/// Call this after Divide, because the failure branches read _taskIdsLaunched.Count. Failures
	/// and tasks still running are appended to the template task's ErrorMessage rather than thrown.
	/// </summary>
	public TaskWaiter Wait(int maxWait = 1200)
	{
		if (_t == null)
		{
			throw new ClarityException("No template task provided!", ClarityErrors.ClarityErrorCode.SubTaskProcessingError);
		}

		var taskStatusesAndWaitForCompleted = TaskApiHelper.GetTaskStatusesAndWaitForCompleted(_t, _taskIdsLaunched, maxWait);
		if (taskStatusesAndWaitForCompleted.SomeProcessing)
		{
			var t = _t;
			t.ErrorMessage = t.ErrorMessage + "Some Sub Tasks are still processing. Tasks: " + taskStatusesAndWaitForCompleted.StillProcessingList;
		}

		if (taskStatusesAndWaitForCompleted.AllFailures)
		{
			_t.ErrorMessage += "All Sub Tasks failed";
		}

		if (taskStatusesAndWaitForCompleted.SomeFailures)
		{
			_t.ErrorMessage += $"{taskStatusesAndWaitForCompleted.NumberFailures}/{_taskIdsLaunched.Count} Sub Tasks failed. Failed Tasks: {taskStatusesAndWaitForCompleted.FailedList}\"";
		}

		return taskStatusesAndWaitForCompleted;
	}

	public void LogAllSubTasksCurrentStatuses()
	{
		if (_t == null)
		{
			log("No template task found for logging!");
			return;
		}

		var taskStatuses = TaskApiHelper.GetTaskStatuses(_t, _taskIdsLaunched);
		if (taskStatuses.SomeProcessing)
		{
			log("Some Sub Tasks are still processing. Tasks: " + taskStatuses.StillProcessingList, visible: true);
		}

		if (taskStatuses.AllFailures)
		{
			log($"All {_taskIdsLaunched.Count} Sub Tasks failed", visible: true);
		}

		if (taskStatuses.SomeFailures)
		{
			log($"{taskStatuses.NumberFailures}/{_taskIdsLaunched.Count} Sub Tasks failed. Failed Tasks: {taskStatuses.FailedList}", visible: true);
		}
	}

	private void addLaunchedTask(int subTaskId)
	{
		if (_taskIdsLaunched == null)
		{
			_taskIdsLaunched = new List<int>();
		}

		_taskIdsLaunched.Add(subTaskId);
	}

	private void log(string msg, bool visible = false)
	{
		// The null check means logging never fails when no template task is set; visible is passed
		// straight to AddToLog.
		_t?.AddToLog(msg, visible);
	}
}
