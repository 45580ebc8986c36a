/*
 * Lays out and writes a linearized file from an array of indirect objects grouped by Order. The
 * constructor numbers the objects band by band and optionally encrypts them. It then computes byte
 * positions in two passes around building the hint table header. Output order is: parameters,
 * first-page xref, objects from catalogIndex to firstPageIndex, hint table, first-page objects,
 * objects before catalogIndex, main xref. The allocation passes and WriteObjects must keep that
 * same sequence.
 */
using System.IO;

namespace Linearization
{
	internal class LinearizedDocument
	{
		internal LinearizedDocument(PdfDocumentWriter overflow, IndirectObject[] allobjects)
		{
			this.writer = overflow;
			this.objects = allobjects;
			this.InitArrays();
			// Encryption runs before positions are allocated, so ComputeLength measures the
			// segments as EncryptSegments left them.
			if (overflow.Encrypter != null)
			{
				this.EncryptAll(overflow);
			}
			// Created after InitArrays because it receives this document with the band indices
			// already set.
			this.firstPageXRef = new FirstPageXRefSection(this);
			this.AllocatePositions();
			// The three steps depend on each other in this order. AllocatePositions sets the
			// positions WriteHeader reads, and AllocatePositions2 then lays out everything after
			// the hint table from its Position plus Length.
			this.hintTable.WriteHeader(allobjects[this.firstSharedIndex].Position);
			this.AllocatePositions2();
		}

		/// <summary>
		/// First pass: starts right after the parameters object and the first-page xref section.
		/// The hint table gets a position but no space, so the first-page objects begin at that
		/// same offset until AllocatePositions2 moves them. Objects in [catalogIndex,
		/// firstPageIndex) keep the positions set here.
		/// </summary>
		private void AllocatePositions()
		{
			long num = this.parameters.Position + this.parameters.Length;
			this.firstPageXRef.Position = num;
			num += this.firstPageXRef.Length;
			for (int i = this.catalogIndex; i < this.firstPageIndex; i++)
			{
				this.objects[i].Position = num;
				num += this.objects[i].ComputeLength();
			}
			this.hintTable.Position = num;
			for (int j = this.firstPageIndex; j < this.objects.Length; j++)
			{
				this.objects[j].Position = num;
				num += this.objects[j].ComputeLength();
			}
			this.endOfFirstPage = num;
			for (int k = 0; k < this.catalogIndex; k++)
			{
				this.objects[k].Position = num;
				num += this.objects[k].ComputeLength();
			}
		}

		/// <summary>
		/// Second pass: places first-page objects after the hint table's full length and recomputes
		/// endOfFirstPage and the tail. MainXRefTable is created last, since its constructor reads
		/// FirstPageXRef.Position and its Length decides fileLength.
		/// </summary>
		private void AllocatePositions2()
		{
			long num = this.hintTable.Position + this.hintTable.Length;
			for (int i = this.firstPageIndex; i < this.objects.Length; i++)
			{
				this.objects[i].Position = num;
				num += this.objects[i].ComputeLength();
			}
			this.endOfFirstPage = num;
			for (int j = 0; j < this.catalogIndex; j++)
			{
				this.objects[j].Position = num;
				num += this.objects[j].ComputeLength();
			}
			this.mainXRef = new MainXRefTable(this);
			this.mainXRef.Position = num;
			this.fileLength = num + this.mainXRef.Length;
		}

		private void EncryptAll(PdfDocumentWriter overflow)
		{
			for (int i = 0; i < this.objects.Length; i++)
			{
				this.objects[i].EncryptSegments(overflow);
			}
		}

