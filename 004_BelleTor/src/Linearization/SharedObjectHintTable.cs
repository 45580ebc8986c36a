/*
 * Builds and writes the shared object hint table for a linearized document. It indexes first-page
 * objects first and shared objects after them. GetRelativeIndex, the length loops and the written
 * lengths all follow this order, and PageHintTable sizes shared references from GetObjectCount.
 * Lengths are stored as differences from the smallest in one common bit width.
 */
namespace Linearization
{
	internal class SharedObjectHintTable
	{
		internal SharedObjectHintTable(LinearizedDocument allData, PageHintTable pageData)
		{
			this.document = allData;
			this.firstPageObjectNumber = allData[allData.FirstPageObjectIndex].ObjectNumber;
			// First-page objects run from FirstPageObjectIndex to the end of the document's array.
			this.firstPageObjectCount = allData.Count - allData.FirstPageObjectIndex;
			// If the page table's count for the first page disagrees, it is overwritten, and the
			// table's minimum and maximum are widened so its bit width still covers the new value.
			if (this.firstPageObjectCount != pageData.FirstPage.PageObjectCount)
			{
				pageData.FirstPage.PageObjectCount = this.firstPageObjectCount;
				if (pageData.MaximumPageObjectCount < this.firstPageObjectCount)
				{
					pageData.MaximumPageObjectCount = this.firstPageObjectCount;
				}
				if (pageData.MinimumPageObjectCount > this.firstPageObjectCount)
				{
					pageData.MinimumPageObjectCount = this.firstPageObjectCount;
				}
			}
			this.firstSharedObjectNumber = allData[allData.FirstSharedObjectIndex].ObjectNumber;
			this.sharedObjectCount = allData.SharedObjectCount;
			int j = allData.FirstPageObjectIndex;
			// The range spans both groups because a single bit width encodes every length written
			// later.
			for (int i = 0; i < this.firstPageObjectCount; i++)
			{
				if (this.minLength > allData[j].Length)
				{
					this.minLength = allData[j].Length;
				}
				if (this.maxLength < allData[j].Length)
				{
					this.maxLength = allData[j].Length;
				}
				j++;
			}
			j = allData.FirstSharedObjectIndex;
			for (int i = 0; i < this.sharedObjectCount; i++)
			{
				if (this.minLength > allData[j].Length)
				{
					this.minLength = allData[j].Length;
				}
				if (this.maxLength < allData[j].Length)
				{
					this.maxLength = allData[j].Length;
				}
				j++;
			}
		}

		internal int GetObjectCount()
		{
			return this.document.FirstPageObjectCount + this.document.SharedObjectCount;
		}

		/// <summary>
		/// Numbers below the first page's first object number count as shared and follow the
		/// first-page group. Take first-page number 20, first-page count 5 and first shared number
		/// 3: object 22 gives 2, and object 4 gives 4 - 3 + 5 = 6.
		/// </summary>
		internal int GetRelativeIndex(int objectNumber)
		{
			if (objectNumber < this.firstPageObjectNumber)
			{
				return objectNumber - this.firstSharedObjectNumber + this.firstPageObjectCount;
			}
			return objectNumber - this.firstPageObjectNumber;
		}

		internal void WriteSharedObjectHints(ChunkedBitBuffer buffer)
		{
			int bits = buffer.BitsNeeded(this.minLength, this.maxLength);
			buffer.WriteInt(this.document[this.document.FirstSharedObjectIndex].ObjectNumber);
			buffer.WriteLong(this.document[this.document.FirstSharedObjectIndex].Position);
			buffer.WriteInt(this.firstPageObjectCount);
			buffer.WriteInt(this.document.SharedObjectCount + this.firstPageObjectCount);
			buffer.SkipBytes(2);
			// With no objects at all the minimum stays long.MaxValue, so a zero is written
			// instead.
			if (this.document.SharedObjectCount + this.firstPageObjectCount > 0)
			{
				buffer.WriteLong(this.minLength);
			}
			else
			{
				buffer.WriteInt(0);
			}
			buffer.WriteShort(bits);
			// Same order as GetRelativeIndex: first-page objects, then shared objects.
			int index = this.document.FirstPageObjectIndex;
			for (int i = 0; i < this.firstPageObjectCount; i++)
			{
				buffer.WriteBits(this.document[index++].Length - this.minLength, bits);
			}
			index = this.document.FirstSharedObjectIndex;
			int j = 0;
			while (j < this.sharedObjectCount)
			{
				buffer.WriteBits(this.document[index++].Length - this.minLength, bits);
				j++;
			}
			buffer.FlushBits();
			// Skips one byte per eight objects, rounded up, twice over; 13 objects skip 2 bytes
			// each time.
			buffer.SkipBytes((this.sharedObjectCount + this.firstPageObjectCount + 7) / 8);
			buffer.FlushBits();
			buffer.SkipBytes((this.sharedObjectCount + this.firstPageObjectCount + 7) / 8);
			buffer.FlushBits();
		}

		private LinearizedDocument document;

		private long minLength = long.MaxValue;

		private long maxLength;

		private int firstPageObjectNumber;

		private int firstPageObjectCount;

		private int firstSharedObjectNumber;

		private int sharedObjectCount;
	}
}
