/*
 * Reads the attributes of html root and img start tags from an HtmlTokenizer, turns an img tag
 * into an image layout element, and walks the tokens inside a body-level element. ImgTag's
 * constructor stores the img attributes in fields. ImgTagWrapper.BuildLayoutElement builds an
 * HtmlImageElement, applies the cascaded styles through the shared StyleContext, and loads the
 * picture named by Src. It then lets those attributes fill in only what the styles left unset. The
 * StyleContext is shared state throughout: its element stack, LevelAdded flag and HtmlFilePath are
 * read and changed here. BodyContentParser consumes tokens until its own end tag, or another token
 * that ends it, is reached.
 */
using System;
using App.Html.Styling;
using Graphics.BelleTor;
using Layout;
using Units;

namespace HtmlElements
{
    /// <summary>
    /// Represents the html root tag. Its id, class and inline style are read, and any other
    /// attribute goes to the base class.
    /// </summary>
    internal class HtmlRootTag : HtmlTagBase
    {
        /// <summary>
        /// Leaves every attribute unset, so a caller that wants attributes must call ReadAttributes
        /// itself.
        /// </summary>
        internal HtmlRootTag()
        {
        }
        internal HtmlRootTag(HtmlTokenizer tokenizer, StyleContext parser)
        {
            ReadAttributes(tokenizer, parser);
        }
        /// <summary>
        /// Consumes attribute tokens up to the tag end. For ID, CLASS and STYLE the first
        /// occurrence wins and later duplicates are ignored. Attributes with any other name go to
        /// the base ReadAttribute, so they are still consumed from the stream.
        /// </summary>
        internal void ReadAttributes(HtmlTokenizer tokenizer, StyleContext parser)
        {
            while (!tokenizer.IsTagEnd())
            {
                switch (tokenizer.ReadAttributeName())
                {
                    case 3407: //ID
                        if (this.ID == null) this.ID = tokenizer.ReadIdentifierValue();
                        break;
                    case 545266181: //CLASS
                        if (this.ClassRule == null) this.ClassRule = tokenizer.ReadClassList();
                        break;
                    case 144877216: //STYLE
                        if (this.InlineStyle == null)
                        {
                            string style = tokenizer.ReadAttributeValueUntilQuote();
                            // If the value reads as null, InlineStyle stays null and a later style
                            // attribute on the same tag can still set it.
                            if (style != null)
                                this.InlineStyle = new StyleEntry2(parser.ParseInline(style.ToCharArray(), 0, style.Length));
                        }
                        break;
                    default:
                        ReadAttribute(tokenizer);
                        break;
                }
            }
            // Moves the tokenizer past the closing of the start tag, so the caller resumes at the
            // element's content.
            tokenizer.SkipToTagClose();
        }

        /// <summary>
        /// Fixed hash used to identify this tag, with Name giving its text form.
        /// </summary>
        internal override int HashName { get { return 10573487; } }

        internal override string Name { get { return "html"; } }
    }

    /// <summary>
    /// Layout node that wraps a parsed ImgTag and turns it into an HtmlImageElement during layout.
    /// </summary>
    internal class ImgTagWrapper : HtmlLayoutNode
    {
        private ImgTag image;
        /// <summary>
        /// Starts false and is set to true by BuildLayoutElement only for in-flow images with
        /// display inline. Nothing in this class sets it back to false.
        /// </summary>
        private bool isContainer = false;
        internal ImgTagWrapper(ImgTag image, ElementList2 nextSibling)
            : base(nextSibling)
        {
            this.image = image;
        }

        internal ImgTagWrapper(ImgTag image)
        {
            this.image = image;
        }

        internal override HtmlTagBase HtmlTag
        {
            get { return this.image; }
        }

        internal override bool IsContainer
        {
            get { return this.isContainer; }
            set { this.isContainer = value; }
        }

