using System;
using System.Collections.Generic;
using System.Linq;
using Telsavia.PluginAPI;
using Clarity.DistributedTasks.Interfaces;
using Clarity.PluginAPI.Task_Api.Implementation;
using static Clarity.PluginAPI.TaskErrorCodes;

namespace Clarity.PluginAPI
{
    /// <summary>
    /// This is a statis class that is used to provide the ability to create sub tasks in addition to the parent task assigned to a task server
    /// </summary>
    public static class CreateTaskApiManager
    {
        /// <summary>
        /// Creates a task against the same target category as the current task
        /// </summary>
        /// <param name="templateTask">
        /// Current task that is being ran by a task server via CloudPlugin, SmartPlugin, or via User Interface
        /// If called from User Interface, this method will fail and return -1
        /// </param>
        /// <param name="options">
        /// A TaskCreateOptions class that allows you to specify the schedule id, target, added parameters, and modified parameters.
        /// </param>
        /// <returns>
        /// If succesful, the id of the new tasks created.  If fails, it will return -1.
        /// </returns>
        public static int CreateTask(Task templateTask, TaskCreateOptions options = null, TaskServerInstructionOverrides taskServerInstructionOverrides = null)
        {
            if (templateTask == null)
            {
                throw new ClarityException("Unable to create tasks without a template Task!", ClarityErrorCode.TaskApiInvalidInput);
            }
            TaskCreator taskCreator = null;
            // A missing, empty or unchanged schedule id keeps the sub task in the current task's
            // category, so only a different schedule id asks for a creator bound to that schedule.
            if (options == null || string.IsNullOrEmpty(options.ScheduleId) || templateTask.IsSameScheduleId(options.ScheduleId))
            {
                taskCreator = templateTask.GetSubTaskCreator();
            }
            else
            {
                taskCreator = templateTask.GetTaskCreator(options.ScheduleId);
            }

            // Either creator lookup may return nothing, and Create below cannot run without one,
            // so this stops here with a clear error.
            if (taskCreator == null)
            {
                throw new ClarityException("Unable to create tasks without a creator api!", ClarityErrorCode.TaskApiInvalidInput);
            }
            //ADD OPTIONS
            if (options != null)
            {
                // Options are applied after the creator has already copied the template task's
                // parameters, so they override the values it inherited.
                if (options.HasScheduleId)
                {
                    taskCreator.WithScheduleId(options.ScheduleId);
                }

                if (options.HasTarget)
                {
                    taskCreator.WithTarget(options.Target);
                }

                // Modified parameters only replace values that already exist by name; they never
                // add new ones.
                if (options.HasModifiedParameters)
                {
                    taskCreator.WithModifiedParameters(options.ModifiedParameters);
                }

                if (options.HasAddedParameters)
                {
                    // Added parameters are skipped when the name already exists, so an added value
                    // never replaces an inherited or modified one.
                    taskCreator.WithAddedParameters(options.AddedParameters);
                }
            }

            //OVERRIDES FOR RUNNING TASK
            taskCreator.WithAddedParameters(taskServerInstructionOverrides!=null ? taskServerInstructionOverrides.AddSubTaskParameters() : null);

            //CREATE TASK BASED ON TASK CREATION PARAMETERS
            int taskId;
            // Create throws when the schedule id or target is empty or when no ids come back;
            // false means only that the first returned id was not positive.
            bool bCreateStatus = taskCreator.Create(out taskId);
            if (bCreateStatus)
            {
                return taskId;
            }
            return -1;
        }

        /// <summary>
        /// This will get the task statuses of input taskIds
        /// </summary>
        /// <param name="templateTask">
        /// Current task that is being ran by a task server via CloudPlugin, SmartPlugin, or via User Interface
        /// </param>
        /// <param name="taskIds">
        /// A list of task ids belonging to the current workflow, at the same category level.
        /// </param>
        /// <returns>
        /// A collection of TaskStatus information in a TaskStatusResults class.
        /// </returns>
        public static TaskStatusResults GetTaskStatuses(Task templateTask, 
            List<int> taskIds)
        {
            if (templateTask == null)
            {
                throw new ClarityException("Unable to get Task Statuses without a template Task!", ClarityErrorCode.TaskApiInvalidInput);
            }
            // An empty id list is rejected here rather than sent to the task API.
            if (taskIds == null || taskIds.Count <= 0)
            {
                throw new ClarityException("Unable to get Task Statuses without any ids to query!", ClarityErrorCode.TaskApiInvalidInput);
            }

            TaskStatusResults taskStatuses = new TaskStatusResults(templateTask.GetTaskApi(), taskIds, templateTask.TaskLogger);
            
            //get status
            IDictionary<int, Clarity.DistributedTasks.Task> results = templateTask.GetTaskApi().GetTaskStatuses(taskIds);
            // An empty answer is treated as an error, not as an empty result, so callers never get
            // a results object with nothing in it.
            if (results == null || results.Count == 0)
            {
                throw new ClarityException("No Task statuses were returned!", ClarityErrorCode.TaskApiInvalidInput);
            }
            taskStatuses.InterpretResults(results.Values);
            return taskStatuses;
        }


        /// <summary>
        /// This will wait until tasks are finished and then return the results
        /// </summary>
        /// <param name="templateTask">
        /// This is the current task
        /// </param>
        /// <param name="taskIds">
        /// This is a list of task ids
        /// </param>
        /// <param name="waitTimeInSeconds">
        /// This is a maximum wait time in seconds before stopping and returning the results
        /// </param>
        /// <returns>
        /// A task status results class
        /// </returns>
        public static TaskStatusResults GetTaskStatusesAndWaitForCompleted(Task templateTask,
            List<int> taskIds, int waitTimeInSeconds)
        {
            if (templateTask == null)
            {
                throw new ClarityException("Unable to get Task Statuses without a parent Task!", ClarityErrorCode.TaskApiInvalidInput);
            }
            if (taskIds == null || taskIds.Count <= 0)
            {
                throw new ClarityException("Unable to get Task Statuses without any ids to query!", ClarityErrorCode.TaskApiInvalidInput);
            }

            TaskStatusResults taskStatuses = new TaskStatusResults(templateTask.GetTaskApi(), taskIds, templateTask.TaskLogger);
            //get status
            IDictionary<int, Clarity.DistributedTasks.Task> results = templateTask.GetTaskApi().GetTaskStatuses(taskIds);
            if (results == null || results.Count == 0)
            {
                throw new ClarityException("No Task statuses were returned!", ClarityErrorCode.TaskApiInvalidInput);
            }

            taskStatuses.InterpretResults(results.Values);
            // Waiting happens only when something is still processing, so finished or failed sets
            // return at once.
            if (taskStatuses.SomeProcessing)
            {
                // The wait returns a new results object, which replaces the first snapshot.
                taskStatuses = taskStatuses.WaitMaxSecondsUntilFinished(waitTimeInSeconds);
            }
            return taskStatuses;
        }
    }
}
