// Message contracts of the ClarityAdminService operations, as the client wrappers fill and read them.
namespace ClaritySOAP.ClarityAdminService {

    /// <summary>
    /// Every operation here is a wrapped message contract. The body members sit in an element named
    /// WrapperName in the AdminService namespace, and the header travels as a SOAP header in the
    /// same namespace. This request sends only the header and an empty wrapper.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCentralServerManifest", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetCentralServerManifestRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCentralServerManifestResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetCentralServerManifestResponse {
        /// <summary>
        /// Body field names are the wire element names, and each result is named after its
        /// operation plus "Result". Renaming a field changes which element the response must
        /// contain.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public CentralServerManifest GetCentralServerManifestResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSetting", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetSettingRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
        /// <summary>
        /// GetSetting asks for one name and returns one string; GetSettings below is the array
        /// form.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string settingName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSettingResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetSettingResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string GetSettingResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSettings", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetSettingsRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string[] settingNames;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSettingsResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetSettingsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string[] GetSettingsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCategorySettings", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetCategorySettingsRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
        /// <summary>
        /// Category settings come back as WebSystemSetting objects, whereas the by-name calls
        /// return bare strings.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string category;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCategorySettingsResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetCategorySettingsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public WebSystemSetting[] GetCategorySettingsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProjectSettings", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetProjectSettingsRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
        /// <summary>
        /// Order fixes the element sequence projectId, category, settingNames. Changing the numbers
        /// reorders the XML, not just the fields.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string projectId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=1)]
        public string category;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=2)]
        public string[] settingNames;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProjectSettingsResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetProjectSettingsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string[] GetProjectSettingsResult;
    }

    /// <summary>
    /// This request is header-only. The whole user list arrives in one message, so its size is
    /// bounded by the binding's MaxReceivedMessageSize.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAllUsers", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetAllUsersRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAllUsersResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetAllUsersResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public WebUser[] GetAllUsersResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserById", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetUserByIdRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
        /// <summary>
        /// The element is named "id", not "userId" as in the other user calls, so this field name
        /// has to stay as it is.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserByIdResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetUserByIdResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public WebUser GetUserByIdResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAllProjects", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetAllProjectsRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAllProjectsResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetAllProjectsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public WebProject[] GetAllProjectsResult;
    }

    /// <summary>
    /// The body names no user, so the header is the only place this check can identify the caller.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="DoIHaveAccessToProject", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class DoIHaveAccessToProjectRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string projectId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DoIHaveAccessToProjectResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class DoIHaveAccessToProjectResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public bool DoIHaveAccessToProjectResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserAssignments", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetUserAssignmentsRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string userId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserAssignmentsResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetUserAssignmentsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public ProjectAssignment[] GetUserAssignmentsResult;
    }

    /// <summary>
    /// The request is header-only, like GetAllProjects. The header is therefore the only input that
    /// can make this result differ from that call's.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMyProjects", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetMyProjectsRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMyProjectsResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetMyProjectsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public WebProject[] GetMyProjectsResult;
    }

    /// <summary>
    /// This returns the same ProjectAssignment[] as GetUserAssignments, but is keyed by projectId
    /// instead of userId.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProjectAssignments", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetProjectAssignmentsRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string projectId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProjectAssignmentsResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class GetProjectAssignmentsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public ProjectAssignment[] GetProjectAssignmentsResult;
    }

    /// <summary>
    /// The body has seven members in Order 0–6. isActiveDirectoryUser is a bool, so it always has a
    /// value and is false when unset.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateUser", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class CreateUserRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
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
    }

    /// <summary>
    /// CreateUserResult is a string, whereas most write operations in this file return bool.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateUserResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class CreateUserResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string CreateUserResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddProject", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class AddProjectRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
        /// <summary>
        /// Project details travel as a single AddProject object rather than as separate body
        /// members like CreateUser.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public AddProject addProjectDetails;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddProjectResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class AddProjectResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public bool AddProjectResult;
    }

    /// <summary>
    /// This is CreateUser's body with internalId and externalId placed first, so every shared
    /// member shifts down by two: firstName 0→2, lastName 1→3, password 6→8. Members copied between
    /// the two classes need their Order renumbered.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateUserWithId", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class CreateUserWithIdRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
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
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateUserWithIdResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class CreateUserWithIdResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string CreateUserWithIdResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateUser", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class UpdateUserRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
        /// <summary>
        /// This takes a complete WebUser, the same type that GetUserById and GetAllUsers return.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public WebUser user;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateUserResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class UpdateUserResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public bool UpdateUserResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetProjectAssignments", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class SetProjectAssignmentsRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
        /// <summary>
        /// userId comes first, then the assignment array. The result is a single bool for the whole
        /// set.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string userId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=1)]
        public ProjectAssignment[] assignments;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetProjectAssignmentsResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class SetProjectAssignmentsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public bool SetProjectAssignmentsResult;
    }

    /// <summary>
    /// RemoveUser and DisableUser both take a single userId. On the wire, only the wrapper name
    /// tells the two operations apart.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveUser", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class RemoveUserRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string userId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveUserResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class RemoveUserResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public bool RemoveUserResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DisableUser", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class DisableUserRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/AdminService")]
        public ClarityServiceHeader ClarityServiceHeader;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public string userId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DisableUserResponse", WrapperNamespace="http://www.Clarity.com/AdminService", IsWrapped=true)]
    public class DisableUserResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/AdminService", Order=0)]
        public bool DisableUserResult;
    }

}
