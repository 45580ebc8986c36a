/*
 * Holds an inline text box that always uses the sized-box routines: Split calls LayoutWithSizing,
 * Draw2 draws a box, and Render tags output inside a Paragraph structure element before drawing
 * with relations. It keeps its own TextStyle and a block flag that starts false and is copied by
 * Clone. GetContinuation hands back whatever SplitFirstWord produces.
 */
namespace Layout
{
    internal class InlineLayoutElement : BoxLayoutElement
    {
        private TextStyle textStyle = new TextStyle();
        private bool isBlockElement;

        internal override StyleBase Styles
        {
            get { return textStyle; }
            // Throws InvalidCastException for a non-TextStyle value; null is stored as is.
            set { textStyle = (TextStyle)value; }
        }

        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                // The split piece inherits only the two marquee settings; styles, lines and the
                // block flag are left at their defaults.
                InlineLayoutElement LayoutElement = new InlineLayoutElement();
                LayoutElement.MarqueeDirection = MarqueeDirection;
                LayoutElement.MarqueeEnable = MarqueeEnable;
                return LayoutElement;
            }
        }

        internal override bool IsBlockElement
        {
            get { return isBlockElement; }
            set { isBlockElement = value; }
        }
        internal override int Id
        {
            // Constant type identifier, distinct from the one BlockLayoutElement2 returns.
            get { return 627436437; }
        }


        internal override Units.Length2 GetMaxNonBreakableContentWidth()
        {
            // Ensures the width is computed before the stored value is read.
            EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }

        internal override void Arrange()
        {
            EnsureMaximumContentWidth();
        }

        internal override LayoutElement Split(Units.Length2 availableWidth, Units.Length2 availableHeight)
        {
            return LayoutWithSizing(availableWidth, availableHeight);
        }

        internal override void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y)
        {
            DrawBox(writer, x, y);
        }

        internal override void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parent, ref System.Collections.Generic.List<RelationEntry> relations)
        {
            Graphics.BelleTor.StructureElement paragraphElement = null;
            // The given parent is reused only when its tag type is Paragraph; otherwise a new
            // Paragraph element is created under it. Unlike BlockLayoutElement2, the parent's own
            // Parent is not checked.
            if (parent.TagType == null || parent.TagType != Graphics.BelleTor.StructureTagType.Paragraph)
            {
                paragraphElement = new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.Paragraph, true);
                paragraphElement.Parent = parent;
            }
            else
            {
                paragraphElement = parent;
            }
            if (Relation == ResultKind.None || Relation == ResultKind.First)
            {
                // Only None or First adds an entry keyed by this object's hash code; other
                // Relation values add nothing.
                relations.Add(new RelationEntry(GetHashCode(), paragraphElement));
            }
            // No empty marked-content sequence is written when Lines is null, unlike
            // BlockLayoutElement2, and the draw order is left unchanged.
            DrawWithRelations(writer, x, y, paragraphElement, ref relations);
        }
        internal override LayoutElement GetContinuation()
        {
            return SplitFirstWord();
        }
        internal override LayoutElement Clone()
        {
            // Copies parent, cloned styles, cloned box styles, the block flag and cloned lines.
            // Marquee settings are not copied here, unlike GetSplittedElement.
            InlineLayoutElement LayoutPositionElement = new InlineLayoutElement();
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
