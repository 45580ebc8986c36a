/*
 * Maps a destination name to its metadata mapping string.
 */
namespace Clarity.DistributedTasks.Interfaces;

internal interface IMetadataMapper
{
	string GetMetadataMapping(string destination);
}
