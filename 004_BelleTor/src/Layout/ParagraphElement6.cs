/*
 * Models a paragraph as a box layout element with its own text style and block flag. Width
 * measuring and arranging go through the base class helpers, and splitting goes through
 * LayoutWithSizing. For tagged output, Render puts the content under a paragraph structure
 * element, reusing the parent when it is already a paragraph, and then draws with relation
 * tracking.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Units;
using System.Collections.Generic;
namespace Layout
{
	internal class ParagraphElement6 : BoxLayoutElement
	{
		private TextStyle textStyle = new TextStyle();

		private bool isBlockElement;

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

		internal override int Id
		{
			get
			{
				return 1690;
			}
		}

		internal override Length2 GetMaxNonBreakableContentWidth()
		{
			EnsureMaxNonBreakableWidth();
			return MaxNonBreakableContentWidth;
		}

		internal override void Arrange()
		{
			EnsureMaximumContentWidth();
		}

		internal override LayoutElement Split(Length2 maxWidth, Length2 maxHeight)
		{
			return LayoutWithSizing(maxWidth, maxHeight);
		}

		internal override BoxLayoutElement GetSplittedElement
		{
			get
			{
				return new ParagraphElement6();
			}
		}

		internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
		{
			DrawBox(writer, x, y);
		}

		internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parent, ref List<RelationEntry> list)
		{
			StructureElement paragraph = null;
			// The reference comparison reuses a parent already tagged as paragraph, so one
			// paragraph is not nested inside another. A parent with a null tag type always gets a
			// new paragraph node.
			if (parent.TagType == null || (object)parent.TagType != (object)StructureTagType.Paragraph)
			{
				paragraph = new StructureElement(StructureTagType.Paragraph, true);
				paragraph.Parent = parent;
			}
			else
			{
				paragraph = parent;
			}
			// Only an unsplit element or the first split piece adds an entry keyed by this
			// element's hash code, so continuation pieces don't register the paragraph again.
			if (Relation == ResultKind.None || Relation == ResultKind.First)
			{
				list.Add(new RelationEntry(GetHashCode(), paragraph));
			}
			DrawWithRelations(writer, x, y, paragraph, ref list);
		}

		/// <summary>
		/// Styles and box styles are cloned onto the copy. When this element has no lines, the
		/// copy's lines stay unset.
		/// </summary>
		internal override LayoutElement Clone()
		{
			ParagraphElement6 element = new ParagraphElement6();
			element.ParentLayoutElement = ParentLayoutElement;
			StyleBase styles = Styles;
			element.Styles = styles.Clone();
			BoxStyle boxStyles = BoxStyles;
			element.BoxStyles = (BoxStyle)boxStyles.Clone();
			element.IsBlockElement = isBlockElement;
			if (Lines != null)
			{
				element.Lines = Lines.Clone();
			}
			return element;
		}
	}
}
