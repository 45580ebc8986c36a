// Data types, header and message contracts of the task service (ITaskService in
// DistributedTasks/TaskService/Reference.cs; its client is TaskServiceClient).
namespace Clarity.DistributedTasks.TaskService
{
	using System;
	using System.Runtime.Serialization;
	using System.ServiceModel;
	using System.Xml.Serialization;

	/// <summary>
	/// The XML namespace of the task service, used by the header, by the XmlType of the data types,
	/// and by every wrapper and member.
	/// </summary>
	internal static class TaskServiceNs
	{
		internal const string Uri = "http://www.taskservices.example/TaskService";
	}

	// Sent as a SOAP header: the XmlSerializer reads the XmlType, and Mono's WCF, which writes
	// headers with the DataContractSerializer, the DataContract; both give the same XML.
	[DataContract(Namespace = TaskServiceNs.Uri)]
	[XmlType(Namespace = TaskServiceNs.Uri)]
	public class ServiceAuthHeader
	{
		/// <summary>
		/// Order 0 to 2 makes the DataContractSerializer write UserName, MachineName, Token in
		/// declaration order, which is also the order the XmlSerializer uses.
		/// </summary>
		[DataMember(Order = 0)] public string UserName { get; set; }
		[DataMember(Order = 1)] public string MachineName { get; set; }
		[DataMember(Order = 2)] public string Token { get; set; }
	}

	/// <summary>A task of the server's queue, as the task service sends and takes it.</summary>
	[Serializable]
	[XmlType(Namespace = TaskServiceNs.Uri)]
	public class ScheduledTask
	{
		/// <summary>
		/// Only XmlSerializer attributes apply here. Every public read-write property becomes an
		/// element in declaration order, so adding, removing or reordering members changes the XML
		/// exchanged with the server.
		/// </summary>
		public int Id { get; set; }
		public string TypeName { get; set; }
		public StorageScope Scope { get; set; }
		public TaskStatus Status { get; set; }
		public string Target { get; set; }
		public string AbsoluteTarget { get; set; }
		public string TargetType { get; set; }
		/// <summary>
		/// These DateTime fields are not nullable. A task that has not started or completed still
		/// holds a value, DateTime.MinValue unless the server sends one.
		/// </summary>
		public DateTime DateCreated { get; set; }
		public DateTime DateStarted { get; set; }
		public DateTime DateCompleted { get; set; }
		public int Priority { get; set; }
		public string Processor { get; set; }
		public string ErrorMessage { get; set; }
		public string Server { get; set; }
		public string ProjectExternalDatasource { get; set; }
		public string ExternalProjectId { get; set; }
		public string Project { get; set; }
		public string ProjectSystem { get; set; }
		public int RevitUserId { get; set; }
		public bool CreateActivity { get; set; }
		public string ActivityMessage { get; set; }
		public string ActivityURL { get; set; }
		public string ThumbnailURL { get; set; }
		public bool HasActions { get; set; }
		/// <summary>
		/// The XmlSerializer leaves an array property null when its element is absent. Code reading
		/// TaskParameters, OutputFiles, Logs or ChildTasks has to allow for null.
		/// </summary>
		public TaskParameterData[] TaskParameters { get; set; }
		public string[] OutputFiles { get; set; }
		/// <summary>
		/// Nullable, so a missing value stays null instead of 0, unlike plain ints such as Id or
		/// Priority.
		/// </summary>
		public int? FileLoadTime { get; set; }
		public int? TaskProcessId { get; set; }
		public string LogFile { get; set; }
		public ProcessorKind? ErrorType { get; set; }
		public TaskLog[] Logs { get; set; }
		public string UserSpecificResources { get; set; }
		public int? ParentId { get; set; }
		public int[] ChildTasks { get; set; }
		public bool ProcessedPostAction { get; set; }
		public bool SpecificUserCredentials { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public int? ErrorNumber { get; set; }
		public int RetryCount { get; set; }
	}

	/// <summary>A log line of a task (the server's model, part 013).</summary>
	public class TaskLog : CentralServerWebServices.Models.SOAP.WebTaskEventLog { }

	/// <summary>A task schedule of a project (the server's model, part 013).</summary>
	public class ProjectItem : CentralServerWebServices.Models.SOAP.WebTaskSchedule { }

