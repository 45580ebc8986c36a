/*
 * Drains a compressor's output into a temporary store through an 8192-byte buffer, then describes
 * the captured bytes as one compressed segment of that store. Calls go in this order:
 * BeginCapture, CollectOutput as input is fed, Finish once, then CreateSource. A partly filled
 * buffer carries over between CollectOutput calls, and only Finish writes it out.
 */
using Core.BelleTor.IO;

namespace App.Pdf.Writing
{
internal class DeflateStreamFilter : StreamFilter
{
	private const int BufferSize = 8192;

	private byte[] buffer;

	private int bufferedCount;

	private TempFileStore store;

	private long startPosition;

	private int capturedLength;

	internal DeflateStreamFilter(TempFileStore store)
	{
		this.store = store;
		buffer = new byte[8192];
	}

	internal override void CollectOutput(Compression.Filters.ByteAccumulator accumulator)
	{
		do
		{
			// Reads into the free tail of the buffer. Only a full buffer is appended, so the store
			// receives 8192-byte writes until Finish.
			int read = accumulator.Read(buffer, bufferedCount, buffer.Length - bufferedCount);
			int total = read + bufferedCount;
			if (buffer.Length == total)
			{
				store.AppendBytes(buffer, total);
				capturedLength += total;
				bufferedCount = 0;
			}
			else
			{
				bufferedCount += read;
			}
		}
		while (!accumulator.IsNeedingInput);
	}

	internal override void Finish(Compression.Filters.ByteAccumulator accumulator)
	{
		do
		{
			int read = accumulator.Read(buffer, bufferedCount, buffer.Length - bufferedCount);
			int total = read + bufferedCount;
			if (buffer.Length == total)
			{
				store.AppendBytes(buffer, total);
				capturedLength += total;
				bufferedCount = 0;
			}
			else
			{
				bufferedCount += read;
			}
		}
		while (!accumulator.IsFinished);
		if (bufferedCount > 0)
		{
			store.AppendBytes(buffer, bufferedCount);
			capturedLength += bufferedCount;
		}
	}

	internal override StreamSource CreateSource()
	{
		return new CompressedFileSegment(store, startPosition, capturedLength);
	}

	internal override void BeginCapture()
	{
		startPosition = store.Length;
		// Recording the store's current length lets CreateSource point at just the bytes captured
		// from here on.
		bufferedCount = (capturedLength = 0);
	}
}
}
