// Central server stand-in: every operation of the project's SOAP contracts. Those that the
// project does not call answer with a fault; the services override the ones it calls.

namespace CentralServerStandIn
{
    using ClaritySOAP.ClarityAdminService;

    public abstract class AdminServiceBase : AdminServiceSoap
    {
        protected static System.ServiceModel.FaultException Unserved(string operation) { return new System.ServiceModel.FaultException(operation + " is not served by the central server stand-in."); }

        public virtual GetCentralServerManifestResponse GetCentralServerManifest(GetCentralServerManifestRequest request) { throw Unserved("GetCentralServerManifest"); }
        public System.Threading.Tasks.Task<GetCentralServerManifestResponse> GetCentralServerManifestAsync(GetCentralServerManifestRequest request) { return System.Threading.Tasks.Task.FromResult(GetCentralServerManifest(request)); }
        public virtual bool IsMaster() { throw Unserved("IsMaster"); }
        public System.Threading.Tasks.Task<bool> IsMasterAsync() { return System.Threading.Tasks.Task.FromResult(IsMaster()); }
        public virtual string GetMasterServer() { throw Unserved("GetMasterServer"); }
        public System.Threading.Tasks.Task<string> GetMasterServerAsync() { return System.Threading.Tasks.Task.FromResult(GetMasterServer()); }
        public virtual string GetLicenseType() { throw Unserved("GetLicenseType"); }
        public System.Threading.Tasks.Task<string> GetLicenseTypeAsync() { return System.Threading.Tasks.Task.FromResult(GetLicenseType()); }
        public virtual string GetMinimumClientVersion() { throw Unserved("GetMinimumClientVersion"); }
        public System.Threading.Tasks.Task<string> GetMinimumClientVersionAsync() { return System.Threading.Tasks.Task.FromResult(GetMinimumClientVersion()); }
        public virtual GetSettingResponse GetSetting(GetSettingRequest request) { throw Unserved("GetSetting"); }
        public System.Threading.Tasks.Task<GetSettingResponse> GetSettingAsync(GetSettingRequest request) { return System.Threading.Tasks.Task.FromResult(GetSetting(request)); }
        public virtual GetSettingsResponse GetSettings(GetSettingsRequest request) { throw Unserved("GetSettings"); }
        public System.Threading.Tasks.Task<GetSettingsResponse> GetSettingsAsync(GetSettingsRequest request) { return System.Threading.Tasks.Task.FromResult(GetSettings(request)); }
        public virtual GetCategorySettingsResponse GetCategorySettings(GetCategorySettingsRequest request) { throw Unserved("GetCategorySettings"); }
        public System.Threading.Tasks.Task<GetCategorySettingsResponse> GetCategorySettingsAsync(GetCategorySettingsRequest request) { return System.Threading.Tasks.Task.FromResult(GetCategorySettings(request)); }
        public virtual GetProjectSettingsResponse GetProjectSettings(GetProjectSettingsRequest request) { throw Unserved("GetProjectSettings"); }
        public System.Threading.Tasks.Task<GetProjectSettingsResponse> GetProjectSettingsAsync(GetProjectSettingsRequest request) { return System.Threading.Tasks.Task.FromResult(GetProjectSettings(request)); }
        public virtual GetAllUsersResponse GetAllUsers(GetAllUsersRequest request) { throw Unserved("GetAllUsers"); }
        public System.Threading.Tasks.Task<GetAllUsersResponse> GetAllUsersAsync(GetAllUsersRequest request) { return System.Threading.Tasks.Task.FromResult(GetAllUsers(request)); }
        public virtual GetUserByIdResponse GetUserById(GetUserByIdRequest request) { throw Unserved("GetUserById"); }
        public System.Threading.Tasks.Task<GetUserByIdResponse> GetUserByIdAsync(GetUserByIdRequest request) { return System.Threading.Tasks.Task.FromResult(GetUserById(request)); }
        public virtual GetAllProjectsResponse GetAllProjects(GetAllProjectsRequest request) { throw Unserved("GetAllProjects"); }
        public System.Threading.Tasks.Task<GetAllProjectsResponse> GetAllProjectsAsync(GetAllProjectsRequest request) { return System.Threading.Tasks.Task.FromResult(GetAllProjects(request)); }
        public virtual DoIHaveAccessToProjectResponse DoIHaveAccessToProject(DoIHaveAccessToProjectRequest request) { throw Unserved("DoIHaveAccessToProject"); }
        public System.Threading.Tasks.Task<DoIHaveAccessToProjectResponse> DoIHaveAccessToProjectAsync(DoIHaveAccessToProjectRequest request) { return System.Threading.Tasks.Task.FromResult(DoIHaveAccessToProject(request)); }
        public virtual GetUserAssignmentsResponse GetUserAssignments(GetUserAssignmentsRequest request) { throw Unserved("GetUserAssignments"); }
        public System.Threading.Tasks.Task<GetUserAssignmentsResponse> GetUserAssignmentsAsync(GetUserAssignmentsRequest request) { return System.Threading.Tasks.Task.FromResult(GetUserAssignments(request)); }
        public virtual GetMyProjectsResponse GetMyProjects(GetMyProjectsRequest request) { throw Unserved("GetMyProjects"); }
        public System.Threading.Tasks.Task<GetMyProjectsResponse> GetMyProjectsAsync(GetMyProjectsRequest request) { return System.Threading.Tasks.Task.FromResult(GetMyProjects(request)); }
        public virtual GetProjectAssignmentsResponse GetProjectAssignments(GetProjectAssignmentsRequest request) { throw Unserved("GetProjectAssignments"); }
        public System.Threading.Tasks.Task<GetProjectAssignmentsResponse> GetProjectAssignmentsAsync(GetProjectAssignmentsRequest request) { return System.Threading.Tasks.Task.FromResult(GetProjectAssignments(request)); }
        public virtual CreateUserResponse CreateUser(CreateUserRequest request) { throw Unserved("CreateUser"); }
        public System.Threading.Tasks.Task<CreateUserResponse> CreateUserAsync(CreateUserRequest request) { return System.Threading.Tasks.Task.FromResult(CreateUser(request)); }
        public virtual AddProjectResponse AddProject(AddProjectRequest request) { throw Unserved("AddProject"); }
        public System.Threading.Tasks.Task<AddProjectResponse> AddProjectAsync(AddProjectRequest request) { return System.Threading.Tasks.Task.FromResult(AddProject(request)); }
        public virtual CreateUserWithIdResponse CreateUserWithId(CreateUserWithIdRequest request) { throw Unserved("CreateUserWithId"); }
        public System.Threading.Tasks.Task<CreateUserWithIdResponse> CreateUserWithIdAsync(CreateUserWithIdRequest request) { return System.Threading.Tasks.Task.FromResult(CreateUserWithId(request)); }
        public virtual UpdateUserResponse UpdateUser(UpdateUserRequest request) { throw Unserved("UpdateUser"); }
        public System.Threading.Tasks.Task<UpdateUserResponse> UpdateUserAsync(UpdateUserRequest request) { return System.Threading.Tasks.Task.FromResult(UpdateUser(request)); }
        public virtual SetProjectAssignmentsResponse SetProjectAssignments(SetProjectAssignmentsRequest request) { throw Unserved("SetProjectAssignments"); }
        public System.Threading.Tasks.Task<SetProjectAssignmentsResponse> SetProjectAssignmentsAsync(SetProjectAssignmentsRequest request) { return System.Threading.Tasks.Task.FromResult(SetProjectAssignments(request)); }
        public virtual RemoveUserResponse RemoveUser(RemoveUserRequest request) { throw Unserved("RemoveUser"); }
        public System.Threading.Tasks.Task<RemoveUserResponse> RemoveUserAsync(RemoveUserRequest request) { return System.Threading.Tasks.Task.FromResult(RemoveUser(request)); }
        public virtual DisableUserResponse DisableUser(DisableUserRequest request) { throw Unserved("DisableUser"); }
        public System.Threading.Tasks.Task<DisableUserResponse> DisableUserAsync(DisableUserRequest request) { return System.Threading.Tasks.Task.FromResult(DisableUser(request)); }
    }
}

