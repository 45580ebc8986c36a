using System.IO;
using Pdf.Parsing;

namespace PdfMerging
{
	internal class ObjectStreamEntry : PdfObjectWrapper
	{
		private ObjectStreamObject objectStream;

		internal ObjectStreamEntry(ObjectStreamObject objectStreamIndirectObject)
			: base(objectStreamIndirectObject.Stream)
		{
			objectStream = objectStreamIndirectObject;
		}

		internal override ObjectStreamObject ObjectStream
		{
			get
			{
				return objectStream;
			}
		}

		internal override void WriteFull(Core.BelleTor.IO.PdfWriter writer)
		{
			throw new Core.BelleTor.Merger.MergerException("Object Stream cannot be drawn.");
		}
	}
}
