/*
 * Lays out and draws an inline box using LayoutWithSizing and DrawBox. A split piece is a fresh
 * SpanElement. Render places the content in a Paragraph structure element, reusing the given one
 * when it already is a paragraph, records a relation for the first or only piece, and draws with
 * relations.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout
{
    internal class SpanElement : BoxLayoutElement
    {
        internal override StyleBase Styles
        {
            get { return this.styles; }
            set { this.styles = (TextStyle)value; }
        }
        private TextStyle styles = new TextStyle();
        /// <summary>
        /// Defaults to inline. Clone copies the current value.
        /// </summary>
        private bool isBlockElement = false;
        internal override bool IsBlockElement
        {
            get { return this.isBlockElement; }
            set { this.isBlockElement = value; }
        }
        internal override int Id
        {
            get { return 2204613; }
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
        internal override BoxLayoutElement GetSplittedElement
        {
            get { return new SpanElement(); }
        }
        internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
        {
            this.DrawBox(writer, x, y);
        }

        /// <summary>
        /// A structure whose TagType is null or not Paragraph gets a new Paragraph child; otherwise
        /// the span joins the given paragraph.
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
            if (this.Relation == ResultKind.None || this.Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(this.GetHashCode(), paragraph));
            }
            this.DrawWithRelations(writer, x, y, paragraph, ref relations);
        }

        /// <summary>
        /// Copies the parent link, the cloned styles, the block flag and cloned lines into a new
        /// SpanElement.
        /// </summary>
        internal override LayoutElement Clone()
        {
            SpanElement clone = new SpanElement();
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
