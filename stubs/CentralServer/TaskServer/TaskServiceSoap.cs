// Central server stand-in, task-server side: the task service (TaskService.asmx) on the core's own
// contract (ITaskService, namespace http://www.taskservices.example/TaskService), answered from the
// queued tasks of ServerState. Operations that the task server does not call answer with a fault.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using CentralServerWebServices.Models.SOAP;
using Clarity.DistributedTasks.TaskService;
using Newtonsoft.Json.Linq;

namespace CentralServerStandIn.TaskServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class TaskServiceSoap : CentralServerStandIn.TaskService, ITaskService
    {
        private readonly TaskServerState _ts;

        /// <summary>
        /// One service object answers both contracts at TaskService.asmx (one listener per
        /// address): the add-in's, through the base class, and the core's, implemented here
        /// explicitly; the SOAP action tells them apart.
        /// </summary>
        public TaskServiceSoap(TaskServerState ts) : base(ts.State)
        {
            _ts = ts;
        }

        private ITaskService Self => this;

        /// <summary>Raised when a task is claimed (the REST side then serves its per-task routes).</summary>
        public event Action<int> Claimed;

        private ServerState State => _ts.State;

        private static FaultException Unserved(string operation) => new FaultException(operation + " is not served by the central server stand-in.");

        private static void Check(string serviceToken)
        {
            if (!TaskServerState.IsServiceToken(serviceToken))
                throw new FaultException("The service token was not accepted.");
        }

        /// <summary>
        /// A task as the task service sends it: its Server is this central server (the host that
        /// the task server reports back to), and a claimed task reads as in progress, a status
        /// the client's enum lacks.
        /// </summary>
        private ScheduledTask ToScheduled(WebTask task)
        {
            if (string.IsNullOrEmpty(task.Server))
                task.Server = _ts.Host;
            var json = JObject.FromObject(task);
            if (task.Status == WebTaskStatus.Claimed)
                json["Status"] = WebTaskStatus.InProgress.ToString();
            return TaskServerState.Convert<ScheduledTask>(json);
        }

        /// <summary>The task types that the task server registered (REST /TaskServer) and did not disable.</summary>
        private IList<string> RegisteredTypes(string server, string processor)
        {
            if (!(_ts.Registration(server, processor) is JObject registration) || !(TaskServerState.Field(registration, "Plugins") is JArray plugins))
                return new List<string>();
            return plugins.Cast<JObject>().Where(p => !((bool?)TaskServerState.Field(p, "Disabled") ?? false)).Select(p => (string)TaskServerState.Field(p, "Type")).ToList();
        }

        ScheduledTask[] ITaskService.RequestTasks(string serviceToken, string server, string name)
        {
            Check(serviceToken);
            lock (State.Lock)
            {
                var types = RegisteredTypes(server, name);
                return State.Tasks.Where(t => t.Status == WebTaskStatus.New && t.ChildTasks.Count == 0
                        && types.Any(type => string.Equals(type, t.TypeName, StringComparison.OrdinalIgnoreCase)))
                    .OrderByDescending(t => t.Priority).ThenBy(t => t.Id)
                    .Select(ToScheduled).ToArray();
            }
        }

        ScheduledTask[] ITaskService.RequestTasksWithSecurityContext(string serviceToken, string server, string processorName, string securityContextName, string userName)
            => Self.RequestTasks(serviceToken, server, processorName);

        ScheduledTask[] ITaskService.RequestMyTasks(string serviceToken, string server, string name)
        {
            Check(serviceToken);
            lock (State.Lock)
                return State.Tasks.Where(t => (t.Status == WebTaskStatus.Claimed || t.Status == WebTaskStatus.InProgress)
                        && _ts.ClaimedBy.TryGetValue(t.Id, out var by) && string.Equals(by, server, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(t.Processor, name, StringComparison.OrdinalIgnoreCase))
                    .Select(ToScheduled).ToArray();
        }

        int[] ITaskService.ClaimTasks(string serviceToken, string server, string name, int processId, int[] taskIds)
            => Self.ClaimTasks2(serviceToken, server, name, processId, null, taskIds);

        /// <summary>Grants the tasks that are still new; those another server took meanwhile are left out.</summary>
        int[] ITaskService.ClaimTasks2(string serviceToken, string server, string name, int processId, string journalFile, int[] taskIds)
        {
            Check(serviceToken);
            var granted = new List<int>();
            lock (State.Lock)
            {
                foreach (var id in taskIds ?? new int[0])
                {
                    var task = _ts.Task(id);
                    if (task == null || task.Status != WebTaskStatus.New)
                        continue;
                    task.Status = WebTaskStatus.Claimed;
                    _ts.ClaimedBy[id] = server;
                    task.Processor = name;
                    task.TaskProcessId = processId;
                    task.LogFile = journalFile;
                    granted.Add(id);
                }
            }
            foreach (var id in granted)
                Claimed?.Invoke(id);
            return granted.ToArray();
        }

        /// <summary>Moves a task on when its status allows it, keeping what the task server reports about it.</summary>
        private bool Move(string serviceToken, int id, WebTaskStatus to, ScheduledTask reported, params WebTaskStatus[] from)
        {
            Check(serviceToken);
            lock (State.Lock)
            {
                var task = _ts.Task(id);
                if (task == null || !from.Contains(task.Status))
                    return false;
                if (reported != null)
                {
                    task.ErrorMessage = reported.ErrorMessage;
                    task.ErrorType = reported.ErrorType.HasValue ? (TaskErrorType?)Enum.Parse(typeof(TaskErrorType), reported.ErrorType.Value.ToString()) : null;
                    task.OutputFiles = (reported.OutputFiles ?? new string[0]).ToList();
                    task.CreateActivity = reported.CreateActivity;
                    task.ActivityMessage = reported.ActivityMessage;
                    task.ActivityURL = reported.ActivityURL;
                    task.FileLoadTime = reported.FileLoadTime;
                }
                task.Status = to;
                if (to == WebTaskStatus.InProgress)
                    task.DateStarted = DateTime.UtcNow;
                else if (to != WebTaskStatus.New)
                    task.DateCompleted = DateTime.UtcNow;
                return true;
            }
        }

        bool ITaskService.SetTaskInProgress(string serviceToken, ScheduledTask task)
            => Move(serviceToken, task.Id, WebTaskStatus.InProgress, task, WebTaskStatus.Claimed, WebTaskStatus.InProgress);

        bool ITaskService.SetTaskCompleted(string serviceToken, ScheduledTask task)
            => Move(serviceToken, task.Id, WebTaskStatus.Completed, task, WebTaskStatus.Claimed, WebTaskStatus.InProgress);

        bool ITaskService.SetTaskErrored(string serviceToken, ScheduledTask task)
            => Move(serviceToken, task.Id, WebTaskStatus.Error, task, WebTaskStatus.Claimed, WebTaskStatus.InProgress);

        bool ITaskService.SetTaskKilled(string serviceToken, int taskId)
            => Move(serviceToken, taskId, WebTaskStatus.Killed, null, WebTaskStatus.New, WebTaskStatus.Claimed, WebTaskStatus.InProgress);

        bool ITaskService.SetTaskSkipped(string serviceToken, int taskId)
            => Move(serviceToken, taskId, WebTaskStatus.Skipped, null, WebTaskStatus.New, WebTaskStatus.Claimed, WebTaskStatus.InProgress);

        bool ITaskService.ResetTaskToNew(string serviceToken, int taskId)
            => Move(serviceToken, taskId, WebTaskStatus.New, null, WebTaskStatus.Claimed, WebTaskStatus.InProgress);

        void ITaskService.LogTaskAction(string serviceToken, int taskId, TaskLog[] logEntries)
        {
            Check(serviceToken);
            lock (State.Lock)
            {
                var task = _ts.Task(taskId) ?? throw new FaultException("Unknown task " + taskId);
                task.Logs = task.Logs ?? new List<WebTaskEventLog>();
                task.Logs.AddRange((logEntries ?? new TaskLog[0]).Select(l => new WebTaskEventLog { DateCreated = l.DateCreated, LogEntry = l.LogEntry }));
            }
        }

        ScheduledTask ITaskService.GetTaskStatusDetailed(string serviceToken, int taskId)
        {
            Check(serviceToken);
            lock (State.Lock)
            {
                var task = _ts.Task(taskId);
                return task == null ? null : ToScheduled(task);
            }
        }

        TaskParameterSet ITaskService.LookupPostAction(string serviceToken, int taskId)
        {
            Check(serviceToken);
            lock (State.Lock)
                return _ts.PostActions.TryGetValue(taskId, out var action) ? TaskServerState.Convert<TaskParameterSet>(action) : null;
        }

        UploadFileResponse ITaskService.UploadFile(UploadFileRequest request)
        {
            Check(request.serviceToken);
            lock (State.Lock)
                _ts.Store(request.uploadDestination.ToString(), request.location, request.fileContents ?? new byte[0]);
            return new UploadFileResponse();
        }

        void ITaskService.CleanFileFolder(string serviceToken, UploadDestination uploadDestination, string location)
        {
            Check(serviceToken);
            var relative = (location ?? "").Replace('\\', '/').Trim('/');
            if (relative.Length == 0 || relative.Split('/').Any(p => p == ".."))
                throw new FaultException("Invalid folder: " + location);
            var folder = Path.Combine(_ts.ArtifactFolder, uploadDestination.ToString(), relative);
            lock (State.Lock)
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
        }

        string[] ITaskService.GetProjectOffices(string serviceToken)
        {
            Check(serviceToken);
            return State.Projects.Select(p => p.Office).Where(o => !string.IsNullOrEmpty(o)).Distinct().ToArray();
        }

        /// <summary>The paper sizes that print tasks may ask for (ISO A and US sizes).</summary>
        PaperSizeData[] ITaskService.GetAllPaperSizes(string serviceToken)
        {
            Check(serviceToken);
            PaperSizeData Size(string name, double width, double height, string unit) => new PaperSizeData { Name = name, Width = width, Height = height, Unit = unit };
            return new[]
            {
                Size("A4", 210, 297, "mm"), Size("A3", 297, 420, "mm"), Size("A2", 420, 594, "mm"), Size("A1", 594, 841, "mm"), Size("A0", 841, 1189, "mm"),
                Size("Letter", 8.5, 11, "in"), Size("Tabloid", 11, 17, "in"), Size("ARCH D", 24, 36, "in"),
            };
        }

        void ITaskService.UpdateTaskServerStatus(string serviceToken, string server, string name, string upgradeStatus)
            => Update(serviceToken, server, name, r => r["Status"] = upgradeStatus);

        void ITaskService.UpdateVersion(string serviceToken, string server, string name, string clarityVersion, string updateVersion)
            => Update(serviceToken, server, name, r => { r["ClarityVersion"] = clarityVersion; r["UpdateVersion"] = updateVersion; });

        private void Update(string serviceToken, string server, string name, Action<JObject> change)
        {
            Check(serviceToken);
            lock (State.Lock)
            {
                var registration = _ts.Registration(server, name) ?? throw new FaultException($"The task server {server}/{name} is not registered.");
                change(registration);
            }
        }

        bool ITaskService.CheckIn(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, TaskDefinition[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions) => throw Unserved("CheckIn");
        System.Threading.Tasks.Task<bool> ITaskService.CheckInAsync(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, TaskDefinition[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions) => System.Threading.Tasks.Task.FromResult(Self.CheckIn(serviceToken, server, name, clarityVersion, updateVersion, otherInfo, pluginsSupported, maxProcesses, maxMemoryUsage, allowMultipleWinSessions));
        System.Threading.Tasks.Task ITaskService.UpdateTaskServerStatusAsync(string serviceToken, string server, string name, string upgradeStatus) { Self.UpdateTaskServerStatus(serviceToken, server, name, upgradeStatus); return System.Threading.Tasks.Task.CompletedTask; }
        System.Threading.Tasks.Task ITaskService.UpdateVersionAsync(string serviceToken, string server, string name, string clarityVersion, string updateVersion) { Self.UpdateVersion(serviceToken, server, name, clarityVersion, updateVersion); return System.Threading.Tasks.Task.CompletedTask; }
        bool ITaskService.CheckOut(string serviceToken, string server, string name) => throw Unserved("CheckOut");
        System.Threading.Tasks.Task<bool> ITaskService.CheckOutAsync(string serviceToken, string server, string name) => System.Threading.Tasks.Task.FromResult(Self.CheckOut(serviceToken, server, name));
        TaskDefinition[] ITaskService.LookupProcessorCapabilities(string serviceToken, string server, string name) => throw Unserved("LookupProcessorCapabilities");
        System.Threading.Tasks.Task<TaskDefinition[]> ITaskService.LookupProcessorCapabilitiesAsync(string serviceToken, string server, string name) => System.Threading.Tasks.Task.FromResult(Self.LookupProcessorCapabilities(serviceToken, server, name));
        GetProjectModelTaskSchedulesResponse ITaskService.GetProjectModelTaskSchedules(GetProjectModelTaskSchedulesRequest request) => throw Unserved("GetProjectModelTaskSchedules");
        System.Threading.Tasks.Task<GetProjectModelTaskSchedulesResponse> ITaskService.GetProjectModelTaskSchedulesAsync(GetProjectModelTaskSchedulesRequest request) => System.Threading.Tasks.Task.FromResult(Self.GetProjectModelTaskSchedules(request));
        GetModelProjectResponse ITaskService.GetModelProject(GetModelProjectRequest request) => throw Unserved("GetModelProject");
        System.Threading.Tasks.Task<GetModelProjectResponse> ITaskService.GetModelProjectAsync(GetModelProjectRequest request) => System.Threading.Tasks.Task.FromResult(Self.GetModelProject(request));
        DoesModelExistInProjectResponse ITaskService.DoesModelExistInProject(DoesModelExistInProjectRequest request) => throw Unserved("DoesModelExistInProject");
        System.Threading.Tasks.Task<DoesModelExistInProjectResponse> ITaskService.DoesModelExistInProjectAsync(DoesModelExistInProjectRequest request) => System.Threading.Tasks.Task.FromResult(Self.DoesModelExistInProject(request));
        GetProjectTaskSchedulesResponse ITaskService.GetProjectTaskSchedules(GetProjectTaskSchedulesRequest request) => throw Unserved("GetProjectTaskSchedules");
        System.Threading.Tasks.Task<GetProjectTaskSchedulesResponse> ITaskService.GetProjectTaskSchedulesAsync(GetProjectTaskSchedulesRequest request) => System.Threading.Tasks.Task.FromResult(Self.GetProjectTaskSchedules(request));
        CreateProjectTaskResponse ITaskService.CreateProjectTask(CreateProjectTaskRequest request) => throw Unserved("CreateProjectTask");
        System.Threading.Tasks.Task<CreateProjectTaskResponse> ITaskService.CreateProjectTaskAsync(CreateProjectTaskRequest request) => System.Threading.Tasks.Task.FromResult(Self.CreateProjectTask(request));
        CreateProjectFileTaskResponse ITaskService.CreateProjectFileTask(CreateProjectFileTaskRequest request) => throw Unserved("CreateProjectFileTask");
        System.Threading.Tasks.Task<CreateProjectFileTaskResponse> ITaskService.CreateProjectFileTaskAsync(CreateProjectFileTaskRequest request) => System.Threading.Tasks.Task.FromResult(Self.CreateProjectFileTask(request));
        System.Threading.Tasks.Task<ScheduledTask[]> ITaskService.RequestTasksAsync(string serviceToken, string server, string name) => System.Threading.Tasks.Task.FromResult(Self.RequestTasks(serviceToken, server, name));
        System.Threading.Tasks.Task<ScheduledTask[]> ITaskService.RequestTasksWithSecurityContextAsync(string serviceToken, string server, string processorName, string securityContextName, string userName) => System.Threading.Tasks.Task.FromResult(Self.RequestTasksWithSecurityContext(serviceToken, server, processorName, securityContextName, userName));
        System.Threading.Tasks.Task<ScheduledTask[]> ITaskService.RequestMyTasksAsync(string serviceToken, string server, string name) => System.Threading.Tasks.Task.FromResult(Self.RequestMyTasks(serviceToken, server, name));
        System.Threading.Tasks.Task<int[]> ITaskService.ClaimTasksAsync(string serviceToken, string server, string name, int processId, int[] taskIds) => System.Threading.Tasks.Task.FromResult(Self.ClaimTasks(serviceToken, server, name, processId, taskIds));
        System.Threading.Tasks.Task<int[]> ITaskService.ClaimTasks2Async(string serviceToken, string server, string name, int processId, string journalFile, int[] taskIds) => System.Threading.Tasks.Task.FromResult(Self.ClaimTasks2(serviceToken, server, name, processId, journalFile, taskIds));
        System.Threading.Tasks.Task<bool> ITaskService.SetTaskInProgressAsync(string serviceToken, ScheduledTask task) => System.Threading.Tasks.Task.FromResult(Self.SetTaskInProgress(serviceToken, task));
        System.Threading.Tasks.Task<bool> ITaskService.SetTaskCompletedAsync(string serviceToken, ScheduledTask task) => System.Threading.Tasks.Task.FromResult(Self.SetTaskCompleted(serviceToken, task));
        bool ITaskService.SetCloudTaskCompleted(string serviceToken, ScheduledTask task, float externalJobTime, string externalJobData) => throw Unserved("SetCloudTaskCompleted");
        System.Threading.Tasks.Task<bool> ITaskService.SetCloudTaskCompletedAsync(string serviceToken, ScheduledTask task, float externalJobTime, string externalJobData) => System.Threading.Tasks.Task.FromResult(Self.SetCloudTaskCompleted(serviceToken, task, externalJobTime, externalJobData));
        System.Threading.Tasks.Task<bool> ITaskService.SetTaskErroredAsync(string serviceToken, ScheduledTask task) => System.Threading.Tasks.Task.FromResult(Self.SetTaskErrored(serviceToken, task));
        bool ITaskService.SetCloudTaskErrored(string serviceToken, ScheduledTask task, float externalJobTime, string externalJobData) => throw Unserved("SetCloudTaskErrored");
        System.Threading.Tasks.Task<bool> ITaskService.SetCloudTaskErroredAsync(string serviceToken, ScheduledTask task, float externalJobTime, string externalJobData) => System.Threading.Tasks.Task.FromResult(Self.SetCloudTaskErrored(serviceToken, task, externalJobTime, externalJobData));
        System.Threading.Tasks.Task<bool> ITaskService.SetTaskKilledAsync(string serviceToken, int taskId) => System.Threading.Tasks.Task.FromResult(Self.SetTaskKilled(serviceToken, taskId));
        System.Threading.Tasks.Task<bool> ITaskService.SetTaskSkippedAsync(string serviceToken, int taskId) => System.Threading.Tasks.Task.FromResult(Self.SetTaskSkipped(serviceToken, taskId));
        System.Threading.Tasks.Task<bool> ITaskService.ResetTaskToNewAsync(string serviceToken, int taskId) => System.Threading.Tasks.Task.FromResult(Self.ResetTaskToNew(serviceToken, taskId));
        System.Threading.Tasks.Task ITaskService.LogTaskActionAsync(string serviceToken, int taskId, TaskLog[] logEntries) { Self.LogTaskAction(serviceToken, taskId, logEntries); return System.Threading.Tasks.Task.CompletedTask; }
        void ITaskService.SetRevitServerModelPriority(string serviceToken, string projectExternalId, string path, int priority) => throw Unserved("SetRevitServerModelPriority");
        System.Threading.Tasks.Task ITaskService.SetRevitServerModelPriorityAsync(string serviceToken, string projectExternalId, string path, int priority) { Self.SetRevitServerModelPriority(serviceToken, projectExternalId, path, priority); return System.Threading.Tasks.Task.CompletedTask; }
        string ITaskService.GetRevitServerModelURN(string serviceToken, string projectExternalId, string path) => throw Unserved("GetRevitServerModelURN");
        System.Threading.Tasks.Task<string> ITaskService.GetRevitServerModelURNAsync(string serviceToken, string projectExternalId, string path) => System.Threading.Tasks.Task.FromResult(Self.GetRevitServerModelURN(serviceToken, projectExternalId, path));
        void ITaskService.SetRevitServerModelURN(string serviceToken, string projectExternalId, string path, string URN) => throw Unserved("SetRevitServerModelURN");
        System.Threading.Tasks.Task ITaskService.SetRevitServerModelURNAsync(string serviceToken, string projectExternalId, string path, string URN) { Self.SetRevitServerModelURN(serviceToken, projectExternalId, path, URN); return System.Threading.Tasks.Task.CompletedTask; }
        System.Threading.Tasks.Task<UploadFileResponse> ITaskService.UploadFileAsync(UploadFileRequest request) => System.Threading.Tasks.Task.FromResult(Self.UploadFile(request));
        System.Threading.Tasks.Task<string[]> ITaskService.GetProjectOfficesAsync(string serviceToken) => System.Threading.Tasks.Task.FromResult(Self.GetProjectOffices(serviceToken));
        System.Threading.Tasks.Task ITaskService.CleanFileFolderAsync(string serviceToken, UploadDestination uploadDestination, string location) { Self.CleanFileFolder(serviceToken, uploadDestination, location); return System.Threading.Tasks.Task.CompletedTask; }
        System.Threading.Tasks.Task<ScheduledTask> ITaskService.GetTaskStatusDetailedAsync(string serviceToken, int taskId) => System.Threading.Tasks.Task.FromResult(Self.GetTaskStatusDetailed(serviceToken, taskId));
        System.Threading.Tasks.Task<TaskParameterSet> ITaskService.LookupPostActionAsync(string serviceToken, int taskId) => System.Threading.Tasks.Task.FromResult(Self.LookupPostAction(serviceToken, taskId));
        System.Threading.Tasks.Task<PaperSizeData[]> ITaskService.GetAllPaperSizesAsync(string serviceToken) => System.Threading.Tasks.Task.FromResult(Self.GetAllPaperSizes(serviceToken));
        SendEmailResponse ITaskService.SendEmail(SendEmailRequest request) => throw Unserved("SendEmail");
        System.Threading.Tasks.Task<SendEmailResponse> ITaskService.SendEmailAsync(SendEmailRequest request) => System.Threading.Tasks.Task.FromResult(Self.SendEmail(request));
    }
}
