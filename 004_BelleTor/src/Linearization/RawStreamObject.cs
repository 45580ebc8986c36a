/*
 * A ContentSegment over a byte-array slice, written as a stream body between streamStart and
 * streamEnd.
 */
using System.IO;

namespace Linearization
{
	internal class RawStreamObject : ContentSegment
	{
		internal RawStreamObject(byte[] src, int index, int len)
		{
			this.data = src;
			this.offset = index;
			this.length = len;
		}

		internal override int Length
		{
			get
			{
				// 17 is the 7 bytes of streamStart plus the 10 bytes of streamEnd.
				return this.length + 17;
			}
		}

		internal override void WriteTo(Stream stream)
		{
			stream.Write(RawStreamObject.streamStart, 0, RawStreamObject.streamStart.Length);
			stream.Write(this.data, this.offset, this.length);
			stream.Write(RawStreamObject.streamEnd, 0, RawStreamObject.streamEnd.Length);
		}

		/// <summary>
		/// Kept by reference, so the slice must not change before WriteTo.
		/// </summary>
		private byte[] data;

		private int offset;

		private int length;

		private static byte[] streamStart = new byte[]
		{
			115,
			116,
			114,
			101,
			97,
			109,
			10
		};

		private static byte[] streamEnd = new byte[]
		{
			10,
			101,
			110,
			100,
			115,
			116,
			114,
			101,
			97,
			109
		};
	}
}
