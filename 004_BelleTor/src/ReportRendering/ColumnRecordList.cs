/*
 * Draws a linked chain of records in several columns. When ColumnLayout is FixedHeight, records
 * fill each row across ColumnCount columns, and each row is as tall as its tallest record.
 * Otherwise records go down each column, and ColumnReference entries give how many records each
 * column holds. Column width is the body width minus the gaps between columns, divided by the
 * column count. Measuring methods follow the same walk without drawing. Cloning copies the records
 * and the per-column counts, and AppendColumns joins several lists into one chain. Column mode
 * needs the columns array to be set first.
 */
using Core.BelleTor.IO;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.Layout;
using BelleTor.LayoutEngine.LayoutElements;
using Native.Constants;
using Units;

namespace ReportRendering;

internal class ColumnRecordList : RecordList
{
	private LayoutInfo layoutInfo;

	private RecordList copyRecordList;

	private ColumnReference[] columns;

	/// <summary>
	/// Horizontal start of the first column. It is zero until the left-taking Arrange overload
	/// stores a value, and that value stays for later calls.
	/// </summary>
	private Length2 columnOffset;

	internal RecordList CopyRecordList
	{
		get
		{
			return this.copyRecordList;
		}
		set
		{
			this.copyRecordList = value;
		}
	}

	internal ColumnReference[] ColumnReference
	{
		set
		{
			this.columns = value;
		}
	}

	internal ColumnRecordList(RecordBase head, LayoutInfo layoutInfo)
		: base(head, layoutInfo)
	{
		this.columnOffset = Length2.Zero;
		this.layoutInfo = layoutInfo;
	}

	internal override Length2 Arrange(ContentWriter writer, Length2 top)
	{
		if (this.layoutInfo.ColumnLayout == NativeCodes.FixedHeight)
		{
			return this.ArrangeOverThenDown(writer, top);
		}
		return this.ArrangeDownThenOver(writer, top);
	}

	internal override Length2 Arrange(ContentWriter writer, Length2 left, Length2 top)
	{
		// Because left is stored in the field, later calls to the one-argument overload also start
		// at this offset.
		this.columnOffset = left;
		if (this.layoutInfo.ColumnLayout == NativeCodes.FixedHeight)
		{
			return this.ArrangeOverThenDown(writer, top);
		}
		return this.ArrangeDownThenOver(writer, top);
	}

	private Length2 ArrangeOverThenDown(ContentWriter writer, Length2 top)
	{
		RecordBase record = this.Head_S;
		Length2 columnWidth = Length2.Zero;
		// With FixedLayout the writer's body width is used; otherwise layoutInfo is cast to
		// LayoutBody for its width. Spacing is truncated to an int. Example: width 600, 3 columns,
		// spacing 12 gives (600 - 2*12) / 3 = 192.
		columnWidth = ((!(this.layoutInfo is FixedLayout)) ? ((Length2)((((LayoutBody)this.layoutInfo).Width - (this.layoutInfo.ColumnCount - 1) * (int)(float)this.layoutInfo.ColumnSpacing) / this.layoutInfo.ColumnCount)) : ((Length2)((writer.Dimensions.Body.Width - (this.layoutInfo.ColumnCount - 1) * (int)(float)this.layoutInfo.ColumnSpacing) / this.layoutInfo.ColumnCount)));
		Length2 columnSpacing = this.layoutInfo.ColumnSpacing;
		Length2 rowSpacing = this.layoutInfo.RowSpacing;
		while (record != null)
		{
			// MinValue marks a row in which no record was drawn, so top does not advance for it.
			Length2 rowHeight = Length2.MinValue;
			Length2 left = this.columnOffset;
			for (int i = 0; i < this.layoutInfo.ColumnCount; i++)
			{
				if (record != null)
				{
					record.DrawElements(writer, left, top, columnWidth);
					if (rowHeight < record.Height)
					{
						rowHeight = record.Height;
					}
					record = record.Next;
					// The next column starts one column width plus one spacing to the right. It
					// only advances when a record was drawn.
					left = left + (columnWidth + columnSpacing);
				}
			}
			if (rowHeight != Length2.MinValue)
			{
				// Example: the tallest record in the row is 40 and row spacing is 5, so top moves
				// down 45. The returned top includes the spacing after the last row.
				top = top + (rowHeight + rowSpacing);
			}
		}
		return top;
	}

