/*
 * Reads the sub-task markers from a task's parameters: whether it is a processing sub-task, its
 * name, and its pipe-separated item list. Create fills all three from the task. The suffix
 * property turns a name that contains "Set: n/m" into a label made of plain characters.
 */
using Telsavia.PluginAPI;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Clarity.PluginAPI.DivideTasks
{
    internal class DividerSubTasksParameters : IDividerSubTaskParameters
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
                // The greedy leading .* means that when the name holds several "Set:" parts, the
                // last one is used. For example, "Walls Set: 2/5" gives "Set_[2]_of_[5]", and a
                // name without the pattern gives an empty string.
                string patternWithGroups = @".*Set: (\d+)/(\d+).*";
                Match match = Regex.Match(SubTaskName, patternWithGroups);
                if (match.Success)
                {
                    string first = match.Groups[1].Value;
                    string second = match.Groups[2].Value;
                    return $"Set_[{first}]_of_[{second}]";
                }
                return string.Empty;
            }
        }

        public IList<string> SubTaskItems { get; private set; }

        public bool IsAProcessingSubTask { get; internal set; }

        public bool SubTasksToRun { get; internal set; }

        public static DividerSubTasksParameters Create(Task t)
        {
            DividerSubTasksParameters @params = new DividerSubTasksParameters();
            @params.IsAProcessingSubTask = t.GetParameterBool(DividerSubTasksParameters.IsProcessingParameter, false);
            // Name and items are read only when the processing flag is true; otherwise the name is
            // empty and the items are null. An item value of "a|b" gives two items, and an empty
            // value gives one empty item.
            @params.SubTaskName = t.GetParameterBool(DividerSubTasksParameters.IsProcessingParameter, false) ? t.GetParameterValue(DividerSubTasksParameters.SubTaskNameParameter, "") : string.Empty;
            @params.SubTaskItems = t.GetParameterBool(DividerSubTasksParameters.IsProcessingParameter, false) ? t.GetParameterValue(DividerSubTasksParameters.SubTaskItemsParameter, "").Split(new char[]
            {
                '|'
            }) : null;
            return @params;
        }
    }
}
