/*
 * Lays out a block of text as a box element. Splitting goes through LayoutWithSizing, and the next
 * piece comes from SplitFirstWord. Draw2 draws only when Lines exist. Render wraps the output in a
 * Paragraph structure element, reusing a parent Paragraph, and records a relation for the first or
 * only fragment. Clone copies the style objects and lines but keeps the same parent.
 */
using Core.BelleTor.IO;
using Core.BelleTor.PageElements.Html;
using Graphics.BelleTor;
using Units;
using Layout;
using System.Collections.Generic;
namespace Layout
{
    internal class TextBlockElement : BoxLayoutElement
    {
        internal override StyleBase Styles
        {
            get { return _textStyles; }
            set { _textStyles = (TextStyle)value; }
        }

        bool _isBlockElement = false;
        internal override bool IsBlockElement
        {
            get
            {
                return _isBlockElement;
            }
            set
            {
                _isBlockElement = value;
            }
        }
        internal override int Id
        {
            get { return 15; }
        }

        /// <summary>
        /// Each call returns a fresh TextBlockElement that carries no styles or lines.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                return new TextBlockElement();
            }
        }
        /// <summary>
        /// The width property is read only after EnsureMaxNonBreakableWidth has filled it for this
        /// element.
        /// </summary>
        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            this.EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }
        internal override void Arrange()
        {
            this.EnsureMaximumContentWidth();
        }
        internal override LayoutElement Split(Length2 width, Length2 height)
        {
            return LayoutWithSizing(width, height);
        }
        internal override void Draw2(ContentWriter writer,
            Length2 x, Length2 y)
        {
            // Unlike ParagraphElement3 and WrapperElement, DrawBox is skipped when Lines is null.
            if (Lines != null)
            {
                DrawBox(writer, x, y);
            }
        }

        internal override void Render(ContentWriter writer, Length2 x, Length2 y,
            StructureElement parent, ref List<RelationEntry> relations)
        {
            StructureElement paragraph = null;
            // The parent itself is used only when it is already a Paragraph. A parent with no tag
            // or another tag gets a new Paragraph as its child.
            if (parent.TagType == null || parent.TagType != StructureTagType.Paragraph)
            {
                paragraph = new StructureElement(StructureTagType.Paragraph, true);
                paragraph.Parent = parent;
            }
            else
            {
                paragraph = parent;
            }

            // An entry keyed by GetHashCode is added only when Relation is None or First, so each
            // such fragment adds one entry.
            if (this.Relation == ResultKind.None || this.Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(GetHashCode(), paragraph));

            }
            DrawWithRelations(writer, x, y, paragraph, ref relations);
        }

        /// <summary>
        /// SplitFirstWord supplies the continuation element.
        /// </summary>
        internal override LayoutElement GetContinuation()
        {
            return SplitFirstWord();
        }

        /// <summary>
        /// The clone shares ParentLayoutElement, while its text styles, box styles and Lines are
        /// separate clones.
        /// </summary>
        internal override LayoutElement Clone()
        {
            TextBlockElement clone = new TextBlockElement();

            clone.ParentLayoutElement = this.ParentLayoutElement;

            clone.Styles = (TextStyle)this.Styles.Clone();

            clone.BoxStyles = (BoxStyle)this.BoxStyles.Clone();

            clone.IsBlockElement = this._isBlockElement;
            if (Lines != null)
            {
                clone.Lines = Lines.Clone();
            }

            return clone;
        }

        TextStyle _textStyles = new TextStyle();
    }
}