	private Length2 ArrangeDownThenOver(ContentWriter writer, Length2 top)
	{
		// bottom keeps the lowest end reached by any column. The result is that maximum, not the
		// sum of the columns.
		Length2 bottom = top;
		Length2 left = this.columnOffset;
		RecordBase record = this.Head_S;
		Length2 columnWidth = Length2.Zero;
		columnWidth = ((!(this.layoutInfo is FixedLayout)) ? ((Length2)((((LayoutBody)this.layoutInfo).Width - (this.layoutInfo.ColumnCount - 1) * (int)(float)this.layoutInfo.ColumnSpacing) / this.layoutInfo.ColumnCount)) : ((Length2)((writer.Dimensions.Body.Width - (this.layoutInfo.ColumnCount - 1) * (int)(float)this.layoutInfo.ColumnSpacing) / this.layoutInfo.ColumnCount)));
		Length2 columnSpacing = this.layoutInfo.ColumnSpacing;
		Length2 rowSpacing = this.layoutInfo.RowSpacing;
		// A null column entry is skipped and takes up no horizontal space, because left is not
		// advanced for it.
		for (int i = 0; i < this.columns.Length; i++)
		{
			Length2 columnTop = top;
			if (this.columns[i] == null)
			{
				continue;
			}
			for (int j = 0; j < this.columns[i].RecordCount; j++)
			{
				// If the chain runs out before a column's count is reached, the remaining slots
				// stay empty.
				if (record != null)
				{
					record.DrawElements(writer, left, columnTop, columnWidth);
					// Example: records 30 and 20 tall with spacing 5 end the column at top + 60.
					columnTop += record.Height + rowSpacing;
					record = record.Next;
				}
			}
			left += columnWidth + columnSpacing;
			if (columnTop > bottom)
			{
				bottom = columnTop;
			}
		}
		return bottom;
	}

	/// <summary>
	/// The copy gets new ColumnReference objects with the same counts, so later changes to the
	/// copy's column data do not reach this list. If this list has no records, Clone returns null
	/// and so does this method.
	/// </summary>
	internal override RecordList CloneWithColumns(bool withColumns)
	{
		ColumnRecordList copy = this.Clone();
		if (this.columns != null && copy != null)
		{
			copy.columns = new ColumnReference[this.columns.Length];
			for (int i = 0; i < this.columns.Length; i++)
			{
				if (this.columns[i] != null)
				{
					copy.columns[i] = new ColumnReference(this.columns[i].RecordCount);
				}
			}
		}
		return copy;
	}

	/// <summary>
	/// Returns null for an empty list. Each record is copied through CloneRecord, and
	/// CopyRecordList is cloned too. The columns array is not copied here; CloneWithColumns adds
	/// it.
	/// </summary>
	internal ColumnRecordList Clone()
	{
		if (this.Head_S != null)
		{
			RecordBase record = this.Head_S.CloneRecord();
			ColumnRecordList copy = new ColumnRecordList(record, this.layoutInfo);
			for (RecordBase next = this.Head_S.Next; next != null; next = next.Next)
			{
				record = next.CloneRecord();
				copy.AddRecord(record);
			}
			if (this.CopyRecordList != null)
			{
				copy.CopyRecordList = this.CopyRecordList.Clone();
			}
			return copy;
		}
		return null;
	}

	/// <summary>
	/// The copy starts with a clone of start, then skips source records whose IndexNumber is less
	/// than or equal to start's. Example: start index 3 and source indices 1 to 5 give a copy
	/// holding 3, 4 and 5. If the source ends before a higher index is found, only start's clone is
	/// returned. source must have a head.
	/// </summary>
	internal static ColumnRecordList CloneFrom(RecordBase start, ColumnRecordList source, LayoutInfo layoutInfo)
	{
		RecordBase record = start.CloneRecord();
		ColumnRecordList copy = new ColumnRecordList(record, layoutInfo);
		for (record = source.Head_S; record.IndexNumber <= start.IndexNumber; record = record.Next)
		{
			if (record.Next == null)
			{
				return copy;
			}
		}
		while (record != null)
		{
			copy.AddRecord(record.CloneRecord());
			record = record.Next;
		}
		return copy;
	}

	/// <summary>
	/// Copies head and every record after it into a new list. A null head gives null.
	/// </summary>
	internal static ColumnRecordList CloneFromHead(RecordBase head, LayoutInfo layoutInfo)
	{
		if (head != null)
		{
			RecordBase record = head.CloneRecord();
			ColumnRecordList copy = new ColumnRecordList(record, layoutInfo);
			record = head.Next;
			while (record != null)
			{
				copy.AddRecord(record.CloneRecord());
				record = record.Next;
			}
			return copy;
		}
		return null;
	}

