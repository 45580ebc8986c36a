/*
 * Record whose contents can grow after layout. Expanders are registered on it, and ApplyExpansions
 * runs them, shifts every element, break list and no-split zone by the resulting offsets, and adds
 * the final growth to the record's height. Its drawing overloads limit the writer's height to the
 * record's own height, not the page body height.
 */
using App.Tables;
using Core.BelleTor.IO;
using BelleTor.LayoutEngine;
using Layout.PageBreaks;
using Units;

namespace ReportRendering;

internal class ExpandableRecord : RecordBase
{
	private ExpanderSet expanders;

	private int indexNumber;

	internal ExpanderSet Expanders
	{
		get
		{
			// Created on first access. ResetExpanders drops the set, so the next access starts
			// empty.
			if (this.expanders == null)
			{
				this.expanders = new ExpanderSet();
			}
			return this.expanders;
		}
	}

	internal override int IndexNumber
	{
		get
		{
			return this.indexNumber;
		}
		set
		{
			this.indexNumber = value;
		}
	}

	internal ExpandableRecord(Length2 height)
		: base(height)
	{
		// -1 until an index is assigned.
		this.indexNumber = -1;
	}

	/// <summary>
	/// Renders the section's elements into this record only when the section has any.
	/// </summary>
	internal void RegisterInto(BelleTor.LayoutEngine.DetailSection settings, LayoutContext context)
	{
		if (settings.HasElements)
		{
			settings.Elements.Render(this, context);
		}
	}

	internal override void DrawElements(ContentWriter writer, Length2 left, Length2 top)
	{
		ElementRecord element = base.Head;
		// Height is the record's own height, so each element draws within the record's area.
		writer.SetDimensionsShift((float)left, (float)top, writer.Dimensions.Body.Width, (float)base.Height);
		while (element != null)
		{
			element.PageElement.Draw(writer);
			element = element.Next;
		}
		writer.ResetDimensions();
	}

	internal override void DrawElements(ContentWriter writer, Length2 top)
	{
		ElementRecord element = base.Head;
		writer.SetDimensionsShift(0f, (float)top, writer.Dimensions.Body.Width, (float)base.Height);
		while (element != null)
		{
			element.PageElement.Draw(writer);
			element = element.Next;
		}
		writer.ResetDimensions();
	}

	internal override void DrawElements(ContentWriter writer, Length2 left, Length2 top, Length2 width)
	{
		ElementRecord element = base.Head;
		writer.SetDimensionsShift((float)left, (float)top, (float)width, (float)base.Height);
		while (element != null)
		{
			element.PageElement.Draw(writer);
			element = element.Next;
		}
		writer.ResetDimensions();
	}

	internal void ResetExpanders()
	{
		this.expanders = null;
	}

	internal void ApplyExpansions()
	{
		// Does nothing unless expanders exist and at least one is registered, or when expanding
		// produced no growth.
		if (this.expanders != null && this.expanders.HasExpanders)
		{
			ExpansionState state = new ExpansionState();
			this.expanders.ExpandAll(state);
			if (state.HasExpansion)
			{
				DrawContext drawContext = state.Build();
				for (ElementRecord element = base.Head; element != null; element = element.Next)
				{
					element.PageElement.ApplyState(drawContext);
				}
				if (base.PageBreaks != null)
				{
					// Each list is sorted before the expansion offsets are applied to it.
					base.PageBreaks.EnsureSorted();
					base.PageBreaks.ApplyOffset(state);
				}
				if (base.SoftBreaks != null)
				{
					base.SoftBreaks.EnsureSorted();
					base.SoftBreaks.ApplyOffset(state);
				}
				if (base.NoSplitZones != null)
				{
					base.NoSplitZones.Sort();
					base.NoSplitZones.ApplyOffset(state);
				}
				// The record grows by the total expansion reported by the draw context.
				base.Height = base.Height + drawContext.GetFinalExpansion();
			}
		}
	}
}
