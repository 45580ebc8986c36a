/*
 * Wraps a DistributedTask and exposes its fields through properties, mapping enums between the
 * server contract types and local nested enums by member name. Parameters are copied into a
 * TaskParameterProxy list at construction and after DeSerialize, and all parameter lookups search
 * that list. Log messages go both to an in-memory Logs list and to an optional IPluginLogger. A
 * static set of machine names, shared by every instance in the process, limits some messages to
 * one per machine. The server manager is created lazily and cached for URL parsing. A new task API
 * is obtained for each sub-task creation, and cloud hosts and cloud environments are refused.
 */
#region Namespaces

using Clarity.DistributedTasks;
using Clarity.DistributedTasks.Interfaces;
using Clarity.DistributedTasks.TaskService;
using Clarity.PluginAPI;
using Clarity.PluginAPI.DivideTasks;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;

#endregion

namespace Telsavia.PluginAPI
{
    public class TaskProxy
    {
        /// <summary>
        /// Static, so it is shared across all TaskProxy instances. Once a machine name is added, no
        /// task in the process logs the one-time claim message for it again.
        /// </summary>
        private static IList<string> _alreadySentClaimError = new List<string>();

        public TaskProxy(object taskToProxy)
        { 
            _lockLogging = new object();
            _ProjectArtifactPath = string.Empty;
            // Any object other than a DistributedTask is rejected before any field of the task is
            // read.
            if (!(taskToProxy is DistributedTask))
                throw new System.ArgumentException("The object should only be a Clarity Task!");
            _task = taskToProxy as DistributedTask;
            TaskParameters = new List<TaskParameterProxy>();
            foreach (var p in _task.Parameters)
            {
                TaskParameters.Add(new TaskParameterProxy(p));
            }
            ShouldUploadFiles = true;
            PDFDriverName = String.Empty;
            CleanUploadFolder = false;
            this.ClarityWindowsUserSid = "";
            this.UserLogonDetails = null;
            this.SupportsProgress = false;
            LiveModel = false;
            // The comparison is case-insensitive, so "ClarityCloud" also gives Cloud.
            HostServerLocation = (_task.Server.ToLower() == "claritycloud"
                                      ? HostServerType.Cloud
                                      : HostServerType.OnPremise);
            // ErrorNumber is normalized to 0 so that ValidateErrors' comparison with 0 is true. A
            // null int? never equals 0.
            if (_task.ErrorNumber == null)
                _task.ErrorNumber = 0;
        }

        /// <summary>
        /// taskLogger must not be null, because its Id and Prefix are set at once. Only this
        /// constructor sets Environment. The one-argument constructor leaves it at Revit, the zero
        /// value.
        /// </summary>
        public TaskProxy(object taskToProxy, IPluginLogger taskLogger, EnvironmentType envType)
            : this(taskToProxy)
        {
            _taskLogger = taskLogger;
            _taskLogger.Id = _task.Id;
            _taskLogger.Prefix = _task.TypeName;

            this.SupportsProgress = false;
            LiveModel = false;
            HostServerLocation = (_task.Server.ToLower() == "claritycloud"
                                    ? HostServerType.Cloud
                                    : HostServerType.OnPremise);
            this.Environment = envType;

        }


        //interface that tasks need to work with
        public int Id { get { return _task.Id; } }
        public string TypeName { get { return _task.TypeName; } }
        public string Target { get { return _task.Target; } }
        public int RevitUserId { get { return _task.RevitUserId; } }
        public string ErrorMessage { get { return _task.ErrorMessage; } set { _task.ErrorMessage = value; } }

        public bool CreateActivity { get { return _task.CreateActivity; } set { _task.CreateActivity = value; } }
        public string ActivityMessage { get { return _task.ActivityMessage; } set { _task.ActivityMessage = value; } }
        public string ActivityURL { get { return _task.ActivityUrl; } set { _task.ActivityUrl = value; } }
        public string ThumbnailURL { get { return _task.ThumbnailUrl; } set { _task.ThumbnailUrl = value; } }
        public string OriginalPath { get; set; }
        public string Server { get { return _task.Server; } }
        public string Processor { get { return _task.Processor; } }
        public bool HasActions { get { return _task.HasActions; } }
        public DateTime DateCreated { get { return _task.DateCreate; } }

