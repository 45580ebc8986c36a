using System.Collections.Generic;
using Telsavia.PluginAPI;
using Clarity.DistributedTasks;
using Clarity.PluginAPI.Task_Api.Implementation;

namespace Clarity.PluginAPI
{
    static class TaskApiHelper
    {
        /// <summary>
        /// Creates a sub task using the provided options.  The provided target may equal the templateTask target if the same as that
        /// tasks target IE you are creating a copy.  If it is not the same then the creation will throw an exception
        /// </summary>
        /// <param name="templateTask">The template task to base the new task off.</param>
        /// <param name="options"> The provided TaskCreationOptions</param>
        /// <param name="taskServerInstructionOverrides">Overrides for the new instructions to the task server for the new subTask.</param>
        /// <returns></returns>
        public static int CreateTask(TaskProxy templateTask, TaskCreationOptions options = null,
            TaskOverridesBase taskServerInstructionOverrides = null)
        {
            if (templateTask == null)
            {
                throw new ClarityException("Unable to create tasks without a template Task!",
                    ClarityErrors.ClarityErrorCode.TaskApiInvalidInput);
            }

            // A new schedule id that differs from the template's uses the schedule's task creator;
            // otherwise the new task is a subtask of the template.
            TaskBuilder createApi = options == null || string.IsNullOrEmpty(options.ScheduleId) || templateTask.IsSameScheduleId(options.ScheduleId)
                ? templateTask.GetSubTaskCreator()
                : templateTask.GetTaskCreator(options.ScheduleId);

            if (createApi == null)
            {
                throw new ClarityException("Unable to create tasks without a creator api!", ClarityErrors.ClarityErrorCode.TaskApiInvalidInput);
            }

            if (options != null)
            {
                if (options.HasScheduleId)
                    createApi.WithScheduleId(options.ScheduleId);
                if (options.HasTarget)
                    createApi.WithTarget(options.Target);
                if (options.HasModifiedParameters)
                    createApi.WithModifiedParameters(options.ModifiedParameters);
                if (options.HasAddedParameters)
                    createApi.WithAddedParameters(options.AddedParameters);
            }

            // Always called, and null is passed when there are no overrides.
            createApi.WithAddedParameters(taskServerInstructionOverrides != null
                ? taskServerInstructionOverrides.AddSubTaskParameters()
                : null);

            if (createApi.Create(out int id))
            {
                return id;
            }

            // -1 means creation failed, since no real task has that id.
            return -1; //can't have an id of -1 so... defacto invalid
        }

        /// <summary>
        /// Gets a list of statuses from the list of task Ids.  The provided task will not have its status affected even if it is in the set.
        /// </summary>
        /// <param name="templateTask">The target.</param>
        /// <param name="taskIds">The task ids.</param>
        /// <returns></returns>
        public static TaskWaiter GetTaskStatuses(TaskProxy templateTask, List<int> taskIds)
        {
            if (templateTask == null)
            {
                throw new ClarityException("Unable to get Task Statuses without a template Task!",
                    ClarityErrors.ClarityErrorCode.TaskApiInvalidInput);
            }

            if (taskIds == null || taskIds.Count <= 0)
            {
                throw new ClarityException("Unable to get Task Statuses without any ids to query!",
                    ClarityErrors.ClarityErrorCode.TaskApiInvalidInput);
            }

            // The waiter is built before the query so that it can interpret the returned statuses.
            TaskWaiter results =
                new TaskWaiter(templateTask.GetTaskApi(), taskIds, templateTask.TaskLogger);
            IDictionary<int, DistributedTask> retVal = templateTask.GetTaskApi().GetTaskStatuses(taskIds);
            // A null or empty reply is treated as an error rather than "nothing running".
            if (retVal == null || retVal.Count == 0)
            {
                throw new ClarityException("No Task statuses were returned!", ClarityErrors.ClarityErrorCode.TaskApiInvalidInput);
            }

            results.InterpretResults(retVal.Values);

            return results;
        }

        /// <summary>
        /// Gets a list of statuses from the list of task Ids.  The provided task will not have its status affected even if it is in the set.
        /// </summary>
        /// <param name="templateTask">The target.</param>
        /// <param name="taskIds">The task ids.</param>
        /// <param name="waitTimeInSeconds">The amount of time we are willing to wait for the task to progress and hit a limit.</param>
        /// <returns></returns>
        public static TaskWaiter GetTaskStatusesAndWaitForCompleted(TaskProxy templateTask,
            List<int> taskIds, int waitTimeInSeconds)
        {
            if (templateTask == null)
            {
                throw new ClarityException("Unable to get Task Statuses without a parent Task!",
                    ClarityErrors.ClarityErrorCode.TaskApiInvalidInput);
            }

            if (taskIds == null || taskIds.Count <= 0)
            {
                throw new ClarityException("Unable to get Task Statuses without any ids to query!",
                    ClarityErrors.ClarityErrorCode.TaskApiInvalidInput);
            }

            TaskWaiter results =
                new TaskWaiter(templateTask.GetTaskApi(), taskIds, templateTask.TaskLogger);
            IDictionary<int, DistributedTask> retVal = templateTask.GetTaskApi().GetTaskStatuses(taskIds);
            if (retVal == null || retVal.Count == 0)
            {
                throw new ClarityException("No Task statuses were returned!", ClarityErrors.ClarityErrorCode.TaskApiInvalidInput);
            }

            results.InterpretResults(retVal.Values);
            // Waits only when some task is still processing; finished results are returned at
            // once.
            if (results.SomeProcessing)
            {
                // The wait returns a new waiter that replaces the first result.
                results = results.WaitMaxSecondsUntilFinished(waitTimeInSeconds);
            }

            return results;
        }
    }


    class TaskCreationOptions
    {
        public string Target { get; set; }
        public string ScheduleId { get; set; }

        /// <summary>
        /// Initialized to empty lists so Add and ModifyValue can be called without a null check.
        /// </summary>
        internal List<TaskParameter> AddedParameters { get; set; } = new List<TaskParameter>();

        internal List<TaskParameter> ModifiedParameters { get; set; } = new List<TaskParameter>();


        public bool HasScheduleId => !string.IsNullOrEmpty(ScheduleId);

        public bool HasTarget => !string.IsNullOrEmpty(Target);

        public bool HasModifiedParameters => ModifiedParameters != null && ModifiedParameters.Count > 0;

        public bool HasAddedParameters => AddedParameters != null && AddedParameters.Count > 0;

        public TaskCreationOptions Add(string name, object value)
        {

            // A null value is stored as a null string, and repeated names are all kept.
            AddedParameters.Add(new TaskParameter(name, value?.ToString()));
            return this;
        }

        public TaskCreationOptions ModifyValue(string name, object value)
        {
            // Changes only a name already in ModifiedParameters; an unknown name is ignored
            // without error.
            int found = ModifiedParameters.FindIndex(x => x.Name == name);
            if (found >= 0)
            {
                ModifiedParameters[found] = new TaskParameter(name, value?.ToString());
            }
            return this;
        }
    }
}
