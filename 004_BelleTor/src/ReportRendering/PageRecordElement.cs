/*
 * Page element that places an ExpandableRecord at a left and top position and draws it there. As
 * an IExpandableElement it applies its record's expansions and reports any growth as a range with
 * a size change, and ApplyState moves its top by expansions above it. AdjustHeight chooses a split
 * action for the available space, and CreateSplit cuts the record in two, keeping the first part
 * and returning the rest as a new element.
 */
using System.Collections;
using App.Pagination;
using App.Tables;
using Core.BelleTor.IO;
using BelleTor.PageElements;
using Graphics.BelleTor;
using Units;

namespace ReportRendering;

internal class PageRecordElement : DocumentElement, IExpandableElement
{
	private ExpandableRecord record;

	private Length2 left;

	private Length2 top;

	private bool splittable;

	private short relationshipId;

	private bool splitOption;

	private global::BelleTor.LayoutEngine.ElementCollection layoutElements;

	internal ExpandableRecord Record => this.record;

	internal override Length2 Top => this.top;

	/// <summary>
	/// Bottom follows the record's current height, so it changes when the record expands or is
	/// split.
	/// </summary>
	internal override Length2 Bottom => this.top + this.record.Height;

	internal override bool Splittable => this.splittable;

	internal override short RelationshipId => this.relationshipId;

	internal short SetRelationshipId
	{
		set
		{
			this.relationshipId = value;
		}
	}

	/// <summary>
	/// The record is deep-copied through CloneRecord, while the layout element collection is shared
	/// with the source.
	/// </summary>
	private PageRecordElement(PageRecordElement source)
	{
		this.SetFullLicenseLevel();
		// This value is overwritten a few lines below. A value of -32768 means no relationship,
		// and AdjustHeight treats it as an immediate column break.
		this.relationshipId = -32768;
		this.record = source.record.CloneRecord();
		this.left = source.left;
		this.top = source.top;
		this.splittable = source.splittable;
		this.relationshipId = source.relationshipId;
		this.splitOption = source.splitOption;
		this.layoutElements = source.layoutElements;
	}

	internal PageRecordElement(Length2 left, Length2 top, Length2 height, bool splittable, short relationshipId, bool splitOption, global::BelleTor.LayoutEngine.ElementCollection layoutElements)
	{
		this.SetFullLicenseLevel();
		this.relationshipId = -32768;
		this.left = left;
		this.top = top;
		this.record = new ExpandableRecord(height);
		this.splittable = splittable;
		this.relationshipId = relationshipId;
		this.splitOption = splitOption;
		this.layoutElements = layoutElements;
	}

	public override void Draw(ContentWriter writer)
	{
		this.record.DrawElements(writer, this.left, this.top);
	}

	/// <summary>
	/// Example: top 100, height 50 growing to 80 appends the range 100 to 150 with growth 30.
	/// Nothing is appended if the height is unchanged.
	/// </summary>
	void IExpandableElement.Render(ExpansionState state)
	{
		Length2 previousHeight = this.record.Height;
		this.record.ApplyExpansions();
		if (previousHeight != this.record.Height)
		{
			state.Append(this.top, this.top + previousHeight, this.record.Height - previousHeight);
		}
	}

	/// <summary>
	/// Moves the top by the expansion the context reports at the current top.
	/// </summary>
	internal override void ApplyState(DrawContext context)
	{
		this.top += context.GetExpansion(this.top);
	}

	/// <summary>
	/// Non-splittable elements defer. Sub-reports with columns are split first, which may expand
	/// the record. Otherwise break candidates within the available space are collected and applied:
	/// if none remain in the chain the element defers, and otherwise a column break is returned.
	/// </summary>
	internal override Length2 AdjustHeight(Length2 available)
	{
		if (!this.splittable)
		{
			return LayoutPartBuilder.SplitActionDefer;
		}
		if (this.layoutElements.HasSubReportWithColumns)
		{
			this.SplitSubReportsIntoColumns(available);
		}
		if (this.relationshipId == -32768)
		{
			return LayoutPartBuilder.SplitActionColumnBreak;
		}
		NodeChain chain = new NodeChain();
		ArrayList breaks = new ArrayList();
		ExpandableRecord remainder = new ExpandableRecord(this.Bottom - this.Top);
		ZoneSplitter.CollectBreakCandidates(chain, available, this.record);
		new ZoneSplitter(available).ApplyBreaks(chain, available, false, remainder, breaks, this.splitOption);
		if (chain.Head == null)
		{
			return LayoutPartBuilder.SplitActionDefer;
		}
		return LayoutPartBuilder.SplitActionColumnBreak;
	}

	/// <summary>
	/// Example: record height 300 and split position 120 give parts 120 and 180 tall. This element
	/// keeps the first part, and the remainder starts at top zero. Null is returned when the second
	/// part has no elements.
	/// </summary>
	internal override DocumentElement CreateSplit(Length2 splitPosition)
	{
		ExpandableRecord firstPart = new ExpandableRecord(splitPosition);
		ExpandableRecord secondPart = new ExpandableRecord(this.record.Height - splitPosition);
		new LayoutPartBuilder(splitPosition, null, false).SplitNoSplitSection(this.record, splitPosition, firstPart, secondPart, this.splitOption);
		// The constructor builds its own empty record, which is replaced by secondPart on the next
		// line.
		PageRecordElement remainder = new PageRecordElement(this.left, Length2.Zero, secondPart.Height, true, this.relationshipId, this.splitOption, this.layoutElements);
		remainder.record = secondPart;
		this.record = firstPart;
		if (secondPart.Head != null)
		{
			return remainder;
		}
		return null;
	}

	/// <summary>
	/// Expanders are reset first, so only the sub-reports handled in this pass are registered. Each
	/// element whose PageElementType is 239 and whose TryRestoreColumns succeeds is split into
	/// columns and registered as an expander.
	/// </summary>
	private void SplitSubReportsIntoColumns(Length2 available)
	{
		ElementRecord element = this.record.Head;
		this.record.ResetExpanders();
		bool expanded = false;
		Length2 limit = available;
		while (element != null)
		{
			if (element.PageElement.PageElementType == 239 && ((SubReportElement)(object)element.PageElement).TryRestoreColumns(true))
			{
				// available is reduced by the element's top so each sub-report is split against
				// its own remaining space. The flag is set if any sub-report expands.
				expanded |= ((SubReportElement)(object)element.PageElement).TrySplitIntoColumns(available - element.PageElement.Top, limit, true);
				this.record.Expanders.AddExpander((SubReportElement)(object)element.PageElement);
			}
			element = element.Next;
		}
		if (expanded)
		{
			this.record.ApplyExpansions();
		}
	}

	/// <summary>
	/// Shifts the element up by the offset.
	/// </summary>
	internal override void MoveUp(Length2 offset)
	{
		this.top -= offset;
	}

	/// <summary>
	/// Uses the copying constructor, so the record is deep-copied and the layout elements are
	/// shared.
	/// </summary>
	internal override DocumentElement Clone()
	{
		return new PageRecordElement(this);
	}
}
