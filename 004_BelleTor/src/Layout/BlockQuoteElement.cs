/*
 * Lays out, draws and tags a block quotation, choosing between block handling and inline-box
 * handling through IsBlockElement, which starts true. Split and Draw2 call the matching block or
 * box routine of the base class. Render wraps the content in a BlockQuotation structure element
 * and then hands off to the matching annotated draw routine. Clone copies the styles, the block
 * flag and the lines for reuse.
 */
using System.Collections.Generic;

namespace Layout
{
    internal class BlockQuoteElement : BoxLayoutElement
    {
        private TextStyle styles = new TextStyle();

        /// <summary>
        /// Exposed through IsIgnoreTopMargin; Clone does not carry it over, so copies start with
        /// false.
        /// </summary>
        private bool ignoreTopMargin = false;

        private bool isBlockElement = true;
        internal override StyleBase Styles
        {
            get
            {
                return styles;
            }
            set
            {
                this.styles = (TextStyle)value;
            }   
        }

        internal override bool IsBlockElement
        {
            get { return this.isBlockElement; }
            set { this.isBlockElement = value; }
        }

        internal override bool IsIgnoreTopMargin
        {
            get { return this.ignoreTopMargin; }
            set { this.ignoreTopMargin = value; }
        }

        /// <summary>
        /// The continuation piece carries only the marquee direction and the enable flag; its block
        /// flag is back at its default of true.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                BlockQuoteElement blockQuoteLayoutElement = new BlockQuoteElement();
                blockQuoteLayoutElement.MarqueeDirection = MarqueeDirection;
                blockQuoteLayoutElement.MarqueeEnable = MarqueeEnable;
                return blockQuoteLayoutElement;
            }
        }

        internal override int Id
        {
            get { return 46574465; }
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
        internal override LayoutElement Split(Units.Length2 _width, Units.Length2 _height)
        {
            if (IsBlockElement)
            {
                return LayoutBlockBox(_width, _height);
            }
            else
            {
                return LayoutWithSizing(_width, _height);
            }
        }
        internal override void Draw2(Core.BelleTor.IO.ContentWriter obj, Units.Length2 xPos, Units.Length2 yPos)
        {
            if (IsBlockElement)
            {
                DrawBlock(obj, xPos, yPos);
            }
            else
            {
                DrawBox(obj, xPos, yPos);
            }
        }
        internal override void Render(Core.BelleTor.IO.ContentWriter obj, Units.Length2 xPos, Units.Length2 yPos, Graphics.BelleTor.StructureElement taggedParent, ref System.Collections.Generic.List<RelationEntry> reLayoutTagContents)
        {
            Graphics.BelleTor.StructureElement belleTorTaggedParent = null;
            // A new BlockQuotation element is created under taggedParent unless taggedParent
            // already is one and has a parent, so nested calls reuse one tag instead of stacking
            // them. A parentless taggedParent always gets a new wrapper.
            if (taggedParent.Parent == null || taggedParent.TagType != Graphics.BelleTor.StructureTagType.BlockQuotation)
            {
                belleTorTaggedParent = new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.BlockQuotation, true);
                belleTorTaggedParent.Parent = taggedParent;
            }
            else
            {
                belleTorTaggedParent = taggedParent;
            }
            // Only an unsplit element or the first piece registers its tag, keyed by this object's
            // hash code, so later pieces do not add entries.
            if (Relation == ResultKind.None || Relation == ResultKind.First)
            {
                reLayoutTagContents.Add(new RelationEntry(this.GetHashCode(), belleTorTaggedParent));
            }
            // With no lines, an empty marked-content sequence is still written and the draw order
            // advanced, so the quotation is present in the structure even without content.
            if (base.Lines == null)
            {
                obj.DocumentWriter.DrawOrder += 1;
                belleTorTaggedParent.BeginMarkedContent(obj);
                Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(obj);
            }
            if (IsBlockElement)
            {
                DrawInlineAnnotated(obj, xPos, yPos, belleTorTaggedParent, ref reLayoutTagContents);
            }
            else
            {
                DrawWithRelations(obj, xPos, yPos, belleTorTaggedParent, ref reLayoutTagContents);
            }
        }

        /// <summary>
        /// Styles and box styles are cloned, while the parent element is shared; lines are copied
        /// only when present.
        /// </summary>
        internal override LayoutElement Clone()
        {
            BlockQuoteElement bq = new BlockQuoteElement();
            bq.ParentLayoutElement = base.ParentLayoutElement;
            bq.Styles = (TextStyle)Styles.Clone();
            bq.BoxStyles = (BoxStyle)base.BoxStyles.Clone();
            bq.IsBlockElement = this.isBlockElement;

            if (Lines != null)
            {
                bq.Lines = Lines.Clone();
            }
            return bq;
        }
    }
}
