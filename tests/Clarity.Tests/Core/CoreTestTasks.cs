/*
 * Builds a TaskProxy for tests from a ScheduledTask with a fixed server, type RVT.PDF and target.
 * The given id, parent id and name/value pairs pass through as task parameters.
 */
using System.Linq;
using Clarity.DistributedTasks;
using Clarity.DistributedTasks.TaskService;
using Telsavia.PluginAPI;

namespace Clarity.Tests.Core
{
	/// <summary>Builds plug-in tasks the way the task server does: service task → DistributedTask → TaskProxy.</summary>
	internal static class CoreTestTasks
	{
		public static TaskProxy Create(int id, int? parentId, params (string Name, string Value)[] parameters)
		{
			var scheduled = new ScheduledTask
			{
				Id = id,
				ParentId = parentId,
				Server = "central01",
				TypeName = "RVT.PDF",
				Target = @"Projects\Tower\Tower.rvt",
				TaskParameters = parameters.Select(p => new TaskParameterData { Name = p.Name, Value = p.Value }).ToArray()
			};
			return new TaskProxy(DistributedTask.CreateOnPremiseTask(scheduled));
		}
	}
}
