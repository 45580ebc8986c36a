// Data type, message contracts and client of the project service (IProjectService in
// DistributedTasks/ProjectService/IProjectService.cs).
namespace Clarity.DistributedTasks.ProjectService
{
	using System.Runtime.Serialization;
	using System.ServiceModel;
	using System.ServiceModel.Channels;

	/// <summary>
	/// The XML namespace used by every contract and body member of the project service.
	/// </summary>
	internal static class ProjectServiceNs
	{
		internal const string Uri = "http://www.taskservices.example/ProjectServices";
	}

	/// <summary>An include or exclude rule for the files of a project.</summary>
	[DataContract(Namespace = ProjectServiceNs.Uri)]
	internal class ProjectFilter
	{
		/// <summary>
		/// No Order is given, so the DataContractSerializer writes these alphabetically:
		/// FilterType, Include, Text.
		/// </summary>
		[DataMember] public bool Include { get; set; }
		[DataMember] public string FilterType { get; set; }
		[DataMember] public string Text { get; set; }
	}

	/// <summary>
	/// Wrapped request: the token comes first and the project id second, inside a
	/// GetAllProjectFileFilters element.
	/// </summary>
	[MessageContract(WrapperName = "GetAllProjectFileFilters", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class GetAllProjectFileFiltersRequest
	{
		[MessageBodyMember(Namespace = ProjectServiceNs.Uri, Order = 0)] public string serviceToken;
		[MessageBodyMember(Namespace = ProjectServiceNs.Uri, Order = 1)] public string projectId;
	}

	[MessageContract(WrapperName = "GetAllProjectFileFiltersResponse", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class GetAllProjectFileFiltersResponse
	{
		/// <summary>
		/// The XmlSerializer leaves an array null when its element is absent. The client returns
		/// this array without change, so a null or empty array reaches the caller as it is.
		/// </summary>
		[MessageBodyMember(Namespace = ProjectServiceNs.Uri, Order = 0)] public ProjectFilter[] GetAllProjectFileFiltersResult;
	}

	// The calls below are not made by the library.
	[MessageContract(WrapperName = "GetAllRemoteProjects", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class GetAllRemoteProjectsRequest { }

	/// <summary>
	/// These wrappers have no body members. Their names fix the operation and reply element names,
	/// but a call made through them would send only an empty wrapper element.
	/// </summary>
	[MessageContract(WrapperName = "GetAllRemoteProjectsResponse", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class GetAllRemoteProjectsResponse { }

	[MessageContract(WrapperName = "SyncProjects", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class SyncProjectsRequest { }

	[MessageContract(WrapperName = "SyncProjectsResponse", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class SyncProjectsResponse { }

	[MessageContract(WrapperName = "HasProject", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class HasProjectRequest { }

	[MessageContract(WrapperName = "HasProjectResponse", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class HasProjectResponse { }

	[MessageContract(WrapperName = "CreateProject", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class CreateProjectRequest { }

	[MessageContract(WrapperName = "CreateProjectResponse", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class CreateProjectResponse { }

	[MessageContract(WrapperName = "UpdateProject", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class UpdateProjectRequest { }

	[MessageContract(WrapperName = "UpdateProjectResponse", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class UpdateProjectResponse { }

	[MessageContract(WrapperName = "DeleteProject", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class DeleteProjectRequest { }

	[MessageContract(WrapperName = "DeleteProjectResponse", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class DeleteProjectResponse { }

	[MessageContract(WrapperName = "LookupProjectFromModel", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class LookupProjectFromModelRequest { }

	[MessageContract(WrapperName = "LookupProjectFromModelResponse", WrapperNamespace = ProjectServiceNs.Uri, IsWrapped = true)]
	internal class LookupProjectFromModelResponse { }

	/// <summary>
	/// Exposes one operation. It wraps the plain arguments in a request, sends it through Channel,
	/// and unwraps the filter array from the reply.
	/// </summary>
	internal class ProjectServiceClient : ClientBase<IProjectService>
	{
		public ProjectServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}

		/// <summary>
		/// Builds the request from the two arguments and returns GetAllProjectFileFiltersResult
		/// from the reply.
		/// </summary>
		public ProjectFilter[] GetAllProjectFileFilters(string serviceToken, string projectId)
			=> Channel.GetAllProjectFileFilters(new GetAllProjectFileFiltersRequest { serviceToken = serviceToken, projectId = projectId }).GetAllProjectFileFiltersResult;
	}
}
