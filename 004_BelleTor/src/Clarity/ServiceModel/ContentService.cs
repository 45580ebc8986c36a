// Header, data type, message contracts and client of the content service (IContentService in
// DistributedTasks/ContentService/IContentService.cs).
namespace Clarity.DistributedTasks.ContentService
{
	using System;
	using System.Runtime.Serialization;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.Xml.Serialization;

	internal static class ContentServiceNs
	{
		internal const string Uri = "http://www.taskvendor.example/ContentService";
	}

	// Sent as a SOAP header: the XmlSerializer reads the XmlType, and Mono's WCF, which writes
	// headers with the DataContractSerializer, the DataContract; both give the same XML.
	[DataContract(Namespace = ContentServiceNs.Uri)]
	[XmlType(Namespace = ContentServiceNs.Uri)]
	public class ContentServiceHeader
	{
		[DataMember(Order = 0)] public string UserName { get; set; }
		[DataMember(Order = 1)] public string MachineName { get; set; }
		[DataMember(Order = 2)] public string Token { get; set; }
	}

	/// <summary>An item of the corporate content library (the server's model, part 013).</summary>
	public class ContentItem : CentralServerWebServices.Models.SOAP.WebContent { }

	[MessageContract(WrapperName = "GetAllCorpContent", WrapperNamespace = ContentServiceNs.Uri, IsWrapped = true)]
	internal class GetAllCorpContentRequest
	{
		[MessageHeader(Namespace = ContentServiceNs.Uri)] public ContentServiceHeader ClarityServiceHeader;
	}

	[MessageContract(WrapperName = "GetAllCorpContentResponse", WrapperNamespace = ContentServiceNs.Uri, IsWrapped = true)]
	internal class GetAllCorpContentResponse
	{
		[MessageBodyMember(Namespace = ContentServiceNs.Uri, Order = 0)] public ContentItem[] GetAllCorpContentResult;
	}

	[MessageContract(WrapperName = "ReIndexContent", WrapperNamespace = ContentServiceNs.Uri, IsWrapped = true)]
	internal class ReIndexContentRequest
	{
		[MessageHeader(Namespace = ContentServiceNs.Uri)] public ContentServiceHeader ClarityServiceHeader;
	}

	[MessageContract(WrapperName = "ReIndexContentResponse", WrapperNamespace = ContentServiceNs.Uri, IsWrapped = true)]
	internal class ReIndexContentResponse
	{
		[MessageBodyMember(Namespace = ContentServiceNs.Uri, Order = 0)] public bool ReIndexContentResult;
	}

	internal class ContentServiceClient : ClientBase<IContentService>
	{
		public ContentServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}

		public ContentItem[] GetAllCorpContent(ContentServiceHeader ClarityServiceHeader)
			=> Channel.GetAllCorpContent(new GetAllCorpContentRequest { ClarityServiceHeader = ClarityServiceHeader }).GetAllCorpContentResult;

		public bool ReIndexContent(ContentServiceHeader ClarityServiceHeader)
			=> Channel.ReIndexContent(new ReIndexContentRequest { ClarityServiceHeader = ClarityServiceHeader }).ReIndexContentResult;
	}
}

namespace Clarity.DistributedTasks.Proxies
{
	using Clarity.DistributedTasks.ContentService;

	/// <summary>Wraps a corporate content item received from the content service.</summary>
	internal class CorporateContent
	{
		private readonly ContentItem _item;

		internal CorporateContent(ContentItem item)
		{
			_item = item;
		}
	}
}
