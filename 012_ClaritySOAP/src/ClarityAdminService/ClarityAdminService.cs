#pragma warning disable 1591

namespace ClaritySOAP.ClarityAdminService {
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.Clarity.com/AdminService")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    public enum ProjectUserRole {
        
        /// <remarks/>
        Standard,
        
        /// <remarks/>
        TaskCoordinator,
        
        /// <remarks/>
        Coordinator,
        
        /// <remarks/>
        Viewer,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.Clarity.com/AdminService")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    public enum WebUserRole {
        
        /// <remarks/>
        Administrator,
        
        /// <remarks/>
        ProjectCoordinator,
        
        /// <remarks/>
        ChangeRequestEditor,
        
        /// <remarks/>
        WebEditor,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.Clarity.com/AdminService", ConfigurationName="ClarityAdminService.AdminServiceSoap")]
    public interface AdminServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetCentralServerManifest", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetCentralServerManifestResponse GetCentralServerManifest(GetCentralServerManifestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetCentralServerManifest", ReplyAction="*")]
        System.Threading.Tasks.Task<GetCentralServerManifestResponse> GetCentralServerManifestAsync(GetCentralServerManifestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/IsMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool IsMaster();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/IsMaster", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> IsMasterAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetMasterServer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetMasterServer();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetMasterServer", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetMasterServerAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetLicenseType", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetLicenseType();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetLicenseType", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetLicenseTypeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetMinimumClientVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetMinimumClientVersion();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetMinimumClientVersion", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetMinimumClientVersionAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetSetting", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetSettingResponse GetSetting(GetSettingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetSetting", ReplyAction="*")]
        System.Threading.Tasks.Task<GetSettingResponse> GetSettingAsync(GetSettingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetSettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetSettingsResponse GetSettings(GetSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<GetSettingsResponse> GetSettingsAsync(GetSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetCategorySettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetCategorySettingsResponse GetCategorySettings(GetCategorySettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetCategorySettings", ReplyAction="*")]
        System.Threading.Tasks.Task<GetCategorySettingsResponse> GetCategorySettingsAsync(GetCategorySettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetProjectSettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProjectSettingsResponse GetProjectSettings(GetProjectSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetProjectSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProjectSettingsResponse> GetProjectSettingsAsync(GetProjectSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetAllUsers", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAllUsersResponse GetAllUsers(GetAllUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetAllUsers", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAllUsersResponse> GetAllUsersAsync(GetAllUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetUserById", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetUserByIdResponse GetUserById(GetUserByIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetUserById", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUserByIdResponse> GetUserByIdAsync(GetUserByIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetAllProjects", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAllProjectsResponse GetAllProjects(GetAllProjectsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetAllProjects", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAllProjectsResponse> GetAllProjectsAsync(GetAllProjectsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/DoIHaveAccessToProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DoIHaveAccessToProjectResponse DoIHaveAccessToProject(DoIHaveAccessToProjectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/DoIHaveAccessToProject", ReplyAction="*")]
        System.Threading.Tasks.Task<DoIHaveAccessToProjectResponse> DoIHaveAccessToProjectAsync(DoIHaveAccessToProjectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetUserAssignments", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetUserAssignmentsResponse GetUserAssignments(GetUserAssignmentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetUserAssignments", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUserAssignmentsResponse> GetUserAssignmentsAsync(GetUserAssignmentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetMyProjects", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetMyProjectsResponse GetMyProjects(GetMyProjectsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetMyProjects", ReplyAction="*")]
        System.Threading.Tasks.Task<GetMyProjectsResponse> GetMyProjectsAsync(GetMyProjectsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetProjectAssignments", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProjectAssignmentsResponse GetProjectAssignments(GetProjectAssignmentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetProjectAssignments", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProjectAssignmentsResponse> GetProjectAssignmentsAsync(GetProjectAssignmentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/CreateUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateUserResponse CreateUser(CreateUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/CreateUser", ReplyAction="*")]
        System.Threading.Tasks.Task<CreateUserResponse> CreateUserAsync(CreateUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/AddProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AddProjectResponse AddProject(AddProjectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/AddProject", ReplyAction="*")]
        System.Threading.Tasks.Task<AddProjectResponse> AddProjectAsync(AddProjectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/CreateUserWithId", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateUserWithIdResponse CreateUserWithId(CreateUserWithIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/CreateUserWithId", ReplyAction="*")]
        System.Threading.Tasks.Task<CreateUserWithIdResponse> CreateUserWithIdAsync(CreateUserWithIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/UpdateUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UpdateUserResponse UpdateUser(UpdateUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/UpdateUser", ReplyAction="*")]
        System.Threading.Tasks.Task<UpdateUserResponse> UpdateUserAsync(UpdateUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/SetProjectAssignments", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SetProjectAssignmentsResponse SetProjectAssignments(SetProjectAssignmentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/SetProjectAssignments", ReplyAction="*")]
        System.Threading.Tasks.Task<SetProjectAssignmentsResponse> SetProjectAssignmentsAsync(SetProjectAssignmentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/RemoveUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RemoveUserResponse RemoveUser(RemoveUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/RemoveUser", ReplyAction="*")]
        System.Threading.Tasks.Task<RemoveUserResponse> RemoveUserAsync(RemoveUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/DisableUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DisableUserResponse DisableUser(DisableUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/DisableUser", ReplyAction="*")]
        System.Threading.Tasks.Task<DisableUserResponse> DisableUserAsync(DisableUserRequest request);
    }
}
#pragma warning restore 1591
