// Central server stand-in, task-server side: the admin service (AdminService.asmx) on the core's own
// contract (IAdminService, namespace http://www.taskvendor.example/AdminService): the server manifest
// that the task server reads for its FIPS setting and the server's name. The add-in's admin contract
// at the same address is answered by the base class.
using System.ServiceModel;
using Clarity.DistributedTasks.AdminService;

namespace CentralServerStandIn.TaskServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class AdminSoap : CentralServerStandIn.AdminService, IAdminService
    {
        private readonly ServerState _state;

        public AdminSoap(ServerState state) : base(state)
        {
            _state = state;
        }

        private static new FaultException Unserved(string operation) => new FaultException(operation + " is not served by the central server stand-in.");

        GetCentralServerManifestResponse IAdminService.GetCentralServerManifest(GetCentralServerManifestRequest request)
            => new GetCentralServerManifestResponse { GetCentralServerManifestResult = _state.Manifest };

        bool IAdminService.IsMaster() => throw Unserved("IsMaster");
        string IAdminService.GetMasterServer() => throw Unserved("GetMasterServer");
        string IAdminService.GetLicenseType() => throw Unserved("GetLicenseType");
        string IAdminService.GetMinimumClientVersion() => throw Unserved("GetMinimumClientVersion");
        GetSettingResponse IAdminService.GetSetting(GetSettingRequest request) => throw Unserved("GetSetting");
        GetSettingsResponse IAdminService.GetSettings(GetSettingsRequest request) => throw Unserved("GetSettings");
        GetCategorySettingsResponse IAdminService.GetCategorySettings(GetCategorySettingsRequest request) => throw Unserved("GetCategorySettings");
        GetProjectSettingsResponse IAdminService.GetProjectSettings(ProjectSettingsRequest request) => throw Unserved("GetProjectSettings");
        GetClarityProjectSettingsResponse IAdminService.GetClarityProjectSettings(ClarityProjectSettingsRequest request) => throw Unserved("GetClarityProjectSettings");
        GetAllUsersResponse IAdminService.GetAllUsers(GetAllUsersRequest request) => throw Unserved("GetAllUsers");
        GetUserByIdResponse IAdminService.GetUserById(UserByIdRequest request) => throw Unserved("GetUserById");
        GetAllProjectsResponse IAdminService.GetAllProjects(GetAllProjectsRequest request) => throw Unserved("GetAllProjects");
        DoIHaveAccessToProjectResponse IAdminService.DoIHaveAccessToProject(ProjectAccessRequest request) => throw Unserved("DoIHaveAccessToProject");
        GetUserAssignmentsResponse IAdminService.GetUserAssignments(UserAssignmentsRequest request) => throw Unserved("GetUserAssignments");
        GetMyProjectsResponse IAdminService.GetMyProjects(GetMyProjectsRequest request) => throw Unserved("GetMyProjects");
        GetProjectAssignmentsResponse IAdminService.GetProjectAssignments(ProjectAssignmentsRequest request) => throw Unserved("GetProjectAssignments");
        CreateUserResponse IAdminService.CreateUser(CreateUserRequest request) => throw Unserved("CreateUser");
        AddProjectResponse IAdminService.AddProject(AddProjectRequest request) => throw Unserved("AddProject");
        CreateUserWithIdResponse IAdminService.CreateUserWithId(CreateUserWithIdRequest request) => throw Unserved("CreateUserWithId");
        UpdateUserResponse IAdminService.UpdateUser(UpdateUserRequest request) => throw Unserved("UpdateUser");
        SetProjectAssignmentsResponse IAdminService.SetProjectAssignments(SetProjectAssignmentsRequest request) => throw Unserved("SetProjectAssignments");
        RemoveUserResponse IAdminService.RemoveUser(RemoveUserRequest request) => throw Unserved("RemoveUser");
        DisableUserResponse IAdminService.DisableUser(DisableUserRequest request) => throw Unserved("DisableUser");
    }
}
