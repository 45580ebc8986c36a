/*
 * Singly linked chain of records with head and tail, stacked in one column. Arrange draws each
 * record at the running top and moves down by its height plus row spacing. Clone copies each
 * record through CloneRecord.
 */
using Core.BelleTor.IO;
using BelleTor.LayoutEngine.Layout;
using Units;

namespace ReportRendering;

internal class RecordList
{
	private RecordBase head;

	private RecordBase tail;

	private LayoutInfo layoutInfo;

	internal RecordBase Head_S
	{
		get
		{
			return this.head;
		}
		set
		{
			this.head = value;
		}
	}

	internal RecordList(LayoutInfo layoutInfo)
	{
		this.layoutInfo = layoutInfo;
	}

	internal RecordList(RecordBase head, LayoutInfo layoutInfo)
	{
		this.head = head;
		this.tail = head;
		this.layoutInfo = layoutInfo;
	}

	internal virtual Length2 Arrange(ContentWriter writer, Length2 top)
	{
		for (RecordBase record = this.head; record != null; record = record.Next)
		{
			record.DrawElements(writer, top);
			// Example: records 40 and 60 tall with spacing 5, starting at 0, return 110, spacing
			// after the last record included.
			top += record.Height + this.layoutInfo.RowSpacing;
		}
		return top;
	}

	internal virtual Length2 Arrange(ContentWriter writer, Length2 left, Length2 top)
	{
		for (RecordBase record = this.head; record != null; record = record.Next)
		{
			record.DrawElements(writer, left, top);
			top += record.Height + this.layoutInfo.RowSpacing;
		}
		return top;
	}

	/// <summary>
	/// Appends at the tail. The first record becomes both head and tail.
	/// </summary>
	internal void AddRecord(RecordBase record)
	{
		if (this.head == null)
		{
			this.head = (this.tail = record);
		}
		else
		{
			this.tail = (this.tail.Next = record);
		}
	}

	internal virtual RecordList CloneWithColumns(bool withColumns)
	{
		return this.Clone();
	}

	/// <summary>
	/// An empty list gives an empty copy rather than null.
	/// </summary>
	internal virtual RecordList Clone()
	{
		RecordList copy = new RecordList(this.layoutInfo);
		for (RecordBase record = this.head; record != null; record = record.Next)
		{
			copy.AddRecord(record.CloneRecord());
		}
		return copy;
	}
}