        public HostServerType HostServerLocation { get; private set; }

        public IPluginLogger TaskLogger
        {
            get { return _taskLogger; }
        }

        /// <summary>
        /// The conversion goes through the member name, so only names that exist in both enums
        /// convert. Enum.Parse throws ArgumentException for any other name, in either direction.
        /// </summary>
        public TaskStatusEnum Status { get { return (TaskStatusEnum)Enum.Parse(typeof(TaskStatusEnum), _task.Status.ToString()); } set { _task.Status = (TaskServerContracts.TaskStatusEnum)Enum.Parse(typeof(TaskServerContracts.TaskStatusEnum), value.ToString()); } }

        public TaskScopeEnum Scope { get { return (TaskScopeEnum)Enum.Parse(typeof(TaskScopeEnum), _task.Scope.ToString()); } }

        internal DistributedTask GetInternalTask()
        {
            return _task;
        }

        public string TargetType { get { return _task.TargetType; } }
        public string AbsoluteTarget { get { return _task.AbsoluteTarget; } }
        public List<TaskParameterProxy> TaskParameters { get; private set; }
        public IList<string> OutputFiles { get { return _task.OutputFiles; } set { _task.OutputFiles = value; } }
        public string Project { get { return _task.Project; } }
        public string ClarityProjectId { get { return _task.ClarityProjectId; } }
        public string ProjectExternalDatasource { get { return _task.ProjectExternalDatasource; } }
        public string ExternalProjectId { get { return _task.ExternalProjectId; } }

        public bool SupportsProgress { get; set; }

        public List<TaskLogEntry> Logs { get; set; }

        public int? FileLoadTime
        {
            get { return _task.FileLoadTime; }
            set { _task.FileLoadTime = value; }
        }

        public int? TaskProcessId
        {
            get { return _task.TaskProcessId; }
            set { _task.TaskProcessId = value; }
        }

        public string LogFileName
        {
            get { return _task.LogFileName; }
            set { _task.LogFileName = value; }
        }

        /// <summary>
        /// The getter converts the task's ProcessorKind by name. Assigning null is ignored and
        /// leaves the stored value unchanged, so this property cannot be cleared through the
        /// setter.
        /// </summary>
        public TargetErrorType? ErrorType
        {
            get
            {
                return _task.ErrorType.HasValue
                    ? (TargetErrorType?)Enum.Parse(typeof(TargetErrorType), _task.ErrorType.Value.ToString())
                    : null;
            }
            set
            {
                if (value.HasValue)
                    _task.ErrorType = (ProcessorKind)Enum.Parse(typeof(ProcessorKind), value.Value.ToString());
            }
        }

        public bool ShouldUploadFiles { get; set; }

        public string PDFDriverName { get; set; }

        public string ClarityWindowsUserSid { get; set; }

        public UserLogon UserLogonDetails { get; set; }

        public string OutputFolderRoot { get; set; }

        public bool CleanUploadFolder { get; set; }

        public EnvironmentType Environment { get; private set; }

        public int? ErrorNumber
        {
            get { return _task.ErrorNumber; }
            set { _task.ErrorNumber = value; }
        }
        public int? ParentId
        {
            get { return _task.ParentId; }
        }

        /// <summary>
        /// Indicates if model workset loading (Opening of worksets) is required for this task.
        /// This flag can be updated and adjusted when the task is claimed by the processor. 
        /// </summary>
        public bool LiveModel { get; set; }

        internal void SetProjectArtifactPath(string path)
        {
            _ProjectArtifactPath = path;
        }

        /// <summary>
        /// Produces the serialized form that GetUniqueTaskHash feeds to the token generator.
        /// </summary>
        private string SerializeStaticIdentityTask()
        {
            return TaskSerializer.SerializeStaticIdentityTask(_task);
        }

