/*
 * A block-level layout element that draws as a box. Splitting delegates to LayoutWithSizing, and
 * measuring and arranging first compute the cached widths. Rendering wraps the content in a
 * paragraph structure element and records it in the caller's relation list.
 */
using System.Collections.Generic;
using Units;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using HtmlElements;

namespace Layout;

internal class BlockLayoutElement : BoxLayoutElement
{
	private TextStyle styles = new TextStyle();

	private bool isBlockElement;

	internal override StyleBase Styles
	{
		get
		{
			return styles;
		}
		set
		{
			styles = (TextStyle)value;
		}
	}

	/// <summary>
	/// A split-off piece starts empty, carrying over only the marquee direction.
	/// </summary>
	internal override BoxLayoutElement GetSplittedElement => new BlockLayoutElement
	{
		MarqueeDirection = base.MarqueeDirection
	};

	internal override bool IsBlockElement
	{
		get
		{
			return isBlockElement;
		}
		set
		{
			isBlockElement = value;
		}
	}

	internal override int Id => 8101441;

	internal override Length2 GetMaxNonBreakableContentWidth()
	{
		EnsureMaxNonBreakableWidth();
		return base.MaxNonBreakableContentWidth;
	}

	internal override void Arrange()
	{
		EnsureMaximumContentWidth();
	}

	internal override LayoutElement Split(Length2 minWidth, Length2 maxWidth)
	{
		return LayoutWithSizing(minWidth, maxWidth);
	}

	internal override void Draw2(ContentWriter f, Length2 x, Length2 y)
	{
		DrawBox(f, x, y);
	}

	internal override void Render(ContentWriter f, Length2 pageX, Length2 pageY, StructureElement para, ref List<RelationEntry> ToBeAddDtLayout)
	{
		StructureElement paragraph = null;
		// A parent that is not already a Paragraph gets a new Paragraph child, so the drawn
		// content always sits under a paragraph node.
		if (para.TagType == null || (object)para.TagType != StructureTagType.Paragraph)
		{
			paragraph = new StructureElement(StructureTagType.Paragraph, true);
			paragraph.Parent = para;
		}
		else
		{
			paragraph = para;
		}
		// Only a Relation of None or First adds an entry keyed by GetHashCode, so other pieces of
		// the same element draw without adding one.
		if (base.Relation == ResultKind.None || base.Relation == ResultKind.First)
		{
			ToBeAddDtLayout.Add(new RelationEntry(GetHashCode(), paragraph));
		}
		DrawWithRelations(f, pageX, pageY, paragraph, ref ToBeAddDtLayout);
	}

	internal override LayoutElement GetContinuation()
	{
		return SplitFirstWord();
	}

	internal override LayoutElement Clone()
	{
		BlockLayoutElement obj = new BlockLayoutElement
		{
			ParentLayoutElement = ParentLayoutElement,
			Styles = Styles.Clone(),
			BoxStyles = (BoxStyle)BoxStyles.Clone(),
			IsBlockElement = isBlockElement
		};
		// Lines is cloned only when present; a null Lines stays null in the copy.
		if (Lines != null)
		{
			obj.Lines = Lines.Clone();
		}
		return obj;
	}
}
