/*
 * Lets outside callers obtain the default overrides, with all flags off, through CustomOverrides,
 * because its constructor is private.
 */
using Clarity.PluginAPI.Task_Api.Implementation;

namespace Clarity.PluginAPI
{
    public class TaskServerInstructionOverridesCustom : TaskServerInstructionOverridesDefault
    {
        public static TaskServerInstructionOverridesCustom CustomOverrides()
        {
            return new TaskServerInstructionOverridesCustom();
        }

        private TaskServerInstructionOverridesCustom()
        {
        }
    }
}