        internal string Serialize()
        {
            return TaskSerializer.Serialize(_task);
        }

        /// <summary>
        /// Replaces the wrapped task completely. The parameter list is rebuilt so that lookups read
        /// the new task's parameters. The constructor's null-to-zero ErrorNumber step is not
        /// repeated here.
        /// </summary>
        internal void DeSerialize(string input)
        {
            _task = TaskSerializer.DeSerialize(input);
            TaskParameters = new List<TaskParameterProxy>();
            foreach (var p in _task.Parameters)
            {
                TaskParameters.Add(new TaskParameterProxy(p));
            }
        }

        public string GetProjectArtifactPath()
        {
            return _ProjectArtifactPath;
        }

        private object _lockLogging;

        /// <summary>
        /// Same as AddToLog, except that the external logger gets the timestamped variant. Logs
        /// stays null until the first message and is created on demand.
        /// </summary>
        public void LogWithTime(string msg, bool visible = true)
        {
            if (Logs == null)
                Logs = new List<TaskLogEntry>();
            // The lock covers only the Add into the shared Logs list. The external logger is
            // called outside it.
            lock (_lockLogging)
                Logs.Add(new TaskLogEntry(msg));
            if (_taskLogger != null)
                _taskLogger.LogWithTimeStamp(msg, visible);
        }

        /// <summary>
        /// Adds the message to the log only once per task server machine.
        /// </summary>
        public void AddOneTimeClaimMessageToLog(string taskServerMachineName, string msg, bool visible =true)
        {
            // Machine names are compared lowercase, so "SRV1" and "srv1" count as the same
            // machine.
            string serverNameToLower = taskServerMachineName.ToLower();
            if (_alreadySentClaimError.Contains(serverNameToLower))
                return;

            _alreadySentClaimError.Add(serverNameToLower);
            AddToLog(msg, visible);
        }

        public void AddToLog(string msg, bool visible =true)
        {
            if (Logs == null)
                Logs = new List<TaskLogEntry>();
            lock (_lockLogging)
                Logs.Add(new TaskLogEntry(msg));
            if (_taskLogger != null)
                _taskLogger.Log(msg, visible);
        }

        /// <summary>
        /// Returns an empty string if no manager or settings manager is available. Any exception is
        /// logged visibly and also gives an empty string, so callers cannot tell a failure from an
        /// empty result.
        /// </summary>
        public string ParseServerUrl(string pattern)
        {
            try
            {
                string serverUrlWithCorrectValues = "";

                var internalTask = _task;
                // The manager is created on the first call and cached in _manager for later calls.
                // Its own messages are logged as not visible.
                if (_manager == null)
                    _manager = ServerManagerFactory.GetTaskManager(this.Server, "ClarityRevitTaskServer",m => AddToLog(m, false));

                if (_manager != null)
                {
                    var cs = _manager.GetSettingsMgr();
                    if (cs != null)
                    {
                        serverUrlWithCorrectValues = cs.ParseServerUrl(internalTask, pattern);
                    }
                }
                return serverUrlWithCorrectValues;
            }
            catch (Exception e)
            {
                AddToLog("Error parsing Server Url: " + e.Message, true);
            }
            return "";
        }

        public string GetUniqueTaskHash()
        {
            return TaskSerializer.GenerateDASecurityToken(SerializeStaticIdentityTask());
        }

        /// <summary>
        /// The default is used only when the value is null. An empty string is returned as is.
        /// </summary>
        public string GetParameterValue(string paramName, string defaultValue)
        {
            string returnVal = GetParameterValue(paramName);

            if (returnVal == null) return defaultValue;
            else return returnVal;
        }

        public string GetParameterValue(string paramName)
        {
            // Names match case-insensitively, and when names repeat, the first parameter in list
            // order wins. A parameter that exists with a null value also returns null.
            var param = TaskParameters.Where(tp => tp.Name.ToUpper() == paramName.ToUpper()).FirstOrDefault();

            if (param == null || param.Value == null)
                return null;

            return param.Value;
        }

