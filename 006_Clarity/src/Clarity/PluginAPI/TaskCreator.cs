/*
 * Builds a new task request from a template task's schedule id, target and parameters, then
 * submits it through the task API. Callers can replace the schedule id and target and adjust
 * parameters through chained With calls. Parameter names are compared ignoring case throughout,
 * and each name is kept once. CreateTaskApiManager.CreateTask applies option changes first and
 * server override parameters last. Create must come after all With calls because it reads the
 * current state.
 */
using System.Linq;
using System.Collections.Generic;
using Telsavia.PluginAPI;
using Clarity.DistributedTasks.Interfaces;
using Clarity.PluginAPI.Task_Api.Implementation;
using static Clarity.PluginAPI.TaskErrorCodes;

namespace Clarity.PluginAPI
{
    /// <summary>
    /// This class takes the information given and processes the information for creating new tasks
    /// </summary>
    internal sealed class TaskCreator
    {
        internal string Target { get; private set; } = string.Empty;

        internal string ScheduleId { get; private set; } = string.Empty;

        /// <summary>
        /// Working parameter list. The constructor and WithAddedParameters keep its names unique
        /// ignoring case, and WithModifiedParameters edits its entries in place.
        /// </summary>
        internal List<TaskCreateParameter> Parameters { get; set; } = new List<TaskCreateParameter>();

        private readonly ITaskApi _taskCreateApi;

        internal static TaskCreator GetTaskCreator(string taskScheduleId, string target, List<TaskParameter> taskParameters, ITaskApi taskCreatorApi)
        {
            if (taskCreatorApi == null)
            {
                throw new ClarityException("Task Creation Manager input missing!", ClarityErrorCode.TaskCreationError, Task.TargetErrorType.Revit);
            }

            List<TaskCreateParameter> finalParameters = new List<TaskCreateParameter>();
            // Every parameter whose name starts with "clarity." in any case is dropped, including
            // the "Clarity.SubTask." ones. As a result, the template's internal settings and
            // server overrides are not copied into the new task.
            foreach (TaskParameter taskParamter in taskParameters)
            {
                if (!taskParamter.Name.ToLower().StartsWith("clarity."))
                {
                    finalParameters.Add(new TaskCreateParameter(taskParamter.Name, taskParamter.Value));
                }
            }


            return new TaskCreator(taskScheduleId, target, finalParameters, taskCreatorApi);
        }

        private TaskCreator(string taskScheduleId, string target, List<TaskCreateParameter> taskParameters, ITaskApi taskCreateApi)
        {
            ScheduleId = taskScheduleId;
            Target = target;

            foreach (TaskCreateParameter taskParameter in taskParameters)
            {
                // When two incoming names differ only in case, the first spelling is kept and the
                // later value overwrites it. For example, "Mode"="a" then "MODE"="b" leaves one
                // "Mode" entry with value "b".
                TaskCreateParameter p = Parameters.FirstOrDefault(x => x.Name.ToLower() == taskParameter.Name.ToLower());
                if (p != null)
                {
                    p.Value = taskParameter.Value;
                }
                else
                {
                    Parameters.Add(new TaskCreateParameter(taskParameter.Name, taskParameter.Value));
                }
            }
            

            _taskCreateApi = taskCreateApi;
        }

        /// <summary>
        /// Create the sub task(s)
        /// </summary>
        /// <param name="taskId">If successful, the taskId will be set with the id of the sub task.</param>
        /// <returns>A boolean value indicating success</returns>
        internal bool Create(out int taskId)
        {
            if (string.IsNullOrEmpty(ScheduleId))
            {
                throw new ClarityException("Unable to create a task with no inputted scheduleId!", ClarityErrorCode.TaskApiInvalidInput);
            }
            if (string.IsNullOrEmpty(Target))
            {
                throw new ClarityException("Unable to create a task with no inputted target!", ClarityErrorCode.TaskApiInvalidInput);
            }

            // Only the first returned id is used. An id of zero or less counts as failure, while a
            // null or empty result throws instead of returning false.
            IList<int> results = _taskCreateApi.CreateTask(ScheduleId, Target, TaskParametersAsDictionary());
            if (results == null || results.Count == 0)
            {
                throw new ClarityException("Failed to create tasks via the task API!", ClarityErrorCode.TaskCreationError);
            }

            taskId = results.FirstOrDefault();
            return taskId > 0;
        }
        /// <summary>
        /// Change the schedule id for where the sub task is being created
        /// </summary>
        internal TaskCreator WithScheduleId(string scheduleId)
        {
            ScheduleId = scheduleId;
            return this;
        }

        /// <summary>
        /// Change the target for the item that is being created
        /// </summary>
        internal TaskCreator WithTarget(string target)
        {
            Target = target;
            return this;
        }

        /// <summary>
        /// Change the parameters for the item that is being created
        /// </summary>
        internal TaskCreator WithModifiedParameters(List<TaskCreateParameter> taskParameters)
        {
            if (taskParameters == null)
            {
                return this;
            }
            foreach (TaskCreateParameter taskParameter in taskParameters)
            {
                // Only names already present are changed; a modified parameter that the template
                // did not carry is ignored rather than added.
                TaskCreateParameter p = Parameters.FirstOrDefault(x => x.Name.ToLower() == taskParameter.Name.ToLower());
                if (p != null)
                {
                    p.Value = taskParameter.Value;
                }
            }
            return this;
        }

        /// <summary>
        /// Add parameters for the item that is being created
        /// </summary>
        internal TaskCreator WithAddedParameters(List<TaskCreateParameter> taskParameters)
        {
            if (taskParameters == null)
            {
                return this;
            }
            foreach (TaskCreateParameter taskParameter in taskParameters)
            {
                // Existing names keep their values, so whichever call adds a name first wins.
                // Options added before the task server overrides therefore take precedence over
                // them.
                bool doesExist = Parameters.Any(x => x.Name.ToLower() == taskParameter.Name.ToLower());
                if (!doesExist)
                {
                    Parameters.Add(new TaskCreateParameter(taskParameter.Name, taskParameter.Value));
                }
            }
            return this;
        }

        internal Dictionary<string, string> TaskParametersAsDictionary()
        {
            Dictionary<string, string> results = new Dictionary<string, string>();
            foreach (TaskCreateParameter taskCreateParameter in Parameters)
            {
                // Names starting with "clarity." are left out unless they start with
                // "clarity.subtask.", so the server override parameters reach the task API while
                // other internal ones do not.
                if (!taskCreateParameter.IgnoreParameterOnCreate)
                {
                    results.Add(taskCreateParameter.Name, taskCreateParameter.Value);
                }
            }
            return results;
        }
    }
}
