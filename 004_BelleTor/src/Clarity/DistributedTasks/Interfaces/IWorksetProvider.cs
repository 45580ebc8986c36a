namespace Clarity.DistributedTasks.Interfaces;

using System.Collections.Generic;
using Proxies;

/// <summary>
/// Worksets feature interface
/// </summary>
internal interface IWorksetProvider
{
	/// <summary>
	/// Looks up worksets by project external id and model name.
	/// </summary>
	IList<SavedView> GetWorksets(string projectExternalId, string modelName);
}
