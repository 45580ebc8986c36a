// Header, data type, message contracts and client of the change-request service
// (IChangeRequestService in DistributedTasks/ChangeRequestService/IChangeRequestService.cs).
namespace Clarity.DistributedTasks.ChangeRequestService
{
	using System;
	using System.Runtime.Serialization;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.Xml.Serialization;

	/// <summary>
	/// Plays the same part for the change-request contracts that AdminServiceNs plays for the admin
	/// ones; it is const so that the attributes can take it.
	/// </summary>
	internal static class ChangeRequestServiceNs
	{
		internal const string Uri = "http://www.taskvendor.example/ChangeRequests";
	}

	// Sent as a SOAP header: the XmlSerializer reads the XmlType, and Mono's WCF, which writes
	// headers with the DataContractSerializer, the DataContract; both give the same XML.
	[DataContract(Namespace = ChangeRequestServiceNs.Uri)]
	[XmlType(Namespace = ChangeRequestServiceNs.Uri)]
	public class ChangeRequestServiceHeader
	{
		/// <summary>
		/// Order keeps the DataContractSerializer's element sequence the same as the
		/// XmlSerializer's declaration order (UserName, MachineName, Token), so both write the same
		/// header.
		/// </summary>
		[DataMember(Order = 0)] public string UserName { get; set; }
		[DataMember(Order = 1)] public string MachineName { get; set; }
		[DataMember(Order = 2)] public string Token { get; set; }
	}

	/// <summary>A change of a model element or room that a user asked for (the server's model, part 013).</summary>
	public class ChangeRequestRecord : CentralServerWebServices.Models.SOAP.ChangeRequest { }

	/// <summary>
	/// The wrapper carries the header and a single modelId element that names the model whose
	/// active change requests are asked for.
	/// </summary>
	[MessageContract(WrapperName = "GetActiveChangeRequests", WrapperNamespace = ChangeRequestServiceNs.Uri, IsWrapped = true)]
	internal class GetActiveChangeRequestsRequest
	{
		[MessageHeader(Namespace = ChangeRequestServiceNs.Uri)] public ChangeRequestServiceHeader ClarityServiceHeader;
		[MessageBodyMember(Namespace = ChangeRequestServiceNs.Uri, Order = 0)] public string modelId;
	}

	[MessageContract(WrapperName = "GetActiveChangeRequestsResponse", WrapperNamespace = ChangeRequestServiceNs.Uri, IsWrapped = true)]
	internal class GetActiveChangeRequestsResponse
	{
		/// <summary>
		/// The requests come back as ChangeRequestRecord, the library's empty subclass of the
		/// server's model.
		/// </summary>
		[MessageBodyMember(Namespace = ChangeRequestServiceNs.Uri, Order = 0)] public ChangeRequestRecord[] GetActiveChangeRequestsResult;
	}

	// Not called by the library.
	[MessageContract(WrapperName = "GetActiveChangeRequestsByProject", WrapperNamespace = ChangeRequestServiceNs.Uri, IsWrapped = true)]
	internal class GetActiveChangeRequestsByProjectRequest
	{
		[MessageHeader(Namespace = ChangeRequestServiceNs.Uri)] public ChangeRequestServiceHeader ClarityServiceHeader;
	}

	[MessageContract(WrapperName = "GetActiveChangeRequestsByProjectResponse", WrapperNamespace = ChangeRequestServiceNs.Uri, IsWrapped = true)]
	internal class GetActiveChangeRequestsByProjectResponse { }

	/// <summary>
	/// A single call covers several requests: requestIds lists them, and one status and one comment
	/// are sent for the whole list. Order 0 to 2 fixes their sequence in the wrapper.
	/// </summary>
	[MessageContract(WrapperName = "UpdateChangeRequest", WrapperNamespace = ChangeRequestServiceNs.Uri, IsWrapped = true)]
	internal class UpdateChangeRequestRequest
	{
		[MessageHeader(Namespace = ChangeRequestServiceNs.Uri)] public ChangeRequestServiceHeader ClarityServiceHeader;
		[MessageBodyMember(Namespace = ChangeRequestServiceNs.Uri, Order = 0)] public string[] requestIds;
		[MessageBodyMember(Namespace = ChangeRequestServiceNs.Uri, Order = 1)] public string status;
		[MessageBodyMember(Namespace = ChangeRequestServiceNs.Uri, Order = 2)] public string comment;
	}

	[MessageContract(WrapperName = "UpdateChangeRequestResponse", WrapperNamespace = ChangeRequestServiceNs.Uri, IsWrapped = true)]
	internal class UpdateChangeRequestResponse
	{
		/// <summary>
		/// The server's bool answer is the whole result of the call. A SOAP fault surfaces as an
		/// exception from the WCF channel instead.
		/// </summary>
		[MessageBodyMember(Namespace = ChangeRequestServiceNs.Uri, Order = 0)] public bool UpdateChangeRequestResult;
	}

	/// <summary>
	/// Unwraps requests and responses the same way AdminServiceClient does, over a ClientBase
	/// channel built from the caller's binding and address.
	/// </summary>
	internal class ChangeRequestClient : ClientBase<IChangeRequestService>
	{
		public ChangeRequestClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}

		public ChangeRequestRecord[] GetActiveChangeRequests(ChangeRequestServiceHeader ClarityServiceHeader, string modelId)
			=> Channel.GetActiveChangeRequests(new GetActiveChangeRequestsRequest { ClarityServiceHeader = ClarityServiceHeader, modelId = modelId }).GetActiveChangeRequestsResult;

		/// <summary>
		/// Returns UpdateChangeRequestResult as it is, so a false from the server reaches the
		/// caller and is not turned into an exception.
		/// </summary>
		public bool UpdateChangeRequest(ChangeRequestServiceHeader ClarityServiceHeader, string[] requestIds, string status, string comment)
			=> Channel.UpdateChangeRequest(new UpdateChangeRequestRequest { ClarityServiceHeader = ClarityServiceHeader, requestIds = requestIds, status = status, comment = comment }).UpdateChangeRequestResult;
	}
}
