/*
 * Defines an inline text element that always lays out with inline sizing and draws as a box,
 * without checking IsBlockElement. A continuation is produced by splitting off the first word.
 * Render attaches the output to the caller's paragraph when the parent already is one, and
 * otherwise creates a paragraph under it. Clones duplicate the styles and lines but share the
 * parent reference.
 */
using System.Collections.Generic;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;
namespace Layout
{
	internal class InlineTextElement : BoxLayoutElement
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
		internal override int Id{get{return 28;}}
		internal override BoxLayoutElement GetSplittedElement{get{return new InlineTextElement();}}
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

        /// <summary>
        /// The continuation comes from SplitFirstWord.
        /// </summary>
        internal override LayoutElement GetContinuation()
        {
            return SplitFirstWord();
        }

        internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parentElement, ref System.Collections.Generic.List<RelationEntry> relations)
        {
            StructureElement paragraph = null;
            // Reusing an existing paragraph parent keeps consecutive inline runs in one paragraph
            // rather than nesting a new one for each run.
            if (parentElement.TagType != null && parentElement.TagType == StructureTagType.Paragraph)
            {
                paragraph = parentElement;
            }
            else
            {
                paragraph = new StructureElement(StructureTagType.Paragraph, true);
                paragraph.Parent = parentElement;
            }

            // Only a None or First piece registers the relation under this object's hash code, so
            // continuations add no entry.
            if (Relation == ResultKind.None || Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(GetHashCode(), paragraph));
            }

            DrawWithRelations(writer, x, y, paragraph, ref relations);
        }

        internal override LayoutElement Clone()
        {
            InlineTextElement clone = new InlineTextElement();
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
