#pragma warning disable 1591

namespace ClaritySOAP.ClarityAdminService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AdminServiceSoapClient : System.ServiceModel.ClientBase<AdminServiceSoap>, AdminServiceSoap {
        
        public AdminServiceSoapClient() {
        }
        
        public AdminServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AdminServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AdminServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AdminServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCentralServerManifestResponse AdminServiceSoap.GetCentralServerManifest(GetCentralServerManifestRequest request) {
            return base.Channel.GetCentralServerManifest(request);
        }
        
        public CentralServerManifest GetCentralServerManifest(ClarityServiceHeader ClarityServiceHeader) {
            GetCentralServerManifestRequest inValue = new GetCentralServerManifestRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            GetCentralServerManifestResponse retVal = ((AdminServiceSoap)(this)).GetCentralServerManifest(inValue);
            return retVal.GetCentralServerManifestResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetCentralServerManifestResponse> AdminServiceSoap.GetCentralServerManifestAsync(GetCentralServerManifestRequest request) {
            return base.Channel.GetCentralServerManifestAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetCentralServerManifestResponse> GetCentralServerManifestAsync(ClarityServiceHeader ClarityServiceHeader) {
            GetCentralServerManifestRequest inValue = new GetCentralServerManifestRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            return ((AdminServiceSoap)(this)).GetCentralServerManifestAsync(inValue);
        }
        
        public bool IsMaster() {
            return base.Channel.IsMaster();
        }
        
        public System.Threading.Tasks.Task<bool> IsMasterAsync() {
            return base.Channel.IsMasterAsync();
        }
        
        public string GetMasterServer() {
            return base.Channel.GetMasterServer();
        }
        
        public System.Threading.Tasks.Task<string> GetMasterServerAsync() {
            return base.Channel.GetMasterServerAsync();
        }
        
        public string GetLicenseType() {
            return base.Channel.GetLicenseType();
        }
        
        public System.Threading.Tasks.Task<string> GetLicenseTypeAsync() {
            return base.Channel.GetLicenseTypeAsync();
        }
        
        public string GetMinimumClientVersion() {
            return base.Channel.GetMinimumClientVersion();
        }
        
        public System.Threading.Tasks.Task<string> GetMinimumClientVersionAsync() {
            return base.Channel.GetMinimumClientVersionAsync();
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetSettingResponse AdminServiceSoap.GetSetting(GetSettingRequest request) {
            return base.Channel.GetSetting(request);
        }
        
        public string GetSetting(ClarityServiceHeader ClarityServiceHeader, string settingName) {
            GetSettingRequest inValue = new GetSettingRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.settingName = settingName;
            GetSettingResponse retVal = ((AdminServiceSoap)(this)).GetSetting(inValue);
            return retVal.GetSettingResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetSettingResponse> AdminServiceSoap.GetSettingAsync(GetSettingRequest request) {
            return base.Channel.GetSettingAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetSettingResponse> GetSettingAsync(ClarityServiceHeader ClarityServiceHeader, string settingName) {
            GetSettingRequest inValue = new GetSettingRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.settingName = settingName;
            return ((AdminServiceSoap)(this)).GetSettingAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetSettingsResponse AdminServiceSoap.GetSettings(GetSettingsRequest request) {
            return base.Channel.GetSettings(request);
        }
        
        public string[] GetSettings(ClarityServiceHeader ClarityServiceHeader, string[] settingNames) {
            GetSettingsRequest inValue = new GetSettingsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.settingNames = settingNames;
            GetSettingsResponse retVal = ((AdminServiceSoap)(this)).GetSettings(inValue);
            return retVal.GetSettingsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetSettingsResponse> AdminServiceSoap.GetSettingsAsync(GetSettingsRequest request) {
            return base.Channel.GetSettingsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetSettingsResponse> GetSettingsAsync(ClarityServiceHeader ClarityServiceHeader, string[] settingNames) {
            GetSettingsRequest inValue = new GetSettingsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.settingNames = settingNames;
            return ((AdminServiceSoap)(this)).GetSettingsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCategorySettingsResponse AdminServiceSoap.GetCategorySettings(GetCategorySettingsRequest request) {
            return base.Channel.GetCategorySettings(request);
        }
        
        public WebSystemSetting[] GetCategorySettings(ClarityServiceHeader ClarityServiceHeader, string category) {
            GetCategorySettingsRequest inValue = new GetCategorySettingsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.category = category;
            GetCategorySettingsResponse retVal = ((AdminServiceSoap)(this)).GetCategorySettings(inValue);
            return retVal.GetCategorySettingsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetCategorySettingsResponse> AdminServiceSoap.GetCategorySettingsAsync(GetCategorySettingsRequest request) {
            return base.Channel.GetCategorySettingsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetCategorySettingsResponse> GetCategorySettingsAsync(ClarityServiceHeader ClarityServiceHeader, string category) {
            GetCategorySettingsRequest inValue = new GetCategorySettingsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.category = category;
            return ((AdminServiceSoap)(this)).GetCategorySettingsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProjectSettingsResponse AdminServiceSoap.GetProjectSettings(GetProjectSettingsRequest request) {
            return base.Channel.GetProjectSettings(request);
        }
        
        public string[] GetProjectSettings(ClarityServiceHeader ClarityServiceHeader, string projectId, string category, string[] settingNames) {
            GetProjectSettingsRequest inValue = new GetProjectSettingsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectId = projectId;
            inValue.category = category;
            inValue.settingNames = settingNames;
            GetProjectSettingsResponse retVal = ((AdminServiceSoap)(this)).GetProjectSettings(inValue);
            return retVal.GetProjectSettingsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProjectSettingsResponse> AdminServiceSoap.GetProjectSettingsAsync(GetProjectSettingsRequest request) {
            return base.Channel.GetProjectSettingsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetProjectSettingsResponse> GetProjectSettingsAsync(ClarityServiceHeader ClarityServiceHeader, string projectId, string category, string[] settingNames) {
            GetProjectSettingsRequest inValue = new GetProjectSettingsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectId = projectId;
            inValue.category = category;
            inValue.settingNames = settingNames;
            return ((AdminServiceSoap)(this)).GetProjectSettingsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAllUsersResponse AdminServiceSoap.GetAllUsers(GetAllUsersRequest request) {
            return base.Channel.GetAllUsers(request);
        }
        
        public WebUser[] GetAllUsers(ClarityServiceHeader ClarityServiceHeader) {
            GetAllUsersRequest inValue = new GetAllUsersRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            GetAllUsersResponse retVal = ((AdminServiceSoap)(this)).GetAllUsers(inValue);
            return retVal.GetAllUsersResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAllUsersResponse> AdminServiceSoap.GetAllUsersAsync(GetAllUsersRequest request) {
            return base.Channel.GetAllUsersAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetAllUsersResponse> GetAllUsersAsync(ClarityServiceHeader ClarityServiceHeader) {
            GetAllUsersRequest inValue = new GetAllUsersRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            return ((AdminServiceSoap)(this)).GetAllUsersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserByIdResponse AdminServiceSoap.GetUserById(GetUserByIdRequest request) {
            return base.Channel.GetUserById(request);
        }
        
        public WebUser GetUserById(ClarityServiceHeader ClarityServiceHeader, string id) {
            GetUserByIdRequest inValue = new GetUserByIdRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.id = id;
            GetUserByIdResponse retVal = ((AdminServiceSoap)(this)).GetUserById(inValue);
            return retVal.GetUserByIdResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetUserByIdResponse> AdminServiceSoap.GetUserByIdAsync(GetUserByIdRequest request) {
            return base.Channel.GetUserByIdAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetUserByIdResponse> GetUserByIdAsync(ClarityServiceHeader ClarityServiceHeader, string id) {
            GetUserByIdRequest inValue = new GetUserByIdRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.id = id;
            return ((AdminServiceSoap)(this)).GetUserByIdAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAllProjectsResponse AdminServiceSoap.GetAllProjects(GetAllProjectsRequest request) {
            return base.Channel.GetAllProjects(request);
        }
        
        public WebProject[] GetAllProjects(ClarityServiceHeader ClarityServiceHeader) {
            GetAllProjectsRequest inValue = new GetAllProjectsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            GetAllProjectsResponse retVal = ((AdminServiceSoap)(this)).GetAllProjects(inValue);
            return retVal.GetAllProjectsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAllProjectsResponse> AdminServiceSoap.GetAllProjectsAsync(GetAllProjectsRequest request) {
            return base.Channel.GetAllProjectsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetAllProjectsResponse> GetAllProjectsAsync(ClarityServiceHeader ClarityServiceHeader) {
            GetAllProjectsRequest inValue = new GetAllProjectsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            return ((AdminServiceSoap)(this)).GetAllProjectsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DoIHaveAccessToProjectResponse AdminServiceSoap.DoIHaveAccessToProject(DoIHaveAccessToProjectRequest request) {
            return base.Channel.DoIHaveAccessToProject(request);
        }
        
        public bool DoIHaveAccessToProject(ClarityServiceHeader ClarityServiceHeader, string projectId) {
            DoIHaveAccessToProjectRequest inValue = new DoIHaveAccessToProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectId = projectId;
            DoIHaveAccessToProjectResponse retVal = ((AdminServiceSoap)(this)).DoIHaveAccessToProject(inValue);
            return retVal.DoIHaveAccessToProjectResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DoIHaveAccessToProjectResponse> AdminServiceSoap.DoIHaveAccessToProjectAsync(DoIHaveAccessToProjectRequest request) {
            return base.Channel.DoIHaveAccessToProjectAsync(request);
        }
        
        public System.Threading.Tasks.Task<DoIHaveAccessToProjectResponse> DoIHaveAccessToProjectAsync(ClarityServiceHeader ClarityServiceHeader, string projectId) {
            DoIHaveAccessToProjectRequest inValue = new DoIHaveAccessToProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectId = projectId;
            return ((AdminServiceSoap)(this)).DoIHaveAccessToProjectAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserAssignmentsResponse AdminServiceSoap.GetUserAssignments(GetUserAssignmentsRequest request) {
            return base.Channel.GetUserAssignments(request);
        }
        
        public ProjectAssignment[] GetUserAssignments(ClarityServiceHeader ClarityServiceHeader, string userId) {
            GetUserAssignmentsRequest inValue = new GetUserAssignmentsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.userId = userId;
            GetUserAssignmentsResponse retVal = ((AdminServiceSoap)(this)).GetUserAssignments(inValue);
            return retVal.GetUserAssignmentsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetUserAssignmentsResponse> AdminServiceSoap.GetUserAssignmentsAsync(GetUserAssignmentsRequest request) {
            return base.Channel.GetUserAssignmentsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetUserAssignmentsResponse> GetUserAssignmentsAsync(ClarityServiceHeader ClarityServiceHeader, string userId) {
            GetUserAssignmentsRequest inValue = new GetUserAssignmentsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.userId = userId;
            return ((AdminServiceSoap)(this)).GetUserAssignmentsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMyProjectsResponse AdminServiceSoap.GetMyProjects(GetMyProjectsRequest request) {
            return base.Channel.GetMyProjects(request);
        }
        
        public WebProject[] GetMyProjects(ClarityServiceHeader ClarityServiceHeader) {
            GetMyProjectsRequest inValue = new GetMyProjectsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            GetMyProjectsResponse retVal = ((AdminServiceSoap)(this)).GetMyProjects(inValue);
            return retVal.GetMyProjectsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetMyProjectsResponse> AdminServiceSoap.GetMyProjectsAsync(GetMyProjectsRequest request) {
            return base.Channel.GetMyProjectsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetMyProjectsResponse> GetMyProjectsAsync(ClarityServiceHeader ClarityServiceHeader) {
            GetMyProjectsRequest inValue = new GetMyProjectsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            return ((AdminServiceSoap)(this)).GetMyProjectsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProjectAssignmentsResponse AdminServiceSoap.GetProjectAssignments(GetProjectAssignmentsRequest request) {
            return base.Channel.GetProjectAssignments(request);
        }
        
        public ProjectAssignment[] GetProjectAssignments(ClarityServiceHeader ClarityServiceHeader, string projectId) {
            GetProjectAssignmentsRequest inValue = new GetProjectAssignmentsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectId = projectId;
            GetProjectAssignmentsResponse retVal = ((AdminServiceSoap)(this)).GetProjectAssignments(inValue);
            return retVal.GetProjectAssignmentsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProjectAssignmentsResponse> AdminServiceSoap.GetProjectAssignmentsAsync(GetProjectAssignmentsRequest request) {
            return base.Channel.GetProjectAssignmentsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetProjectAssignmentsResponse> GetProjectAssignmentsAsync(ClarityServiceHeader ClarityServiceHeader, string projectId) {
            GetProjectAssignmentsRequest inValue = new GetProjectAssignmentsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.projectId = projectId;
            return ((AdminServiceSoap)(this)).GetProjectAssignmentsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateUserResponse AdminServiceSoap.CreateUser(CreateUserRequest request) {
            return base.Channel.CreateUser(request);
        }
        
        public string CreateUser(ClarityServiceHeader ClarityServiceHeader, string firstName, string lastName, string email, string revitUserName, bool isActiveDirectoryUser, string activeDirectoryUserId, string password) {
            CreateUserRequest inValue = new CreateUserRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.firstName = firstName;
            inValue.lastName = lastName;
            inValue.email = email;
            inValue.revitUserName = revitUserName;
            inValue.isActiveDirectoryUser = isActiveDirectoryUser;
            inValue.activeDirectoryUserId = activeDirectoryUserId;
            inValue.password = password;
            CreateUserResponse retVal = ((AdminServiceSoap)(this)).CreateUser(inValue);
            return retVal.CreateUserResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateUserResponse> AdminServiceSoap.CreateUserAsync(CreateUserRequest request) {
            return base.Channel.CreateUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<CreateUserResponse> CreateUserAsync(ClarityServiceHeader ClarityServiceHeader, string firstName, string lastName, string email, string revitUserName, bool isActiveDirectoryUser, string activeDirectoryUserId, string password) {
            CreateUserRequest inValue = new CreateUserRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.firstName = firstName;
            inValue.lastName = lastName;
            inValue.email = email;
            inValue.revitUserName = revitUserName;
            inValue.isActiveDirectoryUser = isActiveDirectoryUser;
            inValue.activeDirectoryUserId = activeDirectoryUserId;
            inValue.password = password;
            return ((AdminServiceSoap)(this)).CreateUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddProjectResponse AdminServiceSoap.AddProject(AddProjectRequest request) {
            return base.Channel.AddProject(request);
        }
        
        public bool AddProject(ClarityServiceHeader ClarityServiceHeader, AddProject addProjectDetails) {
            AddProjectRequest inValue = new AddProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.addProjectDetails = addProjectDetails;
            AddProjectResponse retVal = ((AdminServiceSoap)(this)).AddProject(inValue);
            return retVal.AddProjectResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddProjectResponse> AdminServiceSoap.AddProjectAsync(AddProjectRequest request) {
            return base.Channel.AddProjectAsync(request);
        }
        
        public System.Threading.Tasks.Task<AddProjectResponse> AddProjectAsync(ClarityServiceHeader ClarityServiceHeader, AddProject addProjectDetails) {
            AddProjectRequest inValue = new AddProjectRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.addProjectDetails = addProjectDetails;
            return ((AdminServiceSoap)(this)).AddProjectAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateUserWithIdResponse AdminServiceSoap.CreateUserWithId(CreateUserWithIdRequest request) {
            return base.Channel.CreateUserWithId(request);
        }
        
        public string CreateUserWithId(ClarityServiceHeader ClarityServiceHeader, string internalId, string externalId, string firstName, string lastName, string email, string revitUserName, bool isActiveDirectoryUser, string activeDirectoryUserId, string password) {
            CreateUserWithIdRequest inValue = new CreateUserWithIdRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.internalId = internalId;
            inValue.externalId = externalId;
            inValue.firstName = firstName;
            inValue.lastName = lastName;
            inValue.email = email;
            inValue.revitUserName = revitUserName;
            inValue.isActiveDirectoryUser = isActiveDirectoryUser;
            inValue.activeDirectoryUserId = activeDirectoryUserId;
            inValue.password = password;
            CreateUserWithIdResponse retVal = ((AdminServiceSoap)(this)).CreateUserWithId(inValue);
            return retVal.CreateUserWithIdResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateUserWithIdResponse> AdminServiceSoap.CreateUserWithIdAsync(CreateUserWithIdRequest request) {
            return base.Channel.CreateUserWithIdAsync(request);
        }
        
        public System.Threading.Tasks.Task<CreateUserWithIdResponse> CreateUserWithIdAsync(ClarityServiceHeader ClarityServiceHeader, string internalId, string externalId, string firstName, string lastName, string email, string revitUserName, bool isActiveDirectoryUser, string activeDirectoryUserId, string password) {
            CreateUserWithIdRequest inValue = new CreateUserWithIdRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.internalId = internalId;
            inValue.externalId = externalId;
            inValue.firstName = firstName;
            inValue.lastName = lastName;
            inValue.email = email;
            inValue.revitUserName = revitUserName;
            inValue.isActiveDirectoryUser = isActiveDirectoryUser;
            inValue.activeDirectoryUserId = activeDirectoryUserId;
            inValue.password = password;
            return ((AdminServiceSoap)(this)).CreateUserWithIdAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateUserResponse AdminServiceSoap.UpdateUser(UpdateUserRequest request) {
            return base.Channel.UpdateUser(request);
        }
        
        public bool UpdateUser(ClarityServiceHeader ClarityServiceHeader, WebUser user) {
            UpdateUserRequest inValue = new UpdateUserRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.user = user;
            UpdateUserResponse retVal = ((AdminServiceSoap)(this)).UpdateUser(inValue);
            return retVal.UpdateUserResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserResponse> AdminServiceSoap.UpdateUserAsync(UpdateUserRequest request) {
            return base.Channel.UpdateUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateUserResponse> UpdateUserAsync(ClarityServiceHeader ClarityServiceHeader, WebUser user) {
            UpdateUserRequest inValue = new UpdateUserRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.user = user;
            return ((AdminServiceSoap)(this)).UpdateUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetProjectAssignmentsResponse AdminServiceSoap.SetProjectAssignments(SetProjectAssignmentsRequest request) {
            return base.Channel.SetProjectAssignments(request);
        }
        
        public bool SetProjectAssignments(ClarityServiceHeader ClarityServiceHeader, string userId, ProjectAssignment[] assignments) {
            SetProjectAssignmentsRequest inValue = new SetProjectAssignmentsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.userId = userId;
            inValue.assignments = assignments;
            SetProjectAssignmentsResponse retVal = ((AdminServiceSoap)(this)).SetProjectAssignments(inValue);
            return retVal.SetProjectAssignmentsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetProjectAssignmentsResponse> AdminServiceSoap.SetProjectAssignmentsAsync(SetProjectAssignmentsRequest request) {
            return base.Channel.SetProjectAssignmentsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SetProjectAssignmentsResponse> SetProjectAssignmentsAsync(ClarityServiceHeader ClarityServiceHeader, string userId, ProjectAssignment[] assignments) {
            SetProjectAssignmentsRequest inValue = new SetProjectAssignmentsRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.userId = userId;
            inValue.assignments = assignments;
            return ((AdminServiceSoap)(this)).SetProjectAssignmentsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveUserResponse AdminServiceSoap.RemoveUser(RemoveUserRequest request) {
            return base.Channel.RemoveUser(request);
        }
        
        public bool RemoveUser(ClarityServiceHeader ClarityServiceHeader, string userId) {
            RemoveUserRequest inValue = new RemoveUserRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.userId = userId;
            RemoveUserResponse retVal = ((AdminServiceSoap)(this)).RemoveUser(inValue);
            return retVal.RemoveUserResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RemoveUserResponse> AdminServiceSoap.RemoveUserAsync(RemoveUserRequest request) {
            return base.Channel.RemoveUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<RemoveUserResponse> RemoveUserAsync(ClarityServiceHeader ClarityServiceHeader, string userId) {
            RemoveUserRequest inValue = new RemoveUserRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.userId = userId;
            return ((AdminServiceSoap)(this)).RemoveUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DisableUserResponse AdminServiceSoap.DisableUser(DisableUserRequest request) {
            return base.Channel.DisableUser(request);
        }
        
        public bool DisableUser(ClarityServiceHeader ClarityServiceHeader, string userId) {
            DisableUserRequest inValue = new DisableUserRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.userId = userId;
            DisableUserResponse retVal = ((AdminServiceSoap)(this)).DisableUser(inValue);
            return retVal.DisableUserResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DisableUserResponse> AdminServiceSoap.DisableUserAsync(DisableUserRequest request) {
            return base.Channel.DisableUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<DisableUserResponse> DisableUserAsync(ClarityServiceHeader ClarityServiceHeader, string userId) {
            DisableUserRequest inValue = new DisableUserRequest();
            inValue.ClarityServiceHeader = ClarityServiceHeader;
            inValue.userId = userId;
            return ((AdminServiceSoap)(this)).DisableUserAsync(inValue);
        }
    }
}

#pragma warning restore 1591
