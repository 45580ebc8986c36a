/*
 * Array object that keeps the data source it came from. WriteTo(writer) asks the writer for a
 * parser over that source, and the parser overload writes the items between array delimiters.
 * Include false suppresses output from both overloads, and the kind is always Array.
 */
using System.Collections.Generic;
using Pdf.Parsing;
using Core.BelleTor.IO;

namespace PdfMerging
{
	internal class ObjectArray : PdfArray
	{
		private SegmentedDataSource source;

		internal ObjectArray(SegmentedDataSource document, List<PdfObject2> items)
			: base(items)
		{
			source = document;
		}

		internal override PdfObjectKind PdfObjectType
		{
			get
			{
				return PdfObjectKind.Array;
			}
		}

		internal override void WriteTo(PdfWriter writer)
		{
			if (Include)
			{
				PdfStreamParser parser = writer.GetStreamParser(source);
				WriteTo(parser, writer);
			}
		}

		internal override void WriteTo(PdfStreamParser parser, PdfWriter writer)
		{
			if (Include)
			{
				writer.WriteArrayOpen();
				WriteItems(parser, writer);
				writer.WriteArrayClose();
			}
		}
	}
}