        /// <summary>
        /// Applies the img presentation attributes, but only where the resolved CSS left the
        /// matching property unset, so CSS always takes precedence. Left and right alignment set
        /// Float. Top, bottom and center set a vertical alignment with a zero offset.
        /// </summary>
        private void ProcessImageAttributes(ImageElement style, BoxStyle styles)
        {
            // When alt text is present, it is copied along with Helvetica as the font for drawing
            // it.
            if (this.image.Alt != null)
            {
                style.Alt = this.image.Alt;
                style.AltTextFont = PdfFont.Helvetica;
            }
            switch (this.image.Align)
            {
                case HtmlAlignKind.Left:
                    if (!styles.IsFloatGiven)
                    {
                        styles.Float = FloatKind.Left;
                    }
                    break;
                case HtmlAlignKind.Right:
                    if (!styles.IsFloatGiven)
                    {
                        styles.Float = FloatKind.Right;
                    }
                    break;
                case HtmlAlignKind.Top:
                    if (style.VerticalAlignType == VerticalAlignKind.None)
                    {
                        style.VerticalAlignType = VerticalAlignKind.Top;
                        style.VerticalAlignValue = Length2.Zero;
                    }
                    break;
                case HtmlAlignKind.Bottom:
                    if (style.VerticalAlignType == VerticalAlignKind.None)
                    {
                        style.VerticalAlignType = VerticalAlignKind.Bottom;
                        style.VerticalAlignValue = Length2.Zero;
                    }
                    break;
                case HtmlAlignKind.Center:
                    if (style.VerticalAlignType == VerticalAlignKind.None)
                    {
                        style.VerticalAlignType = VerticalAlignKind.Middle;
                        style.VerticalAlignValue = Length2.Zero;
                    }
                    break;
            }
            // Width comes from the attribute only when CSS gave none and the attribute's numeric
            // value is nonzero. For example, width="50%" stores the point value from
            // GetValueInPoints and records Percent as the metric type.
            if (!styles.Width.HasValue)
            {
                if (this.image.Width.Value.PropertyValue != 0)
                {
                    styles.Width = new LengthWithAuto(UnitResolver.GetValueInPoints(this.image.Width)).Length;
                    styles.WidthMetricType = this.image.Width.Value.PropertyUnit;
                }
            }
            if (!styles.Height.HasValue)
            {
                // A nonzero height or height="auto" is copied as is. A height attribute that was
                // given but produced zero, such as "0" or a non-numeric word, falls to the next
                // branch instead.
                if (Length2.NotEqual(image.Height.Length, Length2.Zero) || image.Height.Auto)
                {
                    styles.Height = image.Height.Length;
                    styles.HeightMetricType = image.Height.MetricType;

                }
                else if (image.HeightGiven)
                {
                    // For example, height="0" ends up as a height of 0.75 in the unit that was
                    // parsed.
                    styles.Height = Length2.FromSingle(0.75f);
                    styles.HeightMetricType = image.Height.MetricType;
                }
            }
            if (!styles.BorderGiven)
            {
                // int.MinValue is the "no border attribute" marker set by ImgTag. A border of 0
                // still passes this check and builds a solid zero-width border.
                if (image.Border != int.MinValue)
                {
                    BorderDeclaration border = new BorderDeclaration();
                    BorderStyleValue t = new BorderStyleValue(BorderStyleKind.Solid);
                    // Builds eight entries as four style/width pairs. Every pair shares the same
                    // Solid style instance and the same width instance. For example, border="2"
                    // gives width 2 in each pair.
                    BorderWidthValue w = new BorderWidthValue(Length2.FromSingle((float)image.Border));
                    border.ArrayValues[0] = new HashedStyleEntry<BorderValueBase>(548864878, t);
                    border.ArrayValues[1] = new HashedStyleEntry<BorderValueBase>(663309508, w);
                    border.ArrayValues[2] = new HashedStyleEntry<BorderValueBase>(1274012590, t);
                    border.ArrayValues[3] = new HashedStyleEntry<BorderValueBase>(789921929, w);
                    border.ArrayValues[4] = new HashedStyleEntry<BorderValueBase>(1304279675, t);
                    border.ArrayValues[5] = new HashedStyleEntry<BorderValueBase>(1930785673, w);
                    border.ArrayValues[6] = new HashedStyleEntry<BorderValueBase>(758017896, t);
                    border.ArrayValues[7] = new HashedStyleEntry<BorderValueBase>(1656587748, w);
                    CssBorder f = new CssBorder();
                    // Turns the eight entries into the CssBorder that replaces styles.Border.
                    f.ApplyStyleEntries(border.ArrayValues);
                    styles.Border = f;
                }
            }
        }

