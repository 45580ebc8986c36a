/*
 * Lays out a paragraph as a box element that can break across space. LayoutWithSizing does the
 * splitting, DrawBox draws it, and GetContinuation takes the next piece through SplitFirstWord.
 * Render places the output in a Paragraph structure element, reusing the parent when it already is
 * one. It records a relation for fragments whose Relation is None or First, then draws with
 * DrawWithRelations.
 */
using Core.BelleTor.IO;
using Core.BelleTor.PageElements.Html;
using Graphics.BelleTor;
using Units;
using Layout;
using System.Collections.Generic;
using HtmlElements;

namespace Layout
{
    internal class ParagraphElement3 : BoxLayoutElement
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
            get { return 133455; }
        }

        /// <summary>
        /// Returns a new, empty ParagraphElement3; nothing is copied from this element.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                return new ParagraphElement3();
            }
        }
        /// <summary>
        /// EnsureMaxNonBreakableWidth runs first so that the width read next holds a value for this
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
            DrawBox(writer, x, y);
        }
        /// <summary>
        /// The continuation comes from SplitFirstWord, just as it does for TextBlockElement and
        /// WrapperElement.
        /// </summary>
        internal override LayoutElement GetContinuation()
        {
            return SplitFirstWord();
        }

        internal override void Render(ContentWriter writer, Length2 x, Length2 y,
            StructureElement parent, ref List<RelationEntry> relations)
        {
            StructureElement paragraph = null;
            // A new Paragraph is made when the parent has no tag or a different tag. A parent that
            // is already a Paragraph is used as is, so one Paragraph is never nested directly in
            // another.
            if (parent.TagType == null || parent.TagType != StructureTagType.Paragraph)
            {
                paragraph = new StructureElement(StructureTagType.Paragraph, true);
                paragraph.Parent = parent;
            }
            else
            {
                paragraph = parent;
            }
            // Only fragments with a Relation of None or First record the paragraph under this
            // element's hash code. Fragments with any other Relation value draw without adding an
            // entry.
            if (this.Relation == ResultKind.None || this.Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(GetHashCode(), paragraph));

            }
            DrawWithRelations(writer, x, y, paragraph, ref relations);
        }

        /// <summary>
        /// Styles, box styles and Lines are cloned, while ParentLayoutElement is shared with the
        /// source.
        /// </summary>
        internal override LayoutElement Clone()
        {
            ParagraphElement3 clone = new ParagraphElement3();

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
