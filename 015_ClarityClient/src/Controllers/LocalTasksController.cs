/*
 * Runs server-defined tasks inside the open Revit document instead of on a processing server. The
 * task plug-ins are found by reflection in the assembly that holds NavisworksExport.
 * InitLocalProcessedTasks must run first: it maps launchable task ids to the processors that
 * accept them. SetLaunchableTask then chooses the task that ShowProgress and LaunchTaskLocal act
 * on, and Clear resets that choice. Task status goes to the server through TaskManager, diagnostic
 * output is written as journal comments, and output files go to a per-document folder under My
 * Documents.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Clarity.DistributedTasks;
using Clarity.DistributedTasks.TaskService;
using Clarity.FileAccessor;
using Telsavia.PluginAPI;
using Telsavia.RevitPluginAPI;
using Telsavia.RevitTaskPlugins;
using ClarityClient.Helpers;
using ClarityClient.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using IRevitPlugin = Telsavia.RevitPluginAPI.IRevitTaskPlugin;
// The core's task plug-ins implement ITaskPlugin (006's ITaskProcessor in its current form), so local processing looks for those.
using ITaskProcessor = Telsavia.PluginAPI.ITaskPlugin;

namespace ClarityClient.Controllers
{
    internal class LocalTasksController
    {
        /// <summary>
        /// Pairs the selected launchable task with the request body it was chosen with.
        /// </summary>
        public class LaunchableTaskDetails
        {
            public Dictionary<string, string> LaunchableTaskBody { get; set; }
            public LaunchableTask LaunchableTask { get; set; }
        }

        #region Variables
        /// <summary>
        /// Stays null until loadPlugins finds at least one processor, so a failed load is retried
        /// on the next call.
        /// </summary>
        private IList<ITaskProcessor> _plugins;
        /// <summary>
        /// Maps a launchable task id to the processor that accepted it. Dictionary.Add throws if a
        /// second processor accepts the same id, or if initialization runs twice for the same
        /// tasks.
        /// </summary>
        private IDictionary<int, ITaskProcessor> taskProcessor = new Dictionary<int, ITaskProcessor>();
        private Document _doc;
        private string _host;
        private bool _useSSL;
        private readonly TaskManager _manager;
        /// <summary>
        /// When this is null, no task is selected. ShowProgress then returns false and
        /// LaunchTaskLocal returns -1.
        /// </summary>
        private LaunchableTaskDetails _launchableTaskDetails;

        public LaunchableTaskDetails GetLaunchableTaskDetails()
        {
            return _launchableTaskDetails;
        }

        public bool HasLaunchableTask
        {
            get
            {
                return _launchableTaskDetails != null;
            }
        }
        /// <summary>
        /// The driver name is matched case-insensitively against "XCHANGE" to turn off progress
        /// reporting.
        /// </summary>
        public string PDFDriverName { get; private set; }
        #endregion

        #region Constructors
        public LocalTasksController(string host, bool useSSL, Document doc)
        {
            this._doc = doc;
            this._host = host;
            this._useSSL = useSSL;
            // Every message from the task manager is written to the Revit journal with a
            // "LOCALPROCTASK: " prefix.
            _manager = TaskManager.GetTaskManager(host, useSSL, msg =>
            {
                doc.Application.WriteJournalComment("LOCALPROCTASK: " + msg, false);
            });
            _manager.UseSSL = useSSL;

            PDFDriverName = "ClarityPDF";
            // If reading the settings throws, the default driver name set above is kept.
            try
            {
                var claritySettings = ExternalApp.GetClaritySettings();
                PDFDriverName = claritySettings.PDFDriver;
            }
            catch { }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns true only when a task is selected, has a mapped processor, is accepted by that
        /// processor, supports progress, and the PDF driver is not an XChange one. The logger gets
        /// no log view here, because only a check is made.
        /// </summary>
        public bool ShowProgress(Clarity.DistributedTasks.TaskService.WebTask webTask)
        {
            if (!HasLaunchableTask)
            {
                return false;
            }
            int taskId = GetLaunchableTaskDetails().LaunchableTask.Id;
            if (!taskProcessor.ContainsKey(taskId))
            {
                return false;
            }

            DistributedTask taskToProcess = DistributedTask.CreateOnPremiseTask(webTask);
            Telsavia.PluginAPI.Task task = new Telsavia.PluginAPI.Task(taskToProcess, new ClarityClient.Helpers.TaskLogger(_doc.Application, _manager, null, taskToProcess.Id));
            ITaskProcessor processor = taskProcessor[taskId];

            PluginExtraData extraData = new PluginExtraData(new Dictionary<string, IProjectFileAccessor>(), null);

            // A processor that rejects the task causes an exception, not a false result. No task
            // status is changed on this path.
            if (!processor.CanProcessTask(task, extraData))
            {
                task.ErrorMessage = "Unable to process this task locally on " + Environment.MachineName + "!";
                throw new System.ApplicationException("Unable to run task locally.");
            }

            if (task.SupportsProgress && !PDFDriverName.ToUpper().Contains("XCHANGE"))
                return true;

            return false;
        }
        /// <summary>
        /// Opens Explorer on the document's artifact folder. Returns false if the folder is missing
        /// or the process cannot be started.
        /// </summary>
        internal bool LaunchArtifactFolder()
        {
            try
            {
                if (System.IO.Directory.Exists(getArtifactPath()))
                {
                    var proc = new Process
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            UseShellExecute = true,
                            FileName = "explorer.exe",
                            Arguments = getArtifactPath()
                        }
                    };
                    proc.Start();
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces any earlier selection. Nothing is checked against the processor map until the
        /// task is launched.
        /// </summary>
        internal void SetLaunchableTask(LaunchableTask task, Dictionary<string, string> body)
        {
            _launchableTaskDetails = new LaunchableTaskDetails()
            {
                LaunchableTask = task,
                LaunchableTaskBody = body
            };
        }

        /// <summary>
        /// Tries to Launch a task locally
        /// </summary>
        /// <returns>IDS for what to record in the journal: -1 for no record. 0 for unsuccessful. 1 for successful.</returns>
        internal int LaunchTaskLocal(string server, Clarity.DistributedTasks.TaskService.WebTask webTask, ILogView logView, ref string msgOut)
        {
            // Returning -1 here happens before msgOut is cleared, so the caller's string is left
            // unchanged.
            if (!HasLaunchableTask)
            {
                return -1;
            }
            msgOut = "";
            if (_plugins == null || _plugins.Count == 0)
            {
                log("No plugins available to process tasks locally");
                return 0;
            }
            int taskId = GetLaunchableTaskDetails().LaunchableTask.Id;
            if (!taskProcessor.ContainsKey(taskId))
            {
                log($"No task processor available for task {taskId}");
                return 0;
            }

            DistributedTask taskToProcess = DistributedTask.CreateOnPremiseTask(webTask);

            // Temporary parameters that tell the plug-in which server and SSL setting this client
            // is connected to.
            taskToProcess.AddTempParam("CLARITY_HOST_SERVER", _host);
            taskToProcess.AddTempParam("CLARITY_HOST_SSL", _useSSL.ToString());

            // A task that is not file-scoped throws before it is marked in progress, so its server
            // status is left unchanged.
            if (taskToProcess.Scope != TaskManagerConsts.TaskScopeEnum.File)
            {
                throw new ApplicationException("File-scoped tasks are the only tasks supported for local processing");
            }

            log(taskToProcess.ParentId is null ? "Executing Task: " + taskToProcess : "Executing child task: " + taskToProcess);

            // FileLoadTime is 0 because the document is already open. The journal path lets the
            // server find this session's log.
            taskToProcess.DateStarted = DateTime.Now;
            taskToProcess.FileLoadTime = 0;
            taskToProcess.TaskProcessId = Process.GetCurrentProcess().Id;
            taskToProcess.LogFileName = _doc.Application.RecordingJournalFilename;
            // The task is marked in progress before CanProcessTask and Initialize run. If the task
            // is rejected or cannot be initialized, it is marked errored before the exception leaves.
            _manager.SetTaskInProgress(taskToProcess);

            ITaskProcessor processor = taskProcessor[taskId];

            // This logger also writes to the caller's log view, unlike the one in ShowProgress.
            Telsavia.PluginAPI.Task task = new Telsavia.PluginAPI.Task(taskToProcess, new ClarityClient.Helpers.TaskLogger(_doc.Application, _manager, logView, taskToProcess.Id));
            task.OriginalPath = _doc.PathName;
            task.PDFDriverName = PDFDriverName;
            PluginExtraData extraData = new PluginExtraData(new Dictionary<string, IProjectFileAccessor>(), null);
            PluginExtraData.ITaskProgressCallback progressCallback = null;

            if (!processor.CanProcessTask(task, extraData))
            {
                task.ErrorMessage = "Unable to process this task locally on " + Environment.MachineName + "!";
                taskToProcess.Status = TaskManagerConsts.TaskStatusEnum.Error;
                _manager.SetTaskInErrored(taskToProcess);
                throw new System.ApplicationException("Unable to run task locally.");
            }

            // Progress is reported only when the log view itself implements the callback
            // interface. The same XChange exclusion as in ShowProgress applies.
            if (task.SupportsProgress && typeof(PluginExtraData.ITaskProgressCallback).IsAssignableFrom(logView.GetType()) && !PDFDriverName.ToUpper().Contains("XCHANGE"))
            {
                progressCallback = logView as PluginExtraData.ITaskProgressCallback;
                extraData.ProgressCallback = progressCallback;
            }

            // Only Revit plug-ins can be initialized with the document and artifact folder. Any
            // other processor marks the task errored and throws.
            IRevitPlugin plugin = processor as IRevitPlugin;
            if (plugin != null)
            {
                try
                {
                    plugin.Initialize(_doc, getArtifactPath(), extraData);
                }
                catch
                {
                    taskToProcess.Status = TaskManagerConsts.TaskStatusEnum.Error;
                    _manager.SetTaskInErrored(taskToProcess);
                    throw;
                }
            }
            else
            {
                taskToProcess.Status = TaskManagerConsts.TaskStatusEnum.Error;
                _manager.SetTaskInErrored(taskToProcess);
                throw new ApplicationException($"No Revit Plugin interface to launch task {taskToProcess.Id}!");
            }

            bool success = processor.Execute(task);
            // Errors are validated before the result is read, so ErrorNumber and ErrorMessage are
            // current for the checks below.
            task.ValidateErrors();
            if (success)
            {
                taskToProcess.Status = TaskManagerConsts.TaskStatusEnum.Completed; //Mark method as Completed
                // Output files are handed to ProcessOutputFiles only when the plug-in produced a
                // list and asked for upload. The optional progress callback is passed along with
                // them.
                if (task.OutputFiles != null && task.ShouldUploadFiles)
                {
                    if (task.OutputFiles.Count > 0)
                    {
                        logView.WriteLine($"Processing {task.OutputFiles.Count} output files for task: {taskToProcess}");
                    }

                    log("Task: " + taskToProcess + " Contains " + task.OutputFiles.Count + " output file(s).");
                    ProcessOutputFiles processOutputFiles = new ProcessOutputFiles(task, _manager, getArtifactPath(), log, progressCallback);
                    processOutputFiles.processOutputFiles();
                }

                taskToProcess.ErrorType = null;

                logView.WriteLine("Setting task completed");
                _manager.SetTaskCompleted(taskToProcess);

                logView.WriteLine("Finalizing task");

                if (!string.IsNullOrEmpty(taskToProcess.ErrorMessage))
                {
                    msgOut += Environment.NewLine + "Completed with errors: " + taskToProcess.ErrorMessage;
                }

                // The count and file list are read from the distributed task, not from the plug-in
                // task used above.
                msgOut += $"{Environment.NewLine}{taskToProcess.OutputFiles.Count} Output File(s) Created:";
                foreach (var outputFile in taskToProcess.OutputFiles)
                {
                    msgOut += Environment.NewLine + outputFile;
                }
                // Example: Execute returns true but ErrorNumber is 2. The server still gets
                // Completed, and this method returns 0.
                return success && task.ErrorNumber == 0 ? 1 : 0;
            }
            else // errored
            {

                // A false result from Execute marks the task errored. The caller's message gets
                // the task's error text or a generic notice.
                logView.WriteLine("Setting task errored");
                taskToProcess.Status = TaskManagerConsts.TaskStatusEnum.Error; //Mark method as Errored
                _manager.SetTaskInErrored(taskToProcess);

                logView.WriteLine("Finalizing task");

                if (!string.IsNullOrEmpty(taskToProcess.ErrorMessage))
                {
                    msgOut += Environment.NewLine + "Completed with errors: " + taskToProcess.ErrorMessage;
                }
                else
                {
                    msgOut += Environment.NewLine + "Task Errored with unknown errors!";
                }
            }

            return success ? 1 : 0;
        }

        /// <summary>
        /// Flags as locally processed every file-scoped task with a type that some processor
        /// accepts. It also logs each processor's capabilities and scopes under the header written
        /// by loadPluginsFromAssembly.
        /// </summary>
        internal void InitLocalProcessedTasks(IList<LaunchableTask> tasks)
        {
            loadPlugins();
            // Null means the assembly had no instantiable processors or could not be read. No
            // tasks are flagged in that case.
            if (_plugins == null)
            {
                return;
            }
            foreach (ITaskProcessor processor in _plugins)
            {
                foreach (LaunchableTask task in tasks)
                {
                    if (task.TaskType != null && processor.CanProcess(task.TaskType) && task.FileScoped)
                    {
                        task.IsLocalProcessed = true;
                        taskProcessor.Add(task.Id, processor);
                    }
                }
                foreach (PlugIn PlugIn in LookupPlugins(processor))
                {
                    if (PlugIn.Capabilities != null)
                    {
                        foreach (string capability in PlugIn.Capabilities)
                        {
                            log("  - " + capability);
                        }
                    }

                    log("Scopes: " + PlugIn.Scopes);
                }
            }
        }
        internal void Clear()
        {
            _launchableTaskDetails = null;
        }
        #endregion

        #region Methods - Private
        /// <summary>
        /// Example: a document titled "Tower.rvt" gives Documents\ClarityArtifacts\Tower.
        /// </summary>
        private string getArtifactPath()
        {
            return System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ClarityArtifacts", Path.GetFileNameWithoutExtension(_doc.Title));
        }

        /// <summary>
        /// Loads the processors once. After a successful load, later calls reuse the cached list.
        /// </summary>
        private void loadPlugins()
        {
            if (_plugins == null)
            {
                Assembly asm = typeof(NavisworksExport).Assembly;
                if (asm == null)
                {
                    log("Local processor assembly was not found.");
                    _plugins = new List<ITaskProcessor>();
                    return;
                }
                _plugins = loadPluginsFromAssembly(asm);
            }
        }

        /// <summary>
        /// Describes a processor's options as PlugIn records tagged with its assembly version. A
        /// multi-task processor can return several records, and any other processor fills in
        /// exactly one.
        /// </summary>
        private IList<PlugIn> LookupPlugins(ITaskProcessor tp)
        {
            PlugIn plugin = new PlugIn(tp.GetType().Assembly.GetName().Version.ToString(), "clarityclient");
            if (typeof(IMultiTaskProcessor).IsAssignableFrom(tp.GetType()))
            {
                return (tp as IMultiTaskProcessor).GetMultiplePlugInOptions(plugin);
            }
            tp.GetPlugInOptions(plugin);

            return new PlugIn[] { plugin };
        }

        /// <summary>
        /// Instantiates every non-interface type in the assembly that implements the task plug-in
        /// interface. A type that cannot be created is logged and skipped. Returns null when none
        /// load or when the type scan throws.
        /// </summary>
        private ITaskProcessor[] loadPluginsFromAssembly(Assembly asm)
        {
            log("Loading plugins from: " + asm.FullName);
            List<ITaskProcessor> plugins = new List<ITaskProcessor>();

            try
            {
                Type[] types = asm.GetTypes();
                if (types != null && types.Length > 0)
                {
                    // find all classes that are tasks and add them
                    foreach (Type type in types)
                    {
                        if (typeof(ITaskProcessor).IsAssignableFrom(type) && type.IsInterface == false)
                        {
                            this.log("Found Plugin: " + type.FullName);

                            try
                            {
                                // instantiate the plugin
                                ITaskProcessor plugin = (ITaskProcessor)Activator.CreateInstance(type);
                                plugins.Add(plugin);
                            }
                            catch (Exception ex)
                            {
                                log("Unable to instatiate plugin: " + type.FullName + ". Details: " + ex.Message);
                            }
                        }
                    }
                }

                // leave without processing
                if (plugins.Count == 0)
                {
                    return null;
                }

                log("Total Plugins Loaded: " + plugins.Count);
                log("Operations that this server can process: ");

                return plugins.ToArray();
            }
            catch (Exception ex)
            {
                log("Exception loading plugin assembly: " + asm.FullName);
                this.logException(ex);

                // A type-load failure carries one exception per type that failed to load, and each
                // is logged separately.
                if (ex is ReflectionTypeLoadException)
                {
                    ReflectionTypeLoadException reflEx = ex as ReflectionTypeLoadException;
                    Exception[] loaderEx = reflEx.LoaderExceptions;
                    log(reflEx.ToString());
                    foreach (Exception loadEx in loaderEx)
                    {
                        log(loadEx.ToString());
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Logs only the first level of inner exception.
        /// </summary>
        private void logException(Exception ex)
        {
            log("EXCEPTION: " + ex.GetType().Name);
            log("  Message: " + ex.Message);

            if (ex.InnerException != null)
            {
                log("======INNER EXCEPTION===========");
                log("Type: " + ex.InnerException.GetType().Name);
                log("Message: " + ex.InnerException.Message);
            }

            log("  StackTrace: " + ex.StackTrace);
        }
        /// <summary>
        /// All diagnostics go to the Revit journal of the document this controller was built for.
        /// </summary>
        private void log(string v)
        {
            _doc.Application.WriteJournalComment(v, false);
        }
        #endregion
    }
}
