/*
 * Wrapper that stands for an object stream. It wraps the reader's Stream, exposes the reader
 * through ObjectStream, and rejects full writing with a MergeException.
 */
using System.IO;
using Pdf.Parsing;

namespace PdfMerging
{
	internal class ObjectStreamEntry : PdfObjectWrapper
	{
		private ObjectStreamReader objectStream;

		internal ObjectStreamEntry(ObjectStreamReader objectStreamIndirectObject)
			: base(objectStreamIndirectObject.Stream)
		{
			objectStream = objectStreamIndirectObject;
		}

		internal override ObjectStreamReader ObjectStream
		{
			get
			{
				return objectStream;
			}
		}

		internal override void WriteFull(Core.BelleTor.IO.PdfWriter writer)
		{
			throw new Core.BelleTor.Merger.MergeException("Object Stream cannot be drawn.");
		}
	}
}
