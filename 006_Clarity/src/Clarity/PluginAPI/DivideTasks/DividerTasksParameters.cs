/*
 * Holds the splitting settings for a task (whether to split, the item count above which to split,
 * and the batch size) together with the sub-task markers read from the same task. Create takes the
 * settings as arguments, while CreateDefault reads them from task parameters; both read the
 * sub-task markers through DividerSubTasksParameters.Create. The sub-task properties return null
 * or an empty string unless the task is a processing sub-task.
 */
using Telsavia.PluginAPI;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Clarity.PluginAPI.DivideTasks
{
    public class DividerTasksParameters : IDividerTaskParameters
    {
        public static readonly string SplitLargeTasksParameter = "Split Large Tasks?";

        public static readonly string SplitIfGreaterThanXParameter = "Split if larger than X items:";

        public static readonly string SplitIntoBatchesOfParameter = "Split into batches of:";

        private IDividerSubTaskParameters dividedSubTasksParameters;

        public bool SplitLargeTasks { get; private set; }

        public int SplitIfGreaterThanXItems { get; private set; }

        public int BatchSize { get; private set; }

        /// <summary>
        /// True only when the sub-task markers were read and their processing flag was set; the
        /// item list and suffix below depend on it.
        /// </summary>
        public bool IsSubTask
        {
            get
            {
                return dividedSubTasksParameters != null && dividedSubTasksParameters.IsAProcessingSubTask;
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

        public static IDividerTaskParameters Create(Task t, int batchSize, int splitIfGreaterThanX = 100, bool split = true)
        {
            return new DividerTasksParameters
            {
                SplitLargeTasks = split,
                SplitIfGreaterThanXItems = splitIfGreaterThanX,
                BatchSize = batchSize,
                dividedSubTasksParameters = DividerSubTasksParameters.Create(t)
            };
        }

        /// <summary>
        /// Missing parameters fall back to no splitting, a threshold of 50 and a batch size of 30.
        /// Create's defaults differ: splitting on, with a threshold of 100.
        /// </summary>
        public static IDividerTaskParameters CreateDefault(Task t)
        {
            return new DividerTasksParameters
            {
                SplitLargeTasks = t.GetParameterBool(DividerTasksParameters.SplitLargeTasksParameter, false),
                SplitIfGreaterThanXItems = t.GetParameterInt(DividerTasksParameters.SplitIfGreaterThanXParameter, 50),
                BatchSize = t.GetParameterInt(DividerTasksParameters.SplitIntoBatchesOfParameter, 30),
                dividedSubTasksParameters = DividerSubTasksParameters.Create(t)
            };
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("Split Task Option: {0}", SplitLargeTasks));
            // A sub-task reports only the marker; otherwise the thresholds are shown, for example
            // "Split Task Option: True If >50 items, split into batches of 30 items".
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
}
