/*
 * Serves an already compressed byte range of a TempFileStore as a StreamSource. It reads the range
 * from the file each time it is written or copied, so the store has to stay open until then.
 */
using System.IO;
using Core.BelleTor.IO;

namespace App.Pdf.Writing
{
	internal class CompressedFileSegment : StreamSource
	{
		private TempFileStore store;

		private long offset;

		private int length;

		internal override bool Compressed
		{
			get
			{
				return true;
			}
		}

		internal CompressedFileSegment(TempFileStore streamBffr, long offset, int length)
		{
			store = streamBffr;
			this.offset = offset;
			this.length = length;
		}

		internal override void WriteTo(Stream stream)
		{
			byte[] array = store.ReadBytes(offset, length);
			stream.Write(array, 0, length);
		}

		internal override void WriteTo(Stream stream, Rc4Encryption encryptor)
		{
			byte[] array = store.ReadBytes(offset, length);
			encryptor.Encrypt(stream, array, 0, length);
		}

		internal override void ReadInto(byte[] data, int index)
		{
			store.ReadBytesInto(offset, length, data, index);
		}

		internal override int Length
		{
			get
			{
				return length;
			}
		}
	}
}
