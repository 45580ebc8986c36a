/*
 * Sends model performance, metrics and classification, and updates viewer URN or priority. Metric
 * calls carry model, user, version, time, file size and project id.
 */
namespace Clarity.DistributedTasks.Interfaces;

using System.Collections.Generic;

internal interface IModelMetricsSender
{
	/// <summary>
	/// This overload carries a TimeSpan duration. The other carries a float value, so the argument
	/// type picks which one is called.
	/// </summary>
	void SendModelPerformance(string modelId, string user, string revitVersion, string operation, string accelerator,
	                          System.TimeSpan span, System.DateTime start, long fileSize, string clarityProjectId);

	void SendModelPerformance(string modelId, string user, string revitVersion, string metric, string accelerator,
	                          float val, System.DateTime start, long fileSize, string clarityProjectId);

	/// <summary>
	/// Takes a name-to-value dictionary to send several metrics in one call, and returns a bool.
	/// </summary>
	bool SendAutoCADMetrics(string v1, string v2, string version, Dictionary<string, float> metrics, System.DateTime utcNow, long fileSize,
	                        string clarityProjectId);

	bool SendModelMetrics(string modelId, string v, string version, Dictionary<string, float> metrics, System.DateTime now, long fileSize,
	                      string clarityProjectId);

	bool SendModelMetric(string modelid, string v1, string v2, string metricName, float failCount, System.DateTime utcNow,
	                     long filesize, string clarityProjectId);

	bool SendModelClassification(string modelId, string classification);

	void UpdateModelViewerURN(string projectId, string v, string objectId);

	void UpdateModelPriority(string projectId, string path, int priority);
}
