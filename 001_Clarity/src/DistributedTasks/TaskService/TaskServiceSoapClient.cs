namespace Clarity.DistributedTasks.TaskService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class TaskServiceSoapClient : System.ServiceModel.ClientBase<TaskServiceSoap>, TaskServiceSoap {
        
        public System.Action<object, System.ComponentModel.AsyncCompletedEventArgs> UploadFileCompleted { get; internal set; }
        
        public TaskServiceSoapClient() {
        }
        
        public TaskServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public TaskServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TaskServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TaskServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool CheckIn(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, Plugin[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions) {
            return base.Channel.CheckIn(serviceToken, server, name, clarityVersion, updateVersion, otherInfo, pluginsSupported, maxProcesses, maxMemoryUsage, allowMultipleWinSessions);
        }
        
        public System.Threading.Tasks.Task<bool> CheckInAsync(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, Plugin[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions) {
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
        
        public Plugin[] LookupProcessorCapabilities(string serviceToken, string server, string name) {
            return base.Channel.LookupProcessorCapabilities(serviceToken, server, name);
        }
        
        public System.Threading.Tasks.Task<Plugin[]> LookupProcessorCapabilitiesAsync(string serviceToken, string server, string name) {
            return base.Channel.LookupProcessorCapabilitiesAsync(serviceToken, server, name);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProjectModelTaskSchedulesResponse TaskServiceSoap.GetProjectModelTaskSchedules(GetProjectModelTaskSchedulesRequest request) {
            return base.Channel.GetProjectModelTaskSchedules(request);
        }
        
        public WebTaskSchedule[] GetProjectModelTaskSchedules(ClarityServiceHeader ClarityServiceHeader, string projectIdentifier) {
            GetProjectModelTaskSchedulesRequest inValue = new GetProjectModelTaskSchedulesRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectIdentifier = projectIdentifier;
            GetProjectModelTaskSchedulesResponse retVal = ((TaskServiceSoap)(this)).GetProjectModelTaskSchedules(inValue);
            return retVal.GetProjectModelTaskSchedulesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProjectModelTaskSchedulesResponse> TaskServiceSoap.GetProjectModelTaskSchedulesAsync(GetProjectModelTaskSchedulesRequest request) {
            return base.Channel.GetProjectModelTaskSchedulesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetProjectModelTaskSchedulesResponse> GetProjectModelTaskSchedulesAsync(ClarityServiceHeader ClarityServiceHeader, string projectIdentifier) {
            GetProjectModelTaskSchedulesRequest inValue = new GetProjectModelTaskSchedulesRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectIdentifier = projectIdentifier;
            return ((TaskServiceSoap)(this)).GetProjectModelTaskSchedulesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetModelProjectResponse TaskServiceSoap.GetModelProject(GetModelProjectRequest request) {
            return base.Channel.GetModelProject(request);
        }
        
        public string GetModelProject(ClarityServiceHeader ClarityServiceHeader, string modelIdentifier) {
            GetModelProjectRequest inValue = new GetModelProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.modelIdentifier = modelIdentifier;
            GetModelProjectResponse retVal = ((TaskServiceSoap)(this)).GetModelProject(inValue);
            return retVal.GetModelProjectResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetModelProjectResponse> TaskServiceSoap.GetModelProjectAsync(GetModelProjectRequest request) {
            return base.Channel.GetModelProjectAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetModelProjectResponse> GetModelProjectAsync(ClarityServiceHeader ClarityServiceHeader, string modelIdentifier) {
            GetModelProjectRequest inValue = new GetModelProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.modelIdentifier = modelIdentifier;
            return ((TaskServiceSoap)(this)).GetModelProjectAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DoesModelExistInProjectResponse TaskServiceSoap.DoesModelExistInProject(DoesModelExistInProjectRequest request) {
            return base.Channel.DoesModelExistInProject(request);
        }
        
        public bool DoesModelExistInProject(ClarityServiceHeader ClarityServiceHeader, string modelIdentifier) {
            DoesModelExistInProjectRequest inValue = new DoesModelExistInProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.modelIdentifier = modelIdentifier;
            DoesModelExistInProjectResponse retVal = ((TaskServiceSoap)(this)).DoesModelExistInProject(inValue);
            return retVal.DoesModelExistInProjectResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DoesModelExistInProjectResponse> TaskServiceSoap.DoesModelExistInProjectAsync(DoesModelExistInProjectRequest request) {
            return base.Channel.DoesModelExistInProjectAsync(request);
        }
        
        public System.Threading.Tasks.Task<DoesModelExistInProjectResponse> DoesModelExistInProjectAsync(ClarityServiceHeader ClarityServiceHeader, string modelIdentifier) {
            DoesModelExistInProjectRequest inValue = new DoesModelExistInProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.modelIdentifier = modelIdentifier;
            return ((TaskServiceSoap)(this)).DoesModelExistInProjectAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProjectTaskSchedulesResponse TaskServiceSoap.GetProjectTaskSchedules(GetProjectTaskSchedulesRequest request) {
            return base.Channel.GetProjectTaskSchedules(request);
        }
        
        public WebTaskSchedule[] GetProjectTaskSchedules(ClarityServiceHeader ClarityServiceHeader, string projectName) {
            GetProjectTaskSchedulesRequest inValue = new GetProjectTaskSchedulesRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectName = projectName;
            GetProjectTaskSchedulesResponse retVal = ((TaskServiceSoap)(this)).GetProjectTaskSchedules(inValue);
            return retVal.GetProjectTaskSchedulesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProjectTaskSchedulesResponse> TaskServiceSoap.GetProjectTaskSchedulesAsync(GetProjectTaskSchedulesRequest request) {
            return base.Channel.GetProjectTaskSchedulesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetProjectTaskSchedulesResponse> GetProjectTaskSchedulesAsync(ClarityServiceHeader ClarityServiceHeader, string projectName) {
            GetProjectTaskSchedulesRequest inValue = new GetProjectTaskSchedulesRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectName = projectName;
            return ((TaskServiceSoap)(this)).GetProjectTaskSchedulesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateProjectTaskResponse TaskServiceSoap.CreateProjectTask(CreateProjectTaskRequest request) {
            return base.Channel.CreateProjectTask(request);
        }
        
        public int CreateProjectTask(ClarityServiceHeader ClarityServiceHeader, int taskScheduleId) {
            CreateProjectTaskRequest inValue = new CreateProjectTaskRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.taskScheduleId = taskScheduleId;
            CreateProjectTaskResponse retVal = ((TaskServiceSoap)(this)).CreateProjectTask(inValue);
            return retVal.CreateProjectTaskResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateProjectTaskResponse> TaskServiceSoap.CreateProjectTaskAsync(CreateProjectTaskRequest request) {
            return base.Channel.CreateProjectTaskAsync(request);
        }
        
        public System.Threading.Tasks.Task<CreateProjectTaskResponse> CreateProjectTaskAsync(ClarityServiceHeader ClarityServiceHeader, int taskScheduleId) {
            CreateProjectTaskRequest inValue = new CreateProjectTaskRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.taskScheduleId = taskScheduleId;
            return ((TaskServiceSoap)(this)).CreateProjectTaskAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateProjectFileTaskResponse TaskServiceSoap.CreateProjectFileTask(CreateProjectFileTaskRequest request) {
            return base.Channel.CreateProjectFileTask(request);
        }
        
        public int CreateProjectFileTask(ClarityServiceHeader ClarityServiceHeader, int taskScheduleId, string modelName, WebTaskParameter[] overrideParams) {
            CreateProjectFileTaskRequest inValue = new CreateProjectFileTaskRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.taskScheduleId = taskScheduleId;
            inValue.modelName = modelName;
            inValue.overrideParams = overrideParams;
            CreateProjectFileTaskResponse retVal = ((TaskServiceSoap)(this)).CreateProjectFileTask(inValue);
            return retVal.CreateProjectFileTaskResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateProjectFileTaskResponse> TaskServiceSoap.CreateProjectFileTaskAsync(CreateProjectFileTaskRequest request) {
            return base.Channel.CreateProjectFileTaskAsync(request);
        }
        
        public System.Threading.Tasks.Task<CreateProjectFileTaskResponse> CreateProjectFileTaskAsync(ClarityServiceHeader ClarityServiceHeader, int taskScheduleId, string modelName, WebTaskParameter[] overrideParams) {
            CreateProjectFileTaskRequest inValue = new CreateProjectFileTaskRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.taskScheduleId = taskScheduleId;
            inValue.modelName = modelName;
            inValue.overrideParams = overrideParams;
            return ((TaskServiceSoap)(this)).CreateProjectFileTaskAsync(inValue);
        }
        
        public WebTask[] RequestTasks(string serviceToken, string server, string name) {
            return base.Channel.RequestTasks(serviceToken, server, name);
        }
        
        public System.Threading.Tasks.Task<WebTask[]> RequestTasksAsync(string serviceToken, string server, string name) {
            return base.Channel.RequestTasksAsync(serviceToken, server, name);
        }
        
        public WebTask[] RequestTasksWithSecurityContext(string serviceToken, string server, string processorName, string securityContextName, string userName) {
            return base.Channel.RequestTasksWithSecurityContext(serviceToken, server, processorName, securityContextName, userName);
        }
        
        public System.Threading.Tasks.Task<WebTask[]> RequestTasksWithSecurityContextAsync(string serviceToken, string server, string processorName, string securityContextName, string userName) {
            return base.Channel.RequestTasksWithSecurityContextAsync(serviceToken, server, processorName, securityContextName, userName);
        }
        
        public WebTask[] RequestMyTasks(string serviceToken, string server, string name) {
            return base.Channel.RequestMyTasks(serviceToken, server, name);
        }
        
        public System.Threading.Tasks.Task<WebTask[]> RequestMyTasksAsync(string serviceToken, string server, string name) {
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
        
        public bool SetTaskInProgress(string serviceToken, WebTask task) {
            return base.Channel.SetTaskInProgress(serviceToken, task);
        }
        
        public System.Threading.Tasks.Task<bool> SetTaskInProgressAsync(string serviceToken, WebTask task) {
            return base.Channel.SetTaskInProgressAsync(serviceToken, task);
        }
        
        public bool SetTaskCompleted(string serviceToken, WebTask task) {
            return base.Channel.SetTaskCompleted(serviceToken, task);
        }
        
        public System.Threading.Tasks.Task<bool> SetTaskCompletedAsync(string serviceToken, WebTask task) {
            return base.Channel.SetTaskCompletedAsync(serviceToken, task);
        }
        
        public bool SetCloudTaskCompleted(string serviceToken, WebTask task, float externalJobTime, string externalJobData) {
            return base.Channel.SetCloudTaskCompleted(serviceToken, task, externalJobTime, externalJobData);
        }
        
        public System.Threading.Tasks.Task<bool> SetCloudTaskCompletedAsync(string serviceToken, WebTask task, float externalJobTime, string externalJobData) {
            return base.Channel.SetCloudTaskCompletedAsync(serviceToken, task, externalJobTime, externalJobData);
        }
        
        public bool SetTaskErrored(string serviceToken, WebTask task) {
            return base.Channel.SetTaskErrored(serviceToken, task);
        }
        
        public System.Threading.Tasks.Task<bool> SetTaskErroredAsync(string serviceToken, WebTask task) {
            return base.Channel.SetTaskErroredAsync(serviceToken, task);
        }
        
        public bool SetCloudTaskErrored(string serviceToken, WebTask task, float externalJobTime, string externalJobData) {
            return base.Channel.SetCloudTaskErrored(serviceToken, task, externalJobTime, externalJobData);
        }
        
        public System.Threading.Tasks.Task<bool> SetCloudTaskErroredAsync(string serviceToken, WebTask task, float externalJobTime, string externalJobData) {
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
        
        public void LogTaskAction(string serviceToken, int taskId, WebTaskEventLog[] logEntries) {
            base.Channel.LogTaskAction(serviceToken, taskId, logEntries);
        }
        
        public System.Threading.Tasks.Task LogTaskActionAsync(string serviceToken, int taskId, WebTaskEventLog[] logEntries) {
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
        UploadFileResponse TaskServiceSoap.UploadFile(UploadFileRequest request) {
            return base.Channel.UploadFile(request);
        }
        
        public void UploadFile(string serviceToken, FileUploadDestination uploadDestination, byte[] fileContents, string location) {
            UploadFileRequest inValue = new UploadFileRequest();
            inValue.serviceToken = serviceToken;
            inValue.uploadDestination = uploadDestination;
            inValue.fileContents = fileContents;
            inValue.location = location;
            ((TaskServiceSoap)(this)).UploadFile(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadFileResponse> TaskServiceSoap.UploadFileAsync(UploadFileRequest request) {
            return base.Channel.UploadFileAsync(request);
        }
        
        public System.Threading.Tasks.Task<UploadFileResponse> UploadFileAsync(string serviceToken, FileUploadDestination uploadDestination, byte[] fileContents, string location) {
            UploadFileRequest inValue = new UploadFileRequest();
            inValue.serviceToken = serviceToken;
            inValue.uploadDestination = uploadDestination;
            inValue.fileContents = fileContents;
            inValue.location = location;
            return ((TaskServiceSoap)(this)).UploadFileAsync(inValue);
        }
        
        public string[] GetProjectOffices(string serviceToken) {
            return base.Channel.GetProjectOffices(serviceToken);
        }
        
        public System.Threading.Tasks.Task<string[]> GetProjectOfficesAsync(string serviceToken) {
            return base.Channel.GetProjectOfficesAsync(serviceToken);
        }
        
        public void CleanFileFolder(string serviceToken, FileUploadDestination uploadDestination, string location) {
            base.Channel.CleanFileFolder(serviceToken, uploadDestination, location);
        }
        
        public System.Threading.Tasks.Task CleanFileFolderAsync(string serviceToken, FileUploadDestination uploadDestination, string location) {
            return base.Channel.CleanFileFolderAsync(serviceToken, uploadDestination, location);
        }
        
        public WebTask GetTaskStatusDetailed(string serviceToken, int taskId) {
            return base.Channel.GetTaskStatusDetailed(serviceToken, taskId);
        }
        
        public System.Threading.Tasks.Task<WebTask> GetTaskStatusDetailedAsync(string serviceToken, int taskId) {
            return base.Channel.GetTaskStatusDetailedAsync(serviceToken, taskId);
        }
        
        public WebTaskPostAction LookupPostAction(string serviceToken, int taskId) {
            return base.Channel.LookupPostAction(serviceToken, taskId);
        }
        
        public System.Threading.Tasks.Task<WebTaskPostAction> LookupPostActionAsync(string serviceToken, int taskId) {
            return base.Channel.LookupPostActionAsync(serviceToken, taskId);
        }
        
        public WebPaperSize[] GetAllPaperSizes(string serviceToken) {
            return base.Channel.GetAllPaperSizes(serviceToken);
        }
        
        public System.Threading.Tasks.Task<WebPaperSize[]> GetAllPaperSizesAsync(string serviceToken) {
            return base.Channel.GetAllPaperSizesAsync(serviceToken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SendEmailResponse TaskServiceSoap.SendEmail(SendEmailRequest request) {
            return base.Channel.SendEmail(request);
        }
        
        public void SendEmail(Clarity.DistributedTasks.TaskService.ClarityServiceHeader ClarityServiceHeader, string projectId, string recipients, string subject, bool highPriority, string content) {
            SendEmailRequest inValue = new SendEmailRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectId = projectId;
            inValue.recipients = recipients;
            inValue.subject = subject;
            inValue.highPriority = highPriority;
            inValue.content = content;
            ((TaskServiceSoap)(this)).SendEmail(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SendEmailResponse> TaskServiceSoap.SendEmailAsync(SendEmailRequest request) {
            return base.Channel.SendEmailAsync(request);
        }
        
        public System.Threading.Tasks.Task<SendEmailResponse> SendEmailAsync(ClarityServiceHeader ClarityServiceHeader, string projectId, string recipients, string subject, bool highPriority, string content) {
            SendEmailRequest inValue = new SendEmailRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectId = projectId;
            inValue.recipients = recipients;
            inValue.subject = subject;
            inValue.highPriority = highPriority;
            inValue.content = content;
            return ((TaskServiceSoap)(this)).SendEmailAsync(inValue);
        }
    }
}
