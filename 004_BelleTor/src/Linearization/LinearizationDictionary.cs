/*
 * Builds the fixed-size parameters object that LinearizedDocument.WriteObjects emits first. The
 * constructor reserves a byte length from digit counts before any positions exist. WriteTo runs
 * after the whole layout is known and fills in the file length, the first-page end, the main xref
 * entry position and the hint table span. It then pads with spaces to the reserved size.
 */
using System.IO;

namespace Linearization
{
	internal class LinearizationDictionary : PdfWriterBase
	{
		internal LinearizationDictionary(LinearizedDocument linearizationData, int id)
		{
			this.document = linearizationData;
			this.firstPageObject = linearizationData.Writer.Pages.FirstPage.IndirectObject;
			this.objectNumber = id;
			this.pageCount = linearizationData.Writer.Document.Pages.Count;
			// Each of the five long values written later is given offsetDigits digits, one more
			// than the digit count of the writer's total length. For example, a total of 98,765
			// bytes gives 6 digits each, 30 in all.
			this.offsetDigits = PdfWriterBase.CountDigits(linearizationData.Writer.GetTotalLength()) + 1;
			int num = PdfWriterBase.CountDigits(id);
			num += this.offsetDigits * 5;
			num += this.firstPageObject.ObjectNumberLength;
			num += PdfWriterBase.CountDigits(this.pageCount);
			// Buff is allocated at exactly this size, so WriteTo must never need more than this.
			this.length = num + 53;
		}

		/// <summary>
		/// A fixed offset; LinearizedDocument places the first-page xref section right at Position
		/// + Length.
		/// </summary>
		internal int Position
		{
			get
			{
				return 15;
			}
		}

		internal long Length
		{
			get
			{
				return this.length;
			}
		}

		internal void WriteTo(Stream stream)
		{
			base.Buff = new byte[this.length];
			base.WriteObjectHeader(this.objectNumber);
			base.WriteSpace();
			base.WriteDictStart();
			base.WriteName(PdfWriterBase.LinearizedKey);
			base.WriteSpace();
			this.Buff[this.WriteOffset++] = 49;
			base.WriteName((byte)'L');
			base.WriteSpace();
			base.WriteLong(this.document.FileLength);
			base.WriteName((byte)'O');
			base.WriteSpace();
			// This overload writes into Buff directly, so WriteOffset is advanced by hand
			// afterwards.
			this.firstPageObject.WriteHeader(this.Buff, this.WriteOffset);
			this.WriteOffset += this.firstPageObject.ObjectNumberLength;
			base.WriteName((byte)'E');
			base.WriteSpace();
			base.WriteLong(this.document.EndOfFirstPagePosition);
			base.WriteName((byte)'N');
			base.WriteSpace();
			base.WriteInt(this.pageCount);
			base.WriteName((byte)'T');
			base.WriteSpace();
			base.WriteLong(this.document.MainXRef.FirstEntryPosition);
			base.WriteName((byte)'H');
			base.WriteSpace();
			base.WriteArrayStart();
			base.WriteSpace();
			base.WriteLong(this.document.HintTable.Position);
			base.WriteSpace();
			base.WriteLong(this.document.HintTable.Length);
			base.WriteArrayEnd();
			base.WriteDictEnd();
			base.WriteEndObject();
			// Padding stops one byte short of length, leaving room for the newline. This keeps the
			// object at its reserved size whatever digits the values take, so offsets allocated
			// from Length stay valid.
			while (this.WriteOffset < this.length - 1L)
			{
				base.WriteSpace();
			}
			base.WriteNewline();
			stream.Write(this.Buff, 0, this.WriteOffset);
		}

		private int objectNumber;

		private long length;

		private IndirectObject firstPageObject;

		private int offsetDigits;

		private int pageCount;

		private LinearizedDocument document;
	}
}
