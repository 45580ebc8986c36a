/*
 * Lays out and draws an inline box that is sized with LayoutWithSizing, drawn with DrawBox, and
 * continued through SplitFirstWord. For tagged output, Render places the content in a Paragraph
 * structure element and records a relation for the box's first or only piece before drawing with
 * relations.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout
{
    internal class ContainerElement2 : BoxLayoutElement
    {
        internal override StyleBase Styles
        {
            get { return this.styles; }
            set { this.styles = (TextStyle)value; }
        }
        private TextStyle styles = new TextStyle();
        /// <summary>
        /// Defaults to inline. Clone carries the flag over to copies.
        /// </summary>
        private bool isBlockElement = false;
        internal override bool IsBlockElement
        {
            get { return this.isBlockElement; }
            set { this.isBlockElement = value; }
        }
        internal override int Id
        {
            get { return 2315845; }
        }
        internal override BoxLayoutElement GetSplittedElement
        {
            get { return new ContainerElement2(); }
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
        internal override LayoutElement Split(Length2 width, Length2 height)
        {
            return this.LayoutWithSizing(width, height);
        }
        internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
        {
            this.DrawBox(writer, x, y);
        }
        /// <summary>
        /// The continuation is whatever SplitFirstWord produces from this box.
        /// </summary>
        internal override LayoutElement GetContinuation()
        {
            return SplitFirstWord();
        }

        /// <summary>
        /// A structure whose TagType is null or not Paragraph gets a new Paragraph child. Otherwise
        /// the content joins the given paragraph, so nested inline boxes do not create a paragraph
        /// per level.
        /// </summary>
        internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement structure, ref System.Collections.Generic.List<RelationEntry> relations)
        {
            StructureElement paragraph = null;
            if (structure.TagType == null || structure.TagType != StructureTagType.Paragraph)
            {
                paragraph = new StructureElement(StructureTagType.Paragraph, true);
                paragraph.Parent = structure;
            }
            else
            {
                paragraph = structure;
            }
            // Only a whole box or its first piece records a relation, keyed by this instance's
            // hash code.
            if (this.Relation == ResultKind.None || this.Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(this.GetHashCode(), paragraph));
            }
            this.DrawWithRelations(writer, x, y, paragraph, ref relations);
        }

        /// <summary>
        /// Copies the parent link, the cloned styles, the block flag and cloned lines into a new
        /// ContainerElement2.
        /// </summary>
        internal override LayoutElement Clone()
        {
            ContainerElement2 clone = new ContainerElement2();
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
