namespace Clarity.DistributedTasks
{
	/// <summary>
	/// The enums shared by the task servers, the task wrappers and the plug-ins. TaskDefinitions
	/// and TaskManagerConsts are the names that older code uses for this same holder.
	/// </summary>
	public class TaskServerContracts
	{
		protected TaskServerContracts() { }

		/// <summary>Numbered as the task service's StorageScope, which is cast to it.</summary>
		public enum TaskScopeEnum
		{
			Server,
			Project,
			File
		}

		/// <summary>Numbered as the task service's TaskStatus, which is cast to it.</summary>
		public enum TaskStatusEnum
		{
			Unknown,
			New,
			InProgress,
			Completed,
			Error,
			Killed,
			Skipped,
			Claimed
		}

		public enum TaskServerLocation
		{
			OnPremise,
			ClarityCloud
		}

		public enum TaskServerProcessingTypes
		{
			ClarityRevitTaskServer,
			ClarityWindowsTaskServer,
			ClarityCloudTaskServer
		}
	}

	/// <summary>The cloud code's name for <see cref="TaskServerContracts"/>.</summary>
	public class TaskDefinitions : TaskServerContracts { }

	/// <summary>The add-in's name for <see cref="TaskServerContracts"/>.</summary>
	public class TaskManagerConsts : TaskServerContracts { }
}
