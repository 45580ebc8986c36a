/*
 * Models a definition description box whose layout and plain drawing follow the base-class block
 * or sized routines, chosen by IsBlockElement. Render wraps the content in a ListItem structure
 * element tagged "DD" with a ListBody child, registers that child in lst under this element's hash
 * code, and draws the lines beneath it.
 */
using System.Collections.Generic;
using System.Linq;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Units;

namespace Layout
{
    class DefinitionDescriptionElement : BoxLayoutElement
    {
        #region Declarations
        TextStyle styles = new TextStyle();
        /// <summary>
        /// Starts true, so new instances lay out and draw as blocks until IsBlockElement is
        /// changed.
        /// </summary>
        bool isBlock = true;
        #endregion
        #region Properties
        internal override StyleBase Styles
        {
            get { return this.styles; }
            set { this.styles = (TextStyle)value; }
        }
        internal override int Id
        {
            // Fixed value returned for every instance of this class.
            get { return 3445; }
        }
        internal override bool IsBlockElement
        {
            get { return this.isBlock; }
            set { this.isBlock = value; }
        }
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                // The new element carries over the marquee direction and enable settings; styles
                // and lines are not copied into it.
                DefinitionDescriptionElement item = new DefinitionDescriptionElement();
                item.MarqueeDirection = this.MarqueeDirection;
                item.MarqueeEnable = this.MarqueeEnable;
                return item;
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Calculate Maximum non-Breakable Content Width.
        /// </summary>
        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            // EnsureMaxNonBreakableWidth runs first so the value read next has been computed.
            EnsureMaxNonBreakableWidth();
            return this.MaxNonBreakableContentWidth;
        }
        /// <summary>
        /// Calculate Inline Size
        /// </summary>
        internal override void Arrange()
        {
            EnsureMaximumContentWidth();
        }
        /// <param name="Width">Width</param>
        /// <param name="Height">Height</param>
        internal override LayoutElement Split(Length2 Width, Length2 Height)
        {
            // Block elements use LayoutBlockBox and inline ones use LayoutWithSizing.
            if (this.IsBlockElement)
                return this.LayoutBlockBox(Width, Height);
            return this.LayoutWithSizing(Width, Height);
        }
        /// <param name="Page">Page</param>
        /// <param name="StartX">Start X</param>
        /// <param name="BaseLine">Base Line</param>
        internal override void Draw2(ContentWriter Page, Length2 StartX, Length2 BaseLine)
        {
            // Block elements draw through DrawBlock and inline ones through DrawBox.
            if (this.IsBlockElement)
                this.DrawBlock(Page, StartX, BaseLine);
            else
                this.DrawBox(Page, StartX, BaseLine);
        }
        /// <param name="Page">Page</param>
        /// <param name="StartX">Start X</param>
        /// <param name="BaseLine">Base Line</param>
        /// <param name="TaggedElement">Tagged Element</param>
        internal override void Render(ContentWriter Page, Length2 StartX, Length2 BaseLine, StructureElement TaggedElement, ref List<RelationEntry> lst)
        {
            // New structure elements are created on every call: a ListItem tagged "DD" under
            // TaggedElement, then a ListBody under that, so the content ends up two levels beneath
            // the caller's element.
            StructureElement taggedElement2 = new StructureElement(new StructureTagElement("DD", StructureTagType.ListItem), true);
            taggedElement2.Parent = TaggedElement;
            StructureElement taggedElement3 = new StructureElement(StructureTagType.ListBody, true);
            taggedElement3.Parent = taggedElement2;
            // Only a Relation of None or First adds an entry to lst; other values draw without
            // adding one.
            if ((this.Relation == ResultKind.None) || (this.Relation == ResultKind.First))
                lst.Add(new RelationEntry(this.GetHashCode(), taggedElement3));
            // Both drawing paths receive the ListBody element, not the ListItem, as the parent for
            // the content.
            if (this.IsBlockElement)
                this.DrawInlineAnnotated(Page, StartX, BaseLine, taggedElement3, ref lst);
            else
                this.DrawWithRelations(Page, StartX, BaseLine, taggedElement3, ref lst);
        }
        /// <summary>
        /// Clone Styles Properties
        /// </summary>
        internal override LayoutElement Clone()
        {
            // The copy shares ParentLayoutElement, gets cloned styles and lines, and keeps
            // IsBlockElement; marquee settings are not copied here.
            DefinitionDescriptionElement obj = new DefinitionDescriptionElement();
            obj.ParentLayoutElement = ParentLayoutElement;
            obj.Styles = Styles.Clone();
            obj.BoxStyles = (BoxStyle)this.BoxStyles.Clone();
            obj.IsBlockElement = this.IsBlockElement;

            if (Lines != null)
                obj.Lines = this.Lines.Clone();
            return obj;
        }
        #endregion
    }
}
