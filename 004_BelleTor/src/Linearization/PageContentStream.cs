/*
 * A ContentSegment that copies a stream's raw bytes from a parser at write time instead of holding
 * them. The constructor records the parser's current offset. WriteTo seeks back to that offset and
 * copies the stored byte count between the StreamMarkers keywords.
 */
using System;
using System.IO;
using App.Pdf.Writing;
using Pdf.Parsing;

namespace Linearization
{
	internal class PageContentStream : ContentSegment
	{
		internal PageContentStream(PdfStreamParser osw, int len)
		{
			this.parser = osw;
			// Captured now because the parser may move on before WriteTo. It must still be
			// readable when WriteTo seeks back here.
			this.offset = osw.CurrentOffset;
			this.length = len;
		}

		internal override int Length
		{
			get
			{
				// Adds a fixed 17 to the data length; this has to equal the bytes of the two
				// keywords WriteTo puts around the data.
				return this.length + 17;
			}
		}

		internal override void WriteTo(Stream stream)
		{
			stream.Write(StreamMarkers.StreamKeyword, 0, StreamMarkers.StreamKeyword.Length);
			this.parser.Seek(this.offset);
			this.parser.CopyTo(stream, this.length);
			stream.Write(StreamMarkers.EndStreamKeyword, 0, StreamMarkers.EndStreamKeyword.Length);
		}

		private long offset;

		private PdfStreamParser parser;

		private int length;
	}
}
