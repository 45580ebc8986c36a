/*
 * Singly linked list of element records, with head, tail and a count, plus optional page-break and
 * soft-break lists and no-split zones. Drawing overloads shift the writer's dimensions to the
 * requested origin, draw every element, and then reset them. ComputeBreakPosition finds the
 * nearest page break, comparing this collection's own breaks with breaks inside the records of
 * sub-report elements.
 */
using Core.BelleTor.IO;
using BelleTor.LayoutEngine.Layout;
using Graphics.BelleTor;
using Layout.PageBreaks;
using Units;

namespace ReportRendering;

internal class ElementCollection
{
	private ElementRecord head;

	private ElementRecord tail;

	private BreakPointList pageBreaks;

	private BreakPointList softBreaks;

	private NoSplitZoneList noSplitZones;

	private int count;

	internal ElementRecord Head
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

	internal BreakPointList PageBreaks
	{
		get
		{
			return this.pageBreaks;
		}
		set
		{
			this.pageBreaks = value;
		}
	}

	internal BreakPointList SoftBreaks
	{
		get
		{
			return this.softBreaks;
		}
		set
		{
			this.softBreaks = value;
		}
	}

	internal NoSplitZoneList NoSplitZones
	{
		get
		{
			return this.noSplitZones;
		}
		set
		{
			this.noSplitZones = value;
		}
	}

	internal ElementCollection()
	{
	}

	/// <summary>
	/// True when the own page-break list has a point available. Otherwise, if the detail part has
	/// sub-reports, each element whose PageElementType is 239 is cast to SubReportElement and its
	/// records are asked; the first record with a break point makes the result true.
	/// </summary>
	internal bool HasBreakPoint(LayoutInfo layoutInfo)
	{
		if (this.pageBreaks != null && this.pageBreaks.BreakPointAvailable)
		{
			return true;
		}
		if (layoutInfo.DetailPart.HasSubReport)
		{
			for (ElementRecord element = this.head; element != null; element = element.Next)
			{
				if (element.PageElement.PageElementType != 239)
				{
					continue;
				}
				SubReportElement subReport = (SubReportElement)(object)element.PageElement;
				for (RecordBase record = subReport.Records.Head_S; record != null; record = record.Next)
				{
					if (record.HasBreakPoint(subReport.SubReport))
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// MaxValue means no break was found. The own break candidate is offset by the given amount.
	/// Each sub-report element contributes the break of its first record that has one. The nearest
	/// candidate wins, and the break lists of candidates that do not win get Restore calls.
	/// </summary>
	internal Length2 ComputeBreakPosition(LayoutInfo layoutInfo, Length2 offset)
	{
		Length2 position = Length2.MaxValue;
		if (this.pageBreaks != null && this.pageBreaks.BreakPointAvailable)
		{
			position = this.pageBreaks.Next() + offset;
		}
		if (layoutInfo.DetailPart.HasSubReport)
		{
			ElementRecord element = this.head;
			Length2 nearest = Length2.MaxValue;
			Length2 candidate = Length2.MaxValue;
			SubReportElement nearestSubReport = null;
			RecordBase nearestRecord = null;
			while (element != null)
			{
				if (element.PageElement.PageElementType != 239)
				{
					element = element.Next;
					continue;
				}
				SubReportElement subReport = (SubReportElement)(object)element.PageElement;
				// The offset starts at the sub-report's header plus footer height and grows by
				// each record passed without a break. Example: header 20, footer 10, records 50
				// and 60 without breaks, break in the third record gives 140 plus that record's
				// position and the outer offset.
				Length2 recordOffset = (Length2)(subReport.SubReport.Header.Height + subReport.SubReport.Footer.Height);
				RecordBase record;
				for (record = subReport.Records.Head_S; record != null; record = record.Next)
				{
					if (record.HasBreakPoint(subReport.SubReport))
					{
						candidate = record.ComputeBreakPosition(subReport.SubReport, subReport.Top) + recordOffset + offset;
						break;
					}
					recordOffset += record.Height;
				}
				if (candidate < nearest)
				{
					nearest = candidate;
					if (nearestRecord != null)
					{
						nearestRecord.PageBreaks.Restore();
					}
					nearestRecord = record;
					nearestSubReport = subReport;
				}
				else if (record != null)
				{
					record.PageBreaks.Restore();
				}
				element = element.Next;
			}
			// A sub-report break that is nearer replaces the own one. The own list is restored
			// only if it had produced a position, and the winning sub-report is marked as having a
			// pending page break.
			if (nearest < position)
			{
				if (this.pageBreaks != null && position < Length2.MaxValue)
				{
					this.pageBreaks.Restore();
				}
				nearestSubReport.SetPageBreakPending(true);
				position = nearest;
			}
			else if (nearestRecord != null)
			{
				// The own break is nearer or equal, so the best sub-report record's break list is
				// restored instead.
				nearestRecord.pageBreaks.Restore();
			}
		}
		return position;
	}

	/// <summary>
	/// Appends at the tail in constant time. The first element becomes both head and tail.
	/// </summary>
	internal void AddElement(ElementRecord element)
	{
		if (this.head == null)
		{
			this.head = (this.tail = element);
		}
		else
		{
			this.tail = (this.tail.Next = element);
		}
		this.count++;
	}

	internal void AddElement(DocumentElement element)
	{
		if (this.head == null)
		{
			this.head = (this.tail = new ElementRecord(element));
		}
		else
		{
			this.tail = (this.tail.Next = new ElementRecord(element));
		}
		this.count++;
	}

	internal void DrawElements(ContentWriter writer)
	{
		for (ElementRecord element = this.head; element != null; element = element.Next)
		{
			element.PageElement.Draw(writer);
		}
	}

	/// <summary>
	/// The writer keeps the body height but moves its origin to left and top, and ResetDimensions
	/// undoes the shift after the elements are drawn. Every shift here is paired with a reset.
	/// </summary>
	internal virtual void DrawElements(ContentWriter writer, Length2 left, Length2 top)
	{
		ElementRecord element = this.Head;
		writer.SetDimensionsShift((float)left, (float)top, writer.Dimensions.Body.Width, writer.Dimensions.Body.Height);
		while (element != null)
		{
			element.PageElement.Draw(writer);
			element = element.Next;
		}
		writer.ResetDimensions();
	}

	internal virtual void DrawElements(ContentWriter writer, Length2 top)
	{
		ElementRecord element = this.Head;
		writer.SetDimensionsShift(0f, (float)top, writer.Dimensions.Body.Width, writer.Dimensions.Body.Height);
		while (element != null)
		{
			element.PageElement.Draw(writer);
			element = element.Next;
		}
		writer.ResetDimensions();
	}

	/// <summary>
	/// The same as the overload above, but the drawing width is narrowed to the given column width.
	/// </summary>
	internal virtual void DrawElements(ContentWriter writer, Length2 left, Length2 top, Length2 width)
	{
		ElementRecord element = this.Head;
		writer.SetDimensionsShift((float)left, (float)top, (float)width, writer.Dimensions.Body.Height);
		while (element != null)
		{
			element.PageElement.Draw(writer);
			element = element.Next;
		}
		writer.ResetDimensions();
	}
}
