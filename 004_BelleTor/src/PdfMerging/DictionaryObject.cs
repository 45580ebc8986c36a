/*
 * Dictionary object that keeps the data source it was parsed from. Writing asks the writer for a
 * parser over that same source, then writes the entries between dictionary delimiters. When
 * Include is false, neither WriteTo overload writes anything.
 */
using Pdf.Parsing;
using Core.BelleTor.IO;

namespace PdfMerging
{
	internal class DictionaryObject : PdfDictionary
	{
		private SegmentedDataSource source;

		internal DictionaryObject(SegmentedDataSource document, DocumentReaderBase set, EntryNode position)
			: base(set, position)
		{
			source = document;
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
				writer.WriteDictionaryOpen();
				WriteEntries(parser, writer);
				writer.WriteDictionaryClose();
			}
		}
	}
}
