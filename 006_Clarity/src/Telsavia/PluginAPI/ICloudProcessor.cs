/*
 * Declares two plug-in contracts over Clarity task types: one answers whether a task type or Task
 * can be handled and works with its inputs and artifact path, the other picks PlugIn options
 * starting from a sample PlugIn.
 */
using Clarity.DistributedTasks;
using System.Collections.Generic;

namespace Telsavia.PluginAPI
{
    public interface ICloudProcessor
    {
        bool CanProcess(string taskType);
        bool CanProcessTask(Task t);
        void GetPlugInOptions(PlugIn plugIn);
        string GetForgeActivity();
        IList<string> PreprocessInputs(Task t);
        void FinalizeResults(Task t, string artifactPath);
        string ArtifactSubFolder { get; }
    }

    public interface IMultiTaskProcessor
    {
        IList<PlugIn> GetMultiplePlugInOptions(PlugIn sample);
        PlugIn GetPluginByType(PlugIn sample, string typeName);
    }
}