        public bool GetParameterBool(string paramName, bool defaultVal = false)
        {
            string returnVal = GetParameterValue(paramName);

            if (returnVal == null) return defaultVal;

            // Only "true" or "yes", in any case, gives true. Any other present value, including an
            // empty string, gives false. Only a missing or null value gives defaultVal.
            if (returnVal.ToUpper() == true.ToString().ToUpper() || returnVal.ToUpper() == "YES")
                return true;

            return false;
        }

        public TEnum GetParameterEnum<TEnum>(string paramName, TEnum defaultValue) where TEnum : struct
        {
            string returnVal = GetParameterValue(paramName);

            if (returnVal == null)
                return defaultValue;

            // Spaces are removed first, so "In Progress" parses as InProgress. Enum.TryParse here
            // is case-sensitive and also accepts numeric strings such as "2". Unparsable text
            // gives defaultValue.
            returnVal = returnVal.Replace(" ", "");

            TEnum result;

            if (Enum.TryParse<TEnum>(returnVal, out result))
                return result;

            return defaultValue;
        }

        public IList<string> GetParamStringList(string paramName)
        {
            string param = GetParameterValue(paramName);
            if (param == null)
                return null;

            // Splits on line breaks and drops empty lines, so "a\r\n\r\nb" gives ["a", "b"]. A
            // missing parameter gives null, not an empty list.
            return new List<string>(param.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries));
        }

