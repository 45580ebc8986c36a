/*
 * Declares the contract a task processor implements to report which tasks it handles and run one.
 */
using Clarity.DistributedTasks;

namespace Telsavia.PluginAPI
{
    public interface ITaskProcessor
    {
        void GetPlugInOptions(PlugIn plugIn);
        bool CanProcess(string taskType);
        bool CanProcessTask(Task t, PluginExtraData pluginExtraData);
        bool Execute(Task t);
    }
}
