/*
 * Collects output in a linked chain of BufferChunk objects and turns the bytes written since the
 * last hand-off into a StreamSource. startChunk and startPosition mark where those pending bytes
 * begin, and pendingOffset plus currentChunk.Position gives their total length. ReserveSpace makes
 * room for a write, moving to a new or reused chunk when the bytes do not fit. Finish copies the
 * pending bytes to the temp file store or wraps the chunks in a PlainBufferSegment; ProcessWith
 * and MergeInto push them through a StreamFilter instead.
 */
namespace App.Pdf.Writing
{
	internal class ChunkedBufferWriter
	{
		private const int InitialChunkSize = 512;

		private const int ChunkSizeIncrement = 512;

		private int accumulatorSize;

		private BufferChunk currentChunk;

		private BufferChunk startChunk;

		/// <summary>
		/// Holds the pending bytes in chunks before currentChunk, minus startPosition. For a start
		/// at 100 in a chunk left at 500, this gives 400, and 30 more bytes in the next chunk make
		/// a total of 430.
		/// </summary>
		private int pendingOffset;

		private int startPosition;

		private TempFileStore tempStore;

		private int nextChunkSize = 512;

		internal ChunkedBufferWriter(int bufferSize, TempFileStore streamBffr)
		{
			tempStore = streamBffr;
			accumulatorSize = bufferSize;
			currentChunk = (startChunk = new BufferChunk(512));
			nextChunkSize = 1024;
		}

		/// <summary>
		/// Appends the pending bytes of every chunk up to and including currentChunk to the end of
		/// the file, then rewinds the chain so its memory is reused. The returned range is sized
		/// from the file length before and after, so going from 2000 to 2430 gives 430 bytes.
		/// </summary>
		private RangeStreamSource FlushToTempStore()
		{
			long length = tempStore.Length;
			BufferChunk nextBuffer = startChunk;
			tempStore.AppendBytes(nextBuffer.Data, startPosition, nextBuffer.Position);
			if (nextBuffer != currentChunk)
			{
				nextBuffer = startChunk.Next;
				do
				{
					tempStore.AppendBytes(nextBuffer.Data, nextBuffer.Position);
					nextBuffer = nextBuffer.Next;
				}
				while (nextBuffer != currentChunk.Next);
			}
			ResetChunks();
			return new RangeStreamSource(tempStore, length, (int)tempStore.Length - (int)length);
		}

		internal StreamSource Finish()
		{
			if (tempStore != null)
			{
				return FlushToTempStore();
			}
			// The returned segment keeps referencing these chunks, so the start moves to the
			// current write position instead of rewinding, and later writes land after the
			// segment's bytes.
			PlainBufferSegment result = new PlainBufferSegment(startChunk, startPosition, pendingOffset + currentChunk.Position);
			startChunk = currentChunk;
			startPosition = currentChunk.Position;
			pendingOffset = -startPosition;
			return result;
		}

		internal ContentPair FinishIntoTarget(StreamSource dataEngine)
		{
			return new ContentPair(Finish(), dataEngine);
		}

		internal void ResetChunks()
		{
			currentChunk = startChunk;
			currentChunk.Position = startPosition;
			pendingOffset = -startPosition;
		}

		/// <summary>
		/// Feeds this writer's pending bytes into one accumulator, collecting filter output after
		/// each chunk. The other writer's ProcessChunks then adds its own bytes and finishes, so
		/// both contents pass in order through a single filter run. Only the other writer's chain
		/// is rewound.
		/// </summary>
		internal StreamSource MergeInto(ChunkedBufferWriter stream, StreamFilter operation)
		{
			Compression.Filters.ByteAccumulator accumulator = new Compression.Filters.ByteAccumulator(accumulatorSize);
			operation.BeginCapture();
			if (currentChunk == startChunk)
			{
				accumulator.Write(startChunk.Data, startPosition, currentChunk.Position - startPosition);
				operation.CollectOutput(accumulator);
			}
			else
			{
				int totalLength = pendingOffset + currentChunk.Position;
				BufferChunk chunk = startChunk;
				int copied = chunk.Position - startPosition;
				accumulator.Write(chunk.Data, startPosition, copied);
				operation.CollectOutput(accumulator);
				chunk = startChunk.Next;
				do
				{
					int count = totalLength - copied;
					if (chunk.Position < count)
					{
						count = chunk.Position;
					}
					accumulator.Write(chunk.Data, 0, count);
					operation.CollectOutput(accumulator);
					copied += count;
					chunk = chunk.Next;
				}
				while (chunk != null && copied < totalLength);
			}
			return stream.ProcessChunks(accumulator, operation);
		}

