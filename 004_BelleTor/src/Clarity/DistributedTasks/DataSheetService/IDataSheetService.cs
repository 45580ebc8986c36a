namespace Clarity.DistributedTasks.DataSheetService;

using System.CodeDom.Compiler;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[global::System.ServiceModel.ServiceContractAttribute(Namespace = "http://www.taskvendor.example/DatasheetServices", ConfigurationName = "DataSheetService.DatasheetServicesSoap")]
internal interface IDataSheetService
{
	[global::System.ServiceModel.OperationContractAttribute(Action = "http://www.taskvendor.example/DatasheetServices/GetDataSheetItems", ReplyAction = "*")]
	[global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
	string[]
		GetDataSheetItems(string serviceToken, string category, string template, string projectId);

	[global::System.ServiceModel.OperationContractAttribute(Action = "http://www.taskvendor.example/DatasheetServices/GetDataSheetTables", ReplyAction = "*")]
	[global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
	global::System.Data.DataSet
		GetDataSheetTables(string serviceToken, string category, string template, string projectId);

	[global::System.ServiceModel.OperationContractAttribute(Action = "http://www.taskvendor.example/DatasheetServices/GetDataSheetPrintable", ReplyAction = "*")]
	[global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
	string
		GetDataSheetPrintable(string serviceToken, string category, string template, string projectId, string uniqueId);

	[global::System.ServiceModel.OperationContractAttribute(Action = "http://www.taskvendor.example/DatasheetServices/GetDataSheetTemplates", ReplyAction = "*")]
	[global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
	string
		[]GetDataSheetTemplates(string serviceToken, string category, string projectId);
}