        /// <summary>
        /// Order matters here. Push the tag, apply text styles, then copy the text colour into the
        /// border before ApplyBoxStyles runs so that call sees it. After that, resolve units, then
        /// apply the img attributes so they see the final CSS state. Returns null when display is
        /// none.
        /// </summary>
        internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
        {
            HtmlImageElement elementImage = new HtmlImageElement();
            // The tag is not pushed when the parent's Id equals this one fixed value.
            if (parent.Id != 445520207) context.PushElement((HtmlTagBase)this.image);
            context.ApplyStyles(elementImage);
            ImageElement elementStyle = (ImageElement)elementImage.Styles;
            elementImage.BoxStyles.Border.TextColor = elementStyle.TextColor;
            context.ApplyBoxStyles(elementImage);
            bool normalFlow = true;
            bool isListItem = false;
            BoxStyle styles = elementImage.BoxStyles;
            if (elementImage.BoxStyles.Display.HasValue)
            {
                switch (elementImage.BoxStyles.Display.Value)
                {
                    case DisplayKind.None:
                        // The element is discarded and the method returns null. The level cleanup
                        // below still runs.
                        elementImage = null;
                        normalFlow = false;
                        break;
                    case DisplayKind.ListItem:
                        isListItem = true;
                        break;
                }
            }
            if (normalFlow)
            {
                // The parent link is set before units are resolved, and units are resolved against
                // the parent's text style.
                elementImage.ParentLayoutElement = parent;
                //preserving marquee feature
                if (elementImage.MarqueeEnable)
                {
                    // Only an image that already has marquee enabled is touched. It then takes all
                    // three marquee settings from the parent, including whether marquee stays
                    // enabled.
                    elementImage.MarqueeDirection = parent.MarqueeDirection;
                    elementImage.MarqueeEnable = parent.MarqueeEnable;
                    elementImage.MarqueeDefaultHeight = parent.MarqueeDefaultHeight;
                }
                context.LevelAdded = false;
                try
                {
                    // Any exception from Uri or LoadImage is swallowed here, so the element is
                    // returned without a loaded image and layout continues.
                    if (this.image.Src != null)
                    {
                        bool done = false;
                        // A Src containing "base64" is loaded once with a null base path, and the
                        // path-based load below is skipped.
                        if (this.image.Src.Contains("base64"))
                        {
                            elementImage.LoadImage(context, this.image.Src, null);
                            done = true;
                        }
                        else
                        {
                            // HtmlFilePath is set only when it is still null, so the first image
                            // that resolves an absolute Src decides it for the whole context. A
                            // file Src contributes its directory, and any other URI is stored
                            // whole.
                            if (context.HtmlFilePath == null)
                            {
                                Uri uri = new Uri(this.image.Src);
                                if (uri.IsFile)
                                {
                                    context.HtmlFilePath = new Uri(System.IO.Path.GetDirectoryName(this.image.Src));
                                }
                                else
                                {
                                    context.HtmlFilePath = uri;
                                }
                            }
                        }
                        if (!done)
                        {
                            // The relative load uses BaseHtmlPath, not the HtmlFilePath value just
                            // set.
                            elementImage.LoadImage(context, this.image.Src, context.BaseHtmlPath);
                        }
                    }
                }
                catch (Exception)
                {
                }
                UnitResolver.ResolveAllUnits((TextStyle)parent.Styles, elementImage.BoxStyles, isListItem);
                if (elementImage.BoxStyles.Background.ImageUrl != null)
                {
                    // A CSS background image on the img is loaded separately through ImageCache.
                    elementImage.BackgroundImageResource = ImageCache.LoadImage(context, elementImage.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
                }
                
                ProcessImageAttributes((ImageElement)elementImage.Styles, elementImage.BoxStyles);
                // Only non-absolute, non-floated images with an explicit display of inline are
                // marked as containers. Float here already includes any value set from align by
                // ProcessImageAttributes.
                if (styles.Position != PositionKind.Absolute)
                {
                    FloatKind styleFloat = styles.Float;
                    if (styleFloat != FloatKind.Left && styleFloat != FloatKind.Right)
                    {
                        if (elementImage.BoxStyles.Display.HasValue)
                        {
                            switch (elementImage.BoxStyles.Display.Value)
                            {
                                case DisplayKind.Inline:
                                    this.isContainer = true;
                                    break;
                            }
                        }
                    }
                }
            }
            // Cleared again on the display-none path, where the earlier reset was skipped.
            context.LevelAdded = false;
            // When a level is open, the top level is removed from both stacks and the counter
            // drops by one. Each call undoes at most one level.
            if (context.StackList.LevelNumber > 0)
            {
                context.ElementStackList.Pop(context.StackList.LevelNumber, context);
                context.StackList.PopLevel(context.StackList.LevelNumber);
                context.StackList.LevelNumber--;
            }
            return elementImage;
        }
    }

