/*
 * Models an inline paragraph that always lays out through LayoutWithSizing and draws through
 * DrawBox, whatever IsBlockElement holds. Render puts its content under a Paragraph structure
 * element, reusing the incoming one when it already is a Paragraph. GetContinuation hands off to
 * SplitFirstWord.
 */
using System.Collections.Generic;
using System.Linq;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Units;

namespace Layout
{
    class InlineParagraphElement : BoxLayoutElement
    {
        #region Declarations
        /// <summary>
        /// Backs IsBlockElement and defaults to false; this class's layout and drawing paths never
        /// read it.
        /// </summary>
        bool flag;
        TextStyle styles = new TextStyle();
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
            get { return 164405; }
        }
        internal override bool IsBlockElement
        {
            get { return this.flag; }
            set { this.flag = value; }
        }
        internal override BoxLayoutElement GetSplittedElement
        {
            get { return new InlineParagraphElement(); }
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
            // IsBlockElement is not consulted here; every split goes through LayoutWithSizing.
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
            // A new Paragraph is nested under TaggedElement unless TaggedElement's TagType already
            // is Paragraph; reusing it keeps Paragraph from being nested inside Paragraph.
            if (!(TaggedElement.TagType != null) || TaggedElement.TagType != StructureTagType.Paragraph)
            {
                paragraphTag = new StructureElement(StructureTagType.Paragraph, true);
                paragraphTag.Parent = TaggedElement;
            }
            else
                paragraphTag = TaggedElement;
            // Only a Relation of None or First records the paragraph element in lst.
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
            InlineParagraphElement obj = new InlineParagraphElement();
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
