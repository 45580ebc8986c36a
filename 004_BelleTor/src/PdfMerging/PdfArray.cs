/*
 * Holds a PDF array as a list of parsed objects with indexed access and a count, and writes it as
 * a bracketed array.
 */
using System;
using System.Collections.Generic;

namespace PdfMerging
{
	internal class PdfArray: PdfObject2
	{
		private List<PdfObject2> items;

		internal PdfArray(List<PdfObject2> array) 
		{
			items=array;
		}

		internal override PdfObjectKind PdfObjectType
		{
			get
			{
				return PdfObjectKind.Array;
			}
		}

		internal PdfObject2 this[int index]
		{
			get
			{
				return items[index];
			}
		}

		internal int Length
		{
			get
			{
				return items.Count;
			}
		}

		internal void WriteItems(Core.BelleTor.IO.PdfWriter writer)
		{
			for (int i=0; i<items.Count; i++) 
			{
				items[i].WriteTo(writer);
			}
		}

		/// <summary>
		/// Passes the parser to each item; item types that do not override the two-argument WriteTo
		/// ignore it and use the writer-only form.
		/// </summary>
		internal void WriteItems(Pdf.Parsing.PdfStreamParser parser, Core.BelleTor.IO.PdfWriter writer)
		{
			for (int i=0; i<items.Count; i++) 
			{
				items[i].WriteTo(parser, writer);
			}
		}

		/// <summary>
		/// When Include is false not even the brackets are written; items such as booleans,
		/// dictionaries and arrays check their own Include and skip themselves, so two items with
		/// one excluded write one.
		/// </summary>
		internal override void WriteTo(Core.BelleTor.IO.PdfWriter writer)
		{
			if (Include) 
			{
				writer.WriteArrayOpen();
				WriteItems(writer);
				writer.WriteArrayClose();
			}
		}
	}
}
