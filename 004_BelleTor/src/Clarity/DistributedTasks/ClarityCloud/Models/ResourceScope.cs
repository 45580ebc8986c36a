/*
 * Three scopes numbered zero to two; an unset value defaults to File.
 */
namespace Clarity.DistributedTasks.ClarityCloud.Models;

internal enum ResourceScope
{
	File = 0,
	Project = 1,
	Server = 2,
}
