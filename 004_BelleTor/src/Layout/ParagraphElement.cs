/*
 * Lays out and draws a box that is block-level by default and switches between block and inline
 * handling on IsBlockElement. In block mode it uses LayoutBlockBox, DrawBlock and
 * DrawInlineAnnotated; in inline mode it uses LayoutWithSizing, DrawBox and DrawWithRelations.
 * Render places the content in a Paragraph structure element and records a relation for the first
 * or only piece.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout
{
    internal class ParagraphElement : BoxLayoutElement
    {
        internal override StyleBase Styles
        {
            get { return this.styles; }
            set { this.styles = (TextStyle)value; }
        }
        private TextStyle styles = new TextStyle();

        /// <summary>
        /// The new element inherits the marquee direction and enable flag, so content carried over
        /// after a split keeps the same marquee behaviour.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                ParagraphElement result = new ParagraphElement();
                result.MarqueeDirection = MarqueeDirection;
                result.MarqueeEnable = MarqueeEnable;
                return result;
            }
        }

        /// <summary>
        /// Defaults to block-level. Clone copies the current value.
        /// </summary>
        private bool isBlockElement = true;
        internal override bool IsBlockElement
        {
            get { return this.isBlockElement; }
            set { this.isBlockElement = value; }
        }

        internal override int Id
        {
            get { return 141185593; }
        }

        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            this.EnsureMaxNonBreakableWidth();
            return this.MaxNonBreakableContentWidth;
        }
        internal override void Arrange()
        {
            this.EnsureMaximumContentWidth();

        }
        /// <summary>
        /// The layout routine depends on IsBlockElement, and Draw2 and Render make the same choice,
        /// so changing the flag between layout and drawing mixes modes.
        /// </summary>
        internal override LayoutElement Split(Length2 width, Length2 height)
        {
            if (this.IsBlockElement == true)
            {
                return this.LayoutBlockBox(width, height);
            }
            else
            {
                return this.LayoutWithSizing(width, height);
            }
        }
        internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
        {
            if (this.IsBlockElement == true)
            {
                this.DrawBlock(writer, x, y);
                return;
            }
            this.DrawBox(writer, x, y);
        }

        /// <summary>
        /// The given structure is reused only when it has a parent and is a Paragraph. A parentless
        /// paragraph still gets a new Paragraph child.
        /// </summary>
        internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement structure, ref System.Collections.Generic.List<RelationEntry> relations)
        {
            StructureElement paragraph = null;
            if (structure.Parent == null || structure.TagType != StructureTagType.Paragraph)
            {
                paragraph = new StructureElement(StructureTagType.Paragraph, true);
                paragraph.Parent = structure;
            }
            else
            {
                paragraph = structure;
            }
            // The relation is keyed by this instance's hash code and recorded only for a whole box
            // or the first piece of a split one.
            if (this.Relation == ResultKind.None || this.Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(this.GetHashCode(), paragraph));
            }
            if (this.IsBlockElement == true)
            {
                this.DrawInlineAnnotated(writer, x, y, paragraph, ref relations);
                return;
            }
            this.DrawWithRelations(writer, x, y, paragraph, ref relations);
        }
        /// <summary>
        /// The marquee settings are not copied here, unlike GetSplittedElement.
        /// </summary>
        internal override LayoutElement Clone()
        {
            ParagraphElement clone = new ParagraphElement();
            clone.ParentLayoutElement = this.ParentLayoutElement;
            clone.Styles = this.Styles.Clone();
            clone.BoxStyles = (BoxStyle)this.BoxStyles.Clone();
            clone.IsBlockElement = this.isBlockElement;
            if (this.Lines != null)
            {
                clone.Lines = this.Lines.Clone();
            }
            return clone;
        }
    }
}
