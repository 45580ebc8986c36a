/*
 * Models a division box that lays out and draws through the base-class block or sized routines,
 * chosen by IsBlockElement. Render draws into the incoming structure element when it is already a
 * non-root Division; otherwise it nests a new Division under it, registers that element in lst,
 * and emits an empty marked-content sequence when there are no lines. Clone carries over more
 * layout state than plain style copying: float and in-flow flags, offsets, and top-edge settings.
 */
using System.Collections.Generic;
using System.Linq;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Units;

namespace Layout
{
    class DivisionElement : BoxLayoutElement
    {
        #region Declarations
        TextStyle styles = new TextStyle();
        /// <summary>
        /// Starts true, so divisions are blocks unless IsBlockElement is changed.
        /// </summary>
        bool isBlock = true;
        #endregion
        #region Properties
        internal override StyleBase Styles
        {
            get { return this.styles; }
            set { this.styles = (TextStyle)value; }
        }
        internal override bool IsBlockElement
        {
            get { return isBlock; }
            set { isBlock = value; }
        }
        internal override int Id
        {
            // Fixed value returned for every instance of this class.
            get { return 95221; }
        }
        internal override BoxLayoutElement GetSplittedElement
        {
            get { return new DivisionElement(); }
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
            // Block divisions use LayoutBlockBox and inline ones use LayoutWithSizing.
            if (this.IsBlockElement)
                return this.LayoutBlockBox(Width, Height);
            return LayoutWithSizing(Width, Height);
        }
        /// <param name="Page">Page</param>
        /// <param name="StartX">Start X</param>
        /// <param name="BaseLine">Base Line</param>
        internal override void Draw2(ContentWriter Page, Length2 StartX, Length2 BaseLine)
        {
            // Block divisions draw through DrawBlock and inline ones through DrawBox.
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
            StructureElement taggedElement3 = null;
            // A new Division is created when TaggedElement has no Parent or is not a Division. For
            // example, a caller passing a Division that has a parent gets this content drawn
            // straight into it, with no nested Division. TaggedElement itself must be non-null,
            // because its Parent is read.
            if (TaggedElement.Parent == null || TaggedElement.TagType != StructureTagType.Division)
            {
                taggedElement3 = new StructureElement(StructureTagType.Division, true);
                taggedElement3.Parent = TaggedElement;
            }
            else
                taggedElement3 = TaggedElement;
            // Only a Relation of None or First registers the division in lst.
            if ((this.Relation == ResultKind.None) || (this.Relation == ResultKind.First))
                lst.Add(new RelationEntry(this.GetHashCode(), taggedElement3));
            // With no lines, DrawOrder is advanced by one and a marked-content sequence for the
            // division is opened and closed at once, so an empty division still appears in the
            // page content.
            if (Lines == null)
            {
                Page.DocumentWriter.DrawOrder += 1;
                taggedElement3.BeginMarkedContent(Page);
                PdfDocumentHelper.EndMarkedContent(Page);
            }
            // The chosen division element is passed down as the parent for drawing in both paths.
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
            DivisionElement obj = new DivisionElement();
            obj.ParentLayoutElement = ParentLayoutElement;
            obj.Styles = Styles.Clone();
            obj.BoxStyles = (BoxStyle)this.BoxStyles.Clone();
            obj.IsBlockElement = this.IsBlockElement;
            // Beyond styles, the copy takes the float and in-flow flags, the bounding parent, the
            // previous bottom offset and the top-edge flags, so it is placed with the same
            // settings as the original.
            obj.IsFloatEnable = this.IsFloatEnable;
            obj.IsInFlowElement = this.IsInFlowElement;
            obj.IsInFlowElementHolder = this.IsInFlowElementHolder;
            obj.ParentBoundingElement = this.ParentBoundingElement;
            obj.PreviousElementBottomOffset = this.PreviousElementBottomOffset;
            obj.IsTopBorder = this.IsTopBorder;
            obj.IsIgnoreTopMargin = this.IsIgnoreTopMargin;
            if (Lines != null)
            {
                // ExtractedLines is assigned directly rather than cloned, and only when Lines is
                // present.
                obj.ExtractedLines = this.ExtractedLines;
                obj.Lines = this.Lines.Clone();
            }
            return obj;
        }
        #endregion
    }
}
