/*
 * File kinds as integers from zero; default(FileType) is Dst, not Empty.
 */
namespace Clarity.DistributedTasks.ClarityCloud.Models;

internal enum FileType
{
	Dst = 0,
	Dwg = 1,
	Empty = 2,
	Rvt = 3,
}
