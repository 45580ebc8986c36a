/*
 * Turns the body of div, dt, dl, em and fieldset tags into layout elements. Each tag class reads
 * its attributes from the shared HtmlTokenizer in its constructor and then skips to the end of the
 * start tag. Each container class keeps that tag and builds a content list that, in the
 * container's constructor, reads child tokens until a closing token ends it, so the tokenizer
 * moves past the whole body. Later, BuildLayoutElement pushes the tag's styles onto the
 * StyleContext and applies them to a new layout element. It then resolves font size, line height
 * and units, lays out the children, and at the end pops the style level.
 */
namespace HtmlElements
{
	using System;
    using Layout;
    using Units;
    using App.Html.Styling;
    using Core.BelleTor.PageElements.Html;

    /// <summary>
    /// Pairs a div tag with its parsed children. By the time the constructor returns, the tokenizer
    /// has moved past every token that DivContent consumed.
    /// </summary>
    class DivContainer : HtmlLayoutNode
    {
        DivElement _htmlTag;
        DivContent _content;
        /// <summary>
        /// Starts true, so the node counts as a container unless a caller clears it through the
        /// setter.
        /// </summary>
        bool _isContainer = true;

        internal DivContainer(DivElement tag, ElementList2 inlineFormatter,
           HtmlTokenizer p, StyleContext formatter)
            :
            base((ElementList2)null)
        {
            _htmlTag = tag;
            _content = new DivContent(p, inlineFormatter, formatter);
            // Parsing happens at construction, so the tokenizer must stand just after the div's
            // start tag when this container is created.
            _content.ParseTagContent();
        }

        internal override ElementList Contents
        {
            get
            {
                return _content;
            }
        }
        internal override HtmlTagBase HtmlTag
        {
            get
            {
                return _htmlTag;
            }
        }
        internal override bool IsContainer
        {
            get
            {
                return _isContainer;
            }
            set
            {
                _isContainer = value;
            }
        }

        /// <summary>
        /// Turns the tag's align attribute into a single text-align entry and pushes it as a style
        /// level of its own, keyed by the tag's hash name. It also sets LevelAdded. When Align is
        /// None nothing is pushed and LevelAdded is left unchanged.
        /// </summary>
        private void PushAlignStyle(StyleContext _formatter)
        {
            if (_htmlTag.Align != HtmlAlignKind.None)
            {
                TextAlignStyle alignStyle = new TextAlignStyle();
                // Center, Justify and Right map one to one. Left and any other value fall through
                // to Left.
                switch (_htmlTag.Align)
                {
                    case HtmlAlignKind.Center:
                        alignStyle.TextAlignValue = new TextAlignValue(TextAlignKind.Center);
                        break;
                    case HtmlAlignKind.Justify:
                        alignStyle.TextAlignValue = new TextAlignValue(TextAlignKind.Justify);
                        break;
                    case HtmlAlignKind.Right:
                        alignStyle.TextAlignValue = new TextAlignValue(TextAlignKind.Right);
                        break;
                    default:
                        alignStyle.TextAlignValue = new TextAlignValue(TextAlignKind.Left);
                        break;
                }
                // The pushed style wraps an array that holds exactly this one entry, stored under
                // a fixed key.
                StyleEntry[] entries = new StyleEntry[1];
                entries[0] = new StyleEntry(1982903832, alignStyle);
                StyleEntry2 style = new StyleEntry2(entries);
                _formatter.PushElement(HtmlTag.HashName, style);
                _formatter.LevelAdded = true;
            }
        }

        /// <summary>
        /// Builds a DivisionElement in a fixed order: align level, tag styles, text styles, box
        /// styles, a display check, font and unit resolution, background image, children, and
        /// finally the level pop. It returns null when the resolved display is None.
        /// </summary>
        internal override LayoutElement BuildLayoutElement(StyleContext _formatter,
            LayoutElement parentElement)
        {
            DivisionElement _ele = new DivisionElement();
            // The align level goes onto the context before the tag's own level, so the two are
            // pushed in that order.
            PushAlignStyle(_formatter);
            _formatter.PushElement(HtmlTag);
            _formatter.ApplyStyles(_ele);
            // This cast assumes that ApplyStyles left a TextStyle in Styles. Any other type throws
            // InvalidCastException here.
            TextStyle _style = (TextStyle)_ele.Styles;
            // The border receives the text color before ApplyBoxStyles runs, so box style
            // application starts with that color already on the border.
            _ele.BoxStyles.Border.TextColor = _style.TextColor;
            _formatter.ApplyBoxStyles(_ele);

            bool ok = true;
            bool flowRoot = false;

            // Display is nullable. When no display was resolved, none of the special cases below
            // apply.
            if (_ele.BoxStyles.Display != null)
            {
                switch (_ele.BoxStyles.Display)
                {
                    // A hidden div yields no layout element, and nothing inside the if (ok) block
                    // runs. The level pop further down still runs.
                    case DisplayKind.None:
                        _ele = null;
                        ok = false;
                        _formatter.LevelAdded = false;
                        break;

                    case DisplayKind.TableRowGroup:
                    case DisplayKind.TableHeaderGroup:
                    case DisplayKind.TableFooterGroup:
                    case DisplayKind.TableRow:
                    case DisplayKind.TableColumnGroup:
                    case DisplayKind.TableColumn:
                        // With any of these table-part display values, the div's margins are reset
                        // before units are resolved.
                        _ele.BoxStyles.Margin.Reset();
                        break;

                    case DisplayKind.Inline:
                        // An inline display is reported to ResolveAllUnits through the flowRoot
                        // flag. No other display value sets it.
                        flowRoot = true;
                        break;
                }
            }

            if (ok)
            {
                // The parent link is set before font size and line height are resolved, so those
                // steps can reach the parent element.
                _ele.ParentLayoutElement = parentElement;

                StyleResolver.AdjustFontSize(_ele);

                StyleResolver.UpdateLineHeight(_ele, _formatter);

                UnitResolver.ResolveAllUnits(_style, _ele.BoxStyles, flowRoot);

                // A background image is loaded only when the background style belongs to this
                // element and a URL is present. The URL is resolved against the context's base
                // HTML path.
                if (_ele.BoxStyles.Background.IsOwnStyle &&
                    _ele.BoxStyles.Background.ImageUrl != null)
                {
                    _ele.BackgroundImageResource = ImageCache.LoadImage(
                        _formatter, _ele.BoxStyles.Background.ImageUrl,
                        _formatter.BaseHtmlPath);
                }

                // Children are laid out last, after this element's own styles and units are final.
                LayoutContainerElement(_ele, _formatter);
            }

            // This runs on every path, hidden elements included. When the context has a level
            // above zero, the element stack and style stack entries for the current level are
            // popped, and then the level number drops by one.
            if (_formatter.StackList.LevelNumber > 0)
            {
                _formatter.ElementStackList.Pop(
                   _formatter.StackList.LevelNumber, _formatter);
                _formatter.StackList.PopLevel(_formatter.StackList.LevelNumber);

                --_formatter.StackList.LevelNumber;
            }

            return _ele;
        }
    }

