/*
 * A ContentSegment that writes a StreamSource as a stream body framed by streamStart and
 * streamEnd. Length is known before writing so positions can be allocated.
 */
using System.IO;
using App.Pdf.Writing;

namespace Linearization
{
	internal class StreamObject : ContentSegment
	{
		internal StreamObject(StreamSource src)
		{
			this.source = src;
		}

		internal override int Length
		{
			get
			{
				// 17 is the 7 bytes of streamStart plus the 10 bytes of streamEnd; source.Length
				// must match what source.WriteTo emits.
				return this.source.Length + 17;
			}
		}

		internal override void WriteTo(Stream stream)
		{
			stream.Write(StreamObject.streamStart, 0, StreamObject.streamStart.Length);
			this.source.WriteTo(stream);
			stream.Write(StreamObject.streamEnd, 0, StreamObject.streamEnd.Length);
		}

		private StreamSource source;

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
