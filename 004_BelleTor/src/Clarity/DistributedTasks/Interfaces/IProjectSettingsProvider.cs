/*
 * Returns one project's settings, by type and id, as a dictionary.
 */
namespace Clarity.DistributedTasks.Interfaces;

using System.Collections.Generic;

internal interface IProjectSettingsProvider
{
	Dictionary<string, string> GetProjectSettings(string projectType, string projectId);
}
