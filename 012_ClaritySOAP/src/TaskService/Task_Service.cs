namespace ClaritySOAP.TaskService {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.Clarity.com/TaskService")]
    public enum WebTaskScope {
        
        /// <remarks/>
        Server,
        
        /// <remarks/>
        Project,
        
        /// <remarks/>
        File,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.Clarity.com/TaskService")]
    public enum WebTaskStatus {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        New,
        
        /// <remarks/>
        InProgress,
        
        /// <remarks/>
        Completed,
        
        /// <remarks/>
        Error,
        
        /// <remarks/>
        Killed,
        
        /// <remarks/>
        Skipped,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.Clarity.com/TaskService", ConfigurationName="TaskService.TaskServiceSoap")]
    public interface TaskServiceSoap {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/CheckIn", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool CheckIn(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, Plugin[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'CheckIn' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/CheckIn", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> CheckInAsync(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, Plugin[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/UpdateTaskServerStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void UpdateTaskServerStatus(string serviceToken, string server, string name, string upgradeStatus);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/UpdateTaskServerStatus", ReplyAction="*")]
        System.Threading.Tasks.Task UpdateTaskServerStatusAsync(string serviceToken, string server, string name, string upgradeStatus);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/UpdateVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void UpdateVersion(string serviceToken, string server, string name, string clarityVersion, [System.ServiceModel.MessageParameterAttribute(Name="updateVersion")] string updateVersion1);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/UpdateVersion", ReplyAction="*")]
        System.Threading.Tasks.Task UpdateVersionAsync(string serviceToken, string server, string name, string clarityVersion, string updateVersion);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/CheckOut", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool CheckOut(string serviceToken, string server, string name);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'CheckOut' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/CheckOut", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> CheckOutAsync(string serviceToken, string server, string name);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/LookupProcessorCapabilities", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Plugin[] LookupProcessorCapabilities(string serviceToken, string server, string name);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'LookupProcessorCapabilities' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/LookupProcessorCapabilities", ReplyAction="*")]
        System.Threading.Tasks.Task<Plugin[]> LookupProcessorCapabilitiesAsync(string serviceToken, string server, string name);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetProjectModelTaskSchedules", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProjectModelTaskSchedulesResponse GetProjectModelTaskSchedules(GetProjectModelTaskSchedulesRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetProjectModelTaskSchedules", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProjectModelTaskSchedulesResponse> GetProjectModelTaskSchedulesAsync(GetProjectModelTaskSchedulesRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetModelProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetModelProjectResponse GetModelProject(GetModelProjectRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetModelProject", ReplyAction="*")]
        System.Threading.Tasks.Task<GetModelProjectResponse> GetModelProjectAsync(GetModelProjectRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/DoesModelExistInProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DoesModelExistInProjectResponse DoesModelExistInProject(DoesModelExistInProjectRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/DoesModelExistInProject", ReplyAction="*")]
        System.Threading.Tasks.Task<DoesModelExistInProjectResponse> DoesModelExistInProjectAsync(DoesModelExistInProjectRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetProjectTaskSchedules", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProjectTaskSchedulesResponse GetProjectTaskSchedules(GetProjectTaskSchedulesRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetProjectTaskSchedules", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProjectTaskSchedulesResponse> GetProjectTaskSchedulesAsync(GetProjectTaskSchedulesRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/CreateProjectTask", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateProjectTaskResponse CreateProjectTask(CreateProjectTaskRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/CreateProjectTask", ReplyAction="*")]
        System.Threading.Tasks.Task<CreateProjectTaskResponse> CreateProjectTaskAsync(CreateProjectTaskRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/CreateProjectFileTask", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateProjectFileTaskResponse CreateProjectFileTask(CreateProjectFileTaskRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/CreateProjectFileTask", ReplyAction="*")]
        System.Threading.Tasks.Task<CreateProjectFileTaskResponse> CreateProjectFileTaskAsync(CreateProjectFileTaskRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/RequestTasks", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WebTask[] RequestTasks(string serviceToken, string server, string name);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'RequestTasks' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/RequestTasks", ReplyAction="*")]
        System.Threading.Tasks.Task<WebTask[]> RequestTasksAsync(string serviceToken, string server, string name);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/RequestTasksWithSecurityContext", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WebTask[] RequestTasksWithSecurityContext(string serviceToken, string server, string processorName, string securityContextName, string userName);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'RequestTasksWithSecurityContext' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/RequestTasksWithSecurityContext", ReplyAction="*")]
        System.Threading.Tasks.Task<WebTask[]> RequestTasksWithSecurityContextAsync(string serviceToken, string server, string processorName, string securityContextName, string userName);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/RequestMyTasks", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WebTask[] RequestMyTasks(string serviceToken, string server, string name);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'RequestMyTasks' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/RequestMyTasks", ReplyAction="*")]
        System.Threading.Tasks.Task<WebTask[]> RequestMyTasksAsync(string serviceToken, string server, string name);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/ClaimTasks", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int[] ClaimTasks(string serviceToken, string server, string name, int processId, int[] taskIds);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'ClaimTasks' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/ClaimTasks", ReplyAction="*")]
        System.Threading.Tasks.Task<int[]> ClaimTasksAsync(string serviceToken, string server, string name, int processId, int[] taskIds);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/ClaimTasks2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int[] ClaimTasks2(string serviceToken, string server, string name, int processId, string journalFile, int[] taskIds);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'ClaimTasks2' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/ClaimTasks2", ReplyAction="*")]
        System.Threading.Tasks.Task<int[]> ClaimTasks2Async(string serviceToken, string server, string name, int processId, string journalFile, int[] taskIds);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetTaskInProgress", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetTaskInProgress(string serviceToken, WebTask task);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'SetTaskInProgress' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetTaskInProgress", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetTaskInProgressAsync(string serviceToken, WebTask task);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetTaskCompleted", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetTaskCompleted(string serviceToken, WebTask task);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'SetTaskCompleted' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetTaskCompleted", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetTaskCompletedAsync(string serviceToken, WebTask task);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetCloudTaskCompleted", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetCloudTaskCompleted(string serviceToken, WebTask task, float externalJobTime, string externalJobData);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'SetCloudTaskCompleted' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetCloudTaskCompleted", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetCloudTaskCompletedAsync(string serviceToken, WebTask task, float externalJobTime, string externalJobData);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetTaskErrored", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetTaskErrored(string serviceToken, WebTask task);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'SetTaskErrored' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetTaskErrored", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetTaskErroredAsync(string serviceToken, WebTask task);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetCloudTaskErrored", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetCloudTaskErrored(string serviceToken, WebTask task, float externalJobTime, string externalJobData);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'SetCloudTaskErrored' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetCloudTaskErrored", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetCloudTaskErroredAsync(string serviceToken, WebTask task, float externalJobTime, string externalJobData);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetTaskKilled", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetTaskKilled(string serviceToken, int taskId);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'SetTaskKilled' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetTaskKilled", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetTaskKilledAsync(string serviceToken, int taskId);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetTaskSkipped", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool SetTaskSkipped(string serviceToken, int taskId);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'SetTaskSkipped' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetTaskSkipped", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> SetTaskSkippedAsync(string serviceToken, int taskId);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/ResetTaskToNew", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool ResetTaskToNew(string serviceToken, int taskId);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'ResetTaskToNew' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/ResetTaskToNew", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> ResetTaskToNewAsync(string serviceToken, int taskId);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/LogTaskAction", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void LogTaskAction(string serviceToken, int taskId, WebTaskEventLog[] logEntries);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'LogTaskAction' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/LogTaskAction", ReplyAction="*")]
        System.Threading.Tasks.Task LogTaskActionAsync(string serviceToken, int taskId, WebTaskEventLog[] logEntries);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetRevitServerModelPriority", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void SetRevitServerModelPriority(string serviceToken, string projectExternalId, string path, int priority);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'SetRevitServerModelPriority' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetRevitServerModelPriority", ReplyAction="*")]
        System.Threading.Tasks.Task SetRevitServerModelPriorityAsync(string serviceToken, string projectExternalId, string path, int priority);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetRevitServerModelURN", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetRevitServerModelURN(string serviceToken, string projectExternalId, string path);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'GetRevitServerModelURN' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetRevitServerModelURN", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetRevitServerModelURNAsync(string serviceToken, string projectExternalId, string path);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetRevitServerModelURN", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void SetRevitServerModelURN(string serviceToken, string projectExternalId, string path, string URN);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'SetRevitServerModelURN' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SetRevitServerModelURN", ReplyAction="*")]
        System.Threading.Tasks.Task SetRevitServerModelURNAsync(string serviceToken, string projectExternalId, string path, string URN);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/UploadFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UploadFileResponse UploadFile(UploadFileRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/UploadFile", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadFileResponse> UploadFileAsync(UploadFileRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetProjectOffices", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string[] GetProjectOffices(string serviceToken);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'GetProjectOffices' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetProjectOffices", ReplyAction="*")]
        System.Threading.Tasks.Task<string[]> GetProjectOfficesAsync(string serviceToken);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/CleanFileFolder", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void CleanFileFolder(string serviceToken, FileUploadDestination uploadDestination, string location);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'CleanFileFolder' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/CleanFileFolder", ReplyAction="*")]
        System.Threading.Tasks.Task CleanFileFolderAsync(string serviceToken, FileUploadDestination uploadDestination, string location);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetTaskStatusDetailed", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WebTask GetTaskStatusDetailed(string serviceToken, int taskId);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'GetTaskStatusDetailed' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetTaskStatusDetailed", ReplyAction="*")]
        System.Threading.Tasks.Task<WebTask> GetTaskStatusDetailedAsync(string serviceToken, int taskId);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/LookupPostAction", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WebTaskPostAction LookupPostAction(string serviceToken, int taskId);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'LookupPostAction' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/LookupPostAction", ReplyAction="*")]
        System.Threading.Tasks.Task<WebTaskPostAction> LookupPostActionAsync(string serviceToken, int taskId);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetAllPaperSizes", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WebPaperSize[] GetAllPaperSizes(string serviceToken);
        
        // CODEGEN: ネーミングに矛盾があったため、メッセージ 'GetAllPaperSizes' に対する結果のラッパー メッセージはありません。
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/GetAllPaperSizes", ReplyAction="*")]
        System.Threading.Tasks.Task<WebPaperSize[]> GetAllPaperSizesAsync(string serviceToken);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SendEmail", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SendEmailResponse SendEmail(SendEmailRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/TaskService/SendEmail", ReplyAction="*")]
        System.Threading.Tasks.Task<SendEmailResponse> SendEmailAsync(SendEmailRequest request);
    }
}