		/// <summary>
		/// The objects must sit in ascending Order bands: below 2147483544, below 2147483645, below
		/// 2147483646, below int.MaxValue, then the rest. Each loop stops at the first object at or
		/// above its bound. BeginObject receives consecutive numbers from 1, except that one number
		/// is held back at catalogIndex for the parameters and the next free one goes to the hint
		/// table. For example, 4 objects before catalogIndex get 1 to 4, the parameters get 5, and
		/// the next object gets 6.
		/// </summary>
		private void InitArrays()
		{
			int order = 1;
			int i = 0;
			while (this.objects[i].Order < 2147483544)
			{
				this.objects[i++].BeginObject(this.writer, order++);
			}
			this.firstSharedIndex = i;
			while (this.objects[i].Order < 2147483645)
			{
				this.objects[i++].BeginObject(this.writer, order++);
			}
			this.sharedCount = i - this.firstSharedIndex;
			while (this.objects[i].Order < 2147483646)
			{
				this.objects[i++].BeginObject(this.writer, order++);
			}
			this.catalogIndex = i;
			int order2 = order++;
			while (this.objects[i].Order < int.MaxValue)
			{
				this.objects[i++].BeginObject(this.writer, order++);
			}
			this.firstPageIndex = i;
			this.firstPageCount = this.objects.Length - i;
			while (i < this.objects.Length)
			{
				this.objects[i++].BeginObject(this.writer, order++);
			}
			this.parameters = new LinearizationDictionary(this, order2);
			this.hintTable = new FirstPageTrailer(this, order++);
		}

		internal LinearizationDictionary LinearizationParameters
		{
			get
			{
				return this.parameters;
			}
		}

		internal FirstPageTrailer HintTable
		{
			get
			{
				return this.hintTable;
			}
		}

		internal MainXRefTable MainXRef
		{
			get
			{
				return this.mainXRef;
			}
		}

		internal FirstPageXRefSection FirstPageXRef
		{
			get
			{
				return this.firstPageXRef;
			}
		}

		internal PdfDocumentWriter Writer
		{
			get
			{
				return this.writer;
			}
		}

		internal int FirstPageObjectIndex
		{
			get
			{
				return this.firstPageIndex;
			}
		}

		internal int FirstPageObjectCount
		{
			get
			{
				return this.firstPageCount;
			}
		}

		internal int FirstSharedObjectIndex
		{
			get
			{
				return this.firstSharedIndex;
			}
		}

		internal int SharedObjectCount
		{
			get
			{
				return this.sharedCount;
			}
		}

		internal int DocumentCatalogIndex
		{
			get
			{
				return this.catalogIndex;
			}
		}

		internal int Count
		{
			get
			{
				return this.objects.Length;
			}
		}

		internal long FileLength
		{
			get
			{
				return this.fileLength;
			}
		}

		internal long EndOfFirstPagePosition
		{
			get
			{
				return this.endOfFirstPage;
			}
		}

		internal IndirectObject this[int index]
		{
			get
			{
				return this.objects[index];
			}
		}

		/// <summary>
		/// Must follow the same sequence as AllocatePositions and AllocatePositions2, or the
		/// recorded positions stop matching where the bytes actually land.
		/// </summary>
		internal void WriteObjects(Stream stream)
		{
			this.parameters.WriteTo(stream);
			this.firstPageXRef.WriteDictionary(stream);
			for (int i = this.catalogIndex; i < this.firstPageIndex; i++)
			{
				this.objects[i].WriteObject(stream);
			}
			this.hintTable.WriteBody(stream);
			for (int j = this.firstPageIndex; j < this.objects.Length; j++)
			{
				this.objects[j].WriteObject(stream);
			}
			for (int k = 0; k < this.catalogIndex; k++)
			{
				this.objects[k].WriteObject(stream);
			}
			this.mainXRef.WriteTo(stream);
		}

		private IndirectObject[] objects;

		private int catalogIndex;

		private int firstPageIndex;

		private int firstPageCount;

		private int firstSharedIndex;

		private int sharedCount;

		private FirstPageTrailer hintTable;

		private LinearizationDictionary parameters;

		private MainXRefTable mainXRef;

		private FirstPageXRefSection firstPageXRef;

		private PdfDocumentWriter writer;

		private long fileLength;

		private long endOfFirstPage;
	}
}
