/*
 * Collects one entry per page and encodes the page hint table into a ChunkedBitBuffer. Once pages
 * are added, AssignSegments sets segment orders. ComputeOffsets then fills counts and lengths,
 * tracking their minima and maxima. WriteHintTable stores each value as a difference from its
 * minimum in just enough bits. The first page is treated apart from the rest throughout.
 */
namespace Linearization
{
	internal class PageHintTable
	{
		internal PageHintTable(int pageCount)
		{
			this.entries = new PageHintEntry[pageCount];
		}

		/// <summary>
		/// Slots fill in call order, and later loops run over the whole array, so exactly pageCount
		/// pages must be added.
		/// </summary>
		internal void AddPage(IndirectObject iobj)
		{
			this.entries[this.count++] = new PageHintEntry(iobj);
		}

		internal PageHintEntry FirstPage
		{
			get
			{
				return this.entries[0];
			}
		}

		internal int MinimumPageObjectCount
		{
			get
			{
				return this.minObjectCount;
			}
			set
			{
				this.minObjectCount = value;
			}
		}

		internal int MaximumPageObjectCount
		{
			get
			{
				return this.maxObjectCount;
			}
			set
			{
				this.maxObjectCount = value;
			}
		}

		/// <summary>
		/// The first page's segments are marked placed. Each later page gets a distinct increasing
		/// value from int.MinValue, so page 1 gets int.MinValue and page 2 gets int.MinValue + 1.
		/// </summary>
		internal void AssignSegments()
		{
			this.entries[0].ResetSegment();
			int num = int.MinValue;
			for (int i = 1; i < this.entries.Length; i++)
			{
				this.entries[i].AssignSegmentIndex(num++);
			}
		}

		internal void ComputeOffsets(long end)
		{
			this.ComputeObjectCounts();
			this.ComputeLengths(end);
		}

		/// <summary>
		/// Walks backward so each page's length is the gap to the next page's start. With pages at
		/// 100 and 250 and end 420, the lengths are 150 and 170. This relies on pages being
		/// positioned in page order.
		/// </summary>
		private void ComputeLengths(long end)
		{
			long num = end;
			for (int i = this.entries.Length - 1; i >= 0; i--)
			{
				this.entries[i].SetLength(num);
				num = this.entries[i].IndirectObject.Position;
				if (this.entries[i].Length < this.minLength)
				{
					this.minLength = this.entries[i].Length;
				}
				if (this.entries[i].Length > this.maxLength)
				{
					this.maxLength = this.entries[i].Length;
				}
			}
		}

		internal void WriteHintTable(ChunkedBitBuffer buffer, SharedObjectHintTable sharedHints)
		{
			// Bit widths come from the recorded ranges, and the minima go into the header so each
			// value can be stored as a difference.
			int pow = buffer.BitsNeeded(this.minObjectCount, this.maxObjectCount);
			int pow2 = buffer.BitsNeeded(this.minLength, this.maxLength);
			int pow3 = buffer.BitsNeeded(this.maxSharedCount);
			int sharedBits = buffer.BitsNeeded(sharedHints.GetObjectCount());
			buffer.WriteInt(this.minObjectCount);
			buffer.WriteLong(this.entries[0].IndirectObject.Position);
			buffer.WriteShort(pow);
			buffer.WriteLong(this.minLength);
			buffer.WriteShort(pow2);
			buffer.SkipBytes(10);
			buffer.WriteShort(pow2);
			buffer.WriteShort(pow3);
			buffer.WriteShort(sharedBits);
			buffer.WriteShort(2);
			buffer.WriteShort(1);
			// With a minimum of 3, a page with 7 objects writes 4 in pow bits.
			for (int i = 0; i < this.entries.Length; i++)
			{
				buffer.WriteBits(this.entries[i].PageObjectCount - this.minObjectCount, pow);
			}
			buffer.FlushBits();
			for (int j = 0; j < this.entries.Length; j++)
			{
				buffer.WriteBits(this.entries[j].Length - this.minLength, pow2);
			}
			buffer.FlushBits();
			for (int k = 0; k < this.entries.Length; k++)
			{
				buffer.WriteBits(this.entries[k].SharedObjectCount, pow3);
			}
			buffer.FlushBits();
			// Shared-reference and segment data start at page 1; the first page has none of its
			// own here.
			for (int l = 1; l < this.entries.Length; l++)
			{
				this.entries[l].WriteSegmentEntries(buffer, sharedBits, sharedHints);
			}
			buffer.FlushBits();
			for (int m = 1; m < this.entries.Length; m++)
			{
				this.entries[m].WriteSegmentData(buffer);
			}
			buffer.FlushBits();
			for (int n = 0; n < this.entries.Length; n++)
			{
				buffer.WriteBits(this.entries[n].Length - this.minLength, pow2);
			}
			buffer.FlushBits();
		}

		/// <summary>
		/// minObjectCount starts at int.MaxValue so the first page sets it. maxSharedCount only
		/// sees pages 1 onward.
		/// </summary>
		private void ComputeObjectCounts()
		{
			this.entries[0].UpdatePageCount();
			if (this.entries[0].PageObjectCount < this.minObjectCount)
			{
				this.minObjectCount = this.entries[0].PageObjectCount;
			}
			if (this.entries[0].PageObjectCount > this.maxObjectCount)
			{
				this.maxObjectCount = this.entries[0].PageObjectCount;
			}
			for (int i = 1; i < this.entries.Length; i++)
			{
				this.entries[i].UpdateCounts();
				if (this.entries[i].PageObjectCount < this.minObjectCount)
				{
					this.minObjectCount = this.entries[i].PageObjectCount;
				}
				if (this.entries[i].PageObjectCount > this.maxObjectCount)
				{
					this.maxObjectCount = this.entries[i].PageObjectCount;
				}
				if (this.entries[i].SharedObjectCount > this.maxSharedCount)
				{
					this.maxSharedCount = this.entries[i].SharedObjectCount;
				}
			}
		}

		private PageHintEntry[] entries;

		private int minObjectCount = 2147483647;

		private int maxObjectCount;

		private int maxSharedCount;

		private long minLength = long.MaxValue;

		private long maxLength;

		private int count;
	}
}
