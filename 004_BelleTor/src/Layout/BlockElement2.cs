/*
 * Lays out content either as a block box or as a sized inline box, chosen by IsBlockElement, which
 * starts true here. Split, Draw2 and Render each branch on that same flag, so layout and drawing
 * take matching paths. Render also places the content inside a Paragraph structure element and
 * records a relation entry for the first or only piece of a split element.
 */
namespace Layout
{
    internal class BlockElement2 : BoxLayoutElement
    {
        TextStyle textStyle = new TextStyle();

        internal override StyleBase Styles
        {
            get { return textStyle; }
            set { textStyle = (TextStyle)value; }
        }

        bool isBlockElement = true;

        internal override int Id
        {
            get { return 594666565; }
        }

        internal override bool IsBlockElement
        {
            get { return isBlockElement; }
            set { isBlockElement = value; }
        }

        /// <summary>
        /// Builds the empty continuation used when this element is split. Only the marquee
        /// direction is carried over, and the new piece's marquee height is reset to the default
        /// height, not to this piece's current height.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                BlockElement2 lmarqueeelement;
                lmarqueeelement = new BlockElement2();
                lmarqueeelement.MarqueeDirection = MarqueeDirection;
                lmarqueeelement.MarqueeHeight = MarqueeDefaultHeight;
                lmarqueeelement.MarqueeDefaultHeight = MarqueeDefaultHeight;
                return lmarqueeelement;
            }
        }

        internal override Units.Length2 GetMaxNonBreakableContentWidth()
        {
            EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }

        internal override void Arrange()
        {
            EnsureMaximumContentWidth();
        }

        /// <summary>
        /// Stores the width for later drawing, then lays out. When the parent has the Id tested
        /// below and lines already exist, a styled height larger than the space offered makes
        /// layout run with zero height, so the element gets no vertical room here.
        /// </summary>
        internal override LayoutElement Split(Units.Length2 maximumWidth, Units.Length2 maximumHeight)
        {
            MaximumWidth = maximumWidth;
            if ((ParentLayoutElement.Id == 11228793) && (LineCount > 0))
            {
                if ((BoxStyles.Height != null) && Units.Length2.LessThan(maximumHeight, BoxStyles.Height!.Value))
                {
                    maximumHeight = Units.Length2.Zero;
                }
            }
            if (IsBlockElement)
            {
                return LayoutBlockBox(maximumWidth, maximumHeight);
            }

            return LayoutWithSizing(maximumWidth, maximumHeight);
        }

        internal override void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y)
        {
            if (IsBlockElement)
            {
                DrawBlock(writer, x, y);
            }
            else
            {
                DrawBox(writer, x, y);
            }
        }

        internal override void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parentElement, ref System.Collections.Generic.List<RelationEntry> relations)
        {
            Graphics.BelleTor.StructureElement lassociatedelement = null;
            // A Paragraph parent that has its own parent is reused. A root parent, or a parent
            // with any other tag, gets a new Paragraph child, so the content always sits inside a
            // Paragraph element.
            if ((parentElement.Parent == null) || (parentElement.TagType != Graphics.BelleTor.StructureTagType.Paragraph))
            {
                lassociatedelement = new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.Paragraph, true);
                lassociatedelement.Parent = parentElement;
            }
            else
            {
                lassociatedelement = parentElement;
            }
            // Only an unsplit element, or the first piece of a split one, registers its structure
            // element, keyed by its hash code.
            if ((Relation == ResultKind.First) || (Relation == ResultKind.None))
            {
                relations.Add(new RelationEntry(GetHashCode(), lassociatedelement));
            }
            if (IsBlockElement)
            {
                DrawInlineAnnotated(writer, x, y, lassociatedelement, ref relations);
            }
            else
            {
                DrawWithRelations(writer, x, y, lassociatedelement, ref relations);
            }
        }

        internal override LayoutElement Clone()
        {
            BlockElement2 llayoutembedelement;
            llayoutembedelement = new BlockElement2();
            llayoutembedelement.ParentLayoutElement = ParentLayoutElement;
            llayoutembedelement.Styles = Styles.Clone();
            llayoutembedelement.BoxStyles = (BoxStyle)BoxStyles.Clone();
            llayoutembedelement.IsBlockElement = isBlockElement;
            // Lines are copied with Lines.Clone rather than shared. Without this, laying out the clone
            // could alter this element's lines.
            llayoutembedelement.Lines = Lines.Clone();

            return llayoutembedelement;
        }

    }
}
