/*
 * Lays out a wrapping box around content as a box element. Its layout, drawing and continuation go
 * through LayoutWithSizing, DrawBox and SplitFirstWord. Render tags the output as a Paragraph
 * structure element, reusing the parent when it already is one. It adds a relation entry for
 * fragments marked None or First before calling DrawWithRelations.
 */
using Core.BelleTor.IO;
using Core.BelleTor.PageElements.Html;
using Graphics.BelleTor;
using Units;
using Layout;
using System.Collections.Generic;
namespace Layout
{
    internal class WrapperElement : BoxLayoutElement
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
            get { return 220754; }
        }
        /// <summary>
        /// Returns a new WrapperElement with default styles, not a copy of this one.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                return new WrapperElement();
            }
        }

        /// <summary>
        /// EnsureMaxNonBreakableWidth must run before MaxNonBreakableContentWidth is read.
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
        /// <summary>
        /// DrawBox runs even when Lines is null, unlike TextBlockElement.
        /// </summary>
        internal override void Draw2(ContentWriter writer,
            Length2 x, Length2 y)
        {
            DrawBox(writer, x, y);
        }

        internal override LayoutElement GetContinuation()
        {
            return SplitFirstWord();
        }
        internal override void Render(ContentWriter writer, Length2 x, Length2 y,
            StructureElement parent, ref List<RelationEntry> relations)
        {
            StructureElement paragraph = null;
            // A new Paragraph child is created unless the parent already has the Paragraph tag, in
            // which case the parent is reused.
            if (parent.TagType == null || parent.TagType != StructureTagType.Paragraph)
            {
                paragraph = new StructureElement(StructureTagType.Paragraph, true);
                paragraph.Parent = parent;
            }
            else
            {
                paragraph = parent;
            }
            // Fragments whose Relation is neither None nor First add no entry and only draw.
            if (this.Relation == ResultKind.None || this.Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(GetHashCode(), paragraph));

            }
            DrawWithRelations(writer, x, y, paragraph, ref relations);
        }

        /// <summary>
        /// The block flag is copied, the style objects and Lines are cloned, and the parent
        /// reference is shared.
        /// </summary>
        internal override LayoutElement Clone()
        {
            WrapperElement clone = new WrapperElement();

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
