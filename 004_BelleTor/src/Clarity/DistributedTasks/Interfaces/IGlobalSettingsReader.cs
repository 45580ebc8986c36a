/*
 * Reads global settings from a host, then answers per-property lock, default and value queries.
 */
namespace Clarity.DistributedTasks.Interfaces;

/// <summary>
/// Global settings interface
/// </summary>
public interface IGlobalSettingsReader
{
	bool ReadGlobalSettings(string host, bool secure);
	bool IsLocked(string propName);
	bool IsDefault(string propName);
	string Value(string propName);
}
