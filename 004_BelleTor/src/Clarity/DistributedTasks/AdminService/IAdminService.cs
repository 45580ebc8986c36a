namespace Clarity.DistributedTasks.AdminService;

using System;
using System.CodeDom.Compiler;
using global::System.Data;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.Xml.Serialization;
using Clarity.DistributedTasks.Proxies;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(Namespace = "http://www.taskvendor.example/AdminService", ConfigurationName = "AdminService.AdminServiceSoap")]
[SuppressMessage("ReSharper", "InconsistentNaming")]
internal interface IAdminService
{
	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetCentralServerManifest", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetCentralServerManifestResponse GetCentralServerManifest(GetCentralServerManifestRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/IsMaster", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	bool IsMaster();

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetMasterServer", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	string GetMasterServer();

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetLicenseType", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	string GetLicenseType();

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetMinimumClientVersion", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	string GetMinimumClientVersion();

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetSetting", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetSettingResponse GetSetting(GetSettingRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetSettings", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetSettingsResponse GetSettings(GetSettingsRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetCategorySettings", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetCategorySettingsResponse GetCategorySettings(GetCategorySettingsRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetProjectSettings", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetProjectSettingsResponse GetProjectSettings(ProjectSettingsRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetClarityProjectSettings", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetClarityProjectSettingsResponse GetClarityProjectSettings(ClarityProjectSettingsRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetAllUsers", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetAllUsersResponse GetAllUsers(GetAllUsersRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetUserById", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetUserByIdResponse GetUserById(UserByIdRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetAllProjects", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetAllProjectsResponse GetAllProjects(GetAllProjectsRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/DoIHaveAccessToProject", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	DoIHaveAccessToProjectResponse DoIHaveAccessToProject(ProjectAccessRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetUserAssignments", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetUserAssignmentsResponse GetUserAssignments(UserAssignmentsRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetMyProjects", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetMyProjectsResponse GetMyProjects(GetMyProjectsRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/GetProjectAssignments", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetProjectAssignmentsResponse GetProjectAssignments(ProjectAssignmentsRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/CreateUser", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	CreateUserResponse CreateUser(CreateUserRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/AddProject", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	AddProjectResponse AddProject(AddProjectRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/CreateUserWithId", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	CreateUserWithIdResponse CreateUserWithId(CreateUserWithIdRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/UpdateUser", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	UpdateUserResponse UpdateUser(UpdateUserRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/SetProjectAssignments", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	SetProjectAssignmentsResponse SetProjectAssignments(SetProjectAssignmentsRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/RemoveUser", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	RemoveUserResponse RemoveUser(RemoveUserRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/AdminService/DisableUser", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	DisableUserResponse DisableUser(DisableUserRequest request);
}

[Serializable]
[GeneratedCode("System.Xml", "4.8.4084.0")]
[XmlType(Namespace = "http://www.taskvendor.example/AdminService")]
[SuppressMessage("ReSharper", "InconsistentNaming")]
internal enum AccessLevel
{
	Standard = 0,
	TaskCoordinator = 1,
	Coordinator = 2,
	Viewer = 3,
}

[Serializable]
[GeneratedCode("System.Xml", "4.8.4084.0")]
[XmlType(Namespace = "http://www.taskvendor.example/AdminService")]
[SuppressMessage("ReSharper", "InconsistentNaming")]
internal enum ProjectRole
{
	Administrator = 0,
	ProjectCoordinator = 1,
	ChangeRequestEditor = 2,
	WebEditor = 3,
}
