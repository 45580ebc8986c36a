/*
 * Reads a stored string by OAuth type and writes a body under a key.
 */
namespace Clarity.DistributedTasks.Interfaces;

internal interface IKeyValueStore
{
	string GetKeyValueStore(string oAuthType);

	void SetKeyValueStore(string key, string body);
}
