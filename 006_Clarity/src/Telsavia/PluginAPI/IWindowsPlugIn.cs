/*
 * Declares the single setup call a Windows plug-in receives.
 */
using Clarity.DistributedTasks;

namespace Telsavia.PluginAPI
{
    public interface IWindowsPlugIn
    {
        void Initialize(ExecuteContext context, PluginExtraData pluginExtraData);
    }
}
