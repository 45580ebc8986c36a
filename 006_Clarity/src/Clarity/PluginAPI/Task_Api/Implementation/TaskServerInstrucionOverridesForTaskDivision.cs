/*
 * Overrides used when splitting a task. They start with DoNotCombineWithOtherTasks set, so each
 * created sub-task carries Clarity.SubTask.DoNotCombine=TRUE.
 */
namespace Clarity.PluginAPI.Task_Api.Implementation
{
    internal class TaskServerInstrucionOverridesForTaskDivision : TaskServerInstructionOverridesDefault
    {
        internal static TaskServerInstrucionOverridesForTaskDivision OverridesForDivision()
        {
            return new TaskServerInstrucionOverridesForTaskDivision();
        }

        public TaskServerInstrucionOverridesForTaskDivision()
        {
            DoNotCombineWithOtherTasks = true;
        }
    }
}
