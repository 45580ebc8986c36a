// Header, data types, the message contracts that AdminService/AdminServiceRequests.cs lacks, and the client of
// the admin service (IAdminService in DistributedTasks/AdminService/IAdminService.cs).

// AdminServiceRequests.cs names the server's ProjectAssignment (part 013) as it is; a subclass of the same name
// would clash with it in the XmlSerializer.
global using ProjectAssignment = CentralServerWebServices.Models.SOAP.ProjectAssignment;
namespace Clarity.DistributedTasks.AdminService
{
	using System;
	using System.Runtime.Serialization;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.Xml.Serialization;
	using CentralServerWebServices.Models.SOAP;
	using Models = CentralServerWebServices.Models.SOAP;

	/// <summary>
	/// The one XML namespace shared by the header, every wrapper element and every body member
	/// below; all of these contracts must carry the same value for the server to recognise the
	/// messages. It is const because attribute arguments accept only compile-time constants.
	/// </summary>
	internal static class AdminServiceNs
	{
		internal const string Uri = "http://www.taskvendor.example/AdminService";
	}

	// Sent as a SOAP header: the XmlSerializer reads the XmlType, and Mono's WCF, which writes
	// headers with the DataContractSerializer, the DataContract; both give the same XML.
	[DataContract(Namespace = AdminServiceNs.Uri)]
	[XmlType(Namespace = AdminServiceNs.Uri)]
	public class AdminRequestHeader
	{
		/// <summary>
		/// The Order values make the DataContractSerializer write UserName, MachineName, Token in
		/// that sequence, which is also the declaration order the XmlSerializer follows; without
		/// them the DataContractSerializer would sort the members alphabetically and the two
		/// serializers would write the header differently.
		/// </summary>
		[DataMember(Order = 0)] public string UserName { get; set; }
		[DataMember(Order = 1)] public string MachineName { get; set; }
		/// <summary>
		/// Token, like the other two fields, is never filled here; each client method below places
		/// the header object it is given into the request unchanged.
		/// </summary>
		[DataMember(Order = 2)] public string Token { get; set; }
	}

	// The admin data types are the central server's own models (part 013) under the names this
	// library gives them; CentralServerManifest and ProjectAssignment keep theirs.
	public class ProjectSetting : Models.WebSystemSetting { }
	/// <summary>
	/// These subclasses add no members, so each carries exactly the fields it inherits from the
	/// central server's model, under the names this library uses.
	/// </summary>
	public class ProjectInfo2 : Models.WebProject { }
	public class UserRecord : Models.WebUser { }
	public class ProjectDetails : Models.AddProject { }

	#region Requests (the others are in AdminServiceRequests.cs)

