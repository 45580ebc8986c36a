// Bodies of the REST system-alert calls of SystemAlertManager: the central server's own
// models (part 013) under the names that SystemAlertManager uses.
namespace Clarity.DistributedTasks
{
	using CentralServerWebServices.Models.REST;

	/// <summary>An alert to raise (POST /REST/SystemAlerts/Send).</summary>
	public class SystemAlert : SystemAlertSendModel { }

	/// <summary>An alert to clear (PUT /REST/SystemAlerts/Clear).</summary>
	public class ClearedAlertDetails : SystemAlertClearModel { }
}
