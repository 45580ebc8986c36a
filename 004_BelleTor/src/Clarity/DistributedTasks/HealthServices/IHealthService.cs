namespace Clarity.DistributedTasks.HealthServices;

using System;
using System.CodeDom.Compiler;
using global::System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.Xml.Serialization;
using Clarity.DistributedTasks.Proxies;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(Namespace = "http://www.taskvendor.example/ServerHealth", ConfigurationName = "HealthServices.HealthServicesSoap")]
[SuppressMessage("ReSharper", "InconsistentNaming")]
internal interface IHealthService
{
	[OperationContract(Action = "http://www.taskvendor.example/ServerHealth/TrackLocalServer", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	void TrackLocalServer(string machineName, string externalIpAddress, string internalIpAddress);

	[OperationContract(Action = "http://www.taskvendor.example/ServerHealth/TrackServerHealth", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	bool TrackServerHealth(string certificateName, DiagnosticEntry[] diagnostics);

	[OperationContract(Action = "http://www.taskvendor.example/ServerHealth/TrackRevitPerformance", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	bool TrackRevitPerformance(string revitUsername, string modelIdentifier, string revitVersion, string operation,
	                           string fromMachine, string accelerator, long fileSize, float duration, DateTime dateCreated);

	[OperationContract(Action = "http://www.taskvendor.example/ServerHealth/TrackRevitMetric", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	bool TrackRevitMetric(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine,
	                      string accelerator, long fileSize, float metric, DateTime dateCreated);

	[OperationContract(Action = "http://www.taskvendor.example/ServerHealth/TrackRevitMetrics", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	bool TrackRevitMetrics(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine,
	                       string accelerator, long fileSize, float[] metrics, DateTime dateCreated);

	[OperationContract(Action = "http://www.taskvendor.example/ServerHealth/TrackAutoCADPerformance", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	bool TrackAutoCADPerformance(string revitUsername, string modelIdentifier, string revitVersion, string operation,
	                             string fromMachine, string accelerator, long fileSize, float duration, DateTime dateCreated);

	[OperationContract(Action = "http://www.taskvendor.example/ServerHealth/TrackAutoCADMetric", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	bool TrackAutoCADMetric(string revitUsername, string modelIdentifier, string revitVersion, string operation,
	                        string fromMachine, string accelerator, long fileSize, float metric, DateTime dateCreated);

	[OperationContract(Action = "http://www.taskvendor.example/ServerHealth/TrackAutoCADMetrics", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	bool TrackAutoCADMetrics(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine,
	                         string accelerator, long fileSize, float[] metrics, DateTime dateCreated);

	[OperationContract(Action = "http://www.taskvendor.example/ServerHealth/RevitWarningEncountered", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	RevitWarningResponse RevitWarningEncountered(RevitWarningEncounteredMessage request);

	[OperationContract(Action = "http://www.taskvendor.example/ServerHealth/GetRevitWarnings", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	GetRevitWarningsResponse GetRevitWarnings(GetRevitWarningsRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/ServerHealth/RefreshModelMeticsSummary", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	RefreshModelMetricsSummaryResponse RefreshModelMeticsSummary(RefreshModelMetricsSummaryRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/ServerHealth/GetModelMetrics", ReplyAction = "*")]
	[XmlSerializerFormat(SupportFaults = true)]
	HealthCheckItem[] GetModelMetrics(string modelId, bool withGuidanceOnly);
}