namespace CentralServerStandIn
{
    using ClaritySOAP.SecurityService;

    public abstract class SecurityServiceBase : SecuritySoap
    {
        protected static System.ServiceModel.FaultException Unserved(string operation) { return new System.ServiceModel.FaultException(operation + " is not served by the central server stand-in."); }

        public virtual string ClaritySignIn(string userId, string password, string machineName) { throw Unserved("ClaritySignIn"); }
        public System.Threading.Tasks.Task<string> ClaritySignInAsync(string userId, string password, string machineName) { return System.Threading.Tasks.Task.FromResult(ClaritySignIn(userId, password, machineName)); }
        public virtual string AuthenticateClarityUser(string userId, string password) { throw Unserved("AuthenticateClarityUser"); }
        public System.Threading.Tasks.Task<string> AuthenticateClarityUserAsync(string userId, string password) { return System.Threading.Tasks.Task.FromResult(AuthenticateClarityUser(userId, password)); }
        public virtual SAMLAuthenticatedUser GetSAMLResponse(string requestId, string machineName) { throw Unserved("GetSAMLResponse"); }
        public System.Threading.Tasks.Task<SAMLAuthenticatedUser> GetSAMLResponseAsync(string requestId, string machineName) { return System.Threading.Tasks.Task.FromResult(GetSAMLResponse(requestId, machineName)); }
        public virtual GetRESTTokenResponse GetRESTToken(GetRESTTokenRequest request) { throw Unserved("GetRESTToken"); }
        public System.Threading.Tasks.Task<GetRESTTokenResponse> GetRESTTokenAsync(GetRESTTokenRequest request) { return System.Threading.Tasks.Task.FromResult(GetRESTToken(request)); }
        public virtual string ResetPassword(string userId) { throw Unserved("ResetPassword"); }
        public System.Threading.Tasks.Task<string> ResetPasswordAsync(string userId) { return System.Threading.Tasks.Task.FromResult(ResetPassword(userId)); }
    }
}