    /// <summary>
    /// Reads a div start tag's attributes. It recognizes four attribute hashes and hands every
    /// other attribute to ReadAttribute.
    /// </summary>
    class DivElement : HtmlTagBase
    {
        HtmlAlignKind _align;

        /// <summary>
        /// Attributes are read until the tokenizer reports the tag end. For each recognized
        /// attribute, only the first occurrence sets its property, because later ones find the
        /// property already set. Afterwards the tokenizer is advanced to the tag close.
        /// </summary>
        internal DivElement(HtmlTokenizer p, StyleContext formatter)
        {
            while (!p.IsTagEnd())
            {
                switch (p.ReadAttributeName())
                {
                    case 3407:
                        if (this.ID == null)
                        {
                            this.ID = p.ReadIdentifierValue();
                        }
                        break;

                    case 545266181:
                        if (this.ClassRule == null)
                        {
                            this.ClassRule = p.ReadClassList();
                        }
                        break;

                    case 144877216:
                        if (this.InlineStyle == null)
                        {
                            // When the value read back is null, InlineStyle stays null, so a later
                            // attribute in this case can still set it.
                            string st = p.ReadAttributeValueUntilQuote();
                            if (st != null)
                            {
                                this.InlineStyle =
                                   new StyleEntry2(formatter.ParseInline(
                                   st.ToCharArray(), 0, st.Length));
                            }
                        }
                        break;

                    case 623704577:
                       // Every branch below sets a value other than None, so the first align
                       // attribute wins even when its value is unrecognized.
                       if (_align == HtmlAlignKind.None)
                        {
                            // The value is lowercased before matching, so "CENTER" gives Center. A
                            // missing value becomes null through the null-conditional operator and
                            // falls to the default, Left.
                            switch (p.ReadAttributeValue()?.ToLower())
                            {
                                case "left":
                                    _align = HtmlAlignKind.Left;
                                    break;
                                case "right":
                                    _align = HtmlAlignKind.Right;
                                    break;
                                case "center":
                                    _align = HtmlAlignKind.Center;
                                    break;
                                case "justify":
                                    _align = HtmlAlignKind.Justify;
                                    break;
                                default:
                                    _align = HtmlAlignKind.Left;
                                    break;
                            }
                        }
                        break;

                    default:
                        this.ReadAttribute(p);
                        break;
                }
            }
            p.SkipToTagClose();
        }

        internal HtmlAlignKind Align
        {
            get
            {
                return _align;
            }
        }

        /// <summary>
        /// DivContent compares tag hashes against this same value to find nested and closing div
        /// tags.
        /// </summary>
        internal override int HashName
        {
            get
            {
                return 95221;
            }
        }
        internal override string Name
        {
            get
            {
                return "div";
            }
        }
    }

    /// <summary>
    /// Child list of a div. It parses tokens until the first div closing token it reads.
    /// </summary>
    class DivContent : ElementList
    {
        internal DivContent(HtmlTokenizer p, ElementList2 inlineFormatter,
           StyleContext formatter) :
           base(p, inlineFormatter, formatter)
        {
        }

