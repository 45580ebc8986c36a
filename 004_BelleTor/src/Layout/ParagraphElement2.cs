/*
 * Models a paragraph box that always lays out through LayoutWithSizing and draws through DrawBox,
 * whatever IsBlockElement holds. Render tags its content as a Paragraph, reusing the caller's
 * element when it already has that tag type, and records it in lst. GetContinuation hands off to
 * SplitFirstWord.
 */
using System.Collections.Generic;
using System.Linq;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Units;

namespace Layout
{
    class ParagraphElement2 : BoxLayoutElement
    {
        #region Declarations
        TextStyle styles = new TextStyle();
        /// <summary>
        /// Backs IsBlockElement and defaults to false; layout and drawing here never read it.
        /// </summary>
        bool isBlock;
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
            get { return 154805; }
        }
        internal override BoxLayoutElement GetSplittedElement
        {
            get { return new ParagraphElement2(); }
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

        internal override LayoutElement GetContinuation()
        {
            // The continuation comes from the base-class SplitFirstWord.
            return this.SplitFirstWord();
        }

        /// <param name="Width">Width</param>
        /// <param name="Height">Height</param>
        internal override LayoutElement Split(Length2 Width, Length2 Height)
        {
            // Every split goes through LayoutWithSizing, regardless of the block flag.
            return this.LayoutWithSizing(Width, Height);
        }
        /// <param name="Page">Page</param>
        /// <param name="StartX">Start X</param>
        /// <param name="BaseLine">Base Line</param>
        internal override void Draw2(ContentWriter Page, Length2 StartX, Length2 BaseLine)
        {
            this.DrawBox(Page, StartX, BaseLine);
        }
        /// <param name="Page">Page</param>
        /// <param name="StartX">Start X</param>
        /// <param name="BaseLine">Base Line</param>
        /// <param name="TaggedElement">Tagged Element</param>
        internal override void Render(ContentWriter Page, Length2 StartX, Length2 BaseLine, StructureElement TaggedElement, ref List<RelationEntry> lst)
        {
            StructureElement paragraphTag = null;
            // A new Paragraph element is nested under TaggedElement unless TaggedElement's TagType
            // is already Paragraph, in which case the content goes straight into it.
            if (!(TaggedElement.TagType != null) || TaggedElement.TagType != StructureTagType.Paragraph)
            {
                paragraphTag = new StructureElement(StructureTagType.Paragraph, true);
                paragraphTag.Parent = TaggedElement;
            }
            else
                paragraphTag = TaggedElement;
            // Only a Relation of None or First adds the paragraph element to lst under this
            // element's hash code.
            if ((this.Relation == ResultKind.None) || (this.Relation == ResultKind.First))
                lst.Add(new RelationEntry(this.GetHashCode(), paragraphTag));
            // Content is drawn under the chosen paragraph element, whether it was reused or newly
            // made.
            this.DrawWithRelations(Page, StartX, BaseLine, paragraphTag, ref lst);
        }
        /// <summary>
        /// Clone Styles Properties
        /// </summary>
        internal override LayoutElement Clone()
        {
            // The copy shares ParentLayoutElement, gets cloned styles, box styles and lines, and
            // keeps IsBlockElement.
            ParagraphElement2 obj = new ParagraphElement2();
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
