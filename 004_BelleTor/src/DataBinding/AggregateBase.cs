using System.Collections.Generic;
using App.Pagination;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace DataBinding
{
	/// <summary>
	/// One segment of a parsed template: literal text or an expression. Rendering appends the
	/// segment's characters to the template's buffer; data is the template's source text.
	/// </summary>
	internal abstract class AggregateBase
	{
		/// <summary>
		/// True for a segment that wraps an expression holding aggregate functions.
		/// </summary>
		internal virtual bool IsAggregateFunctionPresent
		{
			get { return false; }
		}

		internal abstract void Render(LayoutContext context, SegmentValues buffer, char[] data);

		internal abstract void Render(LayoutContext context, DataValueCursor cursor, SegmentValues buffer, char[] data);
	}

	/// <summary>
	/// Literal text of a template, kept as a range of the source text. The second '#' of each
	/// escaped "##" (absolute indexes in hashIndexes) is dropped when rendering.
	/// </summary>
	internal class TextSegment : AggregateBase
	{
		private int start;
		private int length;
		private List<int> hashIndexes;

		internal TextSegment(int start, int length, List<int> hashIndexes)
		{
			this.start = start;
			this.length = length;
			this.hashIndexes = hashIndexes;
		}

		internal override void Render(LayoutContext context, SegmentValues buffer, char[] data)
		{
			buffer.Append(data, this.start, this.length, this.hashIndexes);
		}

		internal override void Render(LayoutContext context, DataValueCursor cursor, SegmentValues buffer, char[] data)
		{
			buffer.Append(data, this.start, this.length, this.hashIndexes);
		}
	}

	/// <summary>
	/// The segments of a template in source order.
	/// </summary>
	internal class SegmentCollection
	{
		private List<AggregateBase> segments = new List<AggregateBase>();

		internal SegmentCollection()
		{
		}

		internal void Add(AggregateBase segment)
		{
			this.segments.Add(segment);
		}

		internal int Count
		{
			get { return this.segments.Count; }
		}

		internal AggregateBase this[int index]
		{
			get { return this.segments[index]; }
		}

		/// <summary>
		/// Renders every segment into a buffer sized for this collection.
		/// </summary>
		internal void Render(LayoutContext context, SegmentValues buffer, char[] data)
		{
			for (int i = 0; i < this.segments.Count; i++)
			{
				this.segments[i].Render(context, buffer, data);
			}
		}

		/// <summary>
		/// Renders again into a buffer used before: its count is reset first, so the new values
		/// replace the old ones.
		/// </summary>
		internal void RenderInto(LayoutContext context, SegmentValues buffer, char[] data)
		{
			buffer.Count = 0;
			this.Render(context, buffer, data);
		}

		/// <summary>
		/// Renders again into the buffer the segments were rendered into when laid out: only the
		/// aggregate segments read their stored values; the others keep the slot they filled then.
		/// </summary>
		internal void Render(LayoutContext context, DataValueCursor cursor, SegmentValues buffer, char[] data)
		{
			buffer.Count = 0;
			cursor.Rewind();
			for (int i = 0; i < this.segments.Count; i++)
			{
				if (this.segments[i].IsAggregateFunctionPresent)
				{
					this.segments[i].Render(context, cursor, buffer, data);
				}
				else
				{
					buffer.Count = i + 1;
				}
			}
		}
	}
}
