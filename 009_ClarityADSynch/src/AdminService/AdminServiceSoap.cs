#pragma warning disable 1591

// The message contracts are the client library's (012), which holds the same AdminService operations.
using ClaritySOAP.ClarityAdminService;

namespace ClarityADSynch.AdminService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.Clarity.com/AdminService", ConfigurationName="AdminService.AdminServiceSoap")]
    internal interface AdminServiceSoap {
        
        // CODEGEN: Generating message contract since operation GetCentralServerManifest is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetCentralServerManifest", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetCentralServerManifestResponse GetCentralServerManifest(GetCentralServerManifestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/IsMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool IsMaster();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetMasterServer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetMasterServer();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetLicenseType", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetLicenseType();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetMinimumClientVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetMinimumClientVersion();
        
        // CODEGEN: Generating message contract since operation GetSetting is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetSetting", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetSettingResponse GetSetting(GetSettingRequest request);
        
        // CODEGEN: Generating message contract since operation GetSettings is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetSettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetSettingsResponse GetSettings(GetSettingsRequest request);
        
        // CODEGEN: Generating message contract since operation GetProjectSettings is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetProjectSettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProjectSettingsResponse GetProjectSettings(GetProjectSettingsRequest request);
        
        // CODEGEN: Generating message contract since operation GetAllUsers is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetAllUsers", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAllUsersResponse GetAllUsers(GetAllUsersRequest request);
        
        // CODEGEN: Generating message contract since operation GetUserById is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetUserById", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetUserByIdResponse GetUserById(GetUserByIdRequest request);
        
        // CODEGEN: Generating message contract since operation GetAllProjects is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetAllProjects", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAllProjectsResponse GetAllProjects(GetAllProjectsRequest request);
        
        // CODEGEN: Generating message contract since operation DoIHaveAccessToProject is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/DoIHaveAccessToProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DoIHaveAccessToProjectResponse DoIHaveAccessToProject(DoIHaveAccessToProjectRequest request);
        
        // CODEGEN: Generating message contract since operation GetUserAssignments is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetUserAssignments", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetUserAssignmentsResponse GetUserAssignments(GetUserAssignmentsRequest request);
        
        // CODEGEN: Generating message contract since operation GetProjectAssignments is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/GetProjectAssignments", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProjectAssignmentsResponse GetProjectAssignments(GetProjectAssignmentsRequest request);
        
        // CODEGEN: Generating message contract since operation CreateUser is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/CreateUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateUserResponse CreateUser(CreateUserRequest request);
        
        // CODEGEN: Generating message contract since operation CreateUserWithId is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/CreateUserWithId", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateUserWithIdResponse CreateUserWithId(CreateUserWithIdRequest request);
        
        // CODEGEN: Generating message contract since operation UpdateUser is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/UpdateUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UpdateUserResponse UpdateUser(UpdateUserRequest request);
        
        // CODEGEN: Generating message contract since operation SetProjectAssignments is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/SetProjectAssignments", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SetProjectAssignmentsResponse SetProjectAssignments(SetProjectAssignmentsRequest request);
        
        // CODEGEN: Generating message contract since operation RemoveUser is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/AdminService/RemoveUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RemoveUserResponse RemoveUser(RemoveUserRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.Clarity.com/AdminService")]
    public enum WebUserRole {
        
        Administrator,
        
        ProjectCoordinator,
        
        ChangeRequestEditor,
        
        WebEditor,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.Clarity.com/AdminService")]
    public enum ProjectUserRole {
        
        Standard,
        
        TaskCoordinator,
        
        Coordinator,
        
        Viewer,
    }
}

#pragma warning restore 1591
