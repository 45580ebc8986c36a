/*
 * Tool categories numbered 0 to 6; default(ToolCategory) is Collaboration.
 */
namespace Clarity.DistributedTasks.ClarityCloud.Models;

internal enum ToolCategory
{
	Collaboration = 0,
	Custom = 1,
	Data = 2,
	Management = 3,
	PrintExport = 4,
	Synchronization = 5,
	ModelHealthMetrics = 6,
}
