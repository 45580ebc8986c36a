/*
 * Declares deployment kinds as plain integers counted up from zero, so default(DeploymentType) is
 * Cloud.
 */
namespace Clarity.DistributedTasks.ClarityCloud.Models;

internal enum DeploymentType
{
	Cloud = 0,
	Hybrid = 1,
	Revit = 2,
	Windows = 3,
}
