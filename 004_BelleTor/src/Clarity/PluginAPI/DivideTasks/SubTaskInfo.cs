/*
 * Reads the sub task markers that TaskDivider writes onto each launched batch task: a processing
 * flag, a display name and the '|'-joined item list. The name and items are read only when the
 * flag is true.
 */
using Telsavia.PluginAPI;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Clarity.PluginAPI.DivideTasks;

internal class SubTaskInfo : ISubTaskInfo
{
	public static readonly string IsProcessingParameter = "SubTask.IsProcessing";

	public static readonly string SubTaskNameParameter = "SubTask.Name";

	public static readonly string SubTaskItemsParameter = "SubTask.Items";

	public string SubTaskName { get; private set; }

	public string SubTaskCombinedSuffix
	{
		get
		{
			if (!IsAProcessingSubTask)
			{
				return string.Empty;
			}

			// Example: "Split into Set: 3/4" becomes "Set_[3]_of_[4]"; a name that doesn't match
			// this pattern gives an empty string.
			string pattern = ".*Set: (\\d+)/(\\d+).*";

			// Match the pattern against the input string
			Match match = Regex.Match(SubTaskName, pattern);

			if (match.Success)
			{
				string firstNumber = match.Groups[1].Value;
				string secondNumber = match.Groups[2].Value;
				return $"Set_[{firstNumber}]_of_[{secondNumber}]";
			}

			return string.Empty;
		}
	}

	public IList<string> SubTaskItems { get; private set; }

	public bool IsAProcessingSubTask { get; internal set; }

	public bool SubTasksToRun { get; internal set; }

	public static SubTaskInfo Create(TaskProxy t)
	{
		var dtp = new SubTaskInfo();
		dtp.IsAProcessingSubTask = t.GetParameterBool(IsProcessingParameter);
		dtp.SubTaskName = t.GetParameterBool(IsProcessingParameter) ? t.GetParameterValue(SubTaskNameParameter) : string.Empty;
		// Splitting on '|' reverses the join in GetChunkAsSubsetList, so an item that itself
		// contains '|' comes back as several items.
		dtp.SubTaskItems = t.GetParameterBool(IsProcessingParameter) ? t.GetParameterValue(SubTaskItemsParameter).Split('|') : null;

		return dtp;
	}
}
