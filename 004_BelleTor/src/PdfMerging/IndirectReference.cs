/*
 * Refers to an object by number in a MergeDocument's IndirectObjects table. Resolve caches the
 * table entry it finds; the other members look it up on each use. Resolve returns null when the
 * table has no entry, and WriteTo and WriteRaw write null in that case.
 */
using Core.BelleTor.Merger;
using Core.BelleTor.IO;

namespace PdfMerging
{
	internal class IndirectReference : PdfObject2
	{
		private MergeDocument mergeDocument;

		private int number;

		private ObjectStore store;

		internal ObjectStore IndirectObject
		{
			get
			{
				return mergeDocument.IndirectObjects[number];
			}
		}

		internal MergeDocument Document
		{
			get
			{
				return mergeDocument;
			}
		}

		internal int ObjectNumber
		{
			get
			{
				return number;
			}
		}

		public IndirectReference(MergeDocument document, int objectNumber)
		{
			mergeDocument = document;
			number = objectNumber;
		}

		internal override PdfObjectKind PdfObjectType
		{
			get
			{
				return PdfObjectKind.Reference;
			}
		}

		internal override PdfObject2 Resolve()
		{
			if (store == null)
			{
				store = mergeDocument.IndirectObjects[number];
				if (store == null)
				{
					return null;
				}
			}
			PdfObject2 value = store.GetPdfObject();
			// For incremental input, the resolved object is stamped with this reference's number.
			if (mergeDocument.InputFromIncremental)
			{
				value.ObjectNumber = number;
			}
			return value;
		}

		internal override void WriteTo(PdfWriter writer)
		{
			if (Include)
			{
				ObjectStore target = mergeDocument.IndirectObjects[number];
				if (target == null)
				{
					writer.WriteNull();
					return;
				}
				// A negative offset from the store is rejected with MergeException before anything
				// is written for the value.
				if (target.GetOffset() < 0L)
				{
					throw new MergeException("Invalid object present.");
				}
				// The flag is copied from the writer just before WriteValue on every write.
				target.IncrementalUpdate = writer.IncrementalUpdate;
				target.WriteValue(writer);
			}
		}

		/// <summary>
		/// Unlike WriteTo, this ignores Include, skips the offset check and writes through
		/// WriteExtra.
		/// </summary>
		internal void WriteRaw(PdfWriter writer)
		{
			ObjectStore target = mergeDocument.IndirectObjects[number];
			if (target == null)
			{
				writer.WriteNull();
			}
			else
			{
				target.WriteExtra(writer);
			}
		}
	}
}
