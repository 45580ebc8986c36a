namespace ClaritySOAP.TaskService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class TaskServiceSoapClient : System.ServiceModel.ClientBase<ClaritySOAP.TaskService.TaskServiceSoap>, ClaritySOAP.TaskService.TaskServiceSoap {
        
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
        
        /// <summary>
        /// Checkin to Web service, once processor is started.
        /// </summary>
        public bool CheckIn(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, ClaritySOAP.TaskService.Plugin[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions) {
            return base.Channel.CheckIn(serviceToken, server, name, clarityVersion, updateVersion, otherInfo, pluginsSupported, maxProcesses, maxMemoryUsage, allowMultipleWinSessions);
        }
        
        /// <summary>
        /// Checkin to Web service, once processor is started.
        /// </summary>
        public System.Threading.Tasks.Task<bool> CheckInAsync(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, ClaritySOAP.TaskService.Plugin[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions) {
            return base.Channel.CheckInAsync(serviceToken, server, name, clarityVersion, updateVersion, otherInfo, pluginsSupported, maxProcesses, maxMemoryUsage, allowMultipleWinSessions);
        }
        
        /// <summary>
        /// Update Task Server status
        /// </summary>
        public void UpdateTaskServerStatus(string serviceToken, string server, string name, string upgradeStatus) {
            base.Channel.UpdateTaskServerStatus(serviceToken, server, name, upgradeStatus);
        }
        
        /// <summary>
        /// Update Task Server status
        /// </summary>
        public System.Threading.Tasks.Task UpdateTaskServerStatusAsync(string serviceToken, string server, string name, string upgradeStatus) {
            return base.Channel.UpdateTaskServerStatusAsync(serviceToken, server, name, upgradeStatus);
        }
        
        /// <summary>
        /// Update the Clarity Web Task Server with current software version
        /// </summary>
        public void UpdateVersion(string serviceToken, string server, string name, string clarityVersion, string updateVersion1) {
            base.Channel.UpdateVersion(serviceToken, server, name, clarityVersion, updateVersion1);
        }
        
        /// <summary>
        /// Update the Clarity Web Task Server with current software version
        /// </summary>
        public System.Threading.Tasks.Task UpdateVersionAsync(string serviceToken, string server, string name, string clarityVersion, string updateVersion) {
            return base.Channel.UpdateVersionAsync(serviceToken, server, name, clarityVersion, updateVersion);
        }
        
        public bool CheckOut(string serviceToken, string server, string name) {
            return base.Channel.CheckOut(serviceToken, server, name);
        }
        
        public System.Threading.Tasks.Task<bool> CheckOutAsync(string serviceToken, string server, string name) {
            return base.Channel.CheckOutAsync(serviceToken, server, name);
        }
        
        public ClaritySOAP.TaskService.Plugin[] LookupProcessorCapabilities(string serviceToken, string server, string name) {
            return base.Channel.LookupProcessorCapabilities(serviceToken, server, name);
        }
        
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.Plugin[]> LookupProcessorCapabilitiesAsync(string serviceToken, string server, string name) {
            return base.Channel.LookupProcessorCapabilitiesAsync(serviceToken, server, name);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClaritySOAP.TaskService.GetProjectModelTaskSchedulesResponse ClaritySOAP.TaskService.TaskServiceSoap.GetProjectModelTaskSchedules(ClaritySOAP.TaskService.GetProjectModelTaskSchedulesRequest request) {
            return base.Channel.GetProjectModelTaskSchedules(request);
        }

        public ClaritySOAP.TaskService.WebTaskSchedule[] GetProjectModelTaskSchedules(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, string projectIdentifier) {
            GetProjectModelTaskSchedulesRequest inValue = new GetProjectModelTaskSchedulesRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectIdentifier = projectIdentifier;
            GetProjectModelTaskSchedulesResponse retVal = ((TaskServiceSoap)(this)).GetProjectModelTaskSchedules(inValue);
            return retVal.GetProjectModelTaskSchedulesResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ClaritySOAP.TaskService.GetProjectModelTaskSchedulesResponse> ClaritySOAP.TaskService.TaskServiceSoap.GetProjectModelTaskSchedulesAsync(ClaritySOAP.TaskService.GetProjectModelTaskSchedulesRequest request) {
            return base.Channel.GetProjectModelTaskSchedulesAsync(request);
        }
        
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.GetProjectModelTaskSchedulesResponse> GetProjectModelTaskSchedulesAsync(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, string projectIdentifier) {
            GetProjectModelTaskSchedulesRequest inValue = new GetProjectModelTaskSchedulesRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectIdentifier = projectIdentifier;
            return ((TaskServiceSoap)(this)).GetProjectModelTaskSchedulesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClaritySOAP.TaskService.GetModelProjectResponse ClaritySOAP.TaskService.TaskServiceSoap.GetModelProject(ClaritySOAP.TaskService.GetModelProjectRequest request) {
            return base.Channel.GetModelProject(request);
        }
        
        public string GetModelProject(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, string modelIdentifier) {
            GetModelProjectRequest inValue = new GetModelProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.modelIdentifier = modelIdentifier;
            GetModelProjectResponse retVal = ((TaskServiceSoap)(this)).GetModelProject(inValue);
            return retVal.GetModelProjectResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ClaritySOAP.TaskService.GetModelProjectResponse> ClaritySOAP.TaskService.TaskServiceSoap.GetModelProjectAsync(ClaritySOAP.TaskService.GetModelProjectRequest request) {
            return base.Channel.GetModelProjectAsync(request);
        }
        
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.GetModelProjectResponse> GetModelProjectAsync(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, string modelIdentifier) {
            GetModelProjectRequest inValue = new GetModelProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.modelIdentifier = modelIdentifier;
            return ((TaskServiceSoap)(this)).GetModelProjectAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClaritySOAP.TaskService.DoesModelExistInProjectResponse ClaritySOAP.TaskService.TaskServiceSoap.DoesModelExistInProject(ClaritySOAP.TaskService.DoesModelExistInProjectRequest request) {
            return base.Channel.DoesModelExistInProject(request);
        }
        
        public bool DoesModelExistInProject(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, string modelIdentifier) {
            DoesModelExistInProjectRequest inValue = new DoesModelExistInProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.modelIdentifier = modelIdentifier;
            DoesModelExistInProjectResponse retVal = ((TaskServiceSoap)(this)).DoesModelExistInProject(inValue);
            return retVal.DoesModelExistInProjectResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ClaritySOAP.TaskService.DoesModelExistInProjectResponse> ClaritySOAP.TaskService.TaskServiceSoap.DoesModelExistInProjectAsync(ClaritySOAP.TaskService.DoesModelExistInProjectRequest request) {
            return base.Channel.DoesModelExistInProjectAsync(request);
        }
        
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.DoesModelExistInProjectResponse> DoesModelExistInProjectAsync(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, string modelIdentifier) {
            DoesModelExistInProjectRequest inValue = new DoesModelExistInProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.modelIdentifier = modelIdentifier;
            return ((TaskServiceSoap)(this)).DoesModelExistInProjectAsync(inValue);
        }
        
        /// <summary>
        /// Return all active task schedules of a project.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClaritySOAP.TaskService.GetProjectTaskSchedulesResponse ClaritySOAP.TaskService.TaskServiceSoap.GetProjectTaskSchedules(ClaritySOAP.TaskService.GetProjectTaskSchedulesRequest request) {
            return base.Channel.GetProjectTaskSchedules(request);
        }
        
        /// <summary>
        /// Return all active task schedules of a project.
        /// </summary>
        public ClaritySOAP.TaskService.WebTaskSchedule[] GetProjectTaskSchedules(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, string projectName) {
            GetProjectTaskSchedulesRequest inValue = new GetProjectTaskSchedulesRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectName = projectName;
            GetProjectTaskSchedulesResponse retVal = ((TaskServiceSoap)(this)).GetProjectTaskSchedules(inValue);
            return retVal.GetProjectTaskSchedulesResult;
        }
        
        /// <summary>
        /// Return all active task schedules of a project.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ClaritySOAP.TaskService.GetProjectTaskSchedulesResponse> ClaritySOAP.TaskService.TaskServiceSoap.GetProjectTaskSchedulesAsync(ClaritySOAP.TaskService.GetProjectTaskSchedulesRequest request) {
            return base.Channel.GetProjectTaskSchedulesAsync(request);
        }
        
        /// <summary>
        /// Return all active task schedules of a project.
        /// </summary>
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.GetProjectTaskSchedulesResponse> GetProjectTaskSchedulesAsync(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, string projectName) {
            GetProjectTaskSchedulesRequest inValue = new GetProjectTaskSchedulesRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectName = projectName;
            return ((TaskServiceSoap)(this)).GetProjectTaskSchedulesAsync(inValue);
        }
        
        /// <summary>
        /// Create a task to the specified schedule.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClaritySOAP.TaskService.CreateProjectTaskResponse ClaritySOAP.TaskService.TaskServiceSoap.CreateProjectTask(ClaritySOAP.TaskService.CreateProjectTaskRequest request) {
            return base.Channel.CreateProjectTask(request);
        }
        
        /// <summary>
        /// Create a task to the specified schedule.
        /// </summary>
        public int CreateProjectTask(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, int taskScheduleId) {
            CreateProjectTaskRequest inValue = new CreateProjectTaskRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.taskScheduleId = taskScheduleId;
            CreateProjectTaskResponse retVal = ((TaskServiceSoap)(this)).CreateProjectTask(inValue);
            return retVal.CreateProjectTaskResult;
        }
        
        /// <summary>
        /// Create a task to the specified schedule.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ClaritySOAP.TaskService.CreateProjectTaskResponse> ClaritySOAP.TaskService.TaskServiceSoap.CreateProjectTaskAsync(ClaritySOAP.TaskService.CreateProjectTaskRequest request) {
            return base.Channel.CreateProjectTaskAsync(request);
        }
        
        /// <summary>
        /// Create a task to the specified schedule.
        /// </summary>
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.CreateProjectTaskResponse> CreateProjectTaskAsync(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, int taskScheduleId) {
            CreateProjectTaskRequest inValue = new CreateProjectTaskRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.taskScheduleId = taskScheduleId;
            return ((TaskServiceSoap)(this)).CreateProjectTaskAsync(inValue);
        }
        
        /// <summary>
        /// Create a task to the specified schedule.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClaritySOAP.TaskService.CreateProjectFileTaskResponse ClaritySOAP.TaskService.TaskServiceSoap.CreateProjectFileTask(ClaritySOAP.TaskService.CreateProjectFileTaskRequest request) {
            return base.Channel.CreateProjectFileTask(request);
        }
        
        /// <summary>
        /// Create a task to the specified schedule.
        /// </summary>
        public int CreateProjectFileTask(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, int taskScheduleId, string modelName, ClaritySOAP.TaskService.WebTaskParameter[] overrideParams) {
            CreateProjectFileTaskRequest inValue = new CreateProjectFileTaskRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.taskScheduleId = taskScheduleId;
            inValue.modelName = modelName;
            inValue.overrideParams = overrideParams;
            CreateProjectFileTaskResponse retVal = ((TaskServiceSoap)(this)).CreateProjectFileTask(inValue);
            return retVal.CreateProjectFileTaskResult;
        }
        
        /// <summary>
        /// Create a task to the specified schedule.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ClaritySOAP.TaskService.CreateProjectFileTaskResponse> ClaritySOAP.TaskService.TaskServiceSoap.CreateProjectFileTaskAsync(ClaritySOAP.TaskService.CreateProjectFileTaskRequest request) {
            return base.Channel.CreateProjectFileTaskAsync(request);
        }
        
        /// <summary>
        /// Create a task to the specified schedule.
        /// </summary>
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.CreateProjectFileTaskResponse> CreateProjectFileTaskAsync(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, int taskScheduleId, string modelName, ClaritySOAP.TaskService.WebTaskParameter[] overrideParams) {
            CreateProjectFileTaskRequest inValue = new CreateProjectFileTaskRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.taskScheduleId = taskScheduleId;
            inValue.modelName = modelName;
            inValue.overrideParams = overrideParams;
            return ((TaskServiceSoap)(this)).CreateProjectFileTaskAsync(inValue);
        }
        
        public ClaritySOAP.TaskService.WebTask[] RequestTasks(string serviceToken, string server, string name) {
            return base.Channel.RequestTasks(serviceToken, server, name);
        }
        
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.WebTask[]> RequestTasksAsync(string serviceToken, string server, string name) {
            return base.Channel.RequestTasksAsync(serviceToken, server, name);
        }
        
        public ClaritySOAP.TaskService.WebTask[] RequestTasksWithSecurityContext(string serviceToken, string server, string processorName, string securityContextName, string userName) {
            return base.Channel.RequestTasksWithSecurityContext(serviceToken, server, processorName, securityContextName, userName);
        }
        
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.WebTask[]> RequestTasksWithSecurityContextAsync(string serviceToken, string server, string processorName, string securityContextName, string userName) {
            return base.Channel.RequestTasksWithSecurityContextAsync(serviceToken, server, processorName, securityContextName, userName);
        }
        
        public ClaritySOAP.TaskService.WebTask[] RequestMyTasks(string serviceToken, string server, string name) {
            return base.Channel.RequestMyTasks(serviceToken, server, name);
        }
        
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.WebTask[]> RequestMyTasksAsync(string serviceToken, string server, string name) {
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
        
        public bool SetTaskInProgress(string serviceToken, ClaritySOAP.TaskService.WebTask task) {
            return base.Channel.SetTaskInProgress(serviceToken, task);
        }
        
        public System.Threading.Tasks.Task<bool> SetTaskInProgressAsync(string serviceToken, ClaritySOAP.TaskService.WebTask task) {
            return base.Channel.SetTaskInProgressAsync(serviceToken, task);
        }
        
        public bool SetTaskCompleted(string serviceToken, ClaritySOAP.TaskService.WebTask task) {
            return base.Channel.SetTaskCompleted(serviceToken, task);
        }
        
        public System.Threading.Tasks.Task<bool> SetTaskCompletedAsync(string serviceToken, ClaritySOAP.TaskService.WebTask task) {
            return base.Channel.SetTaskCompletedAsync(serviceToken, task);
        }
        
        public bool SetCloudTaskCompleted(string serviceToken, ClaritySOAP.TaskService.WebTask task, float externalJobTime, string externalJobData) {
            return base.Channel.SetCloudTaskCompleted(serviceToken, task, externalJobTime, externalJobData);
        }
        
        public System.Threading.Tasks.Task<bool> SetCloudTaskCompletedAsync(string serviceToken, ClaritySOAP.TaskService.WebTask task, float externalJobTime, string externalJobData) {
            return base.Channel.SetCloudTaskCompletedAsync(serviceToken, task, externalJobTime, externalJobData);
        }
        
        public bool SetTaskErrored(string serviceToken, ClaritySOAP.TaskService.WebTask task) {
            return base.Channel.SetTaskErrored(serviceToken, task);
        }
        
        public System.Threading.Tasks.Task<bool> SetTaskErroredAsync(string serviceToken, ClaritySOAP.TaskService.WebTask task) {
            return base.Channel.SetTaskErroredAsync(serviceToken, task);
        }
        
        public bool SetCloudTaskErrored(string serviceToken, ClaritySOAP.TaskService.WebTask task, float externalJobTime, string externalJobData) {
            return base.Channel.SetCloudTaskErrored(serviceToken, task, externalJobTime, externalJobData);
        }
        
        public System.Threading.Tasks.Task<bool> SetCloudTaskErroredAsync(string serviceToken, ClaritySOAP.TaskService.WebTask task, float externalJobTime, string externalJobData) {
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
        
        public void LogTaskAction(string serviceToken, int taskId, ClaritySOAP.TaskService.WebTaskEventLog[] logEntries) {
            base.Channel.LogTaskAction(serviceToken, taskId, logEntries);
        }
        
        public System.Threading.Tasks.Task LogTaskActionAsync(string serviceToken, int taskId, ClaritySOAP.TaskService.WebTaskEventLog[] logEntries) {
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
        ClaritySOAP.TaskService.UploadFileResponse ClaritySOAP.TaskService.TaskServiceSoap.UploadFile(ClaritySOAP.TaskService.UploadFileRequest request) {
            return base.Channel.UploadFile(request);
        }
        
        public void UploadFile(string serviceToken, ClaritySOAP.TaskService.FileUploadDestination uploadDestination, byte[] fileContents, string location) {
            UploadFileRequest inValue = new UploadFileRequest();
            inValue.serviceToken = serviceToken;
            inValue.uploadDestination = uploadDestination;
            inValue.fileContents = fileContents;
            inValue.location = location;
            ((TaskServiceSoap)(this)).UploadFile(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ClaritySOAP.TaskService.UploadFileResponse> ClaritySOAP.TaskService.TaskServiceSoap.UploadFileAsync(ClaritySOAP.TaskService.UploadFileRequest request) {
            return base.Channel.UploadFileAsync(request);
        }
        
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.UploadFileResponse> UploadFileAsync(string serviceToken, ClaritySOAP.TaskService.FileUploadDestination uploadDestination, byte[] fileContents, string location) {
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
        
        public void CleanFileFolder(string serviceToken, ClaritySOAP.TaskService.FileUploadDestination uploadDestination, string location) {
            base.Channel.CleanFileFolder(serviceToken, uploadDestination, location);
        }
        
        public System.Threading.Tasks.Task CleanFileFolderAsync(string serviceToken, ClaritySOAP.TaskService.FileUploadDestination uploadDestination, string location) {
            return base.Channel.CleanFileFolderAsync(serviceToken, uploadDestination, location);
        }
        
        public ClaritySOAP.TaskService.WebTask GetTaskStatusDetailed(string serviceToken, int taskId) {
            return base.Channel.GetTaskStatusDetailed(serviceToken, taskId);
        }
        
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.WebTask> GetTaskStatusDetailedAsync(string serviceToken, int taskId) {
            return base.Channel.GetTaskStatusDetailedAsync(serviceToken, taskId);
        }
        
        public ClaritySOAP.TaskService.WebTaskPostAction LookupPostAction(string serviceToken, int taskId) {
            return base.Channel.LookupPostAction(serviceToken, taskId);
        }
        
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.WebTaskPostAction> LookupPostActionAsync(string serviceToken, int taskId) {
            return base.Channel.LookupPostActionAsync(serviceToken, taskId);
        }
        
        public ClaritySOAP.TaskService.WebPaperSize[] GetAllPaperSizes(string serviceToken) {
            return base.Channel.GetAllPaperSizes(serviceToken);
        }
        
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.WebPaperSize[]> GetAllPaperSizesAsync(string serviceToken) {
            return base.Channel.GetAllPaperSizesAsync(serviceToken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClaritySOAP.TaskService.SendEmailResponse ClaritySOAP.TaskService.TaskServiceSoap.SendEmail(ClaritySOAP.TaskService.SendEmailRequest request) {
            return base.Channel.SendEmail(request);
        }
        
        public void SendEmail(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, string projectId, string recipients, string subject, bool highPriority, string content) {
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
        System.Threading.Tasks.Task<ClaritySOAP.TaskService.SendEmailResponse> ClaritySOAP.TaskService.TaskServiceSoap.SendEmailAsync(ClaritySOAP.TaskService.SendEmailRequest request) {
            return base.Channel.SendEmailAsync(request);
        }
        
        public System.Threading.Tasks.Task<ClaritySOAP.TaskService.SendEmailResponse> SendEmailAsync(ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader, string projectId, string recipients, string subject, bool highPriority, string content) {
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
