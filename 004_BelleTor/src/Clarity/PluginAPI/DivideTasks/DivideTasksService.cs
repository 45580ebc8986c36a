/*
 * Declares contracts for splitting a task's items: split switch, threshold and batch size, chunked
 * access to the items, and sub task names and item lists.
 */
using System.Collections.Generic;

namespace Clarity.PluginAPI.DivideTasks
{
    internal interface IChunkedItems<T> {
        int ChunkCount { get; }
        int TotalCount { get; }
        T[] FirstChunk { get; }
        T[] GetChunk(int i);
        T[] AllItems { get; }
        /// <summary>
        /// Returns one chunk as a single string, unlike GetChunk, which returns an array.
        /// </summary>
        string GetChunkAsSubsetList(int chunkIndex);
    }

    internal interface ITaskSplitSettings {
        bool SplitLargeTasks { get; }
        int SplitIfGreaterThanXItems { get; }
        int BatchSize { get; }

        bool IsSubTask { get; }
        string SubTaskItemCombinedSuffix { get; }
        /// <summary>
        /// Item ids are held in an IList, so callers can read them by index.
        /// </summary>
        IList<string> SubTaskItemIds { get; }
    }

    internal interface ISubTaskInfo {
        bool IsAProcessingSubTask { get; }

        string SubTaskName { get; }
        IList<string> SubTaskItems { get; }
        string SubTaskCombinedSuffix { get; }
    }

}