        /// <summary>
        /// Consumes tokens until the parser is empty or a closing token in the cases below ends the
        /// list. Start tags are handled and then added as children, and text tokens are passed to
        /// HandleText.
        /// </summary>
        internal protected override void ParseTagContent()
        {
            while (!Parser.IsEmpty)
            {
                Parser.ReadNextToken();
                if (Parser.StartTag)
                {
                    if (Parser.TagName == 95221)
                    {
                        // A nested div start raises ParentCount, which the div closing branch
                        // below lowers again.
                        ++Parser.ParentCount;
                    }

                    // HandleTag runs before AddChildElement for every start tag.
                    HandleTag(Parser.TagName);
                    AddChildElement(Parser.TagName);
                }
                else if (Parser.TagClosed)
                {
                    int hashName = Parser.TagName;

                    switch (hashName)
                    {
                        case 95221:
                            // ParentCount never drops below 1 here. Example: with a count of 2 the
                            // close brings it to 1, and a second close leaves it at 1.
                            if (Parser.ParentCount > 1)
                            {
                                --Parser.ParentCount;
                            }
                            HandleEndTag(hashName);
                            // A div closing token is handled as an end tag and then ends this
                            // list.
                            return;

                        case 1977:
                            // A closing token with this hash goes to HandleTag as if it were a
                            // start tag, and parsing carries on.
                            HandleTag(hashName);
                            continue;

                        case 3418:
                        case 11228793:
                            // Closing tokens with either of these hashes end the list at once. The
                            // token is consumed but not passed to HandleEndTag.
                            return;

                        default:
                            HandleEndTag(hashName);
                            continue;
                    }
                }
                else
                {
                    if (Parser.TextContent)
                    {
                        HandleText();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads a dt start tag's attributes in the same way as DivElement, but without an align case.
    /// </summary>
    class DefinitionTermElement : HtmlTagBase
    {
        internal DefinitionTermElement(HtmlTokenizer p, StyleContext formatter)
        {
            while (!p.IsTagEnd())
            {
                switch (p.ReadAttributeName())
                {
                    case 3407:
                        if (this.ID == null)
                        {
                            this.ID = p.ReadIdentifierValue();
                        }
                        break;

                    case 545266181:
                        if (this.ClassRule == null)
                        {
                            this.ClassRule = p.ReadClassList();
                        }
                        break;

                    case 144877216:
                        if (this.InlineStyle == null)
                        {
                            string st = p.ReadAttributeValueUntilQuote();
                            if (st != null)
                            {
                                this.InlineStyle =
                                   new StyleEntry2(formatter.ParseInline(
                                   st.ToCharArray(), 0, st.Length));
                            }
                        }
                        break;

                    default:
                        this.ReadAttribute(p);
                        break;
                }
            }
            p.SkipToTagClose();
        }

        /// <summary>
        /// DefinitionTermContent compares tag hashes against this value to stop at the next term.
        /// </summary>
        internal override int HashName
        {
            get
            {
                return 1717;
            }
        }
        internal override string Name
        {
            get
            {
                return "dt";
            }
        }
    }

    /// <summary>
    /// Pairs a dt tag with its parsed content. It also passes the enclosing list tag down, so the
    /// content can stop at that list's closing tag.
    /// </summary>
    class DefinitionTermContainer : HtmlLayoutNode
    {
        DefinitionTermElement _htmlTag;
        DefinitionTermContent _content;
        bool _isContainer = true;

        internal DefinitionTermContainer(ListTagBase parentList, DefinitionTermElement tag,
           ElementList2 inlineFormatter, HtmlTokenizer p, StyleContext formatter)
            :
            base((ElementList2)null)
        {
            _htmlTag = tag;
            // parentList may be null. In that case the content only stops on its own term tags or
            // when the tokens run out.
            _content = new DefinitionTermContent(parentList, p, inlineFormatter, formatter);
            _content.ParseTagContent();
        }

        internal override ElementList Contents
        {
            get
            {
                return _content;
            }
        }
        internal override HtmlTagBase HtmlTag
        {
            get
            {
                return _htmlTag;
            }
        }
        internal override bool IsContainer
        {
            get
            {
                return _isContainer;
            }
            set
            {
                _isContainer = value;
            }
        }

        /// <summary>
        /// Builds the dt's layout element in the same steps as the div, but without an align level
        /// or a margin reset. It returns null when the display is None.
        /// </summary>
        internal override LayoutElement BuildLayoutElement(StyleContext _formatter,
            LayoutElement parentElement)
        {
            // Inside namespace HtmlElements the bare name would resolve to the tag class declared
            // in this file, so global:: selects the Layout type.
            global::Layout.DefinitionTermElement _ele = new global::Layout.DefinitionTermElement();
            _formatter.PushElement(HtmlTag);
            _formatter.ApplyStyles(_ele);
            TextStyle _style = (TextStyle)_ele.Styles;
            _ele.BoxStyles.Border.TextColor = _style.TextColor;
            _formatter.ApplyBoxStyles(_ele);

            bool ok = true;
            bool flowRoot = false;

            if (_ele.BoxStyles.Display != null)
            {
                switch (_ele.BoxStyles.Display)
                {
                    case DisplayKind.None:
                        _ele = null;
                        ok = false;
                        _formatter.LevelAdded = false;
                        break;

                    case DisplayKind.Inline:
                        flowRoot = true;
                        break;
                }
            }

            if (ok)
            {
                _ele.ParentLayoutElement = parentElement;

                StyleResolver.AdjustFontSize(_ele);

                StyleResolver.UpdateLineHeight(_ele, _formatter);

                UnitResolver.ResolveAllUnits(_style, _ele.BoxStyles, flowRoot);

                if (_ele.BoxStyles.Background.IsOwnStyle &&
                    _ele.BoxStyles.Background.ImageUrl != null)
                {
                    _ele.BackgroundImageResource = ImageCache.LoadImage(
                        _formatter, _ele.BoxStyles.Background.ImageUrl,
                        _formatter.BaseHtmlPath);
                }

                LayoutContainerElement(_ele, _formatter);
            }

            // As in the other containers, the current style level is popped whether or not an
            // element was built.
            if (_formatter.StackList.LevelNumber > 0)
            {
                _formatter.ElementStackList.Pop(
                   _formatter.StackList.LevelNumber, _formatter);
                _formatter.StackList.PopLevel(_formatter.StackList.LevelNumber);

                --_formatter.StackList.LevelNumber;
            }

            return _ele;
        }
    }

    /// <summary>
    /// Content of one definition term. It ends before a sibling term begins and before the
    /// enclosing list closes.
    /// </summary>
    class DefinitionTermContent : ElementList
    {
        ListTagBase _parentList;

        internal DefinitionTermContent(ListTagBase parentList, HtmlTokenizer p,
           ElementList2 inlineFormatter, StyleContext formatter) :
           base(p, inlineFormatter, formatter)
        {
            _parentList = parentList;
        }

        /// <summary>
        /// Before each token the position is saved, so that tokens belonging to the caller can be
        /// put back.
        /// </summary>
        internal protected override void ParseTagContent()
        {
            while (!Parser.IsEmpty)
            {
                // The saved position lets SetPosition rewind the tokenizer to just before the
                // token that is about to be read.
                int position = Parser.Position;
                Parser.ReadNextToken();
                if (Parser.StartTag)
                {
                    // A new dt start tag, or a start tag with hash 3445, is put back and ends this
                    // term. Example: for "<dt>a<dt>b" the first term's content stops just before
                    // the second "<dt>", and the caller reads that tag.
                    if (Parser.TagName == 1717 || Parser.TagName == 3445)
                    {
                        Parser.SetPosition(position);
                        return;
                    }

                    HandleTag(Parser.TagName);
                }
                else if (Parser.TagClosed)
                {
                    // The enclosing list's closing tag is also put back, so the list itself
                    // receives it. For a dl parent this is hash 2613.
                    if (_parentList != null && _parentList.HashName == Parser.TagName)
                    {
                        Parser.SetPosition(position);
                        return;
                    }
                    // A closing tag for these two hashes is consumed rather than put back, and it
                    // ends this term.
                    if (Parser.TagName == 1717 || Parser.TagName == 3445)
                    {
                        return;
                    }
                    HandleEndTag(Parser.TagName);
                }
                else
                {
                    if (Parser.TextContent)
                    {
                        HandleText();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads a dl start tag's attributes. Its HashName is what DefinitionTermContent compares
    /// against when the term's parent is a dl.
    /// </summary>
    class DlElement : ListTagBase
    {
        internal DlElement(HtmlTokenizer p, StyleContext formatter)
        {
            while (!p.IsTagEnd())
            {
                switch (p.ReadAttributeName())
                {
                    case 3407:
                        if (this.ID == null)
                        {
                            this.ID = p.ReadIdentifierValue();
                        }
                        break;

                    case 545266181:
                        if (this.ClassRule == null)
                        {
                            this.ClassRule = p.ReadClassList();
                        }
                        break;

                    case 144877216:
                        if (this.InlineStyle == null)
                        {
                            string st = p.ReadAttributeValueUntilQuote();
                            if (st != null)
                            {
                                this.InlineStyle =
                                   new StyleEntry2(formatter.ParseInline(
                                   st.ToCharArray(), 0, st.Length));
                            }
                        }
                        break;

                    default:
                        // Unrecognized attributes are skipped with SkipAttributeValue and are not
                        // passed to ReadAttribute, unlike in the other tag classes here.
                        p.SkipAttributeValue();
                        break;
                }
            }
            p.SkipToTagClose();
        }

        internal override int HashName
        {
            get
            {
                return 2613;
            }
        }
        internal override string Name
        {
            get
            {
                return "dl";
            }
        }
    }

    /// <summary>
    /// Node for an em tag. Its children are parsed by a BodyContentParser, and it always reports
    /// itself as inline content.
    /// </summary>
    class EmphasisContainer : HtmlLayoutNode
    {
        EmphasisElement _htmlTag;
        BodyContentParser _content;
        /// <summary>
        /// This starts false, unlike the other containers in this file, so the node is not a
        /// container unless a caller sets it.
        /// </summary>
        bool _isContainer;
        /// <summary>
        /// When a caller clears this flag, BuildLayoutElement skips applying box styles.
        /// </summary>
        bool _isValidContent = true;

        internal EmphasisContainer(EmphasisElement tag, ElementList2 inlineFormatter,
           HtmlTokenizer p, StyleContext formatter)
            :
            base((ElementList2)null)
        {
            _htmlTag = tag;
            _content = new BodyContentParser(p, inlineFormatter, formatter);
            _content.ParseTagContent();
        }

        internal override ElementList Contents
        {
            get
            {
                return _content;
            }
        }
        internal override HtmlTagBase HtmlTag
        {
            get
            {
                return _htmlTag;
            }
        }
        internal override bool IsContainer
        {
            get
            {
                return _isContainer;
            }
            set
            {
                _isContainer = value;
            }
        }
        internal override bool IsInlineContent
        {
            get
            {
                return true;
            }
        }
        internal override bool IsValidContent
        {
            get
            {
                return _isValidContent;
            }
            set
            {
                _isValidContent = value;
            }
        }

        /// <summary>
        /// Builds a TextParagraphElement for the em tag. It returns null when the display is None.
        /// Otherwise it pushes an extra style level and makes the text italic before resolving
        /// units and laying out the children.
        /// </summary>
        internal override LayoutElement BuildLayoutElement(StyleContext _formatter,
            LayoutElement parentElement)
        {
            TextParagraphElement _ele = new TextParagraphElement();
            _formatter.PushElement(HtmlTag);
            _formatter.ApplyStyles(_ele);
            TextStyle _style = (TextStyle)_ele.Styles;
            _ele.BoxStyles.Border.TextColor = _style.TextColor;
            // For content marked invalid, the element's box styles are not applied.
            if (_isValidContent)
            {
                _formatter.ApplyBoxStyles(_ele);
            }

            bool ok = true;
            bool flowRoot = false;

            if (_ele.BoxStyles.Display != null)
            {
                switch (_ele.BoxStyles.Display)
                {
                    case DisplayKind.None:
                        _ele = null;
                        ok = false;
                        _formatter.LevelAdded = false;
                        break;

                    case DisplayKind.Inline:
                        flowRoot = true;
                        break;
                }
            }

            if (ok)
            {
                // This is set only when the element will be built. The hidden branch above sets it
                // to false.
                _formatter.LevelAdded = true;
                _ele.ParentLayoutElement = parentElement;

                // The element's resolved properties are pushed as a further style level, and then
                // italics are set on the text style, unless the element sets a font style of its own.
                ResourceReference properties = StyleResolver.GetElementProperties(_ele);
                StyleEntry2 fontStyle = new StyleEntry2(
                   new StyleEntry[] { new StyleEntry(6968946, properties) });
                // This second push uses the tag's hash name as its key, after the
                // PushElement(HtmlTag) call above.
                _formatter.PushElement(HtmlTag.HashName, fontStyle);
                if (_style.Font.IsDefaultFontStyle || !_ele.IsOwnStyle)
                {
                    _style.Font.Style = FontStyleKind.Italic;
                }

                StyleResolver.AdjustFontSize(_ele);

                StyleResolver.UpdateLineHeight(_ele, _formatter);

                UnitResolver.ResolveAllUnits(_style, _ele.BoxStyles, flowRoot);

                // As in the other containers, only a background image the element itself declares
                // is loaded.
                if (_ele.BoxStyles.Background.IsOwnStyle &&
                    _ele.BoxStyles.Background.ImageUrl != null)
                {
                    _ele.BackgroundImageResource = ImageCache.LoadImage(
                        _formatter, _ele.BoxStyles.Background.ImageUrl,
                        _formatter.BaseHtmlPath);
                }

                // The children are laid out with LayoutElement, not with LayoutContainerElement as
                // the other containers in this file do.
                LayoutElement(_ele, _formatter);
            }

            if (_formatter.StackList.LevelNumber > 0)
            {
                _formatter.ElementStackList.Pop(
                   _formatter.StackList.LevelNumber, _formatter);
                _formatter.StackList.PopLevel(_formatter.StackList.LevelNumber);

                --_formatter.StackList.LevelNumber;
            }

            return _ele;
        }
    }

    /// <summary>
    /// Reads an em start tag's attributes in the same way as DefinitionTermElement.
    /// </summary>
    class EmphasisElement : HtmlTagBase
    {
        internal EmphasisElement(HtmlTokenizer p, StyleContext formatter)
        {
            while (!p.IsTagEnd())
            {
                switch (p.ReadAttributeName())
                {
                    case 3407:
                        if (this.ID == null)
                        {
                            this.ID = p.ReadIdentifierValue();
                        }
                        break;

                    case 545266181:
                        if (this.ClassRule == null)
                        {
                            this.ClassRule = p.ReadClassList();
                        }
                        break;

                    case 144877216:
                        if (this.InlineStyle == null)
                        {
                            string st = p.ReadAttributeValueUntilQuote();
                            if (st != null)
                            {
                                this.InlineStyle =
                                   new StyleEntry2(formatter.ParseInline(
                                   st.ToCharArray(), 0, st.Length));
                            }
                        }
                        break;

                    default:
                        this.ReadAttribute(p);
                        break;
                }
            }
            p.SkipToTagClose();
        }

        internal override int HashName
        {
            get
            {
                return 1352;
            }
        }
        internal override string Name
        {
            get
            {
                return "em";
            }
        }
    }

    /// <summary>
    /// Node for a fieldset. Its layout adds default padding and a default border, and arranges the
    /// children into lines itself unless the fieldset is inline.
    /// </summary>
    class FieldsetContainer : HtmlLayoutNode
    {
        FieldsetElement _htmlTag;
        FieldsetContent _content;
        bool _isContainer = true;

        internal FieldsetContainer(FieldsetElement tag, ElementList2 inlineFormatter,
           HtmlTokenizer p, StyleContext formatter)
            :
            base((ElementList2)null)
        {
            _htmlTag = tag;
            _content = new FieldsetContent(p, inlineFormatter, formatter);
            _content.ParseTagContent();
        }

        internal override ElementList Contents
        {
            get
            {
                return _content;
            }
        }
        internal override HtmlTagBase HtmlTag
        {
            get
            {
                return _htmlTag;
            }
        }
        internal override bool IsContainer
        {
            get
            {
                return _isContainer;
            }
            set
            {
                _isContainer = value;
            }
        }

        /// <summary>
        /// Arranges the built children into a LineList, which it assigns to element.Lines. hlc is
        /// the line being filled and tl collects finished lines. Block containers get lines of
        /// their own. The first later child whose built Id is 622899778 is held back and put on
        /// top. Example: for children [inline A, block B, Crlf, inline C] the result is the lines
        /// [A], [B], [C], and the Crlf is removed from Contents.
        /// </summary>
        private void SetElementAttributes(BoxLayoutElement element, StyleContext _formatter)
        {
            LayoutLine hlc = null;
            LineList tl = null;
            Length2? _textIndent = ((TextStyle)element.Styles).TextIndent;
            bool headUsed = false;
            // Holds the child that is taken out of the flow and prepended as the first line.
            LayoutElement dtElement = null;
            // Set when the last element placed was floating. While it is set, the next block
            // container or line-ending element joins the current line instead of starting a new
            // one.
            bool dtUsed = false;

            // ctCount is read once and lowered by hand whenever a Crlf child is removed, so the
            // loop bound keeps pace with the list.
            int ctCount = this.Contents.Count;
            if (this.Contents != null && ctCount > 0)
            {
                // The first child is handled before the loop. A non-floated container, or an
                // absolutely positioned one, goes straight into tl as a line of its own.
                LayoutElement _ele = this.Contents[0].BuildLayoutElement(_formatter, element);
                if (_ele != null)
                {
                    hlc = new LayoutLine(_ele);
                    if (this.Contents[0].IsContainer)
                    {
                        hlc.IsContainBlockElement = true;
                        if ((_ele.BoxStyles.Position != PositionKind.Absolute)
                           && (_ele.BoxStyles.Float == FloatKind.None))
                        {
                            tl = new LineList(hlc);
                            hlc = null;
                        }
                    }
                    // When the first child already has this Id, later children with it are no
                    // longer held back.
                    if (_ele.Id == 622899778)
                    {
                        headUsed = true;
                    }
                    dtUsed = HtmlLayoutNode.IsFloatingElement(_ele);
                }

                // Stores a clear value taken from a line-ending element. It stays pending until
                // ApplyClearStyle uses it on a later element.
                ClearKind? co = null;
                for (int ii = 1; ii < ctCount; ii++)
                {
                    // At this point _ele still refers to the previously built element. A Crlf is
                    // skipped along with its index when no line is open or the previous element
                    // was absolute. When the previous element floated, only the Crlf itself is
                    // skipped.
                    if (Contents[ii].ContentID == HtmlContentKind.Crlf &&
                       (_ele != null))
                    {
                        if (hlc == null || _ele.BoxStyles.Position == PositionKind.Absolute)
                        {
                            ++ii;
                        }
                        else if (_ele.BoxStyles.Float != FloatKind.None)
                        {
                            continue;
                        }
                    }
                    // Skipping a Crlf can move ii past the end of the list. In that case nothing
                    // is built for this round.
                    if (ii < Contents.Count)
                    {
                        _ele = Contents[ii].BuildLayoutElement(_formatter, element);
                    }
                    else
                    {
                        _ele = null;
                    }

                    if (_ele != null)
                    {
                        // Only the first such element is held back. Later ones fall through and
                        // are laid out normally.
                        if (_ele.Id == 622899778 && !headUsed)
                        {
                            headUsed = true;
                            dtElement = _ele;
                            continue;
                        }
                        else if (_ele.Id == 1977)
                        {
                            if (hlc != null)
                            {
                                if (_ele.BoxStyles.Clear != null)
                                {
                                    if (_ele.BoxStyles.Clear.Value != ClearKind.None)
                                    {
                                        co = _ele.BoxStyles.Clear;
                                    }
                                }

                                if (dtUsed)
                                {
                                    hlc.Elements.Append(_ele);
                                }

                                if (tl == null)
                                {
                                    tl = new LineList(hlc);
                                }
                                else
                                {
                                    tl.AppendLine(hlc);
                                }
                            }
                            else
                            {
                                hlc = new LayoutLine(_ele);
                                if (tl == null)
                                {
                                    tl = new LineList(hlc);
                                }
                                else
                                {
                                    tl.AppendLine(hlc);
                                }
                            }
                            hlc = null;
                            dtUsed = false;
                            continue;
                        }

                        // Any pending clear value is applied before this element is placed.
                        ApplyClearStyle(_ele, ref co);

                        // An absolute child container, or one that does not float, gets a line of
                        // its own, unless it directly follows a floating element. In that case it
                        // joins that element's line.
                        if (this.Contents[ii].IsContainer &&
                           (_ele.BoxStyles.Position == PositionKind.Absolute ||
                           _ele.BoxStyles.Float == FloatKind.None))
                        {
                            if (dtUsed)
                            {
                                if (hlc != null)
                                {
                                    hlc.Elements.Append(_ele);
                                }
                                else
                                {
                                    hlc = new LayoutLine(_ele);
                                }
                            }
                            else
                            {
                                if (hlc != null)
                                {
                                    if (tl == null)
                                    {
                                        tl = new LineList(hlc);
                                    }
                                    else
                                    {
                                        tl.AppendLine(hlc);
                                    }
                                    hlc = null;
                                }
                                hlc = new LayoutLine(_ele);
                            }
                            // Lines are marked as holding a block element, except for an element
                            // with Id 1967.
                            if (_ele.Id != 1967)
                            {
                                hlc.IsContainBlockElement = true;
                            }

                            if (tl == null)
                            {
                                tl = new LineList(hlc);
                            }
                            else
                            {
                                tl.AppendLine(hlc);
                            }
                            hlc = null;
                            dtUsed = false;

                            // A Crlf right after a block line is removed from Contents for good,
                            // so a later call to this method sees the shorter list.
                            if ((ii + 1 < ctCount) &&
                            (Contents[ii + 1].ContentID == HtmlContentKind.Crlf))
                            {
                                Contents.RemoveAt(ii + 1);

                                --ctCount;
                            }
                        }
                        else
                        {
                            // All other elements are appended to the open line, or they start one.
                            // Whether they float decides how the next block is placed.
                            if (hlc != null)
                            {
                                hlc.Elements.Append(_ele);
                            }
                            else
                            {
                                hlc = new LayoutLine(_ele);
                            }
                            dtUsed = HtmlLayoutNode.IsFloatingElement(_ele);
                        }
                    }
                }

                // Any line still open is flushed after the loop.
                if (hlc != null)
                {
                    if (tl == null)
                    {
                        tl = new LineList(hlc);
                    }
                    else
                    {
                        tl.AppendLine(hlc);
                    }
                }
                // The held-back element is placed in front of every other line.
                if (dtElement != null)
                {
                    if (tl == null)
                    {
                        tl = new LineList(new LayoutLine(dtElement));
                    }
                    else
                    {
                        tl.PrependLine(new LayoutLine(dtElement));
                    }
                }

                if ((tl != null) && _textIndent.HasValue)
                {
                    // text-indent applies only to the first line, which is the held-back element's
                    // line when one exists.
                    tl.Head.Line.Indent = _textIndent.Value;
                }

                element.Lines = tl;
            }

        }

        /// <summary>
        /// Supplies default padding and a default border when the styles did not declare them. With
        /// padding partly given, each missing side is filled: left, right and bottom get 7.5 and
        /// top gets 3.75.
        /// </summary>
        private void SetEmPadding(LayoutElement ele)
        {
            if (ele.BoxStyles.PaddingGiven)
            {
                if (!ele.BoxStyles.Padding.LeftGiven)
                {
                    ele.BoxStyles.Padding.Left = Length2.FromDouble(7.5);
                }
                if (!ele.BoxStyles.Padding.RightGiven)
                {
                    ele.BoxStyles.Padding.Right = Length2.FromDouble(7.5);
                }
                if (!ele.BoxStyles.Padding.TopGiven)
                {
                    ele.BoxStyles.Padding.Top = Length2.FromDouble(3.75);
                }
                if (!ele.BoxStyles.Padding.BottomGiven)
                {
                    ele.BoxStyles.Padding.Bottom = Length2.FromDouble(7.5);
                }
            }
            else
            {
                // With no padding given at all, the whole padding comes from GetEmPaddingValues,
                // and the padding is then marked as given.
                BoxSpacing padding = new BoxSpacing();
                padding.ApplyProperties(GetEmPaddingValues().Array);
                ele.BoxStyles.Padding = padding;
                ele.BoxStyles.PaddingGiven = true;
            }

            // Without a declared border, a default inset border is built with a width of 1.5
            // points and the color string "#E3E3E3". It is marked as a default style.
            if (!ele.BoxStyles.BorderGiven)
            {
                CssBorder border = new CssBorder();
                Length2 dom_size = Length2.FromDouble(1.5);
                string color = "#E3E3E3";
                border.ApplyStyleEntries(
                   GetEmBorderSideValues(dom_size, color).ArrayValues);
                border.IsDefaultStyle = true;
                ele.BoxStyles.Border = border;
                ele.BoxStyles.BorderGiven = true;
            }
        }

        /// <summary>
        /// Builds a four-entry padding rule in points from the lengths 7.5, 3.75 and 9. The entry
        /// built from the 7.5 value is used twice, and each entry is stored under a fixed key.
        /// </summary>
        private PaddingArrayRule GetEmPaddingValues()
        {
            PaddingArrayRule array = new PaddingArrayRule();

            MetricLength top = new MetricLength(Length2.FromDouble(7.5));
            MetricLength bottom = new MetricLength(Length2.FromDouble(3.75));
            MetricLength side = new MetricLength(Length2.FromDouble(9f));

            top.MetricType = LengthUnit.Points;
            bottom.MetricType = LengthUnit.Points;
            side.MetricType = LengthUnit.Points;

            array.Array[0] = new HashedStyleEntry<MetricLength>(
               136794, bottom);
            array.Array[1] = new HashedStyleEntry<MetricLength>(
               426354259, side);
            array.Array[2] = new HashedStyleEntry<MetricLength>(
               7021096, top);
            array.Array[3] = new HashedStyleEntry<MetricLength>(
               448574430, top);

            return array;
        }

        /// <summary>
        /// Fills twelve border entries: the same style, width and color values repeated as four
        /// triples, each under its own fixed key. The width is given in points.
        /// </summary>
        private BorderDeclaration GetEmBorderSideValues(Length2 dom_size, string color)
        {
            BorderDeclaration values = new BorderDeclaration();
            BorderStyleValue style = new BorderStyleValue(BorderStyleKind.Inset);
            BorderColorValue color_value = new BorderColorValue(color);

            BorderWidthValue width = new BorderWidthValue(dom_size);
            width.MetricType = LengthUnit.Points;

            values.ArrayValues[0] = new HashedStyleEntry<BorderValueBase>(
               548864878, style);
            values.ArrayValues[1] = new HashedStyleEntry<BorderValueBase>(
               663309508, width);
            values.ArrayValues[2] = new HashedStyleEntry<BorderValueBase>(
               83960424, color_value);
            values.ArrayValues[3] = new HashedStyleEntry<BorderValueBase>(
               1274012590, style);
            values.ArrayValues[4] = new HashedStyleEntry<BorderValueBase>(
               789921929, width);
            values.ArrayValues[5] = new HashedStyleEntry<BorderValueBase>(
               704614712, color_value);
            values.ArrayValues[6] = new HashedStyleEntry<BorderValueBase>(
               1304279675, style);
            values.ArrayValues[7] = new HashedStyleEntry<BorderValueBase>(
               1930785673, width);
            values.ArrayValues[8] = new HashedStyleEntry<BorderValueBase>(
               1235296202, color_value);
            values.ArrayValues[9] = new HashedStyleEntry<BorderValueBase>(
               758017896, style);
            values.ArrayValues[10] = new HashedStyleEntry<BorderValueBase>(
               1656587748, width);
            values.ArrayValues[11] = new HashedStyleEntry<BorderValueBase>(
               10890914, color_value);

            return values;
        }
        /// <summary>
        /// Builds a BorderedBoxElement for the fieldset. It returns null when the display is None.
        /// Otherwise it adds the default padding and border, and then either arranges the children
        /// into lines or lays them out inline.
        /// </summary>
        internal override LayoutElement BuildLayoutElement(StyleContext _formatter,
            LayoutElement parentElement)
        {
            BorderedBoxElement _ele = new BorderedBoxElement();
            _formatter.PushElement(HtmlTag);
            _formatter.ApplyStyles(_ele);
            TextStyle _style = (TextStyle)_ele.Styles;
            _ele.BoxStyles.Border.TextColor = _style.TextColor;

            _formatter.ApplyBoxStyles(_ele);

            BoxStyle tempbox = _ele.BoxStyles;
            bool ok = true;
            bool flowRoot = false;

            if (tempbox.Display != null)
            {
                switch (tempbox.Display)
                {
                    case DisplayKind.None:
                        _ele = null;
                        ok = false;
                        _formatter.LevelAdded = false;
                        break;

                    case DisplayKind.Inline:
                        flowRoot = true;
                        break;
                }
            }

            if (ok)
            {
                _ele.ParentLayoutElement = parentElement;

                StyleResolver.AdjustFontSize(_ele);

                StyleResolver.UpdateLineHeight(_ele, _formatter);

                UnitResolver.ResolveAllUnits(_style, _ele.BoxStyles, flowRoot);

                if (_ele.BoxStyles.Background.IsOwnStyle &&
                    _ele.BoxStyles.Background.ImageUrl != null)
                {
                    _ele.BackgroundImageResource = ImageCache.LoadImage(
                        _formatter, _ele.BoxStyles.Background.ImageUrl,
                        _formatter.BaseHtmlPath);
                }

                // The default padding and border are added after units are resolved and before the
                // children are arranged.
                SetEmPadding(_ele);

                // Absolute and left- or right-floated fieldsets always go through
                // SetElementAttributes, whatever their display value.
                if (tempbox.Position == PositionKind.Absolute)
                {
                    SetElementAttributes(_ele, _formatter);
                }
                else
                {
                    switch (tempbox.Float)
                    {
                        case FloatKind.Left:
                        case FloatKind.Right:
                            SetElementAttributes(_ele, _formatter);
                            break;
                        default:
                            if (tempbox.Display == DisplayKind.Inline)
                            {
                                // An inline fieldset that is not floated has its top and bottom
                                // margins zeroed. Its children are laid out directly, and it is
                                // then marked as not a block element.
                                tempbox.Margin.Top = Length2.Zero;
                                tempbox.Margin.Bottom = Length2.Zero;
                                LayoutChildren(IsPreTextContent, _ele, _formatter);

                                _ele.IsBlockElement = false;
                            }
                            else
                            {
                                SetElementAttributes(_ele, _formatter);
                            }
                            break;
                    }
                }
            }

            if (_formatter.StackList.LevelNumber > 0)
            {
                _formatter.ElementStackList.Pop(
                   _formatter.StackList.LevelNumber, _formatter);
                _formatter.StackList.PopLevel(_formatter.StackList.LevelNumber);

                --_formatter.StackList.LevelNumber;
            }

            return _ele;
        }
    }

    /// <summary>
    /// Child list of a fieldset. It works like DivContent, keyed on the fieldset hash, but has no
    /// cases that end the list early without handling the end tag.
    /// </summary>
    class FieldsetContent : ElementList
    {
        internal FieldsetContent(HtmlTokenizer p, ElementList2 inlineFormatter,
           StyleContext formatter) :
           base(p, inlineFormatter, formatter)
        {
        }

        internal protected override void ParseTagContent()
        {
            while (!Parser.IsEmpty)
            {
                Parser.ReadNextToken();
                if (Parser.StartTag)
                {
                    // A nested fieldset start raises ParentCount. Its closing tag lowers the count
                    // again, but never below 1.
                    if (Parser.TagName == 899925938)
                    {
                        ++Parser.ParentCount;
                    }

                    HandleTag(Parser.TagName);
                    AddChildElement(Parser.TagName);
                }
                else if (Parser.TagClosed)
                {
                    int hashName = Parser.TagName;

                    switch (hashName)
                    {
                        case 1977:
                            HandleTag(hashName);
                            continue;

                        case 899925938:
                            if (Parser.ParentCount > 1)
                            {
                                --Parser.ParentCount;
                            }
                            HandleEndTag(hashName);
                            // The first fieldset closing token read here is handled as an end tag
                            // and ends the list.
                            return;

                        default:
                            HandleEndTag(hashName);
                            continue;
                    }
                }
                else
                {
                    if (Parser.TextContent)
                    {
                        HandleText();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads a fieldset start tag's attributes in the same way as DivElement, but without an align
    /// case.
    /// </summary>
    class FieldsetElement : HtmlTagBase
    {
        internal FieldsetElement(HtmlTokenizer p, StyleContext formatter)
        {
            while (!p.IsTagEnd())
            {
                switch (p.ReadAttributeName())
                {
                    case 3407:
                        if (this.ID == null)
                        {
                            this.ID = p.ReadIdentifierValue();
                        }
                        break;

                    case 545266181:
                        if (this.ClassRule == null)
                        {
                            this.ClassRule = p.ReadClassList();
                        }
                        break;

                    case 144877216:
                        if (this.InlineStyle == null)
                        {
                            string st = p.ReadAttributeValueUntilQuote();
                            if (st != null)
                            {
                                this.InlineStyle =
                                   new StyleEntry2(formatter.ParseInline(
                                   st.ToCharArray(), 0, st.Length));
                            }
                        }
                        break;

                    default:
                        this.ReadAttribute(p);
                        break;
                }
            }
            p.SkipToTagClose();
        }

        internal override int HashName
        {
            get
            {
                return 899925938;
            }
        }
        internal override string Name
        {
            get
            {
                return "fieldset";
            }
        }
    }
}