	/// <summary>
	/// With IsWrapped, the body is sent as an element named by WrapperName in the admin namespace.
	/// The server dispatches on that name. This request has a header but no body members, so the
	/// wrapper element goes out empty.
	/// </summary>
	[MessageContract(WrapperName = "GetCentralServerManifest", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetCentralServerManifestRequest
	{
		/// <summary>
		/// The header element takes this field's name, so ClarityServiceHeader must keep that
		/// spelling on every request here.
		/// </summary>
		[MessageHeader(Namespace = AdminServiceNs.Uri)] public AdminRequestHeader ClarityServiceHeader;
	}

	[MessageContract(WrapperName = "GetSetting", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetSettingRequest
	{
		[MessageHeader(Namespace = AdminServiceNs.Uri)] public AdminRequestHeader ClarityServiceHeader;
		/// <summary>
		/// A body member's field name becomes its XML element inside the wrapper, which is why the
		/// lower-case name is kept; renaming it changes the element that the server receives.
		/// </summary>
		[MessageBodyMember(Namespace = AdminServiceNs.Uri, Order = 0)] public string settingName;
	}

	[MessageContract(WrapperName = "GetSettings", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetSettingsRequest
	{
		[MessageHeader(Namespace = AdminServiceNs.Uri)] public AdminRequestHeader ClarityServiceHeader;
	}

	[MessageContract(WrapperName = "GetCategorySettings", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetCategorySettingsRequest
	{
		[MessageHeader(Namespace = AdminServiceNs.Uri)] public AdminRequestHeader ClarityServiceHeader;
		/// <summary>
		/// The single body member is sent as a category element, placed first in the wrapper by
		/// Order = 0.
		/// </summary>
		[MessageBodyMember(Namespace = AdminServiceNs.Uri, Order = 0)] public string category;
	}

	[MessageContract(WrapperName = "GetAllUsers", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetAllUsersRequest
	{
		[MessageHeader(Namespace = AdminServiceNs.Uri)] public AdminRequestHeader ClarityServiceHeader;
	}

	[MessageContract(WrapperName = "GetAllProjects", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetAllProjectsRequest
	{
		[MessageHeader(Namespace = AdminServiceNs.Uri)] public AdminRequestHeader ClarityServiceHeader;
	}

	[MessageContract(WrapperName = "GetMyProjects", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetMyProjectsRequest
	{
		[MessageHeader(Namespace = AdminServiceNs.Uri)] public AdminRequestHeader ClarityServiceHeader;
	}

	#endregion

	#region Responses

	/// <summary>
	/// The response wrapper is the operation name plus "Response", and its only body member is the
	/// operation name plus "Result". The client returns that member as the result of the call, so
	/// both names must match what the server sends.
	/// </summary>
	[MessageContract(WrapperName = "GetCentralServerManifestResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetCentralServerManifestResponse
	{
		[MessageBodyMember(Namespace = AdminServiceNs.Uri, Order = 0)] public CentralServerManifest GetCentralServerManifestResult;
	}

	[MessageContract(WrapperName = "GetSettingResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetSettingResponse
	{
		[MessageBodyMember(Namespace = AdminServiceNs.Uri, Order = 0)] public string GetSettingResult;
	}

	[MessageContract(WrapperName = "GetCategorySettingsResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetCategorySettingsResponse
	{
		/// <summary>
		/// The settings elements are read into ProjectSetting, the library's empty subclass of the
		/// server's setting model.
		/// </summary>
		[MessageBodyMember(Namespace = AdminServiceNs.Uri, Order = 0)] public ProjectSetting[] GetCategorySettingsResult;
	}

	/// <summary>
	/// Pairs with the request that GetProjectSettings builds through a constructor rather than an
	/// initializer. The result is a plain string array.
	/// </summary>
	[MessageContract(WrapperName = "GetProjectSettingsResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetProjectSettingsResponse
	{
		[MessageBodyMember(Namespace = AdminServiceNs.Uri, Order = 0)] public string[] GetProjectSettingsResult;
	}

	[MessageContract(WrapperName = "GetClarityProjectSettingsResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetClarityProjectSettingsResponse
	{
		[MessageBodyMember(Namespace = AdminServiceNs.Uri, Order = 0)] public ProjectSetting[] GetClarityProjectSettingsResult;
	}

	[MessageContract(WrapperName = "GetAllProjectsResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetAllProjectsResponse
	{
		[MessageBodyMember(Namespace = AdminServiceNs.Uri, Order = 0)] public ProjectInfo2[] GetAllProjectsResult;
	}

	// Responses of the admin calls that nothing in the library makes.
	[MessageContract(WrapperName = "GetSettingsResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetSettingsResponse { }

	[MessageContract(WrapperName = "GetAllUsersResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetAllUsersResponse { }

	[MessageContract(WrapperName = "GetUserByIdResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetUserByIdResponse { }

	[MessageContract(WrapperName = "DoIHaveAccessToProjectResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class DoIHaveAccessToProjectResponse { }

	[MessageContract(WrapperName = "GetUserAssignmentsResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetUserAssignmentsResponse { }

	[MessageContract(WrapperName = "GetMyProjectsResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetMyProjectsResponse { }

	[MessageContract(WrapperName = "GetProjectAssignmentsResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class GetProjectAssignmentsResponse { }

	[MessageContract(WrapperName = "CreateUserResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class CreateUserResponse { }

	[MessageContract(WrapperName = "AddProjectResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class AddProjectResponse { }

	[MessageContract(WrapperName = "CreateUserWithIdResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class CreateUserWithIdResponse { }

	[MessageContract(WrapperName = "UpdateUserResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class UpdateUserResponse { }

	[MessageContract(WrapperName = "SetProjectAssignmentsResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class SetProjectAssignmentsResponse { }

	[MessageContract(WrapperName = "RemoveUserResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class RemoveUserResponse { }

	[MessageContract(WrapperName = "DisableUserResponse", WrapperNamespace = AdminServiceNs.Uri, IsWrapped = true)]
	internal class DisableUserResponse { }

	#endregion

	/// <summary>
	/// Each method wraps its arguments in the matching request contract, calls the IAdminService
	/// operation on the ClientBase channel, and hands back only the Result member, so callers deal
	/// in plain values and not message contracts.
	/// </summary>
	internal class AdminServiceClient : ClientBase<IAdminService>
	{
		/// <summary>
		/// The binding and the endpoint address come from the caller; nothing in this class chooses
		/// or changes them.
		/// </summary>
		public AdminServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}

		/// <summary>
		/// Passing a header without UserName, MachineName or Token sends the header without them,
		/// since nothing in between fills them in.
		/// </summary>
		public CentralServerManifest GetCentralServerManifest(AdminRequestHeader ClarityServiceHeader)
			=> Channel.GetCentralServerManifest(new GetCentralServerManifestRequest { ClarityServiceHeader = ClarityServiceHeader }).GetCentralServerManifestResult;

		public string GetSetting(AdminRequestHeader ClarityServiceHeader, string settingName)
			=> Channel.GetSetting(new GetSettingRequest { ClarityServiceHeader = ClarityServiceHeader, settingName = settingName }).GetSettingResult;

		public ProjectSetting[] GetCategorySettings(AdminRequestHeader ClarityServiceHeader, string category)
			=> Channel.GetCategorySettings(new GetCategorySettingsRequest { ClarityServiceHeader = ClarityServiceHeader, category = category }).GetCategorySettingsResult;

		/// <summary>
		/// Builds ProjectSettingsRequest from the header, the project id, the category and the
		/// setting names to look up, then returns the string array from GetProjectSettingsResult.
		/// </summary>
		public string[] GetProjectSettings(AdminRequestHeader ClarityServiceHeader, string projectId, string category, string[] settingNames)
			=> Channel.GetProjectSettings(new ProjectSettingsRequest(ClarityServiceHeader, projectId, category, settingNames)).GetProjectSettingsResult;

		public ProjectSetting[] GetClarityProjectSettings(AdminRequestHeader ClarityServiceHeader, string projectId)
			=> Channel.GetClarityProjectSettings(new ClarityProjectSettingsRequest(ClarityServiceHeader, projectId)).GetClarityProjectSettingsResult;

		/// <summary>
		/// Returns the ProjectInfo2 array taken from GetAllProjectsResult without checking or
		/// copying it.
		/// </summary>
		public ProjectInfo2[] GetAllProjects(AdminRequestHeader ClarityServiceHeader)
			=> Channel.GetAllProjects(new GetAllProjectsRequest { ClarityServiceHeader = ClarityServiceHeader }).GetAllProjectsResult;
	}
}
