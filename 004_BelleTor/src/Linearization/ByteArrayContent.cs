/*
 * A ContentSegment over a slice of a byte array: Length reports the slice size, and WriteTo copies
 * exactly those bytes.
 */
using System.IO;

namespace Linearization
{
	internal class ByteArrayContent : ContentSegment
	{
		/// <summary>
		/// The array is kept by reference, so changes made to it before WriteTo show up in the
		/// output.
		/// </summary>
		internal ByteArrayContent(byte[] data, int offset, int length)
		{
			this.data = data;
			this.offset = offset;
			this.length = length;
		}

		internal override int Length
		{
			get
			{
				return this.length;
			}
		}

		internal override void WriteTo(Stream stream)
		{
			stream.Write(this.data, this.offset, this.length);
		}

		private byte[] data;

		private int offset;

		private int length;
	}
}
