/*
 * Per-page record for the page hint table, wrapping the page's IndirectObject. PageHintTable has
 * it fill its counts and length from that object, then reads them back when encoding. Segment
 * hints are delegated to the object's Segments.
 */
namespace Linearization
{
	internal class PageHintEntry
	{
		internal PageHintEntry(IndirectObject iobj)
		{
			this.indirectObject = iobj;
		}

		internal void ResetSegment()
		{
			this.indirectObject.Segments.MarkAllPlaced();
		}

		internal void AssignSegmentIndex(int val)
		{
			this.indirectObject.Segments.UpdateOrderAll(val);
		}

		internal IndirectObject IndirectObject
		{
			get
			{
				return this.indirectObject;
			}
		}

		internal long Length
		{
			get
			{
				return this.length;
			}
		}

		internal int PageObjectCount
		{
			get
			{
				return this.pageObjectCount;
			}
			set
			{
				this.pageObjectCount = value;
			}
		}

		internal int SharedObjectCount
		{
			get
			{
				return this.sharedObjectCount;
			}
		}

		internal void UpdateCounts()
		{
			this.pageObjectCount = this.indirectObject.CountObjects();
			this.sharedObjectCount = this.indirectObject.Segments.CountPageEntries();
		}

		/// <summary>
		/// Called only for the first page, whose sharedObjectCount stays 0.
		/// </summary>
		internal void UpdatePageCount()
		{
			this.pageObjectCount = this.indirectObject.CountPageEntries();
		}

		/// <summary>
		/// end is where the next page's objects start; with end 420 and Position 250 the length is
		/// 170. Position must already be assigned.
		/// </summary>
		internal void SetLength(long end)
		{
			this.length = end - this.indirectObject.Position;
		}

		internal void WriteSegmentEntries(ChunkedBitBuffer buffer, int bits, SharedObjectHintTable sharedHints)
		{
			this.indirectObject.Segments.WriteHints(buffer, bits, sharedHints);
		}

		internal void WriteSegmentData(ChunkedBitBuffer buffer)
		{
			this.indirectObject.Segments.WriteHintSegments(buffer);
		}

		private int pageObjectCount;

		private int sharedObjectCount;

		private long length;

		private IndirectObject indirectObject;
	}
}
