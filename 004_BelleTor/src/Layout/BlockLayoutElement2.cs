/*
 * Holds a text box that lays itself out either as a block or as a sized inline box. A flag that
 * starts as block chooses the routines used by Split, Draw2 and Render, and clearing it moves all
 * three onto the sized-box routines that InlineLayoutElement also uses. Styles are held as a
 * TextStyle. Render wraps output in a Paragraph structure element and records a relation entry
 * when Relation is None or First.
 */
namespace Layout
{
    internal class BlockLayoutElement2 : BoxLayoutElement 
    {
        /// <summary>
        /// Backing store for Styles; it starts as a fresh TextStyle, so Styles is non-null until
        /// null is assigned.
        /// </summary>
        private TextStyle textStyle = new TextStyle();
        /// <summary>
        /// Starts true, unlike InlineLayoutElement, and is the single switch read by Split, Draw2
        /// and Render.
        /// </summary>
        private bool isBlockElement = true;

        internal override StyleBase Styles
        {
            get { return textStyle; }
            set
            {
                // The cast throws InvalidCastException for any other StyleBase subtype; a null
                // value passes the cast and is stored.
                textStyle = (TextStyle)value;
            }
        }

        internal override bool IsBlockElement
        {
            get { return isBlockElement; }
            set { isBlockElement = value; }
        }

        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                // The new piece copies nothing from this one (no styles, lines or flag), so it is
                // in block mode by default.
                return new BlockLayoutElement2();
            }
        }
        internal override int Id
        {
            // Constant type identifier, distinct from the one InlineLayoutElement returns.
            get { return 142298369; }
        }

        internal override Units.Length2 GetMaxNonBreakableContentWidth()
        {
            // Computes the width first, because the base property only returns whatever value was
            // last stored.
            EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }
        internal override void Arrange()
        {
            EnsureMaximumContentWidth();
        }
        internal override LayoutElement Split(Units.Length2 availableWidth, Units.Length2 availableHeight)
        {
            if (isBlockElement)
            {
                return LayoutBlockBox(availableWidth, availableHeight);
            }
            return LayoutWithSizing(availableWidth, availableHeight);
        }
        internal override void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y)
        {
            if (isBlockElement)
            {
                DrawBlock(writer, x, y);
            }
            else
            {
                DrawBox(writer, x, y);
            }
        }
        internal override void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parent, ref System.Collections.Generic.List<RelationEntry> relations)
        {
            Graphics.BelleTor.StructureElement paragraphElement = null;
            // The parent is reused only when it has a parent of its own and is already tagged
            // Paragraph; a root element, or a parent with any other tag, gets a new Paragraph
            // child linked to it.
            if (parent.Parent == null || parent.TagType != Graphics.BelleTor.StructureTagType.Paragraph)
            {
                paragraphElement = new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.Paragraph, true);
                paragraphElement.Parent = parent;
            }
            else
            {
                paragraphElement = parent;
            }
            // Elements whose Relation holds any other ResultKind add no entry, so the hash-code
            // key of this object is recorded at most once per Render call here.
            if (Relation == ResultKind.None || Relation == ResultKind.First)
            {
                relations.Add(new RelationEntry(GetHashCode(), paragraphElement));
            }
            if (Lines == null)
            {
                // With no Lines, an empty marked-content sequence is still written for the
                // paragraph, and the document draw order is advanced by one.
                writer.DocumentWriter.DrawOrder++;
                paragraphElement.BeginMarkedContent(writer);
                Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
            }
            if (isBlockElement)
            {
                DrawInlineAnnotated(writer, x, y, paragraphElement, ref relations);
            }
            else
            {
                DrawWithRelations(writer, x, y, paragraphElement, ref relations);
            }
        }
        internal override LayoutElement Clone()
        {
            // Only the parent, cloned styles, cloned box styles, the block flag and cloned lines
            // are carried over; position, size and all other base state start at their defaults.
            // Assigning ParentLayoutElement also copies the parent's center-alignment flag.
            BlockLayoutElement2 LayoutPositionElement = new BlockLayoutElement2();
            LayoutPositionElement.ParentLayoutElement = ParentLayoutElement;
            LayoutPositionElement.Styles = Styles.Clone();
            LayoutPositionElement.BoxStyles = (BoxStyle)BoxStyles.Clone();
            LayoutPositionElement.IsBlockElement = isBlockElement;
            if (Lines != null)
            {
                LayoutPositionElement.Lines = Lines.Clone();
            }
            return LayoutPositionElement;
        }
    }
}