        public double GetParameterDouble(string paramName, double defaultVal)
        {
            string val = GetParameterValue(paramName);

            if (String.IsNullOrEmpty(val))
                return defaultVal;

            double result = 0.0;
            // Parsing uses the invariant culture without thousands separators. "1.5" gives 1.5 and
            // "1e3" gives 1000, while "1,500" fails and throws below. Null or empty text gives
            // defaultVal.
            if (Double.TryParse(val, NumberStyles.Any & ~NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
                return result;

            throw new System.ArgumentException("The configured value for Task: " + this.Id + " Parameter: " + paramName + " was not a valid numeric value: " + val);
        }

        public int GetParameterInt(string paramName, int defaultVal)
        {
            string val = GetParameterValue(paramName);

            if (String.IsNullOrEmpty(val))
                return defaultVal;

            int result = 0;

            // Parses with the current culture and integer style. "12" gives 12, while "1.0" or a
            // value beyond Int32 range throws below.
            if (Int32.TryParse(val, out result))
                return result;

            throw new System.ArgumentException("The configured value for Task: " + this.Id + " Parameter: " + paramName + " was not a valid numeric value: " + val);
        }

        public bool HasParameter(string paramName)
        {
            // True whenever the name exists, even if its value is null, unlike GetParameterValue.
            var param = TaskParameters.Where(tp => tp.Name.ToUpper() == paramName.ToUpper()).FirstOrDefault();

            if (param == null)
                return false;

            return true;
        }

        /// <summary>
        /// For a BIM360 model the revit task's target is NOT a real path; this builds a model identifier path for it.
        /// </summary>
        public string GetModelIdentFromTask(string existingIdent)
        {
            //Check if we need to change to Model Ident path
            if (!this.TargetType.StartsWith("BIM360"))
                return existingIdent;
            // If the BIM360 model guid is missing or empty, the external model id is used instead.
            // A missing project guid becomes Guid.Empty's text and a missing project name becomes
            // "(name)".
            string modelguid = this.GetParameterValue("Clarity.BIM360ModelGuid", "");
            string projectguid = this.GetParameterValue("Clarity.BIM360ProjectGuid", "");
            if (String.IsNullOrEmpty(modelguid))
                modelguid = this.GetParameterValue("Clarity.ModelExternalId", "");
            if (String.IsNullOrEmpty(projectguid))
                projectguid = Guid.Empty.ToString();
            var projectname = this.GetParameterValue("Clarity.SkyscraperProjectName", "(name)");


            // With project guid P, project name N, model guid M and Target ".../A.rvt", the result
            // is CLD:\\{P}N\{M}A.rvt. Only the file name of Target is used.
            var cs = "CLD:\\\\" + "{" + projectguid + "}" + projectname + "\\" +
                     "{" + modelguid + "}" + Path.GetFileName(this.Target);

            return cs;
        }

        public override string ToString()
        {
            string status = "Task: " + _task.Id.ToString() + ": " + _task.TypeName;
            // For example, "Task: 42: Export" becomes "Task: 42: Export- SubTask : Part1" when the
            // sub-task name parameter is present.
            if (HasParameter(SubTaskInfo.SubTaskNameParameter))
                status += "- SubTask : " + GetParameterValue(SubTaskInfo.SubTaskNameParameter);
            return status;
        }

        public void ValidateErrors()
        {
            // The number is derived from the message only when ErrorNumber is exactly 0. A null or
            // non-zero ErrorNumber is left as it is.
            if (!String.IsNullOrEmpty(ErrorMessage) && ErrorNumber == 0)
            {
                ErrorNumber = ErrorCodeMapper.getCodeFromErrorMessage(ErrorMessage);
            }
        }

        public bool IsImpersonating()
        {
            // Impersonation is inferred only from a non-empty SID. UserLogonDetails plays no part.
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

        public ITaskScheduler GetTaskApi()
        {
            // Sub-task creation is refused for a cloud host and for a cloud environment. The
            // server check comes first, so a cloud host always reports the host message.
            if (HostServerLocation == HostServerType.Cloud)
                throw new ClarityException("Cloud hosts can not create sub tasks!", ClarityErrors.ClarityErrorCode.TaskCreationError, TargetErrorType.Revit);

            if (Environment == EnvironmentType.Cloud)
                throw new ClarityException("Cloud run tasks can not create sub tasks!", ClarityErrors.ClarityErrorCode.TaskCreationError, TargetErrorType.Revit);

            // The Revit environment uses the Revit task server name, and Windows uses the Windows
            // one. A new API object is created on every call.
            return ServerManagerFactory.GetTaskCreateApi(this.Server, (Environment == EnvironmentType.Revit)
                                                                           ? "ClarityRevitTaskServer"
                                                                           : "ClarityWindowsTaskServer", m => AddToLog(m, false));
        }


        internal TaskBuilder GetSubTaskCreator()
        {
            // The sub-task creator inherits this task's schedule id, target and full parameter
            // list, while GetTaskCreator starts with an empty parameter list.
            return TaskBuilder.GetTaskCreator(GetParameterValue("Clarity.ScheduleId", ""), Target, TaskParameters, GetTaskApi());
        }

        internal TaskBuilder GetTaskCreator(string scheduleId)
        {
            return TaskBuilder.GetTaskCreator(scheduleId, Target, new List<TaskParameterProxy>(), GetTaskApi());
        }

        internal bool IsSameScheduleId(string scheduleId)
        {
            string taskScheduleId = GetParameterValue("Clarity.ScheduleId", "");

            // A task without a schedule id never matches, not even an empty scheduleId.
            if (string.IsNullOrEmpty(taskScheduleId))
                return false;

            return taskScheduleId == scheduleId;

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
            NotApplicable = 0,
            File = 1,
            RevitServer = 2,
            Skyscraper = 3
        }

        public enum TargetErrorType
        {
            Revit = 0,
            System = 1
        }

        public enum HostServerType
        {
            OnPremise = 0,
            Cloud = 1
        }

        public enum EnvironmentType
        {
            Revit = 0,
            Windows = 1,
            Cloud = 2
        }

        private DistributedTask _task;
        /// <summary>
        /// Cached by ParseServerUrl after its first successful creation.
        /// </summary>
        private ITaskServer _manager;
        private IPluginLogger _taskLogger;
        /// <summary>
        /// Starts as an empty string until SetProjectArtifactPath is called.
        /// </summary>
        private string _ProjectArtifactPath;

        /// <summary>
        /// Holds credentials with the password kept as a SecureString, not as plain text.
        /// </summary>
        public class UserLogon
        {
            public string UserName { get; set; }
            public SecureString Password { get; set; }
        }
    }
}
