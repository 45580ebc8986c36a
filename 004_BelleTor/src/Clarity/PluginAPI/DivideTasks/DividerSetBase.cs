/*
 * Keeps an item array and cuts it lazily into chunks, using a batch size evened out from the
 * requested one. Chunks are built on the first access through ChunkCount or GetChunk and reused
 * after that. GetChunkAsSubsetList reads the stored chunks directly, so one of those accessors
 * must have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Clarity.PluginAPI.DivideTasks;

internal abstract class DividerSetBase<T> : IChunkedItems<T>
{
	protected int _batchSize;

	protected T[] _allItems;

	protected IList<T[]> _chunks;

	protected bool _needsChunking = true;

	private IList<T[]> Chunks
	{
		get
		{
			if (_needsChunking)
			{
				doChunking();
			}

			return _chunks;
		}
	}

	public T[] FirstChunk
	{
		get
		{
			// When there are fewer items than the batch size, everything fits in one chunk, so
			// chunking is skipped.
			if (_allItems.Length < _batchSize)
			{
				return _allItems;
			}

			return Chunks[0];
		}
	}

	public T[] AllItems => _allItems;

	public int ChunkCount => Chunks.Count();

	public int TotalCount => _allItems.Length;

	protected DividerSetBase(int batchSize, T[] items)
	{
		_allItems = items;
		// A batch size of zero or less falls back to 1; otherwise the size is rebalanced. Example:
		// 100 items with batch 30 give num = 100/30+1 = 4 and a batch of (100+3)/4 = 25.
		_batchSize = batchSize > 0 ? getSmartBatchSize(items, batchSize) : 1;
	}

	public virtual string GetChunkAsSubsetList(int i)
	{
		return string.Join("|", _chunks[i]);
	}

	public virtual T[] RetrieveItems(IList<string> subTaskItems)
	{
		var list = new List<T>();
		foreach (var subTaskItem in subTaskItems)
		{
			// Each string id is turned back into T with Convert.ChangeType, which throws when a
			// string can't be converted.
			list.Add((T)Convert.ChangeType(subTaskItem, typeof(T)));
		}

		return list.ToArray();
	}

	protected bool doChunking()
	{
		_needsChunking = false;
		_chunks = null;
		_chunks = EnumerableChunking.Chunk(_allItems, _batchSize).ToList();
		return _chunks.Any();
	}

	private int getSmartBatchSize(T[] items, int batchSize)
	{
		var num = items.Length / batchSize + 1;
		return (items.Length + (num - 1)) / num;
	}

	public T[] GetChunk(int i)
	{
		if (i > ChunkCount - 1)
		{
			throw new IndexOutOfRangeException("Chunk index out of range");
		}

		return Chunks[i];
	}
}
