/*
 * Creates tasks from a schedule id, returning their ids, and maps task ids to their statuses.
 */
namespace Clarity.DistributedTasks.Interfaces;

using System.Collections.Generic;

public interface ITaskScheduler
{
	IDictionary<int, DistributedTask> GetTaskStatuses(IList<int> taskIds);

	IList<int> CreateTask(string taskScheduleId, string target = "",
	                      Dictionary<string, string> taskParameterOverrides = null);
}