	/// <summary>
	/// Joins the lists by pointing each chain's last record at the next list's head, so records are
	/// shared rather than copied. lists[0] must not be null. Null or empty later lists are skipped.
	/// If the first list is empty, the head becomes the first non-empty list that follows.
	/// </summary>
	internal void AppendColumns(ColumnRecordList[] lists)
	{
		if (lists.Length == 0)
		{
			return;
		}
		this.Head_S = lists[0].Head_S;
		RecordBase last = this.Head_S;
		for (int i = 0; i < lists.Length - 1; i++)
		{
			while (last != null && last.Next != null)
			{
				last = last.Next;
			}
			if (lists[i + 1] != null && lists[i + 1].Head_S != null)
			{
				if (last == null)
				{
					this.Head_S = lists[i + 1].Head_S;
					last = this.Head_S;
				}
				else
				{
					last.Next = lists[i + 1].Head_S;
				}
			}
		}
	}

	/// <summary>
	/// Gives the height Arrange would use without drawing anything. In FixedHeight mode each row
	/// adds its tallest record plus row spacing. Otherwise the result is the tallest column, where
	/// each record adds its height plus row spacing.
	/// </summary>
	internal Length2 MeasureByColumn()
	{
		Length2 height = Length2.Zero;
		if (this.layoutInfo.ColumnLayout == NativeCodes.FixedHeight)
		{
			RecordBase record = this.Head_S;
			Length2 rowSpacing = this.layoutInfo.RowSpacing;
			while (record != null)
			{
				Length2 rowHeight = Length2.MinValue;
				for (int i = 0; i < this.layoutInfo.ColumnCount; i++)
				{
					if (record != null)
					{
						if (rowHeight < record.Height)
						{
							rowHeight = record.Height;
						}
						record = record.Next;
					}
				}
				if (height != Length2.MinValue)
				{
					height += rowHeight + rowSpacing;
				}
			}
		}
		else
		{
			RecordBase record2 = this.Head_S;
			Length2 rowSpacing2 = this.layoutInfo.RowSpacing;
			for (int j = 0; j < this.columns.Length; j++)
			{
				Length2 columnHeight = Length2.Zero;
				if (this.columns[j] == null)
				{
					continue;
				}
				for (int k = 0; k < this.columns[j].RecordCount; k++)
				{
					if (record2 != null)
					{
						columnHeight += record2.Height + rowSpacing2;
						record2 = record2.Next;
					}
				}
				if (columnHeight > height)
				{
					height = columnHeight;
				}
			}
		}
		return height;
	}

	/// <summary>
	/// Works like MeasureByColumn, except in column mode: when the last record of a column is
	/// split, it counts ComputeSplitHeight instead of its own height.
	/// </summary>
	internal Length2 MeasureByRowWithSplits()
	{
		Length2 height = Length2.Zero;
		if (this.layoutInfo.ColumnLayout == NativeCodes.FixedHeight)
		{
			RecordBase record = this.Head_S;
			Length2 rowSpacing = this.layoutInfo.RowSpacing;
			while (record != null)
			{
				Length2 rowHeight = Length2.MinValue;
				for (int i = 0; i < this.layoutInfo.ColumnCount; i++)
				{
					if (record != null)
					{
						if (rowHeight < record.Height)
						{
							rowHeight = record.Height;
						}
						record = record.Next;
					}
				}
				if (height != Length2.MinValue)
				{
					height += rowHeight + rowSpacing;
				}
			}
		}
		else
		{
			RecordBase record2 = this.Head_S;
			Length2 rowSpacing2 = this.layoutInfo.RowSpacing;
			for (int j = 0; j < this.columns.Length; j++)
			{
				Length2 columnHeight = Length2.Zero;
				if (this.columns[j] == null)
				{
					continue;
				}
				for (int k = 0; k < this.columns[j].RecordCount; k++)
				{
					if (record2 != null)
					{
						// Example: a column of two records, the second split with height 50 but a
						// split height of 70, spacing 5, first record 30 tall: 30+5 + 70+5 = 110.
						columnHeight = ((!record2.SplitedRecord || k != this.columns[j].RecordCount - 1) ? (columnHeight + (record2.Height + rowSpacing2)) : (columnHeight + (record2.ComputeSplitHeight() + rowSpacing2)));
						record2 = record2.Next;
					}
				}
				if (columnHeight > height)
				{
					height = columnHeight;
				}
			}
		}
		return height;
	}
}
