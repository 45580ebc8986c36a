using System.Xml.Serialization;


namespace Telsavia.PluginAPI
{
    internal interface ITaskPlugin {
        /// <summary>
        /// QA Tests - Specify what options can be specified when setting up qa tests
        /// </summary>
        /// <param name="plugIn"></param>
        void GetPlugInOptions(PluginDescriptor plugIn);

        /// <summary>
        /// if we are in this plugin, we can process this task type
        /// </summary>
        /// <param name="taskType"></param>
        bool CanProcess(string taskType);

        /// <summary>
        /// Unlike CanProcess, this checks a specific task and its run options before execution.
        /// </summary>
        bool CanProcessTask(TaskProxy t, TaskRunOptions pluginExtraData);

        /// <summary>
        /// this is a blocking call that handles the task
        /// a true value indicates completition you should call the task complete/error flag here
        /// a false value indicates that the task has not yet completed and will be resheduled
        /// an exception here will marked the task as errored out. 
        /// </summary>
        /// <param name="t"></param>
        bool Execute(TaskProxy t);
    }
}
