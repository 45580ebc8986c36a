/*
 * Exposes a fixed byte range of the temporary store as uncompressed stream content, reading it
 * back from the store each time it is written or copied.
 */
using Core.BelleTor.IO;

namespace App.Pdf.Writing
{
internal class RangeStreamSource : StreamSource
{
	private TempFileStore store;

	private long position;

	private int length;

	internal RangeStreamSource(TempFileStore store, long position, int length)
	{
		this.store = store;
		this.position = position;
		this.length = length;
	}

	internal override bool Compressed
	{
		get
		{
			return false;
		}
	}

	internal override void WriteTo(System.IO.Stream stream)
	{
		byte[] array = store.ReadBytes(position, length);
		stream.Write(array, 0, length);
	}

	/// <summary>
	/// The whole range is read and passed to the encryption object in a single call, starting at
	/// offset 0.
	/// </summary>
	internal override void WriteTo(System.IO.Stream stream, Rc4Encryption encryption)
	{
		byte[] array = store.ReadBytes(position, length);
		encryption.Encrypt(stream, array, 0, length);
	}

	internal override void ReadInto(byte[] buffer, int offset)
	{
		store.ReadBytesInto(position, length, buffer, offset);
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
