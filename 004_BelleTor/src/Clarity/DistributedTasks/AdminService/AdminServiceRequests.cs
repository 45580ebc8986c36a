namespace Clarity.DistributedTasks.AdminService {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProjectSettings", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    internal class ProjectSettingsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public AdminRequestHeader ClarityServiceHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string projectId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=1)]
        public string category;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=2)]
        public string[] settingNames;
        
        public ProjectSettingsRequest() {
        }
        
        public ProjectSettingsRequest(AdminRequestHeader ClarityServiceHeader, string projectId, string category, string[] settingNames) {
            this.ClarityServiceHeader = ClarityServiceHeader;
            this.projectId = projectId;
            this.category = category;
            this.settingNames = settingNames;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetClarityProjectSettings", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    internal class ClarityProjectSettingsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public AdminRequestHeader ClarityServiceHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string projectId;
        
        public ClarityProjectSettingsRequest() {
        }
        
        public ClarityProjectSettingsRequest(AdminRequestHeader ClarityServiceHeader, string projectId) {
            this.ClarityServiceHeader = ClarityServiceHeader;
            this.projectId = projectId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserById", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    internal class UserByIdRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public AdminRequestHeader ClarityServiceHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string id;
        
        public UserByIdRequest() {
        }
        
        public UserByIdRequest(AdminRequestHeader ClarityServiceHeader, string id) {
            this.ClarityServiceHeader = ClarityServiceHeader;
            this.id = id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DoIHaveAccessToProject", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    internal class ProjectAccessRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public AdminRequestHeader ClarityServiceHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string projectId;
        
        public ProjectAccessRequest() {
        }
        
        public ProjectAccessRequest(AdminRequestHeader ClarityServiceHeader, string projectId) {
            this.ClarityServiceHeader = ClarityServiceHeader;
            this.projectId = projectId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserAssignments", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    internal class UserAssignmentsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public AdminRequestHeader ClarityServiceHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string userId;
        
        public UserAssignmentsRequest() {
        }
        
        public UserAssignmentsRequest(AdminRequestHeader ClarityServiceHeader, string userId) {
            this.ClarityServiceHeader = ClarityServiceHeader;
            this.userId = userId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProjectAssignments", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    internal class ProjectAssignmentsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public AdminRequestHeader ClarityServiceHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string projectId;
        
        public ProjectAssignmentsRequest() {
        }
        
        public ProjectAssignmentsRequest(AdminRequestHeader ClarityServiceHeader, string projectId) {
            this.ClarityServiceHeader = ClarityServiceHeader;
            this.projectId = projectId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateUser", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    internal class CreateUserRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public AdminRequestHeader ClarityServiceHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string firstName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=1)]
        public string lastName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=2)]
        public string email;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=3)]
        public string revitUserName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=4)]
        public bool isActiveDirectoryUser;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=5)]
        public string activeDirectoryUserId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=6)]
        public string password;
        
        public CreateUserRequest() {
        }
        
        public CreateUserRequest(AdminRequestHeader ClarityServiceHeader, string firstName, string lastName, string email, string revitUserName, bool isActiveDirectoryUser, string activeDirectoryUserId, string password) {
            this.ClarityServiceHeader = ClarityServiceHeader;
            this.firstName = firstName;
            this.lastName = lastName;
            this.email = email;
            this.revitUserName = revitUserName;
            this.isActiveDirectoryUser = isActiveDirectoryUser;
            this.activeDirectoryUserId = activeDirectoryUserId;
            this.password = password;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddProject", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    internal class AddProjectRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public AdminRequestHeader ClarityServiceHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public ProjectDetails addProjectDetails;
        
        public AddProjectRequest() {
        }
        
        public AddProjectRequest(AdminRequestHeader ClarityServiceHeader, ProjectDetails addProjectDetails) {
            this.ClarityServiceHeader = ClarityServiceHeader;
            this.addProjectDetails = addProjectDetails;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateUserWithId", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    internal class CreateUserWithIdRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public AdminRequestHeader ClarityServiceHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string internalId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=1)]
        public string externalId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=2)]
        public string firstName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=3)]
        public string lastName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=4)]
        public string email;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=5)]
        public string revitUserName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=6)]
        public bool isActiveDirectoryUser;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=7)]
        public string activeDirectoryUserId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=8)]
        public string password;
        
        public CreateUserWithIdRequest() {
        }
        
        public CreateUserWithIdRequest(AdminRequestHeader ClarityServiceHeader, string internalId, string externalId, string firstName, string lastName, string email, string revitUserName, bool isActiveDirectoryUser, string activeDirectoryUserId, string password) {
            this.ClarityServiceHeader = ClarityServiceHeader;
            this.internalId = internalId;
            this.externalId = externalId;
            this.firstName = firstName;
            this.lastName = lastName;
            this.email = email;
            this.revitUserName = revitUserName;
            this.isActiveDirectoryUser = isActiveDirectoryUser;
            this.activeDirectoryUserId = activeDirectoryUserId;
            this.password = password;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateUser", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    internal class UpdateUserRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public AdminRequestHeader ClarityServiceHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public UserRecord user;
        
        public UpdateUserRequest() {
        }
        
        public UpdateUserRequest(AdminRequestHeader ClarityServiceHeader, UserRecord user) {
            this.ClarityServiceHeader = ClarityServiceHeader;
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetProjectAssignments", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    internal class SetProjectAssignmentsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public AdminRequestHeader ClarityServiceHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string userId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=1)]
        public ProjectAssignment[] assignments;
        
        public SetProjectAssignmentsRequest() {
        }
        
        public SetProjectAssignmentsRequest(AdminRequestHeader ClarityServiceHeader, string userId, ProjectAssignment[] assignments) {
            this.ClarityServiceHeader = ClarityServiceHeader;
            this.userId = userId;
            this.assignments = assignments;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveUser", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    internal class RemoveUserRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public AdminRequestHeader ClarityServiceHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string userId;
        
        public RemoveUserRequest() {
        }
        
        public RemoveUserRequest(AdminRequestHeader ClarityServiceHeader, string userId) {
            this.ClarityServiceHeader = ClarityServiceHeader;
            this.userId = userId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DisableUser", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    internal class DisableUserRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public AdminRequestHeader ClarityServiceHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string userId;
        
        public DisableUserRequest() {
        }
        
        public DisableUserRequest(AdminRequestHeader ClarityServiceHeader, string userId) {
            this.ClarityServiceHeader = ClarityServiceHeader;
            this.userId = userId;
        }
    }
}
