/*
 * Lays out a paragraph-level box by handing measuring, arranging, splitting and drawing to the
 * BoxLayoutElement helpers, and adds tagged-structure output. Render places the content under a
 * Paragraph structure element, creating one unless the parent already is one. It records a
 * relation entry for the unsplit element or its first fragment, then draws with relations.
 */
using System.Collections.Generic;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout;

internal class ParagraphElement5 : BoxLayoutElement
{
	private TextStyle textStyle = new TextStyle();

	private bool isBlockElement;

	private float baselineShift;

	internal override StyleBase Styles
	{
		get
		{
			return textStyle;
		}
		set
		{
			textStyle = (TextStyle)value;
		}
	}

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

	internal override int Id => 137440;

	internal override Length2 GetMaxNonBreakableContentWidth()
	{
		// Fills the cached MaxNonBreakableContentWidth before it is read.
		EnsureMaxNonBreakableWidth();
		return MaxNonBreakableContentWidth;
	}

	internal override void Arrange()
	{
		EnsureMaximumContentWidth();
	}

	internal override LayoutElement Split(Length2 width, Length2 height)
	{
		return LayoutWithSizing(width, height);
	}

	internal override BoxLayoutElement GetSplittedElement
	{
		get
		{
			// The continuation fragment copies only the marquee settings; styles are not copied
			// here.
			ParagraphElement5 element = new ParagraphElement5();
			element.MarqueeDirection = MarqueeDirection;
			element.MarqueeEnable = MarqueeEnable;
			return element;
		}
	}

	internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
	{
		DrawBox(writer, x, y);
	}

	internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parent, ref List<RelationEntry> relations)
	{
		StructureElement paragraph = null;
		// Reusing a parent that is already a Paragraph keeps the content from being wrapped in a
		// second, nested paragraph element.
		if (parent.TagType == null || (object)parent.TagType != StructureTagType.Paragraph)
		{
			paragraph = new StructureElement(StructureTagType.Paragraph, true);
			paragraph.Parent = parent;
		}
		else
		{
			paragraph = parent;
		}
		// Later fragments add no entry; only the unsplit element or its first part is mapped to
		// the structure element.
		if (Relation == ResultKind.None || Relation == ResultKind.First)
		{
			relations.Add(new RelationEntry(GetHashCode(), paragraph));
		}
		DrawWithRelations(writer, x, y, paragraph, ref relations);
	}

	internal float BaselineShift
	{
		get
		{
			return baselineShift;
		}
		set
		{
			baselineShift = value;
		}
	}

	internal override LayoutElement Clone()
	{
		ParagraphElement5 clone = new ParagraphElement5();
		clone.ParentLayoutElement = ParentLayoutElement;
		// Styles and box styles are cloned, while ParentLayoutElement is assigned as it is.
		clone.Styles = Styles.Clone();
		clone.BoxStyles = (BoxStyle)BoxStyles.Clone();
		clone.IsBlockElement = isBlockElement;
		if (Lines != null)
		{
			clone.Lines = Lines.Clone();
		}
		return clone;
	}
}
