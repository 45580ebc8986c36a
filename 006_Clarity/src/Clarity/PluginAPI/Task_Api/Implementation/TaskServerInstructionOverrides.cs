/*
 * Declares four task server flags, readable by anyone but settable only inside this assembly, and
 * the method that turns them into parameters for a new sub-task. Default returns the plain
 * implementation.
 */
using System.Collections.Generic;

namespace Clarity.PluginAPI.Task_Api.Implementation
{
    public abstract class TaskServerInstructionOverrides
    {
        public abstract bool UseThisTaskServerOnly { get; internal set; }

        public abstract bool DoNotUseThisTaskServer { get; internal set; }

        public abstract bool DoNotCombineWithOtherTasks { get; internal set; }

        public abstract bool ShutDownImmediately { get; internal set; }

        internal abstract List<TaskCreateParameter> AddSubTaskParameters();

        //DEFAULT IMPLEMENTATION
        internal static TaskServerInstructionOverridesDefault Default()
        {
            return new TaskServerInstructionOverridesDefault();
        }
    }
}