    /// <summary>
    /// Holds the attributes of an img start tag as parsed from the tokenizer. The values are later
    /// read by ImgTagWrapper.
    /// </summary>
    internal class ImgTag : HtmlTagBase
    {
        private string alt;
        private string src;
        /// <summary>
        /// None means no usable align attribute has been read yet, so a later align attribute may
        /// still set it.
        /// </summary>
        private HtmlAlignKind align = HtmlAlignKind.None;
        /// <summary>
        /// Marker for "no border given". It stays in place when the border value is missing or
        /// fails to parse.
        /// </summary>
        private int border = int.MinValue;
        private LengthWithAuto height = new LengthWithAuto(Length2.FromSingle(0f));
        /// <summary>
        /// Set once a non-empty height value is read, even if that value set neither a length nor
        /// auto.
        /// </summary>
        private bool heightGiven = false;
        /// <summary>
        /// An auto unit with zero value. It resolves to zero points, and the width case checks for
        /// that to accept the first usable width attribute.
        /// </summary>
        private StyleValueHolder width = new StyleValueHolder(new LengthValue2(LengthUnit.Auto, 0f));
        internal ImgTag()
        {
        }
        /// <summary>
        /// Reads img attributes until the tag end. For each known attribute, only the first
        /// occurrence that produces a value is kept. Unrecognised attributes go to the base
        /// ReadAttribute.
        /// </summary>
        internal ImgTag(HtmlTokenizer tokenizer, StyleContext parser)
        {
            while (!tokenizer.IsTagEnd())
            {
                switch (tokenizer.ReadAttributeName())
                {
                    case 3407: //ID
                        if (this.ID == null) this.ID = tokenizer.ReadIdentifierValue();
                        break;
                    case 545266181: //CLASS
                        if (this.ClassRule == null) this.ClassRule = tokenizer.ReadClassList();
                        break;
                    case 144877216: //STYLE
                        if (InlineStyle == null)
                        {
                            string style = tokenizer.ReadAttributeValueUntilQuote();
                            if (style != null) InlineStyle = new StyleEntry2(parser.ParseInline(style.ToCharArray(), 0, style.Length));
                        }
                        break;
                    case 109057:
                        // This branch fills the alt field, keeping the first value read.
                        if (this.alt == null)
                        {
                            this.alt = tokenizer.ReadAttributeValue();
                        }
                        break;
                    case 22432:
                        // This branch fills the src field with the raw attribute value, keeping
                        // the first one read.
                        if (this.src == null)
                        {
                            this.src = tokenizer.ReadRawAttributeValue();
                        }
                        break;
                    case 623704577: //align
                        if (this.align == HtmlAlignKind.None)
                        {
                            string alignStr = tokenizer.ReadAttributeValue();
                            if (alignStr != null)
                            {
                                // Matching is case-insensitive. Both "middle" and "center" map to
                                // Center, and any other non-null word falls back to Bottom.
                                switch (alignStr.ToLower())
                                {
                                    case "top": align = HtmlAlignKind.Top; break;
                                    case "bottom": align = HtmlAlignKind.Bottom; break;
                                    case "middle": align = HtmlAlignKind.Center; break;
                                    case "center": align = HtmlAlignKind.Center; break;
                                    case "left": align = HtmlAlignKind.Left; break;
                                    case "right": align = HtmlAlignKind.Right; break;
                                    default: align = HtmlAlignKind.Bottom; break;
                                }
                            }
                        }
                        break;
                    case 148235845: //border
                        if (this.border == int.MinValue)
                        {
                            string borderStr = tokenizer.ReadAttributeValue();
                            if (borderStr != null && borderStr.Length > 0)
                            {
                                // Takes the digits before the first '%' or 'p'. For example, "2px"
                                // gives 2 and "5%" gives 5. If the marker is at index 0, as in
                                // "px", index is 0, the whole string fails to parse, and the
                                // marker value remains.
                                int index = borderStr.IndexOfAny(new char[] { '%', 'p' });
                                if (index > 0)
                                {
                                    int parsed;
                                    if (Int32.TryParse(borderStr.Substring(0, index), out parsed))
                                    {
                                        this.border = parsed;
                                    }
                                }
                                else
                                {
                                    int value;
                                    // A plain number such as "10" is parsed whole. Text that does
                                    // not parse leaves the marker, so a later border attribute can
                                    // still be read.
                                    if (Int32.TryParse(borderStr, out value))
                                    {
                                        this.border = value;
                                    }
                                }
                            }
                        }
                        break;
                    case 791474715: //height
                        if (!this.heightGiven)
                        {
                            string heightStr = tokenizer.ReadAttributeValue();
                            if (heightStr != null && heightStr.Length > 0)
                            {
                                // Values starting with a digit or a sign are parsed as lengths.
                                // The word "auto" in any case sets Auto. Any other non-empty text
                                // leaves the zero height, but still counts as given.
                                if (char.IsNumber(heightStr[0]) || heightStr.StartsWith("+") || heightStr.StartsWith("-"))
                                {
                                    LengthValue2 dimension = parser.Parser.ParseLength(heightStr);
                                    // The height is stored in points, with the parsed unit kept as
                                    // MetricType. Percent values also set the Percentage flag.
                                    this.height = new LengthWithAuto(UnitResolver.GetValueInPoints(new StyleValueHolder(dimension)));
                                    this.height.MetricType = dimension.PropertyUnit;
                                    if (dimension.PropertyUnit == LengthUnit.Percent)
                                        this.height.Percentage = true;
                                }
                                else
                                {
                                    if (heightStr.ToLower() == "auto")
                                    {
                                        this.height.Auto = true;
                                        this.height.MetricType = LengthUnit.Auto;
                                    }

                                }
                                this.heightGiven = true;
                            }
                        }
                        break;
                    case 795562982: //width
                        // Accepts a width attribute only while the current width resolves to zero
                        // points. A width that parsed to zero therefore lets a later width
                        // attribute replace it.
                        if (Length2.Equal(UnitResolver.GetValueInPoints(this.width), Length2.Zero))
                        {
                            string widthStr = tokenizer.ReadAttributeValue();
                            if (widthStr != null && widthStr.Length > 0)
                            {
                                widthStr = widthStr.ToLower();
                                this.width = new StyleValueHolder(parser.Parser.ParseLength(widthStr));
                                // Units other than pixel and percent are replaced by pixels with
                                // the same number. For example, a value parsed as 3 in another
                                // unit becomes 3 pixels.
                                if (this.width.Value.PropertyUnit != LengthUnit.Pixel)
                                {
                                    if (this.width.Value.PropertyUnit != LengthUnit.Percent)
                                    {
                                        this.width = new StyleValueHolder(new LengthValue2(LengthUnit.Pixel, this.width.Value.PropertyValue));
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        ReadAttribute(tokenizer);
                        break;
                }
            }
            // Moves the tokenizer past the closing of the img start tag.
            tokenizer.SkipToTagClose();
        }

        internal string Alt
        {
            get
            {
                return alt;
            }
            set
            {
                alt = value;
            }
        }

        internal string Src
        {
            get
            {
                return src;
            }
            set
            {
                src = value;
            }
        }

        internal HtmlAlignKind Align
        {
            get
            {
                return this.align;
            }
        }

        internal int Border
        {
            get
            {
                return this.border;
            }
        }

        internal LengthWithAuto Height
        {
            get
            {
                return height;
            }
        }

        /// <summary>
        /// True once a non-empty height attribute was read. ProcessImageAttributes uses it to tell
        /// an explicit zero from a missing height.
        /// </summary>
        internal bool HeightGiven
        {
            get
            {
                return heightGiven;
            }
        }

        internal StyleValueHolder Width
        {
            get
            {
                return this.width;
            }
        }

        /// <summary>
        /// Fixed hash used to identify the img tag.
        /// </summary>
        internal override int HashName { get { return 46415; } }

        internal override string Name { get { return "img"; } }
    }

    /// <summary>
    /// Element list that consumes the tokens inside one element, identified by the tag hash in
    /// tokenName, and stops at the token that ends that element.
    /// </summary>
    internal class BodyContentParser : ElementList
    {
        /// <summary>
        /// Hash of the tag this parser belongs to. It is compared against end-tag hashes to find
        /// where its content stops.
        /// </summary>
        private int tokenName;
        internal BodyContentParser(int tokenName)
        {
            this.tokenName = tokenName;
        }

        internal BodyContentParser(HtmlTokenizer tokenizer, ElementList2 nextSibling, StyleContext parser)
            : base(tokenizer, nextSibling, parser)
        {
            // Takes the tag hash from the tokenizer's current tag, so it must be constructed while
            // the tokenizer is still on that start tag.
            this.tokenName = tokenizer.TagName;
        }

        /// <summary>
        /// The inline tags that call Parse stop at their own end tag too.
        /// </summary>
        protected internal override void Parse()
        {
            ParseContents();
        }

        protected internal override void ParseContents()
        {
            // Reads one token per pass until the token source is empty or a token that ends this
            // element is met.
            while (!Parser.IsEmpty)
            {
                Parser.ReadNextToken();
                if (Parser.StartTag)
                {
                    // A start tag is first passed to HandleTag and then added as a child element.
                    HandleTag(Parser.TagName);
                    AddChildElement(Parser.TagName);
                }
                else if (Parser.TagClosed)
                {
                    // The element's own end tag runs HandleEndTag and ends the loop.
                    if (Parser.TagName == this.tokenName)
                    {
                        HandleEndTag(tokenName);
                        break;
                    }
                    else if (Parser.TagName == 1977)
                    {
                        // An end tag with this one hash is passed to HandleTag, as if it were a
                        // start tag, and parsing continues.
                        HandleTag(Parser.TagName);
                    }
                    else if (Parser.TagName != 11228793
                        && Parser.TagName != 3418)
                    {
                        // Any other end tag not excluded above also closes this element with its
                        // own HandleEndTag and stops. So a mismatched end tag ends the element.
                        HandleEndTag(tokenName);
                        break;
                    }
                    else
                    {
                        // The two excluded end-tag hashes stop the loop without running
                        // HandleEndTag.
                        break;
                    }
                }
                else if (Parser.TextContent)
                {
                    // Text is handled only when this element's tag hash is in TagList. Otherwise
                    // text ends parsing for this element.
                    if (TagList.ContainsHash(this.tokenName))
                    {
                        HandleText();
                        // Clears the text flag after handling, so the same text is not seen as
                        // pending on the next pass.
                        Parser.TextContent = false;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }
}
