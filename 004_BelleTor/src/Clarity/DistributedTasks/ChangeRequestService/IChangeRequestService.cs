namespace Clarity.DistributedTasks.ChangeRequestService;

using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Serialization;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(Namespace = "http://www.taskvendor.example/ChangeRequests", ConfigurationName = "ChangeRequestService.ChangeRequestsSoap")]
[SuppressMessage("ReSharper", "InconsistentNaming")]
internal interface IChangeRequestService
{
	[OperationContract(Action = "http://www.taskvendor.example/ChangeRequests/GetActiveChangeRequests", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetActiveChangeRequestsResponse GetActiveChangeRequests(GetActiveChangeRequestsRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/ChangeRequests/GetActiveChangeRequests", ReplyAction = "*")]
	Task<GetActiveChangeRequestsResponse> GetActiveChangeRequestsAsync(GetActiveChangeRequestsRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/ChangeRequests/GetActiveChangeRequestsByProject", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetActiveChangeRequestsByProjectResponse GetActiveChangeRequestsByProject(GetActiveChangeRequestsByProjectRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/ChangeRequests/GetActiveChangeRequestsByProject", ReplyAction = "*")]
	Task<GetActiveChangeRequestsByProjectResponse> GetActiveChangeRequestsByProjectAsync(GetActiveChangeRequestsByProjectRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/ChangeRequests/UpdateChangeRequest", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	UpdateChangeRequestResponse UpdateChangeRequest(UpdateChangeRequestRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/ChangeRequests/UpdateChangeRequest", ReplyAction = "*")]
	Task<UpdateChangeRequestResponse> UpdateChangeRequestAsync(UpdateChangeRequestRequest request);
}
