/*
 * Writes the main cross-reference table and trailer at the end of a linearized file. It lists a
 * free entry plus one offset entry per object before DocumentCatalogIndex, then a trailer whose
 * startxref points back at the first-page xref section. Its length is budgeted in the constructor
 * so LinearizedDocument can fix the file length before anything is written.
 */
using System.IO;

namespace Linearization
{
	internal class MainXRefTable : PdfWriterBase
	{
		internal MainXRefTable(LinearizedDocument allData)
		{
			this.document = allData;
			// One free entry plus one entry for each object in [0, DocumentCatalogIndex).
			this.size = allData.DocumentCatalogIndex + 1;
			int num = PdfWriterBase.CountDigits(this.size) * 2;
			num += this.size * 20;
			num += PdfWriterBase.CountDigits(allData.FirstPageXRef.Position);
			// The budget counts the size digits twice (subsection header and SizeKey entry), 20
			// bytes per entry, the startxref digits and 117 fixed bytes. For example,
			// DocumentCatalogIndex 9 gives size 10, so 4 + 200 + those digits + 117.
			this.length = num + 44 + 73;
			this.firstEntryOffset = PdfWriterBase.CountDigits(allData.DocumentCatalogIndex + 1) + 7;
		}

		internal long Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.position = value;
			}
		}

		internal long Length
		{
			get
			{
				return this.length;
			}
		}

		/// <summary>
		/// LinearizationDictionary writes this value, so Position must be set before that
		/// dictionary's WriteTo runs.
		/// </summary>
		internal long FirstEntryPosition
		{
			get
			{
				return this.position + this.firstEntryOffset;
			}
		}

		internal void WriteTo(Stream stream)
		{
			base.Buff = new byte[this.length];
			base.WriteBytes(PdfWriterBase.XrefSubsection);
			base.WriteInt(this.size);
			base.WriteBytes(PdfWriterBase.FreeEntry);
			for (int i = 0; i < this.document.DocumentCatalogIndex; i++)
			{
				base.WriteOffsetEntry(this.document[i].Position);
			}
			base.WriteBytes(PdfWriterBase.TrailerKeyword);
			base.WriteDictStart();
			base.WriteName(PdfWriterBase.SizeKey);
			base.WriteSpace();
			base.WriteInt(this.size);
			base.WriteName(PdfWriterBase.IdKey);
			base.WriteArrayStart();
			// The writer's ID goes into the array twice.
			base.WriteHex(this.document.Writer.ID);
			base.WriteHex(this.document.Writer.ID);
			base.WriteArrayEnd();
			base.WriteDictEnd();
			base.WriteBytes(PdfWriterBase.StartXref);
			base.WriteLong(this.document.FirstPageXRef.Position);
			base.WriteBytes(PdfWriterBase.EofMarker);
			stream.Write(this.Buff, 0, this.WriteOffset);
		}

		private long position;

		private int firstEntryOffset;

		private long length;

		private int size;

		private LinearizedDocument document;
	}
}
