namespace Clarity.DistributedTasks.TaskService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class TaskServiceClient : System.ServiceModel.ClientBase<ITaskService>, ITaskService {
        
        public TaskServiceClient() {
        }
        
        public TaskServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public TaskServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TaskServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TaskServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool CheckIn(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, TaskDefinition[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions) {
            return base.Channel.CheckIn(serviceToken, server, name, clarityVersion, updateVersion, otherInfo, pluginsSupported, maxProcesses, maxMemoryUsage, allowMultipleWinSessions);
        }
        
        public System.Threading.Tasks.Task<bool> CheckInAsync(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, TaskDefinition[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions) {
            return base.Channel.CheckInAsync(serviceToken, server, name, clarityVersion, updateVersion, otherInfo, pluginsSupported, maxProcesses, maxMemoryUsage, allowMultipleWinSessions);
        }
        
        public void UpdateTaskServerStatus(string serviceToken, string server, string name, string upgradeStatus) {
            base.Channel.UpdateTaskServerStatus(serviceToken, server, name, upgradeStatus);
        }
        
        public System.Threading.Tasks.Task UpdateTaskServerStatusAsync(string serviceToken, string server, string name, string upgradeStatus) {
            return base.Channel.UpdateTaskServerStatusAsync(serviceToken, server, name, upgradeStatus);
        }
        
        public void UpdateVersion(string serviceToken, string server, string name, string clarityVersion, string updateVersion1) {
            base.Channel.UpdateVersion(serviceToken, server, name, clarityVersion, updateVersion1);
        }
        
        public System.Threading.Tasks.Task UpdateVersionAsync(string serviceToken, string server, string name, string clarityVersion, string updateVersion) {
            return base.Channel.UpdateVersionAsync(serviceToken, server, name, clarityVersion, updateVersion);
        }
        
        public bool CheckOut(string serviceToken, string server, string name) {
            return base.Channel.CheckOut(serviceToken, server, name);
        }
        
        public System.Threading.Tasks.Task<bool> CheckOutAsync(string serviceToken, string server, string name) {
            return base.Channel.CheckOutAsync(serviceToken, server, name);
        }
        
        public TaskDefinition[] LookupProcessorCapabilities(string serviceToken, string server, string name) {
            return base.Channel.LookupProcessorCapabilities(serviceToken, server, name);
        }
        
        public System.Threading.Tasks.Task<TaskDefinition[]> LookupProcessorCapabilitiesAsync(string serviceToken, string server, string name) {
            return base.Channel.LookupProcessorCapabilitiesAsync(serviceToken, server, name);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProjectModelTaskSchedulesResponse Clarity.DistributedTasks.TaskService.ITaskService.GetProjectModelTaskSchedules(GetProjectModelTaskSchedulesRequest request) {
            return base.Channel.GetProjectModelTaskSchedules(request);
        }
        
        public ProjectItem[] GetProjectModelTaskSchedules(ServiceAuthHeader ClarityServiceHeader, string projectIdentifier) {
            GetProjectModelTaskSchedulesRequest inValue = new GetProjectModelTaskSchedulesRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectIdentifier = projectIdentifier;
            GetProjectModelTaskSchedulesResponse retVal = ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).GetProjectModelTaskSchedules(inValue);
            return retVal.GetProjectModelTaskSchedulesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProjectModelTaskSchedulesResponse> Clarity.DistributedTasks.TaskService.ITaskService.GetProjectModelTaskSchedulesAsync(GetProjectModelTaskSchedulesRequest request) {
            return base.Channel.GetProjectModelTaskSchedulesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetProjectModelTaskSchedulesResponse> GetProjectModelTaskSchedulesAsync(ServiceAuthHeader ClarityServiceHeader, string projectIdentifier) {
            GetProjectModelTaskSchedulesRequest inValue = new GetProjectModelTaskSchedulesRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectIdentifier = projectIdentifier;
            return ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).GetProjectModelTaskSchedulesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetModelProjectResponse Clarity.DistributedTasks.TaskService.ITaskService.GetModelProject(GetModelProjectRequest request) {
            return base.Channel.GetModelProject(request);
        }
        
        public string GetModelProject(ServiceAuthHeader ClarityServiceHeader, string modelIdentifier) {
            GetModelProjectRequest inValue = new GetModelProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.modelIdentifier = modelIdentifier;
            GetModelProjectResponse retVal = ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).GetModelProject(inValue);
            return retVal.GetModelProjectResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetModelProjectResponse> Clarity.DistributedTasks.TaskService.ITaskService.GetModelProjectAsync(GetModelProjectRequest request) {
            return base.Channel.GetModelProjectAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetModelProjectResponse> GetModelProjectAsync(ServiceAuthHeader ClarityServiceHeader, string modelIdentifier) {
            GetModelProjectRequest inValue = new GetModelProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.modelIdentifier = modelIdentifier;
            return ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).GetModelProjectAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DoesModelExistInProjectResponse Clarity.DistributedTasks.TaskService.ITaskService.DoesModelExistInProject(DoesModelExistInProjectRequest request) {
            return base.Channel.DoesModelExistInProject(request);
        }
        
        public bool DoesModelExistInProject(ServiceAuthHeader ClarityServiceHeader, string modelIdentifier) {
            DoesModelExistInProjectRequest inValue = new DoesModelExistInProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.modelIdentifier = modelIdentifier;
            DoesModelExistInProjectResponse retVal = ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).DoesModelExistInProject(inValue);
            return retVal.DoesModelExistInProjectResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DoesModelExistInProjectResponse> Clarity.DistributedTasks.TaskService.ITaskService.DoesModelExistInProjectAsync(DoesModelExistInProjectRequest request) {
            return base.Channel.DoesModelExistInProjectAsync(request);
        }
        
        public System.Threading.Tasks.Task<DoesModelExistInProjectResponse> DoesModelExistInProjectAsync(ServiceAuthHeader ClarityServiceHeader, string modelIdentifier) {
            DoesModelExistInProjectRequest inValue = new DoesModelExistInProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.modelIdentifier = modelIdentifier;
            return ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).DoesModelExistInProjectAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProjectTaskSchedulesResponse Clarity.DistributedTasks.TaskService.ITaskService.GetProjectTaskSchedules(GetProjectTaskSchedulesRequest request) {
            return base.Channel.GetProjectTaskSchedules(request);
        }
        
        public ProjectItem[] GetProjectTaskSchedules(ServiceAuthHeader ClarityServiceHeader, string projectName) {
            GetProjectTaskSchedulesRequest inValue = new GetProjectTaskSchedulesRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectName = projectName;
            GetProjectTaskSchedulesResponse retVal = ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).GetProjectTaskSchedules(inValue);
            return retVal.GetProjectTaskSchedulesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProjectTaskSchedulesResponse> Clarity.DistributedTasks.TaskService.ITaskService.GetProjectTaskSchedulesAsync(GetProjectTaskSchedulesRequest request) {
            return base.Channel.GetProjectTaskSchedulesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetProjectTaskSchedulesResponse> GetProjectTaskSchedulesAsync(ServiceAuthHeader ClarityServiceHeader, string projectName) {
            GetProjectTaskSchedulesRequest inValue = new GetProjectTaskSchedulesRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectName = projectName;
            return ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).GetProjectTaskSchedulesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateProjectTaskResponse Clarity.DistributedTasks.TaskService.ITaskService.CreateProjectTask(CreateProjectTaskRequest request) {
            return base.Channel.CreateProjectTask(request);
        }
        
        public int CreateProjectTask(ServiceAuthHeader ClarityServiceHeader, int taskScheduleId) {
            CreateProjectTaskRequest inValue = new CreateProjectTaskRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.taskScheduleId = taskScheduleId;
            CreateProjectTaskResponse retVal = ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).CreateProjectTask(inValue);
            return retVal.CreateProjectTaskResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateProjectTaskResponse> Clarity.DistributedTasks.TaskService.ITaskService.CreateProjectTaskAsync(CreateProjectTaskRequest request) {
            return base.Channel.CreateProjectTaskAsync(request);
        }
        
        public System.Threading.Tasks.Task<CreateProjectTaskResponse> CreateProjectTaskAsync(ServiceAuthHeader ClarityServiceHeader, int taskScheduleId) {
            CreateProjectTaskRequest inValue = new CreateProjectTaskRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.taskScheduleId = taskScheduleId;
            return ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).CreateProjectTaskAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateProjectFileTaskResponse Clarity.DistributedTasks.TaskService.ITaskService.CreateProjectFileTask(CreateProjectFileTaskRequest request) {
            return base.Channel.CreateProjectFileTask(request);
        }
        
        public int CreateProjectFileTask(ServiceAuthHeader ClarityServiceHeader, int taskScheduleId, string modelName, TaskParameterData[] overrideParams) {
            CreateProjectFileTaskRequest inValue = new CreateProjectFileTaskRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.taskScheduleId = taskScheduleId;
            inValue.modelName = modelName;
            inValue.overrideParams = overrideParams;
            CreateProjectFileTaskResponse retVal = ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).CreateProjectFileTask(inValue);
            return retVal.CreateProjectFileTaskResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateProjectFileTaskResponse> Clarity.DistributedTasks.TaskService.ITaskService.CreateProjectFileTaskAsync(CreateProjectFileTaskRequest request) {
            return base.Channel.CreateProjectFileTaskAsync(request);
        }
        
        public System.Threading.Tasks.Task<CreateProjectFileTaskResponse> CreateProjectFileTaskAsync(ServiceAuthHeader ClarityServiceHeader, int taskScheduleId, string modelName, TaskParameterData[] overrideParams) {
            CreateProjectFileTaskRequest inValue = new CreateProjectFileTaskRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.taskScheduleId = taskScheduleId;
            inValue.modelName = modelName;
            inValue.overrideParams = overrideParams;
            return ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).CreateProjectFileTaskAsync(inValue);
        }
        
        public ScheduledTask[] RequestTasks(string serviceToken, string server, string name) {
            return base.Channel.RequestTasks(serviceToken, server, name);
        }
        
        public System.Threading.Tasks.Task<ScheduledTask[]> RequestTasksAsync(string serviceToken, string server, string name) {
            return base.Channel.RequestTasksAsync(serviceToken, server, name);
        }
        
        public ScheduledTask[] RequestTasksWithSecurityContext(string serviceToken, string server, string processorName, string securityContextName, string userName) {
            return base.Channel.RequestTasksWithSecurityContext(serviceToken, server, processorName, securityContextName, userName);
        }
        
        public System.Threading.Tasks.Task<ScheduledTask[]> RequestTasksWithSecurityContextAsync(string serviceToken, string server, string processorName, string securityContextName, string userName) {
            return base.Channel.RequestTasksWithSecurityContextAsync(serviceToken, server, processorName, securityContextName, userName);
        }
        
        public ScheduledTask[] RequestMyTasks(string serviceToken, string server, string name) {
            return base.Channel.RequestMyTasks(serviceToken, server, name);
        }
        
        public System.Threading.Tasks.Task<ScheduledTask[]> RequestMyTasksAsync(string serviceToken, string server, string name) {
            return base.Channel.RequestMyTasksAsync(serviceToken, server, name);
        }
        
        public int[] ClaimTasks(string serviceToken, string server, string name, int processId, int[] taskIds) {
            return base.Channel.ClaimTasks(serviceToken, server, name, processId, taskIds);
        }
        
        public System.Threading.Tasks.Task<int[]> ClaimTasksAsync(string serviceToken, string server, string name, int processId, int[] taskIds) {
            return base.Channel.ClaimTasksAsync(serviceToken, server, name, processId, taskIds);
        }
        
        public int[] ClaimTasks2(string serviceToken, string server, string name, int processId, string journalFile, int[] taskIds) {
            return base.Channel.ClaimTasks2(serviceToken, server, name, processId, journalFile, taskIds);
        }
        
        public System.Threading.Tasks.Task<int[]> ClaimTasks2Async(string serviceToken, string server, string name, int processId, string journalFile, int[] taskIds) {
            return base.Channel.ClaimTasks2Async(serviceToken, server, name, processId, journalFile, taskIds);
        }
        
        public bool SetTaskInProgress(string serviceToken, ScheduledTask task) {
            return base.Channel.SetTaskInProgress(serviceToken, task);
        }
        
        public System.Threading.Tasks.Task<bool> SetTaskInProgressAsync(string serviceToken, ScheduledTask task) {
            return base.Channel.SetTaskInProgressAsync(serviceToken, task);
        }
        
        public bool SetTaskCompleted(string serviceToken, ScheduledTask task) {
            return base.Channel.SetTaskCompleted(serviceToken, task);
        }
        
        public System.Threading.Tasks.Task<bool> SetTaskCompletedAsync(string serviceToken, ScheduledTask task) {
            return base.Channel.SetTaskCompletedAsync(serviceToken, task);
        }
        
        public bool SetCloudTaskCompleted(string serviceToken, ScheduledTask task, float externalJobTime, string externalJobData) {
            return base.Channel.SetCloudTaskCompleted(serviceToken, task, externalJobTime, externalJobData);
        }
        
        public System.Threading.Tasks.Task<bool> SetCloudTaskCompletedAsync(string serviceToken, ScheduledTask task, float externalJobTime, string externalJobData) {
            return base.Channel.SetCloudTaskCompletedAsync(serviceToken, task, externalJobTime, externalJobData);
        }
        
        public bool SetTaskErrored(string serviceToken, ScheduledTask task) {
            return base.Channel.SetTaskErrored(serviceToken, task);
        }
        
        public System.Threading.Tasks.Task<bool> SetTaskErroredAsync(string serviceToken, ScheduledTask task) {
            return base.Channel.SetTaskErroredAsync(serviceToken, task);
        }
        
        public bool SetCloudTaskErrored(string serviceToken, ScheduledTask task, float externalJobTime, string externalJobData) {
            return base.Channel.SetCloudTaskErrored(serviceToken, task, externalJobTime, externalJobData);
        }
        
        public System.Threading.Tasks.Task<bool> SetCloudTaskErroredAsync(string serviceToken, ScheduledTask task, float externalJobTime, string externalJobData) {
            return base.Channel.SetCloudTaskErroredAsync(serviceToken, task, externalJobTime, externalJobData);
        }
        
        public bool SetTaskKilled(string serviceToken, int taskId) {
            return base.Channel.SetTaskKilled(serviceToken, taskId);
        }
        
        public System.Threading.Tasks.Task<bool> SetTaskKilledAsync(string serviceToken, int taskId) {
            return base.Channel.SetTaskKilledAsync(serviceToken, taskId);
        }
        
        public bool SetTaskSkipped(string serviceToken, int taskId) {
            return base.Channel.SetTaskSkipped(serviceToken, taskId);
        }
        
        public System.Threading.Tasks.Task<bool> SetTaskSkippedAsync(string serviceToken, int taskId) {
            return base.Channel.SetTaskSkippedAsync(serviceToken, taskId);
        }
        
        public bool ResetTaskToNew(string serviceToken, int taskId) {
            return base.Channel.ResetTaskToNew(serviceToken, taskId);
        }
        
        public System.Threading.Tasks.Task<bool> ResetTaskToNewAsync(string serviceToken, int taskId) {
            return base.Channel.ResetTaskToNewAsync(serviceToken, taskId);
        }
        
        public void LogTaskAction(string serviceToken, int taskId, TaskLog[] logEntries) {
            base.Channel.LogTaskAction(serviceToken, taskId, logEntries);
        }
        
        public System.Threading.Tasks.Task LogTaskActionAsync(string serviceToken, int taskId, TaskLog[] logEntries) {
            return base.Channel.LogTaskActionAsync(serviceToken, taskId, logEntries);
        }
        
        public void SetRevitServerModelPriority(string serviceToken, string projectExternalId, string path, int priority) {
            base.Channel.SetRevitServerModelPriority(serviceToken, projectExternalId, path, priority);
        }
        
        public System.Threading.Tasks.Task SetRevitServerModelPriorityAsync(string serviceToken, string projectExternalId, string path, int priority) {
            return base.Channel.SetRevitServerModelPriorityAsync(serviceToken, projectExternalId, path, priority);
        }
        
        public string GetRevitServerModelURN(string serviceToken, string projectExternalId, string path) {
            return base.Channel.GetRevitServerModelURN(serviceToken, projectExternalId, path);
        }
        
        public System.Threading.Tasks.Task<string> GetRevitServerModelURNAsync(string serviceToken, string projectExternalId, string path) {
            return base.Channel.GetRevitServerModelURNAsync(serviceToken, projectExternalId, path);
        }
        
        public void SetRevitServerModelURN(string serviceToken, string projectExternalId, string path, string URN) {
            base.Channel.SetRevitServerModelURN(serviceToken, projectExternalId, path, URN);
        }
        
        public System.Threading.Tasks.Task SetRevitServerModelURNAsync(string serviceToken, string projectExternalId, string path, string URN) {
            return base.Channel.SetRevitServerModelURNAsync(serviceToken, projectExternalId, path, URN);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadFileResponse Clarity.DistributedTasks.TaskService.ITaskService.UploadFile(UploadFileRequest request) {
            return base.Channel.UploadFile(request);
        }
        
        public void UploadFile(string serviceToken, UploadDestination uploadDestination, byte[] fileContents, string location) {
            UploadFileRequest inValue = new UploadFileRequest();
            inValue.serviceToken = serviceToken;
            inValue.uploadDestination = uploadDestination;
            inValue.fileContents = fileContents;
            inValue.location = location;
            ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).UploadFile(inValue);
        }

        public System.Action<object, System.ComponentModel.AsyncCompletedEventArgs> UploadFileCompleted { get; internal set; }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadFileResponse> Clarity.DistributedTasks.TaskService.ITaskService.UploadFileAsync(UploadFileRequest request) {
            return base.Channel.UploadFileAsync(request);
        }
        
        public System.Threading.Tasks.Task<UploadFileResponse> UploadFileAsync(string serviceToken, UploadDestination uploadDestination, byte[] fileContents, string location) {
            UploadFileRequest inValue = new UploadFileRequest();
            inValue.serviceToken = serviceToken;
            inValue.uploadDestination = uploadDestination;
            inValue.fileContents = fileContents;
            inValue.location = location;
            return ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).UploadFileAsync(inValue);
        }
        
        public string[] GetProjectOffices(string serviceToken) {
            return base.Channel.GetProjectOffices(serviceToken);
        }
        
        public System.Threading.Tasks.Task<string[]> GetProjectOfficesAsync(string serviceToken) {
            return base.Channel.GetProjectOfficesAsync(serviceToken);
        }
        
        public void CleanFileFolder(string serviceToken, UploadDestination uploadDestination, string location) {
            base.Channel.CleanFileFolder(serviceToken, uploadDestination, location);
        }
        
        public System.Threading.Tasks.Task CleanFileFolderAsync(string serviceToken, UploadDestination uploadDestination, string location) {
            return base.Channel.CleanFileFolderAsync(serviceToken, uploadDestination, location);
        }
        
        public ScheduledTask GetTaskStatusDetailed(string serviceToken, int taskId) {
            return base.Channel.GetTaskStatusDetailed(serviceToken, taskId);
        }
        
        public System.Threading.Tasks.Task<ScheduledTask> GetTaskStatusDetailedAsync(string serviceToken, int taskId) {
            return base.Channel.GetTaskStatusDetailedAsync(serviceToken, taskId);
        }
        
        public TaskParameterSet LookupPostAction(string serviceToken, int taskId) {
            return base.Channel.LookupPostAction(serviceToken, taskId);
        }
        
        public System.Threading.Tasks.Task<TaskParameterSet> LookupPostActionAsync(string serviceToken, int taskId) {
            return base.Channel.LookupPostActionAsync(serviceToken, taskId);
        }
        
        public PaperSizeData[] GetAllPaperSizes(string serviceToken) {
            return base.Channel.GetAllPaperSizes(serviceToken);
        }
        
        public System.Threading.Tasks.Task<PaperSizeData[]> GetAllPaperSizesAsync(string serviceToken) {
            return base.Channel.GetAllPaperSizesAsync(serviceToken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SendEmailResponse Clarity.DistributedTasks.TaskService.ITaskService.SendEmail(SendEmailRequest request) {
            return base.Channel.SendEmail(request);
        }
        
        public void SendEmail(ServiceAuthHeader ClarityServiceHeader, string projectId, string recipients, string subject, bool highPriority, string content) {
            SendEmailRequest inValue = new SendEmailRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectId = projectId;
            inValue.recipients = recipients;
            inValue.subject = subject;
            inValue.highPriority = highPriority;
            inValue.content = content;
            ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).SendEmail(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SendEmailResponse> Clarity.DistributedTasks.TaskService.ITaskService.SendEmailAsync(SendEmailRequest request) {
            return base.Channel.SendEmailAsync(request);
        }
        
        public System.Threading.Tasks.Task<SendEmailResponse> SendEmailAsync(ServiceAuthHeader ClarityServiceHeader, string projectId, string recipients, string subject, bool highPriority, string content) {
            SendEmailRequest inValue = new SendEmailRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectId = projectId;
            inValue.recipients = recipients;
            inValue.subject = subject;
            inValue.highPriority = highPriority;
            inValue.content = content;
            return ((Clarity.DistributedTasks.TaskService.ITaskService)(this)).SendEmailAsync(inValue);
        }
    }
}
