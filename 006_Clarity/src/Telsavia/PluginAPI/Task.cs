/*
 * Wraps a distributed-tasks Task object for plugin code, forwarding most properties to it and
 * converting its enums by member name. The constructor copies the wrapped task's parameters into a
 * TaskParameter list, and all typed parameter getters read that list by case-insensitive name.
 * Logging appends entries to an in-memory Logs list and, when a logger was supplied, forwards each
 * message to it. Server URL parsing and task creation get managers and APIs from
 * DistributedTasksFactory, keyed by Server and a service name chosen by the environment. Serialize
 * and DeSerialize go through TaskSerializer on the wrapped task.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;

using Clarity.PluginAPI;
using Clarity.PluginAPI.DivideTasks;
using static Clarity.PluginAPI.TaskErrorCodes;

using Clarity.DistributedTasks;
using Clarity.DistributedTasks.TaskService;
using Clarity.DistributedTasks.Interfaces;
using Clarity.DistributedTasks.TaskManagerConsts;
using Clarity.FileAccessor;


namespace Telsavia.PluginAPI
{
    public class Task
    {
        public enum TargetErrorType
        {
            Revit,
            System
        }
     
        public enum TaskStatusEnum
        {
            New = 0,
            [Description("In Progress")]
            InProgress = 1,
            Completed = 2,
            Error = 3
        }

        public enum TaskScopeEnum
        {
            Server = 0,
            Project = 1,
            File = 2
        }

        public enum TargetTypeEnum
        {
            NotApplicable,
            File,
            RevitServer,
            Skyscraper
        }

        public class UserLogon
        {
            public string UserName { get; set; }
            public SecureString Password { get; set; }
        }

        public enum EnvironmentType
        {
            Revit,
            Windows,
            Cloud
        }

        /// <summary>
        /// The wrapped task that most properties read and write. DeSerialize swaps it out, so
        /// property values can change after that call.
        /// </summary>
        private Clarity.DistributedTasks.Task _task;

        private ITaskLogger _taskLogger;
        /// <summary>
        /// Guards only the Add calls on Logs. Creating the list happens before the lock is taken.
        /// </summary>
        private object _lockLogging = new object();
        private string _ProjectArtifactPath = string.Empty;

        private Clarity.DistributedTasks.Interfaces.ITaskManager _manager;

        public enum HostServerType
        {
            OnPremise,
            Cloud
        }

        /// <summary>
        /// Throws ArgumentException for any object that is not a Clarity.DistributedTasks.Task.
        /// TaskParameters is a new list built here, so parameters added to the wrapped task later
        /// do not show up in it.
        /// </summary>
        public Task(Object taskToProxy)
        {
            if (!(taskToProxy is Clarity.DistributedTasks.Task))
                throw new ArgumentException("The object should only be a Clarity Task!");

            _task = taskToProxy as Clarity.DistributedTasks.Task;

            TaskParameters = new List<TaskParameter>();
            foreach (var t in _task.Parameters)
            {
                TaskParameters.Add(new TaskParameter(t));
            }

            ShouldUploadFiles = true;
            PDFDriverName = string.Empty;
            CleanUploadFolder = false;
            ClarityWindowsUserSid = "";
            UserLogonDetails = null;

            SupportsProgress = false;

            LiveModel = false;

            // The server name is lowercased before the comparison. For example, "ClarityCloud"
            // gives Cloud, and every other name gives OnPremise.
            HostServerLocation = _task.Server.ToLower() == "claritycloud" ? HostServerType.Cloud : HostServerType.OnPremise;

            // A missing error number becomes 0. ValidateErrors depends on this, because it derives
            // a code only when ErrorNumber equals 0.
            if (!_task.ErrorNumber.HasValue)
                _task.ErrorNumber = 0;
        }

        /// <summary>
        /// Chains to the first constructor, so its type check and defaults run first. taskLogger
        /// must not be null, because its Id and Prefix are set straight away. Environment is
        /// assigned only here, so the one-argument constructor leaves it at Revit, the enum's zero
        /// value.
        /// </summary>
        public Task(Object taskToProxy, ITaskLogger taskLogger, EnvironmentType envType)
            : this(taskToProxy)
        {
            _taskLogger = taskLogger;
            _taskLogger.Id = _task.Id;
            _taskLogger.Prefix = _task.TypeName;

            SupportsProgress = false;

            LiveModel = false;

            HostServerLocation = _task.Server.ToLower() == "claritycloud" ? HostServerType.Cloud : HostServerType.OnPremise;

            Environment = envType;
        }

        public int Id => _task.Id;

        public string TypeName => _task.TypeName;
        public string Target => _task.Target;

        public int RevitUserId => _task.RevitUserId;

        public string ErrorMessage
        {
            get => _task.ErrorMessage;
            set => _task.ErrorMessage = value;
        }

        public bool CreateActivity
        {
            get => _task.CreateActivity;
            set => _task.CreateActivity = value;
        }

        public string ActivityMessage
        {
            get => _task.ActivityMessage;
            set => _task.ActivityMessage = value;
        }

        public string ActivityURL
        {
            get => _task.ActivityUrl;
            set => _task.ActivityUrl = value;
        }

        public string ThumbnailURL
        {
            get => _task.ThumbnailUrl;
            set => _task.ThumbnailUrl = value;
        }

        /// <summary>
        /// Gets/Sets the task original path
        /// this is useful in a case where the file path will not be accessible
        /// or for a bim360 file where you might want to publish to an unintended path
        /// </summary>
        public string OriginalPath { get; set; }

        public string Server => _task.Server;

        public string Processor => _task.Processor;

        public bool HasActions => _task.HasActions;

        // date time for creation
        public DateTime DateCreated => _task.DateCreate;

        public HostServerType HostServerLocation { get; }

        public ITaskLogger TaskLogger => _taskLogger;

        public TaskStatusEnum Status
        {
            // Converts in both directions through ToString and Enum.Parse, so the two enums must
            // share member names. A name that is missing from the target enum throws
            // ArgumentException.
            get => (TaskStatusEnum)Enum.Parse(typeof(TaskStatusEnum), _task.Status.ToString());

            set => _task.Status = (Clarity.DistributedTasks.TaskManagerConsts.TaskStatusEnum)Enum.Parse(typeof(Clarity.DistributedTasks.TaskManagerConsts.TaskStatusEnum), value.ToString());
        }

        /// <summary>
        /// Uses the same name-based mapping as Status, so a scope name missing from TaskScopeEnum
        /// throws.
        /// </summary>
        public TaskScopeEnum Scope =>
            (TaskScopeEnum)Enum.Parse(typeof(TaskScopeEnum), _task.Scope.ToString());

        internal Clarity.DistributedTasks.Task GetInternalTask()
        {
            return _task;
        }

        public string TargetType => _task.TargetType;

        public string AbsoluteTarget => _task.AbsoluteTarget;

        public List<TaskParameter> TaskParameters { get; private set; }

        public IList<string> OutputFiles
        {
            get => _task.OutputFiles;

            set => _task.OutputFiles = value;
        }

        public string Project => _task.Project;

        /// <summary>
        /// Access to the Clarity Project Id for this task:
        /// </summary>
        public string ClarityProjectId => _task.ClarityProjectId;

        /// <summary>
        /// Access to the Clarity Project datasource for this task:
        /// </summary>
        public string ProjectExternalDatasource=> _task.ProjectExternalDatasource;

        /// <summary>
        /// Access to the External Project Id for this task:
        /// Every external server type should setup this parameter:
        /// </summary>
        public string ExternalProjectId=> _task.ExternalProjectId;

        public bool SupportsProgress { get; set; }

        public List<TaskLogEntry> Logs { get; set; }


        /// <summary>
        /// file load time in seconds
        /// </summary>
        public int? FileLoadTime
        {
            get => _task.FileLoadTime;
            set => _task.FileLoadTime = value;
        } 

        public int? TaskProcessId
        {
            get => _task.TaskProcessId;
            set => _task.TaskProcessId = value;
        }

        public string LogFileName
        {
            get => _task.LogFileName;
            set => _task.LogFileName = value;
        }

        /// <summary>
        /// Returns null when the wrapped task has no error type. The setter ignores null, so
        /// assigning null does not clear a value that was set earlier.
        /// </summary>
        public TargetErrorType? ErrorType
        {
            get => _task.ErrorType.HasValue
                ? (TargetErrorType?)Enum.Parse(typeof(TargetErrorType), _task.ErrorType.Value.ToString())
                : null;

            set
            {
                if (value.HasValue)
                    _task.ErrorType =
                        (TaskErrorType?)Enum.Parse(typeof(TaskErrorType), value.Value.ToString());
            }
        }

        /// <summary>
        /// Flag to indicate if output files should be uploaded
        /// </summary>
        public bool ShouldUploadFiles { get; set; }

        /// <summary>
        /// PDF driver to use
        /// </summary>
        public string PDFDriverName { get; set; }

        /// <summary>
        /// Windows User which should impersonate to execute the task
        /// </summary>
        public string ClarityWindowsUserSid { get; set; }

        /// <summary>
        /// User details for logon in cloud scenario
        /// </summary>
        public UserLogon UserLogonDetails { get; set; }

        /// <summary>
        /// Root folder to be used for uploading files
        /// </summary>
        public string OutputFolderRoot { get; set; }


        /// <summary>
        /// Bool to indicate if directory needs to be emptied out before upload
        /// </summary>
        public bool CleanUploadFolder { get; set; }


        /// <summary>
        /// Chooses the service name in GetTaskApi and blocks task creation when the value is Cloud.
        /// </summary>
        public EnvironmentType Environment { get; }

        /// <summary>
        /// Access to the task error number for the handling by the engine
        /// </summary>
        public int? ErrorNumber
        {
            get => _task.ErrorNumber;
            set => _task.ErrorNumber = value;
        }

        public int? ParentId => _task.ParentId;

        /// <summary>
        /// Flag to indicate if the Model View is to be created in live mode
        /// </summary>
        public bool LiveModel { get; set; }

        /// <summary>
        /// Only stores the path. GetProjectArtifactPath returns an empty string until this is
        /// called.
        /// </summary>
        internal void SetProjectArtifactPath(string path)
        {
            _ProjectArtifactPath = path;
        }

        private string SerializeStaticIdentityTask()
        {
            return Clarity.DistributedTasks.TaskSerializer.SerializeStaticIdentityTask(_task);
        }

        internal string Serialize()
        {
            return Clarity.DistributedTasks.TaskSerializer.Serialize(_task);
        }

        /// <summary>
        /// Replaces the wrapped task and rebuilds TaskParameters from the new task's parameters.
        /// </summary>
        internal void DeSerialize(string input)
        {
            _task = Clarity.DistributedTasks.TaskSerializer.DeSerialize(input);

            TaskParameters = new List<TaskParameter>();
            foreach (var t in _task.Parameters)
            {
                TaskParameters.Add(new TaskParameter(t));
            }
        }

        public string GetProjectArtifactPath()
        {
            return _ProjectArtifactPath;
        }

        /// <summary>
        /// Adds the same kind of entry as AddToLog, stamped with the UTC creation time. The only
        /// difference is that the logger receives the message through LogWithTimeStamp instead of
        /// Log.
        /// </summary>
        public void LogWithTime(string msg, bool visible = true)
        {
            if (Logs == null)
                Logs = new List<TaskLogEntry>();


            lock (_lockLogging)
            {
                Logs.Add(new TaskLogEntry(msg));
            }

            if (_taskLogger != null)
            {
                _taskLogger.LogWithTimeStamp(msg, visible);
            }
        }

        /// <summary>
        /// Static, so every Task instance in the process shares it. It holds lowercased machine
        /// names.
        /// </summary>
        static IList<string> _alreadySentClaimError = new List<string>();

        /// <summary>
        /// Logs only the first message for each machine name, ignoring case, for the life of the
        /// process, including calls from other tasks. For example, after "SRV01" has been logged, a
        /// call with "srv01" returns without logging.
        /// </summary>
        public void AddOneTimeClaimMessageToLog(string taskServerMachineName,string msg, bool visible = true)
        {
            var lower = taskServerMachineName.ToLower();
            if (_alreadySentClaimError.Contains(lower))
            {
                return;
            }
            _alreadySentClaimError.Add(lower);
            AddToLog(msg, visible);
        }

        public void AddToLog(string msg, bool visible = true)
        {
            if (Logs == null)
                Logs = new List<TaskLogEntry>();

            lock (_lockLogging)
            {
                Logs.Add(new TaskLogEntry(msg));
            }
            
            if (_taskLogger != null)
            {
                _taskLogger.Log(msg, visible);
            }
        }


        /// <summary>
        /// Creates the manager on the first call and caches it in _manager. The factory's messages
        /// go to AddToLog as hidden entries. If the settings manager is null, the result is null;
        /// if the manager could not be obtained, the result is an empty string. Any exception is
        /// logged and an empty string is returned.
        /// </summary>
        public string ParseServerUrl(string pattern)
        {
            try
            {
                string value = "";

                var task = _task;

                if (_manager == null)
                    _manager = DistributedTasksFactory.GetTaskManager(Server, "ClarityRevitTaskServer", m => { AddToLog(m, false); });

                if(_manager != null)
                {
                    value = _manager.GetSettingsMgr()?.ParseServerUrl(task, pattern);
                }
                return value;
            }
            catch (Exception ex)
            {
                AddToLog("Error parsing Server Url: " + ex.Message);
            }

            return "";
        }

        /// <summary>
        /// The hash comes from the static-identity serialization of the wrapped task, passed to
        /// GenerateDASecurityToken.
        /// </summary>
        public string GetUniqueTaskHash()
        {
            var phash =
                Clarity.DistributedTasks.TaskSerializer.GenerateDASecurityToken(SerializeStaticIdentityTask());
            return phash;
        }

        /// <summary>
        /// The default applies only when the parameter is missing or its value is null. An empty
        /// string is returned unchanged.
        /// </summary>
        public string GetParameterValue(string paramName, string defaultValue)
        {
            var value = GetParameterValue(paramName);

            if (value == null)
                return defaultValue;

            return value;
        }

        /// <summary>
        /// Compares names after ToUpper on both sides. If several parameters share a name, the
        /// first one in TaskParameters wins.
        /// </summary>
        public string GetParameterValue(string paramName)
        {
            var tp = TaskParameters.Where(tp2 => tp2.Name.ToUpper() == paramName.ToUpper()).FirstOrDefault();

            if (tp == null || tp.Value == null)
                return null;

            return tp.Value;
        }

        /// <summary>
        /// "yes" or "true", in any case, gives true. Any other present value, such as "1" or "",
        /// gives false.
        /// </summary>
        public bool GetParameterBool(string paramName, bool defaultVal)
        {
            var value = GetParameterValue(paramName);

            if (value == null)
                return defaultVal;
            else
            {
                if(value.ToUpper() == "YES" || value.ToUpper() == bool.TrueString.ToUpper())
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Removes spaces before parsing, so "In Progress" matches InProgress. Enum.TryParse here
        /// is case-sensitive and also accepts numeric strings. Text that cannot be parsed returns
        /// the default.
        /// </summary>
        public TEnum GetParameterEnum<TEnum>(string paramName,TEnum defaultValue) where TEnum : struct 
        {
            var value = GetParameterValue(paramName);

            if (value == null)
                return defaultValue;

            value = value.Replace(" ","");
            if (Enum.TryParse(value, out TEnum result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns null, not an empty list, when the parameter is missing. Blank lines are dropped,
        /// so "a\r\n\r\nb" gives the list a, b.
        /// </summary>
        public IList<string> GetParamStringList(string paramName)
        {
            var value = GetParameterValue(paramName);

            if (value == null)
                return null;

            var list = new List<string>();

            list.AddRange(value.Split(new []{ "\n" ,"\r\n" },StringSplitOptions.RemoveEmptyEntries));

            return list;
        }

        /// <summary>
        /// An empty value counts as missing. Parsing uses the invariant culture and does not allow
        /// thousands separators, so "1.5" gives 1.5 while "1,500" fails. A failed parse throws
        /// ArgumentException naming the task id, the parameter and the value.
        /// </summary>
        public double GetParameterDouble(string paramName, double defaultVal)
        {
            var value = GetParameterValue(paramName);

            if (string.IsNullOrEmpty(value))
                return defaultVal;
            else
            {
                double val = 0;

                if(Double.TryParse(value, NumberStyles.Any & ~NumberStyles.AllowThousands, CultureInfo.InvariantCulture,  out val))
                {
                    return val;
                }
                else
                {
                    throw new ArgumentException("The configured value for Task: " + this.Id.ToString() + " Parameter: " + paramName + " was not a valid numeric value: " + value);
                }
            }
        }

        /// <summary>
        /// int.TryParse here uses the current culture and the integer style, so a value like "2.0"
        /// throws ArgumentException rather than falling back to the default.
        /// </summary>
        public int GetParameterInt(string paramName, int defaultVal)
        {
            var value = GetParameterValue(paramName);

            if (string.IsNullOrEmpty(value))
                return defaultVal;
            else
            {
                int val = 0;

                if (int.TryParse(value, out val))
                {
                    return val;
                }
                else
                {
                    throw new ArgumentException("The configured value for Task: " + this.Id.ToString() + " Parameter: " + paramName + " was not a valid numeric value: " + value);
                }


            }
        }

        /// <summary>
        /// Returns true as soon as the name matches, even when the value is null. GetParameterValue
        /// returns null in that case.
        /// </summary>
        public bool HasParameter(string paramName)
        {
            var value = TaskParameters.Where(tp2 => tp2.Name.ToUpper() == paramName.ToUpper()).FirstOrDefault();

            if (value == null)
                return false;

            return true;
        }

        /// <summary>
        /// Determines the properly formatted model identifier based on information in the
        /// task parameters.
        /// </summary>
        /// <param name="existingIdent">Existing identifier</param>
        /// <returns>Identifier determined from task parameters, or the existingIdent if BIM 360 is not used.</returns>
        public string GetModelIdentFromTask(string existingIdent)
        {
            // Targets whose TargetType does not start with "BIM360" (case-sensitive) get their
            // identifier back unchanged.
            if (!TargetType.StartsWith("BIM360"))
                return existingIdent;

            var modelGuid = GetParameterValue("Clarity.BIM360ModelGuid", "");
            var projectGuid = GetParameterValue("Clarity.BIM360ProjectGuid", "");

            // Use external ID the hard way
            if (string.IsNullOrEmpty(modelGuid))
                modelGuid = GetParameterValue("Clarity.ModelExternalId", "");

            if (string.IsNullOrEmpty(projectGuid))
                projectGuid = Guid.Empty.ToString();

            // Example: project GUID p, project name Proj, model GUID m and Target C:\x\a.rvt give
            // CLD:\\{p}Proj\{m}a.rvt. If the project GUID is missing, Guid.Empty is used, and if
            // the name is missing, "(name)" is used.
            var ident =
                @"CLD:\\{" + projectGuid + @"}" +
                GetParameterValue("Clarity.SkyscraperProjectName", "(name)") +
                @"\{" + modelGuid + @"}" + Path.GetFileName(Target);

            return ident;
        }

        public override string ToString()
        {
            var str = "Task: " + _task.Id.ToString() + ": " + _task.TypeName;

            // Appends the sub-task name only when the divider's sub-task parameter exists.
            if (this.HasParameter(DividerSubTasksParameters.SubTaskNameParameter))
                str += "- SubTask : " + GetParameterValue(DividerSubTasksParameters.SubTaskNameParameter);

            return str;
        }

        public void ValidateErrors()
        {
            //this needs to be done here because some error messages may be set locally in the plugin runner  vs the task server
            if (!string.IsNullOrEmpty(this.ErrorMessage))
            {
                // A null ErrorNumber is not equal to 0, so it is left unchanged even when a
                // message is present.
                if (this.ErrorNumber == 0)
                {
                    ErrorNumber = TaskErrorMsgToCode.getCodeFromErrorMessage(this.ErrorMessage);
                }
            }
        }

        public bool IsImpersonating()
        {
            // The constructor sets the SID to "", so impersonation stays off until a caller
            // assigns a non-empty SID.
            return !string.IsNullOrEmpty(ClarityWindowsUserSid);
        }

        public string GetBIM360HubName()
        {
            return _task.GetBIM360HubName();
        }

        public string GetBIM360ProjectName()
        {
            return _task.GetBIM360ProjectName();
        }

        public ITaskApi GetTaskApi()
        {
            // The host location is checked before the environment. Both checks throw
            // ClarityException with TaskCreationError before any API is requested.
            if (HostServerLocation == HostServerType.Cloud)
                throw new ClarityException("Cloud hosts can not create sub tasks!", ClarityErrorCode.TaskCreationError, TargetErrorType.Revit);

            if (Environment == EnvironmentType.Cloud)
                throw new ClarityException("Cloud run tasks can not create sub tasks!", ClarityErrorCode.TaskCreationError, TargetErrorType.Revit);

            // The Revit environment uses ClarityRevitTaskServer and every other environment
            // reaches this line as Windows. The factory's messages are logged as hidden entries.
            var api = DistributedTasksFactory.GetTaskCreateApi(Server, (Environment == EnvironmentType.Revit) ? "ClarityRevitTaskServer" : "ClarityWindowsTaskServer", m => { AddToLog(m, false); });

            return api;
        }

        /// <summary>
        /// gets a subtask to create from within a plugin:
        /// </summary>
        internal TaskCreator GetSubTaskCreator()
        {
            // Passes this task's schedule id, or an empty string, together with all of its current
            // parameters, so the sub-task inherits them.
            var api = GetTaskApi();

            return TaskCreator.GetTaskCreator(GetParameterValue("Clarity.ScheduleId",""), Target, TaskParameters,
                api);
        }

        /// <summary>
        /// Unlike GetSubTaskCreator, this passes the given schedule id and an empty parameter list.
        /// </summary>
        internal TaskCreator GetTaskCreator(string scheduleId)
        {
            var api = GetTaskApi();

            return TaskCreator.GetTaskCreator(scheduleId, Target, new List<TaskParameter>(),
                api);
        }


        internal bool IsSameScheduleId(string scheduleId)
        {
            var scheduleIdThis = GetParameterValue("Clarity.ScheduleId", "");

            // Returns false when this task has no schedule id, even if the argument is also empty.
            // Otherwise the comparison is ordinal and case-sensitive.
            if (string.IsNullOrEmpty(scheduleIdThis))
                return false;

            return scheduleIdThis == scheduleId;
        }

      
    }
}
