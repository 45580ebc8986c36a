/*
 * Lays out and draws a container as a sized box and tags its content as a paragraph. Split always
 * uses LayoutWithSizing and Draw2 always uses DrawBox, whatever IsBlockElement holds; that flag
 * starts false and is only stored and copied. GetContinuation splits off the first word, and
 * Render wraps the drawing in a Paragraph structure element.
 */
using System.Collections.Generic;

namespace Layout
{
    internal class ContainerElement : BoxLayoutElement
    {
        private TextStyle styles = new TextStyle();
        internal override StyleBase Styles
        {
            get
            {
                return this.styles;
            }
            set
            {
                this.styles = (TextStyle)value;
            }
        }

        /// <summary>
        /// The continuation piece carries only the marquee direction and the enable flag; styles,
        /// box styles, block flag and lines are not copied.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                ContainerElement marqueeLayoutElement = new ContainerElement();
                marqueeLayoutElement.MarqueeDirection = MarqueeDirection;
                marqueeLayoutElement.MarqueeEnable = MarqueeEnable;
                return marqueeLayoutElement;
            }
        }

        private bool isBlockElement;

        internal override bool IsBlockElement
        {
            get
            {
                return this.isBlockElement;
            }
            set
            {
                this.isBlockElement = value;
            }
        }

        internal override int Id
        {
            get { return 46073; }
        }

        internal override Units.Length2 GetMaxNonBreakableContentWidth()
        {
            EnsureMaxNonBreakableWidth();
            return base.MaxNonBreakableContentWidth;
        }
        internal override void Arrange()
        {
            EnsureMaximumContentWidth();
        }
        internal override LayoutElement Split(Units.Length2 _width, Units.Length2 _height)
        {
            return LayoutWithSizing(_width, _height);
        }
        internal override void Draw2(Core.BelleTor.IO.ContentWriter obj, Units.Length2 xPos, Units.Length2 yPos)
        {
            DrawBox(obj, xPos, yPos);
        }
        internal override void Render(Core.BelleTor.IO.ContentWriter obj, Units.Length2 xPos, Units.Length2 yPos, Graphics.BelleTor.StructureElement taggedParent, ref System.Collections.Generic.List<RelationEntry> reLayoutTagContents)
        {
            Graphics.BelleTor.StructureElement belleTorTaggedParent = null;
            // A Paragraph element is created under taggedParent unless taggedParent already is a
            // Paragraph, in which case drawing adds to it instead of nesting a second one.
            if (taggedParent.TagType == null || taggedParent.TagType != Graphics.BelleTor.StructureTagType.Paragraph)
            {
                belleTorTaggedParent = new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.Paragraph, true);
                belleTorTaggedParent.Parent = taggedParent;
            }
            else
            {
                belleTorTaggedParent = taggedParent;
            }
            // Only an unsplit element or the first piece records its tag against this object's
            // hash code.
            if (Relation == ResultKind.None || Relation == ResultKind.First)
            {
                reLayoutTagContents.Add(new RelationEntry(this.GetHashCode(), belleTorTaggedParent));
            }
            DrawWithRelations(obj, xPos, yPos, belleTorTaggedParent, ref reLayoutTagContents);
        }

        /// <summary>
        /// The continuation is whatever SplitFirstWord of the base class returns.
        /// </summary>
        internal override LayoutElement GetContinuation()
        {
            return SplitFirstWord();
        }
        /// <summary>
        /// Clones styles and box styles, keeps the parent element and the block flag, and clones
        /// lines only when present.
        /// </summary>
        internal override LayoutElement Clone()
        {
            ContainerElement marquee = new ContainerElement();
            marquee.ParentLayoutElement = base.ParentLayoutElement;
            marquee.Styles = (TextStyle)Styles.Clone();
            marquee.BoxStyles = (BoxStyle)base.BoxStyles.Clone();
            marquee.IsBlockElement = IsBlockElement;
            if (Lines != null)
            {
                marquee.Lines = Lines.Clone();
            }
            return marquee;
        }
    }
}
