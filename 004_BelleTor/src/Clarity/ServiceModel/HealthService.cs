// Data types and message contracts of the server-health service (IHealthService in
// DistributedTasks/HealthServices/IHealthService.cs). Nothing creates a client of it; only
// RevitWarning is used, by Proxies/WarningInfo.
namespace Clarity.DistributedTasks.HealthServices
{
	using System;
	using System.ServiceModel;
	using System.Xml.Serialization;

	internal static class HealthServiceNs
	{
		internal const string Uri = "http://www.taskvendor.example/ServerHealth";
	}

	/// <summary>A model warning as the server keeps it (the server's model, part 013).</summary>
	public class RevitWarning : CentralServerWebServices.Models.SOAP.WebRevitWarning { }

	[Serializable]
	[XmlType(Namespace = HealthServiceNs.Uri)]
	public class DiagnosticEntry { }

	[Serializable]
	[XmlType(Namespace = HealthServiceNs.Uri)]
	public class HealthCheckItem { }

	[MessageContract(WrapperName = "RevitWarningEncountered", WrapperNamespace = HealthServiceNs.Uri, IsWrapped = true)]
	internal class RevitWarningEncounteredMessage { }

	[MessageContract(WrapperName = "RevitWarningEncounteredResponse", WrapperNamespace = HealthServiceNs.Uri, IsWrapped = true)]
	internal class RevitWarningResponse { }

	[MessageContract(WrapperName = "GetRevitWarnings", WrapperNamespace = HealthServiceNs.Uri, IsWrapped = true)]
	internal class GetRevitWarningsRequest { }

	[MessageContract(WrapperName = "GetRevitWarningsResponse", WrapperNamespace = HealthServiceNs.Uri, IsWrapped = true)]
	internal class GetRevitWarningsResponse { }

	[MessageContract(WrapperName = "RefreshModelMeticsSummary", WrapperNamespace = HealthServiceNs.Uri, IsWrapped = true)]
	internal class RefreshModelMetricsSummaryRequest { }

	[MessageContract(WrapperName = "RefreshModelMeticsSummaryResponse", WrapperNamespace = HealthServiceNs.Uri, IsWrapped = true)]
	internal class RefreshModelMetricsSummaryResponse { }
}
