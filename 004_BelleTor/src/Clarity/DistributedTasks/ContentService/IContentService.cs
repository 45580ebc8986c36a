namespace Clarity.DistributedTasks.ContentService;

using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.Xml.Serialization;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(Namespace = "http://www.taskvendor.example/ContentService", ConfigurationName = "ContentService.ContentServiceSoap")]
[SuppressMessage("ReSharper", "InconsistentNaming")]
internal interface IContentService
{
	[OperationContract(Action = "http://www.taskvendor.example/ContentService/GetAllCorpContent", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetAllCorpContentResponse GetAllCorpContent(GetAllCorpContentRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/ContentService/ReIndexContent", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	ReIndexContentResponse ReIndexContent(ReIndexContentRequest request);
}
