/*
 * Defines an inline span element that always lays out with inline sizing and draws as a box,
 * regardless of IsBlockElement. Continuations are made by splitting off the first word. Render
 * attaches the output to the caller's paragraph when the parent is one, and otherwise nests a new
 * paragraph under it. Clones copy styles and lines but share the parent reference.
 */
using System.Collections.Generic;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;
namespace Layout
{
	internal class SpanElement2 : BoxLayoutElement
	{
		private TextStyle textStyle = new TextStyle();
		private bool isBlockElement = false;
		internal override StyleBase Styles{get{return textStyle;}
			set{textStyle = (TextStyle)value;}}
		internal override bool IsBlockElement{get{return isBlockElement;}
			set{isBlockElement = value;}}
		/// <summary>
		/// A fixed type identifier constant for this element kind.
		/// </summary>
		internal override int Id{get{return 8736864;}}
		internal override BoxLayoutElement GetSplittedElement{get{return new SpanElement2();}}
        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }

        internal override void Arrange()
        {
            EnsureMaximumContentWidth();
        }

        internal override LayoutElement Split(Length2 availableWidth, Length2 availableHeight)
        {
            return LayoutWithSizing(availableWidth, availableHeight);
        }

        internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
        {
            DrawBox(writer, x, y);
        }

        internal override LayoutElement GetContinuation()
        {
            return SplitFirstWord();
        }

        internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parentElement, ref System.Collections.Generic.List<RelationEntry> relations)
        {
            StructureElement paragraph = null;
            // A null or non-paragraph tag gets a new paragraph, and an existing paragraph parent
            // is reused. This is the same outcome as the reversed test in the inline text element.
            if (parentElement.TagType == null || parentElement.TagType != StructureTagType.Paragraph)
            {
                paragraph = new StructureElement(StructureTagType.Paragraph, true);
                paragraph.Parent = parentElement;
            }
            else
            {
                paragraph = parentElement;
            }

            // Only a None or First piece registers the relation, so continuation pieces of a split
            // span do not add a duplicate.
            if (Relation == ResultKind.None || Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(GetHashCode(), paragraph));
            }

            DrawWithRelations(writer, x, y, paragraph, ref relations);
        }

        internal override LayoutElement Clone()
        {
            SpanElement2 clone = new SpanElement2();
            clone.ParentLayoutElement = ParentLayoutElement;
            clone.Styles = (TextStyle)Styles.Clone();
            clone.BoxStyles = (BoxStyle)BoxStyles.Clone();
            clone.IsBlockElement = isBlockElement;
            if (Lines != null)
            {
                clone.Lines = Lines.Clone();
            }

            return clone;
        }
	}
}
