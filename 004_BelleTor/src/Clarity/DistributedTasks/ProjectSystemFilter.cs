using System;
using System.Collections.Generic;
using System.Linq;

namespace Clarity.DistributedTasks
{
	/// <summary>
	/// Picks, from the tasks on offer, those that this task server's version of the host program
	/// can run.
	/// </summary>
	public static class ProjectSystemFilter
	{
		public enum RetrieveOption
		{
			/// <summary>No filter was given, or it kept every task: take them all.</summary>
			NoFilteringOrNoneApply,
			/// <summary>Take only the tasks left in the list.</summary>
			Filtered,
			/// <summary>The cloud has already chosen the tasks for this server: take them all.</summary>
			CloudChoice
		}

		/// <summary>The fields of a task that the filter looks at.</summary>
		public class ProjectSystemTask
		{
			public ProjectSystemTask(int id, string scope, string projectSystem, string targetType, string typeName)
			{
				Id = id;
				Scope = scope;
				ProjectSystem = projectSystem;
				TargetType = targetType;
				TypeName = typeName;
			}

			public int Id { get; }
			public string Scope { get; }
			public string ProjectSystem { get; }
			public string TargetType { get; }
			public string TypeName { get; }
		}

		/// <summary>
		/// Keeps in <paramref name="tasks"/> those whose project system (the version of the model,
		/// e.g. "2024") is <paramref name="version"/>, or is older when <paramref name="allowUpgrade"/>
		/// is set. Tasks without a project system, and tasks that are not on a file, suit any version.
		/// </summary>
		public static RetrieveOption FilterByProjectSystemVersion(string version, TaskServerContracts.TaskServerProcessingTypes serverType, bool allowUpgrade, ref List<ProjectSystemTask> tasks)
		{
			if (serverType == TaskServerContracts.TaskServerProcessingTypes.ClarityCloudTaskServer)
				return RetrieveOption.CloudChoice;
			if (string.IsNullOrWhiteSpace(version) || tasks == null)
				return RetrieveOption.NoFilteringOrNoneApply;

			version = version.Trim();
			var kept = tasks.Where(t => suits(t, version, allowUpgrade)).ToList();
			if (kept.Count == tasks.Count)
				return RetrieveOption.NoFilteringOrNoneApply;
			tasks = kept;
			return RetrieveOption.Filtered;
		}

		private static bool suits(ProjectSystemTask task, string version, bool allowUpgrade)
		{
			if (string.IsNullOrWhiteSpace(task.ProjectSystem))
				return true;
			if (!string.Equals(task.Scope, TaskServerContracts.TaskScopeEnum.File.ToString(), StringComparison.OrdinalIgnoreCase))
				return true;
			var taskVersion = task.ProjectSystem.Trim();
			if (string.Equals(taskVersion, version, StringComparison.OrdinalIgnoreCase))
				return true;
			return allowUpgrade
				&& int.TryParse(taskVersion, out int older) && int.TryParse(version, out int ours)
				&& older < ours;
		}
	}
}
