/*
 * Models a definition term box that lays out and draws through the base-class block or sized
 * routines, chosen by the block flag. Render creates a ListItem structure element tagged "DT" with
 * a Label child, registers the Label in lst under this element's hash code, and draws the content
 * under it.
 */
using System.Collections.Generic;
using System.Linq;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Units;

namespace Layout
{
    class DefinitionTermElement : BoxLayoutElement
    {
        #region Declarations
        TextStyle styles = new TextStyle();
        /// <summary>
        /// Starts true, so terms lay out as blocks unless IsBlockElement is changed.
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
            get { return 1717; }
        }
        internal override bool IsBlockElement
        {
            get { return this.isBlock; }
            set { this.isBlock = value; }
        }
        internal override BoxLayoutElement GetSplittedElement
        {
            // Returns a fresh, empty term with default styles; nothing from this element is
            // copied.
            get { return new DefinitionTermElement(); }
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
            // Reads the backing field directly, which holds the same value IsBlockElement returns;
            // block terms use LayoutBlockBox and others use LayoutWithSizing.
            if (this.isBlock)
                return this.LayoutBlockBox(Width, Height);
            return this.LayoutWithSizing(Width, Height);
        }
        /// <param name="Page">Page</param>
        /// <param name="StartX">Start X</param>
        /// <param name="BaseLine">Base Line</param>
        internal override void Draw2(ContentWriter Page, Length2 StartX, Length2 BaseLine)
        {
            // Block terms draw through DrawBlock and inline ones through DrawBox.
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
            // Each call creates a ListItem tagged "DT" under TaggedElement and a Label beneath it,
            // so term text sits two levels below the caller's element.
            StructureElement taggedElement2 = new StructureElement(new StructureTagElement("DT", StructureTagType.ListItem), true);
            taggedElement2.Parent = TaggedElement;
            StructureElement taggedElement3 = new StructureElement(StructureTagType.Label, true);
            taggedElement3.Parent = taggedElement2;
            // Only a Relation of None or First records the Label in lst; any other value draws
            // without adding an entry.
            if ((this.Relation == ResultKind.None) || (this.Relation == ResultKind.First))
                lst.Add(new RelationEntry(this.GetHashCode(), taggedElement3));
            // Both drawing paths are given the Label element as the parent of the content.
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
            // The copy shares ParentLayoutElement, gets cloned styles, box styles and lines, and
            // keeps the block flag.
            DefinitionTermElement obj = new DefinitionTermElement();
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