	/// <summary>
	/// Every wrapper in this file except UploadFile's sends the ServiceAuthHeader as a SOAP header.
	/// The body holds only the operation's own arguments.
	/// </summary>
	[MessageContract(WrapperName = "GetProjectModelTaskSchedules", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class GetProjectModelTaskSchedulesRequest
	{
		/// <summary>
		/// No Name is set on the header, so the field name becomes the header element's name and
		/// must stay ClarityServiceHeader.
		/// </summary>
		[MessageHeader(Namespace = TaskServiceNs.Uri)] public ServiceAuthHeader ClarityServiceHeader;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public string projectIdentifier;
	}

	[MessageContract(WrapperName = "GetProjectModelTaskSchedulesResponse", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class GetProjectModelTaskSchedulesResponse
	{
		/// <summary>
		/// The schedules come back as a ProjectItem array, which is null when the reply has no such
		/// element.
		/// </summary>
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public ProjectItem[] GetProjectModelTaskSchedulesResult;
	}

	[MessageContract(WrapperName = "GetModelProject", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class GetModelProjectRequest
	{
		[MessageHeader(Namespace = TaskServiceNs.Uri)] public ServiceAuthHeader ClarityServiceHeader;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public string modelIdentifier;
	}

	[MessageContract(WrapperName = "GetModelProjectResponse", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class GetModelProjectResponse
	{
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public string GetModelProjectResult;
	}

	[MessageContract(WrapperName = "DoesModelExistInProject", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class DoesModelExistInProjectRequest
	{
		[MessageHeader(Namespace = TaskServiceNs.Uri)] public ServiceAuthHeader ClarityServiceHeader;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public string modelIdentifier;
	}

	[MessageContract(WrapperName = "DoesModelExistInProjectResponse", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class DoesModelExistInProjectResponse
	{
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public bool DoesModelExistInProjectResult;
	}

	/// <summary>
	/// This operation takes a project name, while GetProjectModelTaskSchedules takes a project
	/// identifier. Both reply with ProjectItem arrays.
	/// </summary>
	[MessageContract(WrapperName = "GetProjectTaskSchedules", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class GetProjectTaskSchedulesRequest
	{
		[MessageHeader(Namespace = TaskServiceNs.Uri)] public ServiceAuthHeader ClarityServiceHeader;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public string projectName;
	}

	[MessageContract(WrapperName = "GetProjectTaskSchedulesResponse", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class GetProjectTaskSchedulesResponse
	{
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public ProjectItem[] GetProjectTaskSchedulesResult;
	}

	[MessageContract(WrapperName = "CreateProjectTask", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class CreateProjectTaskRequest
	{
		[MessageHeader(Namespace = TaskServiceNs.Uri)] public ServiceAuthHeader ClarityServiceHeader;
		/// <summary>
		/// The schedule is identified by an int id in the body, with the caller's identity in the
		/// header.
		/// </summary>
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public int taskScheduleId;
	}

	[MessageContract(WrapperName = "CreateProjectTaskResponse", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class CreateProjectTaskResponse
	{
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public int CreateProjectTaskResult;
	}

	[MessageContract(WrapperName = "CreateProjectFileTask", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class CreateProjectFileTaskRequest
	{
		[MessageHeader(Namespace = TaskServiceNs.Uri)] public ServiceAuthHeader ClarityServiceHeader;
		/// <summary>
		/// Body order is taskScheduleId, then modelName, then the overrideParams array.
		/// </summary>
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public int taskScheduleId;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 1)] public string modelName;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 2)] public TaskParameterData[] overrideParams;
	}

	[MessageContract(WrapperName = "CreateProjectFileTaskResponse", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class CreateProjectFileTaskResponse
	{
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public int CreateProjectFileTaskResult;
	}

	/// <summary>
	/// UploadFile has no header. It authenticates through serviceToken as its first body member.
	/// fileContents carries the whole file in one message, which is why CreateBinding raises the
	/// size and array quotas.
	/// </summary>
	[MessageContract(WrapperName = "UploadFile", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class UploadFileRequest
	{
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public string serviceToken;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 1)] public UploadDestination uploadDestination;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 2)] public byte[] fileContents;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 3)] public string location;
	}

	/// <summary>
	/// The reply has no body members, so the call yields no data and only a fault signals failure.
	/// </summary>
	[MessageContract(WrapperName = "UploadFileResponse", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class UploadFileResponse
	{
	}

	/// <summary>
	/// recipients is a single string, not an array. highPriority sits between subject and content,
	/// and Order keeps that exact sequence on the wire.
	/// </summary>
	[MessageContract(WrapperName = "SendEmail", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class SendEmailRequest
	{
		[MessageHeader(Namespace = TaskServiceNs.Uri)] public ServiceAuthHeader ClarityServiceHeader;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 0)] public string projectId;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 1)] public string recipients;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 2)] public string subject;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 3)] public bool highPriority;
		[MessageBodyMember(Namespace = TaskServiceNs.Uri, Order = 4)] public string content;
	}

	/// <summary>
	/// An empty reply wrapper, like UploadFileResponse: success returns nothing.
	/// </summary>
	[MessageContract(WrapperName = "SendEmailResponse", WrapperNamespace = TaskServiceNs.Uri, IsWrapped = true)]
	internal class SendEmailResponse
	{
	}
}