		internal StreamSource ProcessWith(StreamFilter operation)
		{
			Compression.Filters.ByteAccumulator accumulator = new Compression.Filters.ByteAccumulator(accumulatorSize);
			operation.BeginCapture();
			return ProcessChunks(accumulator, operation);
		}

		/// <summary>
		/// Expects BeginCapture to have been called on operation. Each intermediate chunk ends with
		/// CollectOutput, while the chunk holding the last pending byte gets transform.Finish and
		/// operation.Finish instead; the chain is then rewound and the filter's source returned.
		/// </summary>
		internal StreamSource ProcessChunks(Compression.Filters.ByteAccumulator transform, StreamFilter operation)
		{
			if (currentChunk == startChunk)
			{
				transform.Write(startChunk.Data, startPosition, startChunk.Position - startPosition);
				transform.Finish();
				operation.Finish(transform);
				ResetChunks();
				return operation.CreateSource();
			}
			int totalLength = pendingOffset + currentChunk.Position;
			int copied = startChunk.Position - startPosition;
			transform.Write(startChunk.Data, startPosition, copied);
			operation.CollectOutput(transform);
			BufferChunk chunk = startChunk.Next;
			bool isLast;
			do
			{
				int count = totalLength - copied;
				isLast = true;
				if (chunk.Position < count)
				{
					isLast = false;
					count = chunk.Position;
				}
				transform.Write(chunk.Data, 0, count);
				if (isLast)
				{
					transform.Finish();
					operation.Finish(transform);
				}
				else
				{
					operation.CollectOutput(transform);
				}
				copied += count;
				chunk = chunk.Next;
			}
			while (!isLast);
			ResetChunks();
			return operation.CreateSource();
		}

		internal BufferChunk ReserveSpace(int aBytes)
		{
			EnsureCapacity(aBytes);
			return currentChunk;
		}

		/// <summary>
		/// An empty current chunk is resized in place when the request exceeds the growth size.
		/// Otherwise writing moves to the next chunk: either a leftover one from a rewind, enlarged
		/// if needed and emptied, or a new one sized exactly aBytes or nextChunkSize, whichever is
		/// larger. nextChunkSize grows 1024, 1536 and so on only when a new chunk uses it.
		/// </summary>
		private void EnsureCapacity(int aBytes)
		{
			if (currentChunk.Position + aBytes <= currentChunk.Data.Length)
			{
				return;
			}
			if (currentChunk.Position == 0 && aBytes > nextChunkSize)
			{
				currentChunk.Resize(aBytes);
				return;
			}
			if (currentChunk.Next == null)
			{
				if (aBytes > nextChunkSize)
				{
					currentChunk.Next = new BufferChunk(aBytes);
				}
				else
				{
					currentChunk.Next = new BufferChunk(nextChunkSize);
					nextChunkSize += 512;
				}
			}
			else
			{
				if (aBytes > currentChunk.Next.Data.Length)
				{
					currentChunk.Next.Resize(aBytes);
				}
				currentChunk.Next.Position = 0;
			}
			// If nothing pending was written in the chunk being left, the pending data starts
			// fresh at 0 in the next chunk; otherwise that chunk's bytes are added to
			// pendingOffset.
			if (currentChunk == startChunk && currentChunk.Position == startPosition)
			{
				startChunk = currentChunk.Next;
				startPosition = 0;
				pendingOffset = 0;
			}
			else
			{
				pendingOffset += currentChunk.Position;
			}
			currentChunk = currentChunk.Next;
		}
	}
}
