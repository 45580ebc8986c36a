namespace Clarity.DistributedTasks.TaskService {
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taskservices.example/TaskService")]
    public enum StorageScope {
        
        Server,
        
        Project,
        
        File,
    }
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taskservices.example/TaskService")]
    public enum TaskStatus {
        
        Unknown,
        
        New,
        
        InProgress,
        
        Completed,
        
        Error,
        
        Killed,
        
        Skipped,
    }
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taskservices.example/TaskService")]
    public enum UploadDestination {
        
        Artifacts,
        
        Backups,
    }
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taskservices.example/TaskService")]
    public enum ProcessorKind {
        
        Revit,
        
        System,
    }
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.taskservices.example/TaskService", ConfigurationName="TaskService.TaskServiceSoap")]
    internal interface ITaskService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/CheckIn", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool CheckIn(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, TaskDefinition[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/CheckIn", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> CheckInAsync(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, TaskDefinition[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/UpdateTaskServerStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void UpdateTaskServerStatus(string serviceToken, string server, string name, string upgradeStatus);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/UpdateTaskServerStatus", ReplyAction="*")]
        System.Threading.Tasks.Task UpdateTaskServerStatusAsync(string serviceToken, string server, string name, string upgradeStatus);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/UpdateVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void UpdateVersion(string serviceToken, string server, string name, string clarityVersion, [System.ServiceModel.MessageParameterAttribute(Name="updateVersion")] string updateVersion1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/UpdateVersion", ReplyAction="*")]
        System.Threading.Tasks.Task UpdateVersionAsync(string serviceToken, string server, string name, string clarityVersion, string updateVersion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/CheckOut", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool CheckOut(string serviceToken, string server, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/CheckOut", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> CheckOutAsync(string serviceToken, string server, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/LookupProcessorCapabilities", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TaskDefinition[] LookupProcessorCapabilities(string serviceToken, string server, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/LookupProcessorCapabilities", ReplyAction="*")]
        System.Threading.Tasks.Task<TaskDefinition[]> LookupProcessorCapabilitiesAsync(string serviceToken, string server, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetProjectModelTaskSchedules", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProjectModelTaskSchedulesResponse GetProjectModelTaskSchedules(GetProjectModelTaskSchedulesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetProjectModelTaskSchedules", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProjectModelTaskSchedulesResponse> GetProjectModelTaskSchedulesAsync(GetProjectModelTaskSchedulesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetModelProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetModelProjectResponse GetModelProject(GetModelProjectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetModelProject", ReplyAction="*")]
        System.Threading.Tasks.Task<GetModelProjectResponse> GetModelProjectAsync(GetModelProjectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/DoesModelExistInProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DoesModelExistInProjectResponse DoesModelExistInProject(DoesModelExistInProjectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/DoesModelExistInProject", ReplyAction="*")]
        System.Threading.Tasks.Task<DoesModelExistInProjectResponse> DoesModelExistInProjectAsync(DoesModelExistInProjectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetProjectTaskSchedules", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProjectTaskSchedulesResponse GetProjectTaskSchedules(GetProjectTaskSchedulesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetProjectTaskSchedules", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProjectTaskSchedulesResponse> GetProjectTaskSchedulesAsync(GetProjectTaskSchedulesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/CreateProjectTask", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateProjectTaskResponse CreateProjectTask(CreateProjectTaskRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/CreateProjectTask", ReplyAction="*")]
        System.Threading.Tasks.Task<CreateProjectTaskResponse> CreateProjectTaskAsync(CreateProjectTaskRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/CreateProjectFileTask", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateProjectFileTaskResponse CreateProjectFileTask(CreateProjectFileTaskRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/CreateProjectFileTask", ReplyAction="*")]
        System.Threading.Tasks.Task<CreateProjectFileTaskResponse> CreateProjectFileTaskAsync(CreateProjectFileTaskRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/RequestTasks", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ScheduledTask[] RequestTasks(string serviceToken, string server, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/RequestTasks", ReplyAction="*")]
        System.Threading.Tasks.Task<ScheduledTask[]> RequestTasksAsync(string serviceToken, string server, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/RequestTasksWithSecurityContext", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ScheduledTask[] RequestTasksWithSecurityContext(string serviceToken, string server, string processorName, string securityContextName, string userName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/RequestTasksWithSecurityContext", ReplyAction="*")]
        System.Threading.Tasks.Task<ScheduledTask[]> RequestTasksWithSecurityContextAsync(string serviceToken, string server, string processorName, string securityContextName, string userName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/RequestMyTasks", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ScheduledTask[] RequestMyTasks(string serviceToken, string server, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/RequestMyTasks", ReplyAction="*")]
        System.Threading.Tasks.Task<ScheduledTask[]> RequestMyTasksAsync(string serviceToken, string server, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/ClaimTasks", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int[] ClaimTasks(string serviceToken, string server, string name, int processId, int[] taskIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/ClaimTasks", ReplyAction="*")]
        System.Threading.Tasks.Task<int[]> ClaimTasksAsync(string serviceToken, string server, string name, int processId, int[] taskIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/ClaimTasks2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int[] ClaimTasks2(string serviceToken, string server, string name, int processId, string journalFile, int[] taskIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/ClaimTasks2", ReplyAction="*")]
        System.Threading.Tasks.Task<int[]> ClaimTasks2Async(string serviceToken, string server, string name, int processId, string journalFile, int[] taskIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetTaskInProgress", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetTaskInProgress(string serviceToken, ScheduledTask task);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetTaskInProgress", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetTaskInProgressAsync(string serviceToken, ScheduledTask task);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetTaskCompleted", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetTaskCompleted(string serviceToken, ScheduledTask task);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetTaskCompleted", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetTaskCompletedAsync(string serviceToken, ScheduledTask task);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetCloudTaskCompleted", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetCloudTaskCompleted(string serviceToken, ScheduledTask task, float externalJobTime, string externalJobData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetCloudTaskCompleted", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetCloudTaskCompletedAsync(string serviceToken, ScheduledTask task, float externalJobTime, string externalJobData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetTaskErrored", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetTaskErrored(string serviceToken, ScheduledTask task);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetTaskErrored", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetTaskErroredAsync(string serviceToken, ScheduledTask task);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetCloudTaskErrored", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetCloudTaskErrored(string serviceToken, ScheduledTask task, float externalJobTime, string externalJobData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetCloudTaskErrored", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetCloudTaskErroredAsync(string serviceToken, ScheduledTask task, float externalJobTime, string externalJobData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetTaskKilled", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetTaskKilled(string serviceToken, int taskId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetTaskKilled", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetTaskKilledAsync(string serviceToken, int taskId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetTaskSkipped", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetTaskSkipped(string serviceToken, int taskId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetTaskSkipped", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetTaskSkippedAsync(string serviceToken, int taskId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/ResetTaskToNew", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool ResetTaskToNew(string serviceToken, int taskId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/ResetTaskToNew", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> ResetTaskToNewAsync(string serviceToken, int taskId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/LogTaskAction", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void LogTaskAction(string serviceToken, int taskId, TaskLog[] logEntries);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/LogTaskAction", ReplyAction="*")]
        System.Threading.Tasks.Task LogTaskActionAsync(string serviceToken, int taskId, TaskLog[] logEntries);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetRevitServerModelPriority", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void SetRevitServerModelPriority(string serviceToken, string projectExternalId, string path, int priority);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetRevitServerModelPriority", ReplyAction="*")]
        System.Threading.Tasks.Task SetRevitServerModelPriorityAsync(string serviceToken, string projectExternalId, string path, int priority);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetRevitServerModelURN", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetRevitServerModelURN(string serviceToken, string projectExternalId, string path);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetRevitServerModelURN", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetRevitServerModelURNAsync(string serviceToken, string projectExternalId, string path);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetRevitServerModelURN", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void SetRevitServerModelURN(string serviceToken, string projectExternalId, string path, string URN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SetRevitServerModelURN", ReplyAction="*")]
        System.Threading.Tasks.Task SetRevitServerModelURNAsync(string serviceToken, string projectExternalId, string path, string URN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/UploadFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UploadFileResponse UploadFile(UploadFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/UploadFile", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadFileResponse> UploadFileAsync(UploadFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetProjectOffices", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string[] GetProjectOffices(string serviceToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetProjectOffices", ReplyAction="*")]
        System.Threading.Tasks.Task<string[]> GetProjectOfficesAsync(string serviceToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/CleanFileFolder", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void CleanFileFolder(string serviceToken, UploadDestination uploadDestination, string location);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/CleanFileFolder", ReplyAction="*")]
        System.Threading.Tasks.Task CleanFileFolderAsync(string serviceToken, UploadDestination uploadDestination, string location);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetTaskStatusDetailed", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ScheduledTask GetTaskStatusDetailed(string serviceToken, int taskId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetTaskStatusDetailed", ReplyAction="*")]
        System.Threading.Tasks.Task<ScheduledTask> GetTaskStatusDetailedAsync(string serviceToken, int taskId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/LookupPostAction", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TaskParameterSet LookupPostAction(string serviceToken, int taskId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/LookupPostAction", ReplyAction="*")]
        System.Threading.Tasks.Task<TaskParameterSet> LookupPostActionAsync(string serviceToken, int taskId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetAllPaperSizes", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        PaperSizeData[] GetAllPaperSizes(string serviceToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/GetAllPaperSizes", ReplyAction="*")]
        System.Threading.Tasks.Task<PaperSizeData[]> GetAllPaperSizesAsync(string serviceToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SendEmail", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SendEmailResponse SendEmail(SendEmailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/TaskService/SendEmail", ReplyAction="*")]
        System.Threading.Tasks.Task<SendEmailResponse> SendEmailAsync(SendEmailRequest request);
    }
}
