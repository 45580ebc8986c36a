/*
 * Lays out an anchor as a block box and, when it is drawn, places a link annotation over it. An
 * href that begins with '#' becomes an internal link, resolved against an HTML area. Any other
 * href becomes an external link. Split records where a named anchor lands, so internal links can
 * point to it. The target is filled in only the first time it is placed. Clone and
 * GetSplittedElement build copies for reuse and for continuation pieces.
 */
using System;
using System.Text;

namespace Layout
{
    internal class AnchorElement : BoxLayoutElement
    {
        private string href; // Href
        private LinkAnnotation linkAnnotation; // AnchorToUri
        private string anchorName; // AnchorName
        private AnchorLinkAnnotation anchorLink; // AnchorToName
        /// <summary>
        /// Area passed to the constructor; for internal links, Draw2 falls back to it only when the
        /// inherited HtmlAreaRef is null.
        /// </summary>
        private Core.BelleTor.PageElements.Html.HtmlArea htmlArea; // htmlArea

        private TextStyle styles = new TextStyle();
        internal AnchorElement() { }
        internal AnchorElement(string href, Core.BelleTor.PageElements.Html.HtmlArea htmlArea)
        {
            this.href = href;
            this.htmlArea = htmlArea;
        }

        /// <summary>
        /// The setter casts to TextStyle, so assigning any other StyleBase subtype throws
        /// InvalidCastException.
        /// </summary>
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

        internal string AnchorName
        {
            get { return this.anchorName; }
            set { this.anchorName = value; }
        }

        internal string Href
        {
            get { return this.href; }
            set { this.href = value; }
        }

        internal override int Id
        {
            get { return 1; }
        }

        internal override bool IsBlockElement
        {
            get { return true;}
        }

        /// <summary>
        /// The continuation piece carries only the marquee direction and the enable flag; its href,
        /// anchor name, area and styles stay at their defaults.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                AnchorElement anchorLayoutElement = new AnchorElement();
                anchorLayoutElement.MarqueeDirection = MarqueeDirection;
                anchorLayoutElement.MarqueeEnable = MarqueeEnable;
                return anchorLayoutElement;
            }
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
            AnchorElement consumedLayoutElement = (AnchorElement)LayoutBlockBox(_width, _height);
            // A target is positioned only once: after its HtmlAreaRef is set here, later splits of
            // the same named anchor leave its Left and Top unchanged, so the first laid-out piece
            // wins.
            if (Id == 1 && this.anchorName != null && base.HtmlAreaRef != null && base.HtmlAreaRef.AnchorNameList.Contains(this.anchorName) && ((AnchorTarget)base.HtmlAreaRef.AnchorNameList[this.anchorName]).HtmlAreaRef == null)
            {
                ((AnchorTarget)base.HtmlAreaRef.AnchorNameList[this.anchorName]).Left = this.X;
                ((AnchorTarget)base.HtmlAreaRef.AnchorNameList[this.anchorName]).Top = this.Y;
                ((AnchorTarget)base.HtmlAreaRef.AnchorNameList[this.anchorName]).HtmlAreaRef = base.HtmlAreaRef;
            }
            return consumedLayoutElement;
        }

        internal override void Draw2(Core.BelleTor.IO.ContentWriter obj, Units.Length2 xPos, Units.Length2 yPos)
        {
            DrawBlock(obj, xPos, yPos);
            if (Id == 1)
            {
                // Only the horizontal position is shifted by X before the annotation bounds are
                // computed; yPos is passed on as received.
                xPos = Units.Length2.Add(xPos, X);

                // With a null href no annotation is created, so a name-only anchor draws as a
                // plain block.
                if (this.href != null)
                {
                    // Internal link
                    if (this.href.StartsWith("#"))
                    {
                        if (base.HtmlAreaRef == null)
                        {
                            this.anchorLink = new AnchorLinkAnnotation(this.href, this.htmlArea);
                        }
                        else
                        {
                            this.anchorLink = new AnchorLinkAnnotation(this.href, base.HtmlAreaRef);
                        }
                        this.anchorLink.SetBounds(obj, (float)Units.Length2.Convert(xPos), (float)Units.Length2.Convert(yPos), this);
                    }
                    else
                    {
                        // External link
                        this.linkAnnotation = new LinkAnnotation(this.href);
                        // As in the internal branch, each Draw2 call builds a fresh annotation
                        // object and replaces the one stored by a previous call.
                        this.linkAnnotation.PlaceAnnotation(obj, (float)Units.Length2.Convert(xPos), (float)Units.Length2.Convert(yPos), this);
                    }
                }
            }
        }

        /// <summary>
        /// Styles and box styles are cloned so the copy can be restyled on its own, while the
        /// parent element and HtmlAreaRef are shared; lines are cloned only when present.
        /// </summary>
        internal override LayoutElement Clone()
        {
            AnchorElement anchor = new AnchorElement(this.href, this.htmlArea);
            anchor.ParentLayoutElement = base.ParentLayoutElement;
            anchor.Styles = (TextStyle)this.Styles.Clone();
            anchor.BoxStyles = (BoxStyle)base.BoxStyles.Clone();
            anchor.HtmlAreaRef = base.HtmlAreaRef;
            anchor.AnchorName = this.anchorName;
            anchor.Href = this.href;
            if (Lines != null)
            {
                anchor.Lines = Lines.Clone();
            }
            return anchor;
        }
    }
}