namespace CentralServerStandIn
{
    using ClaritySOAP.TaskService;

    public abstract class TaskServiceBase : TaskServiceSoap
    {
        protected static System.ServiceModel.FaultException Unserved(string operation) { return new System.ServiceModel.FaultException(operation + " is not served by the central server stand-in."); }

        public virtual bool CheckIn(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, Plugin[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions) { throw Unserved("CheckIn"); }
        public System.Threading.Tasks.Task<bool> CheckInAsync(string serviceToken, string server, string name, string clarityVersion, string updateVersion, string otherInfo, Plugin[] pluginsSupported, int maxProcesses, int maxMemoryUsage, bool allowMultipleWinSessions) { return System.Threading.Tasks.Task.FromResult(CheckIn(serviceToken, server, name, clarityVersion, updateVersion, otherInfo, pluginsSupported, maxProcesses, maxMemoryUsage, allowMultipleWinSessions)); }
        public virtual void UpdateTaskServerStatus(string serviceToken, string server, string name, string upgradeStatus) { throw Unserved("UpdateTaskServerStatus"); }
        public System.Threading.Tasks.Task UpdateTaskServerStatusAsync(string serviceToken, string server, string name, string upgradeStatus) { UpdateTaskServerStatus(serviceToken, server, name, upgradeStatus); return System.Threading.Tasks.Task.CompletedTask; }
        public virtual void UpdateVersion(string serviceToken, string server, string name, string clarityVersion, [System.ServiceModel.MessageParameterAttribute(Name="updateVersion")] string updateVersion1) { throw Unserved("UpdateVersion"); }
        public System.Threading.Tasks.Task UpdateVersionAsync(string serviceToken, string server, string name, string clarityVersion, string updateVersion) { UpdateVersion(serviceToken, server, name, clarityVersion, updateVersion); return System.Threading.Tasks.Task.CompletedTask; }
        public virtual bool CheckOut(string serviceToken, string server, string name) { throw Unserved("CheckOut"); }
        public System.Threading.Tasks.Task<bool> CheckOutAsync(string serviceToken, string server, string name) { return System.Threading.Tasks.Task.FromResult(CheckOut(serviceToken, server, name)); }
        public virtual Plugin[] LookupProcessorCapabilities(string serviceToken, string server, string name) { throw Unserved("LookupProcessorCapabilities"); }
        public System.Threading.Tasks.Task<Plugin[]> LookupProcessorCapabilitiesAsync(string serviceToken, string server, string name) { return System.Threading.Tasks.Task.FromResult(LookupProcessorCapabilities(serviceToken, server, name)); }
        public virtual GetProjectModelTaskSchedulesResponse GetProjectModelTaskSchedules(GetProjectModelTaskSchedulesRequest request) { throw Unserved("GetProjectModelTaskSchedules"); }
        public System.Threading.Tasks.Task<GetProjectModelTaskSchedulesResponse> GetProjectModelTaskSchedulesAsync(GetProjectModelTaskSchedulesRequest request) { return System.Threading.Tasks.Task.FromResult(GetProjectModelTaskSchedules(request)); }
        public virtual GetModelProjectResponse GetModelProject(GetModelProjectRequest request) { throw Unserved("GetModelProject"); }
        public System.Threading.Tasks.Task<GetModelProjectResponse> GetModelProjectAsync(GetModelProjectRequest request) { return System.Threading.Tasks.Task.FromResult(GetModelProject(request)); }
        public virtual DoesModelExistInProjectResponse DoesModelExistInProject(DoesModelExistInProjectRequest request) { throw Unserved("DoesModelExistInProject"); }
        public System.Threading.Tasks.Task<DoesModelExistInProjectResponse> DoesModelExistInProjectAsync(DoesModelExistInProjectRequest request) { return System.Threading.Tasks.Task.FromResult(DoesModelExistInProject(request)); }
        public virtual GetProjectTaskSchedulesResponse GetProjectTaskSchedules(GetProjectTaskSchedulesRequest request) { throw Unserved("GetProjectTaskSchedules"); }
        public System.Threading.Tasks.Task<GetProjectTaskSchedulesResponse> GetProjectTaskSchedulesAsync(GetProjectTaskSchedulesRequest request) { return System.Threading.Tasks.Task.FromResult(GetProjectTaskSchedules(request)); }
        public virtual CreateProjectTaskResponse CreateProjectTask(CreateProjectTaskRequest request) { throw Unserved("CreateProjectTask"); }
        public System.Threading.Tasks.Task<CreateProjectTaskResponse> CreateProjectTaskAsync(CreateProjectTaskRequest request) { return System.Threading.Tasks.Task.FromResult(CreateProjectTask(request)); }
        public virtual CreateProjectFileTaskResponse CreateProjectFileTask(CreateProjectFileTaskRequest request) { throw Unserved("CreateProjectFileTask"); }
        public System.Threading.Tasks.Task<CreateProjectFileTaskResponse> CreateProjectFileTaskAsync(CreateProjectFileTaskRequest request) { return System.Threading.Tasks.Task.FromResult(CreateProjectFileTask(request)); }
        public virtual WebTask[] RequestTasks(string serviceToken, string server, string name) { throw Unserved("RequestTasks"); }
        public System.Threading.Tasks.Task<WebTask[]> RequestTasksAsync(string serviceToken, string server, string name) { return System.Threading.Tasks.Task.FromResult(RequestTasks(serviceToken, server, name)); }
        public virtual WebTask[] RequestTasksWithSecurityContext(string serviceToken, string server, string processorName, string securityContextName, string userName) { throw Unserved("RequestTasksWithSecurityContext"); }
        public System.Threading.Tasks.Task<WebTask[]> RequestTasksWithSecurityContextAsync(string serviceToken, string server, string processorName, string securityContextName, string userName) { return System.Threading.Tasks.Task.FromResult(RequestTasksWithSecurityContext(serviceToken, server, processorName, securityContextName, userName)); }
        public virtual WebTask[] RequestMyTasks(string serviceToken, string server, string name) { throw Unserved("RequestMyTasks"); }
        public System.Threading.Tasks.Task<WebTask[]> RequestMyTasksAsync(string serviceToken, string server, string name) { return System.Threading.Tasks.Task.FromResult(RequestMyTasks(serviceToken, server, name)); }
        public virtual int[] ClaimTasks(string serviceToken, string server, string name, int processId, int[] taskIds) { throw Unserved("ClaimTasks"); }
        public System.Threading.Tasks.Task<int[]> ClaimTasksAsync(string serviceToken, string server, string name, int processId, int[] taskIds) { return System.Threading.Tasks.Task.FromResult(ClaimTasks(serviceToken, server, name, processId, taskIds)); }
        public virtual int[] ClaimTasks2(string serviceToken, string server, string name, int processId, string journalFile, int[] taskIds) { throw Unserved("ClaimTasks2"); }
        public System.Threading.Tasks.Task<int[]> ClaimTasks2Async(string serviceToken, string server, string name, int processId, string journalFile, int[] taskIds) { return System.Threading.Tasks.Task.FromResult(ClaimTasks2(serviceToken, server, name, processId, journalFile, taskIds)); }
        public virtual bool SetTaskInProgress(string serviceToken, WebTask task) { throw Unserved("SetTaskInProgress"); }
        public System.Threading.Tasks.Task<bool> SetTaskInProgressAsync(string serviceToken, WebTask task) { return System.Threading.Tasks.Task.FromResult(SetTaskInProgress(serviceToken, task)); }
        public virtual bool SetTaskCompleted(string serviceToken, WebTask task) { throw Unserved("SetTaskCompleted"); }
        public System.Threading.Tasks.Task<bool> SetTaskCompletedAsync(string serviceToken, WebTask task) { return System.Threading.Tasks.Task.FromResult(SetTaskCompleted(serviceToken, task)); }
        public virtual bool SetCloudTaskCompleted(string serviceToken, WebTask task, float externalJobTime, string externalJobData) { throw Unserved("SetCloudTaskCompleted"); }
        public System.Threading.Tasks.Task<bool> SetCloudTaskCompletedAsync(string serviceToken, WebTask task, float externalJobTime, string externalJobData) { return System.Threading.Tasks.Task.FromResult(SetCloudTaskCompleted(serviceToken, task, externalJobTime, externalJobData)); }
        public virtual bool SetTaskErrored(string serviceToken, WebTask task) { throw Unserved("SetTaskErrored"); }
        public System.Threading.Tasks.Task<bool> SetTaskErroredAsync(string serviceToken, WebTask task) { return System.Threading.Tasks.Task.FromResult(SetTaskErrored(serviceToken, task)); }
        public virtual bool SetCloudTaskErrored(string serviceToken, WebTask task, float externalJobTime, string externalJobData) { throw Unserved("SetCloudTaskErrored"); }
        public System.Threading.Tasks.Task<bool> SetCloudTaskErroredAsync(string serviceToken, WebTask task, float externalJobTime, string externalJobData) { return System.Threading.Tasks.Task.FromResult(SetCloudTaskErrored(serviceToken, task, externalJobTime, externalJobData)); }
        public virtual bool SetTaskKilled(string serviceToken, int taskId) { throw Unserved("SetTaskKilled"); }
        public System.Threading.Tasks.Task<bool> SetTaskKilledAsync(string serviceToken, int taskId) { return System.Threading.Tasks.Task.FromResult(SetTaskKilled(serviceToken, taskId)); }
        public virtual bool SetTaskSkipped(string serviceToken, int taskId) { throw Unserved("SetTaskSkipped"); }
        public System.Threading.Tasks.Task<bool> SetTaskSkippedAsync(string serviceToken, int taskId) { return System.Threading.Tasks.Task.FromResult(SetTaskSkipped(serviceToken, taskId)); }
        public virtual bool ResetTaskToNew(string serviceToken, int taskId) { throw Unserved("ResetTaskToNew"); }
        public System.Threading.Tasks.Task<bool> ResetTaskToNewAsync(string serviceToken, int taskId) { return System.Threading.Tasks.Task.FromResult(ResetTaskToNew(serviceToken, taskId)); }
        public virtual void LogTaskAction(string serviceToken, int taskId, WebTaskEventLog[] logEntries) { throw Unserved("LogTaskAction"); }
        public System.Threading.Tasks.Task LogTaskActionAsync(string serviceToken, int taskId, WebTaskEventLog[] logEntries) { LogTaskAction(serviceToken, taskId, logEntries); return System.Threading.Tasks.Task.CompletedTask; }
        public virtual void SetRevitServerModelPriority(string serviceToken, string projectExternalId, string path, int priority) { throw Unserved("SetRevitServerModelPriority"); }
        public System.Threading.Tasks.Task SetRevitServerModelPriorityAsync(string serviceToken, string projectExternalId, string path, int priority) { SetRevitServerModelPriority(serviceToken, projectExternalId, path, priority); return System.Threading.Tasks.Task.CompletedTask; }
        public virtual string GetRevitServerModelURN(string serviceToken, string projectExternalId, string path) { throw Unserved("GetRevitServerModelURN"); }
        public System.Threading.Tasks.Task<string> GetRevitServerModelURNAsync(string serviceToken, string projectExternalId, string path) { return System.Threading.Tasks.Task.FromResult(GetRevitServerModelURN(serviceToken, projectExternalId, path)); }
        public virtual void SetRevitServerModelURN(string serviceToken, string projectExternalId, string path, string URN) { throw Unserved("SetRevitServerModelURN"); }
        public System.Threading.Tasks.Task SetRevitServerModelURNAsync(string serviceToken, string projectExternalId, string path, string URN) { SetRevitServerModelURN(serviceToken, projectExternalId, path, URN); return System.Threading.Tasks.Task.CompletedTask; }
        public virtual UploadFileResponse UploadFile(UploadFileRequest request) { throw Unserved("UploadFile"); }
        public System.Threading.Tasks.Task<UploadFileResponse> UploadFileAsync(UploadFileRequest request) { return System.Threading.Tasks.Task.FromResult(UploadFile(request)); }
        public virtual string[] GetProjectOffices(string serviceToken) { throw Unserved("GetProjectOffices"); }
        public System.Threading.Tasks.Task<string[]> GetProjectOfficesAsync(string serviceToken) { return System.Threading.Tasks.Task.FromResult(GetProjectOffices(serviceToken)); }
        public virtual void CleanFileFolder(string serviceToken, FileUploadDestination uploadDestination, string location) { throw Unserved("CleanFileFolder"); }
        public System.Threading.Tasks.Task CleanFileFolderAsync(string serviceToken, FileUploadDestination uploadDestination, string location) { CleanFileFolder(serviceToken, uploadDestination, location); return System.Threading.Tasks.Task.CompletedTask; }
        public virtual WebTask GetTaskStatusDetailed(string serviceToken, int taskId) { throw Unserved("GetTaskStatusDetailed"); }
        public System.Threading.Tasks.Task<WebTask> GetTaskStatusDetailedAsync(string serviceToken, int taskId) { return System.Threading.Tasks.Task.FromResult(GetTaskStatusDetailed(serviceToken, taskId)); }
        public virtual WebTaskPostAction LookupPostAction(string serviceToken, int taskId) { throw Unserved("LookupPostAction"); }
        public System.Threading.Tasks.Task<WebTaskPostAction> LookupPostActionAsync(string serviceToken, int taskId) { return System.Threading.Tasks.Task.FromResult(LookupPostAction(serviceToken, taskId)); }
        public virtual WebPaperSize[] GetAllPaperSizes(string serviceToken) { throw Unserved("GetAllPaperSizes"); }
        public System.Threading.Tasks.Task<WebPaperSize[]> GetAllPaperSizesAsync(string serviceToken) { return System.Threading.Tasks.Task.FromResult(GetAllPaperSizes(serviceToken)); }
        public virtual SendEmailResponse SendEmail(SendEmailRequest request) { throw Unserved("SendEmail"); }
        public System.Threading.Tasks.Task<SendEmailResponse> SendEmailAsync(SendEmailRequest request) { return System.Threading.Tasks.Task.FromResult(SendEmail(request)); }
    }
}
