using System.Collections.Generic;
using System.Linq;

namespace Clarity.PluginAPI.DivideTasks
{
    /// <summary>
    /// A set of items divided into chunks.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IDividerSet<T>
    {
        /// <summary>
        /// How many chunks in this divider.
        /// </summary>
        int ChunkCount { get; }

        /// <summary>
        /// How many items in all the chunks.
        /// </summary>
        int TotalCount { get; }

        /// <summary>
        /// Get the first array of items in this set of chunks.
        /// </summary>
        T[] FirstChunk { get; }

        /// <summary>
        /// Get a specific chunk in the array by array index.
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        T[] GetChunk(int i);

        /// <summary>
        /// Get the whole items array in all chunks flattened out.
        /// </summary>
        T[] AllItems { get; }

        /// <summary>
        /// Get the items of a chunk as a list for a sub task.
        /// </summary>
        /// <param name="chunkIndex"></param>
        /// <returns></returns>
        string GetChunkAsSubsetList(int chunkIndex);
    }

    /// <summary>
    /// IDividerTaskParameters is used to pull n-chunks of items out of the divider.
    /// </summary>
    public interface IDividerTaskParameters
    {
        /// <summary>
        /// The task parameter to determine if this process should chunk out tasks into multiple instances of tasks.
        /// </summary>
        bool SplitLargeTasks { get; }

        /// <summary>
        /// Attempted to determine when or when not to chunk out this task.
        /// </summary>
        int SplitIfGreaterThanXItems { get; }

        /// <summary>
        /// The task parameter to set the size of the chunks to be sent from the divider.
        /// </summary>
        int BatchSize { get; }

        /// <summary>
        /// True when this task is already a subset of an existing task.
        /// </summary>
        bool IsSubTask { get; }

        /// <summary>
        /// Suffix added to the sub task name.
        /// </summary>
        string SubTaskItemCombinedSuffix { get; }

        /// <summary>
        /// The ids of the items to process in this sub task.
        /// </summary>
        IList<string> SubTaskItemIds { get; }
    }

    /// <summary>
    /// Internal view of sub-task settings, hidden from plug-in implementers.
    /// </summary>
    internal interface IDividerSubTaskParameters
    {
        /// <summary>
        /// True when this task instance processes one chunk of a split job.
        /// </summary>
        bool IsAProcessingSubTask { get; }
        /// <summary>
        /// Name of the sub task.
        /// </summary>
        string SubTaskName { get; }
        /// <summary>
        /// The items this sub task processes.
        /// </summary>
        IList<string> SubTaskItems { get; }
        /// <summary>
        /// Suffix added to the sub task name.
        /// </summary>
        string SubTaskCombinedSuffix { get; }
    }
}
