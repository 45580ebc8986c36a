using System;

namespace PngDecoding
{
	/// <summary>
	/// Collects the data of a PNG's IDAT chunks in one growing array.
	/// </summary>
	internal class ByteBuffer
	{
		private byte[] data;
		private int length;

		internal ByteBuffer(int capacity)
		{
			data = new byte[Math.Max(capacity, 16)];
		}

		internal int Length
		{
			get { return length; }
		}

		internal void Append(byte[] source, int offset, int count)
		{
			if (length + count > data.Length)
			{
				Array.Resize(ref data, Math.Max(data.Length * 2, length + count));
			}
			Array.Copy(source, offset, data, length, count);
			length += count;
		}

		internal byte[] ToArray()
		{
			byte[] result = new byte[length];
			Array.Copy(data, result, length);
			return result;
		}
	}
}
