/*
 * Locates and loads the task server settings, using ConfigFile when it is set and otherwise a path
 * under the common application data folder.
 */
using System;
using System.IO;
using System.Reflection;


namespace Telsavia.RevitTaskPlugins
{
    public static class TaskManagerHelper
    {
        public delegate void LogFunction(string msg);

        /// <summary>The settings file that the task server was started with; when set, it is read instead of the one under %ProgramData%.</summary>
        public static string ConfigFile { get; set; }

        [System.ComponentModel.Description("ReleasedVersionUpdate")]
        public static Clarity.DistributedTasks.TaskServerConfig GetTaskManagerConfig(LogFunction log = null)
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Only the major version goes into the folder name, so assembly version 5.2 reads from
            // a folder ending in "Server 5".
            string major = assembly.GetName().Version.Major.ToString();
            string TaskServerFolderName = $"Clarity Task Server {major}";
            string commonAppPath = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            string configFile = ConfigFile ?? Path.Combine(commonAppPath, "VelbeDor Technologies", TaskServerFolderName, "ClarityTaskService.config");
            if (File.Exists(configFile))
                return Clarity.DistributedTasks.TaskServerConfig.Deserialize(configFile, null);
            else
                log?.Invoke($"Unable to find Task Configuration File {configFile}.");

            return null;
        }
    }
}
