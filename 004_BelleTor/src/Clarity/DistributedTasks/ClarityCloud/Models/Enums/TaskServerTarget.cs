/*
 * Two target choices; default(TaskServerTarget) is ToAnyTaskServer, since it holds zero.
 */
namespace Clarity.DistributedTasks.ClarityCloud.Models.Enums;

internal enum TaskServerTarget
{
	ToAnyTaskServer = 0,
	ToMyTaskServer = 1,
}
