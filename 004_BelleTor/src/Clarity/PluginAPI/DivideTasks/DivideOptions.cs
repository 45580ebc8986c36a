/*
 * Holds the split settings for one task: whether large item lists are split, the item count above
 * which splitting happens, and the batch size. It also holds the sub task state read from the same
 * task. CreateDefault reads the three settings from the task's parameters, while Create takes them
 * as arguments. Both attach a SubTaskInfo, so the sub task properties show whether this task is
 * itself one of the launched batches.
 */
using Telsavia.PluginAPI;
using System.Collections.Generic;
using System.Text;

namespace Clarity.PluginAPI.DivideTasks;

internal class DivideOptions : ITaskSplitSettings
{
	public static readonly string SplitLargeTasksParameter = "Split Large Tasks?";

	public static readonly string SplitIfGreaterThanXParameter = "Split if larger than X items:";

	public static readonly string SplitIntoBatchesOfParameter = "Split into batches of:";

	private ISubTaskInfo dividedSubTasksParameters;

	public bool SplitLargeTasks { get; private set; }

	public int SplitIfGreaterThanXItems { get; private set; }

	public int BatchSize { get; private set; }

	public bool IsSubTask
	{
		get
		{
			if (dividedSubTasksParameters == null)
			{
				return false;
			}

			return dividedSubTasksParameters.IsAProcessingSubTask;
		}
	}

	public IList<string> SubTaskItemIds
	{
		get
		{
			if (!IsSubTask)
			{
				return null;
			}

			return dividedSubTasksParameters.SubTaskItems;
		}
	}

	public string SubTaskItemCombinedSuffix
	{
		get
		{
			if (!IsSubTask)
			{
				return "";
			}

			return dividedSubTasksParameters.SubTaskCombinedSuffix;
		}
	}

	/// <summary>
	/// Example: Create(t, 20) gives split on, a threshold of 100 and a batch of 20, whatever the
	/// task's own split parameters say.
	/// </summary>
	public static ITaskSplitSettings Create(TaskProxy t, int batchSize, int splitIfGreaterThanX = 100, bool split = true)
	{
		var parameters = new DivideOptions();
		parameters.SplitLargeTasks = split;
		parameters.SplitIfGreaterThanXItems = splitIfGreaterThanX;
		parameters.BatchSize = batchSize;
		parameters.dividedSubTasksParameters = SubTaskInfo.Create(t);
		return parameters;
	}

	public static ITaskSplitSettings CreateDefault(TaskProxy t)
	{
		var parameters = new DivideOptions();
		parameters.SplitLargeTasks = t.GetParameterBool(SplitLargeTasksParameter);
		// 50 and 30 are the defaults handed to GetParameterInt for the threshold and the batch
		// size.
		parameters.SplitIfGreaterThanXItems = t.GetParameterInt(SplitIfGreaterThanXParameter, 50);
		parameters.BatchSize = t.GetParameterInt(SplitIntoBatchesOfParameter, 30);
		parameters.dividedSubTasksParameters = SubTaskInfo.Create(t);
		return parameters;
	}

	public override string ToString()
	{
		var sb = new StringBuilder();
		// Example: a task that is not a sub task, with split on, a threshold of 50 and a batch of
		// 30, gives "Split Task Option: True If >50 items, split into batches of 30 items".
		sb.Append($"Split Task Option: {SplitLargeTasks}");
		if (IsSubTask)
		{
			sb.Append(" (THIS IS A SUBTASK)");
		}
		else
		{
			sb.Append($" If >{SplitIfGreaterThanXItems} items, split into batches of {BatchSize} items");
		}

		return sb.ToString();
	}
}
