/*
 * Turns tokenized HTML tags into tag objects and builds layout elements for a few element kinds.
 * Each *Tag constructor reads all the attributes of one start tag from the HtmlTokenizer. It keeps
 * the first value of each attribute it knows and passes any other attribute to ReadAttribute. Each
 * *Block constructor stores its tag and at once parses its children through an ElementList
 * subclass, whose ParseContents loop decides which end tag stops it. BuildLayoutElement later
 * pushes the tag onto the StyleContext, applies styles, returns null when display is None,
 * resolves units, lays out the children and pops the style level it pushed.
 */
using System;
using Layout;
using App.Html.Styling;
using Units;
using Graphics.BelleTor;
namespace HtmlElements;
/// <summary>
/// Tag object with only the ID, class and inline style attributes that every tag here reads.
/// </summary>
internal class AddressTag : HtmlTagBase
{
    internal override int HashName => 142298369;

    internal override string Name => "address";

    /// <summary>
    /// Reads attribute names until IsTagEnd, then calls SkipToTagClose so the tokenizer ends after
    /// this start tag. Each known case stores a value only while its field is still null, so the
    /// first occurrence wins. Any unknown attribute name goes to the base ReadAttribute.
    /// </summary>
    internal AddressTag(HtmlTokenizer tokenizer, StyleContext context)
    {
        while (!tokenizer.IsTagEnd())
        {
            switch (tokenizer.ReadAttributeName())
            {
                // The case that fills ID. Once ID is set, this case reads nothing more, so a
                // repeated attribute never replaces the first value.
                case 3407:
                    if (base.ID == null)
                    {
                        base.ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (base.ClassRule == null)
                    {
                        base.ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    // The text is parsed over its whole length with the context's inline parser. A
                    // null text leaves InlineStyle null, so a later occurrence of the same
                    // attribute can still set it.
                    if (base.InlineStyle == null)
                    {
                        string text = tokenizer.ReadAttributeValueUntilQuote();
                        if (text != null)
                        {
                            base.InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
                        }
                    }
                    break;
                default:
                    ReadAttribute(tokenizer);
                    break;
            }
        }
        tokenizer.SkipToTagClose();
    }
}
/// <summary>
/// Anchor tag object. Besides the common attributes it keeps an href value and a name, and it
/// registers that name with the tokenizer's HtmlAreaRef.
/// </summary>
internal class AnchorTag : HtmlTagBase
{
    private string href;

    private string anchorName;

    internal string Href => href;

    internal string AnchorName => anchorName;

    internal override int HashName => 1;

    internal override string Name => "a";

    /// <summary>
    /// Leaves href, anchorName and all base fields unset, so Href and AnchorName return null.
    /// </summary>
    internal AnchorTag()
    {
    }

    internal AnchorTag(HtmlTokenizer tokenizer, StyleContext context)
    {
        while (!tokenizer.IsTagEnd())
        {
            switch (tokenizer.ReadAttributeName())
            {
                case 3407:
                    if (base.ID == null)
                    {
                        base.ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (base.ClassRule == null)
                    {
                        base.ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    if (base.InlineStyle == null)
                    {
                        string text = tokenizer.ReadAttributeValueUntilQuote();
                        if (text != null)
                        {
                            base.InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
                        }
                    }
                    break;
                // The href value is read with ReadAttributeValueWithEntities, a different reader
                // from the ReadAttributeValue used for the name below.
                case 13141935:
                    if (href == null)
                    {
                        href = tokenizer.ReadAttributeValueWithEntities();
                    }
                    break;
                // Unlike the other cases, a repeated name is consumed with SkipAttributeValue, so
                // only the first name is kept.
                case 2183269:
                    if (anchorName == null)
                    {
                        anchorName = tokenizer.ReadAttributeValue();
                        // The stored name always gets a leading "#". For example, the value top
                        // becomes "#top", and this prefixed form is the key used in
                        // AnchorNameList.
                        anchorName = "#" + anchorName;
                        AnchorTarget anchorTarget = new AnchorTarget();
                        // A new AnchorTarget is added only when the key is not already in the
                        // list. When two anchors share a name, the first anchor's target stays
                        // registered, but both tags still report the same prefixed AnchorName.
                        if (!tokenizer.HtmlAreaRef.AnchorNameList.Contains(anchorName))
                        {
                            tokenizer.HtmlAreaRef.AnchorNameList.Add(anchorName, anchorTarget);
                        }
                    }
                    else
                    {
                        tokenizer.SkipAttributeValue();
                    }
                    break;
                default:
                    ReadAttribute(tokenizer);
                    break;
            }
        }
        tokenizer.SkipToTagClose();
    }
}
/// <summary>
/// Layout node for "big". It builds a ContainerElement, and BodyContentParser parses its children
/// as soon as the node is built.
/// </summary>
internal class BigBlock : HtmlLayoutNode
{
    private BigTag tag;

    private BodyContentParser contents;

    /// <summary>
    /// Starts false and changes only through the IsContainer setter.
    /// </summary>
    private bool isContainer;

    /// <summary>
    /// When false, BuildLayoutElement skips ApplyBoxStyles, so the element gets only the styles
    /// from ApplyStyles.
    /// </summary>
    private bool isValidContent = true;

    internal override ElementList Contents => contents;

    internal override HtmlTagBase HtmlTag => tag;

    internal override bool IsContainer
    {
        get
        {
            return isContainer;
        }
        set
        {
            isContainer = value;
        }
    }

    internal override bool IsInlineContent => true;

    internal override bool IsValidContent
    {
        get
        {
            return isValidContent;
        }
        set
        {
            isValidContent = value;
        }
    }

    /// <summary>
    /// Children are parsed inside the constructor, so the tokenizer has moved past this element's
    /// content by the time the node exists.
    /// </summary>
    internal BigBlock(BigTag htmlTag, ElementList2 elements, HtmlTokenizer tokenizer, StyleContext context)
        : base(null)
    {
        tag = htmlTag;
        contents = new BodyContentParser(tokenizer, elements, context);
        contents.ParseContents();
    }

    /// <summary>
    /// Pushes the tag before ApplyStyles so the cascade resolves against it, decides display, then
    /// lays out. Whatever it did, it pops at most one stack level at the end.
    /// </summary>
    internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
    {
        ContainerElement element = new ContainerElement();
        context.PushElement(HtmlTag);
        context.ApplyStyles(element);
        TextStyle style = (TextStyle)element.Styles;
        // The border's text color is copied from the resolved text color before any box styles are
        // applied.
        element.BoxStyles.Border.TextColor = style.TextColor;
        if (isValidContent)
        {
            context.ApplyBoxStyles(element);
        }
        bool display = true;
        bool isInline = false;
        // Only None and Inline change the flow. Any other display kind, or no display value, takes
        // the default path with isInline false.
        if (element.BoxStyles.Display.HasValue)
        {
            switch (element.BoxStyles.Display.GetValueOrDefault())
            {
                case DisplayKind.None:
                    // With None the method returns null and clears LevelAdded. The pop at the end
                    // still runs.
                    element = null;
                    display = false;
                    context.LevelAdded = false;
                    break;
                case DisplayKind.Inline:
                    isInline = true;
                    break;
            }
        }
        if (display)
        {
            element.ParentLayoutElement = parent;
            context.LevelAdded = true;
            // Pushes a second entry set under the tag's HashName. It holds one entry keyed 6968946
            // whose value is the resource from GetElementProperties, and it is pushed after
            // LevelAdded is set and before the font size is adjusted.
            ResourceReference resource = StyleResolver.GetElementProperties(element);
            StyleEntry2 attributes = new StyleEntry2(new StyleEntry[1]
            {
                new StyleEntry(6968946, resource)
            });
            context.PushElement(HtmlTag.HashName, attributes);
            StyleResolver.AdjustFontSize(element);
            StyleResolver.UpdateLineHeight(element, context);
            // Units are resolved after the font size and line height are adjusted, using the
            // isInline flag from the display check.
            UnitResolver.ResolveAllUnits(style, element.BoxStyles, isInline);
            // A background image is loaded only when the styles supplied a URL. The URL is
            // resolved against BaseHtmlPath.
            if (element.BoxStyles.Background.ImageUrl != null)
            {
                element.BackgroundImageResource = ImageCache.LoadImage(context, element.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
            }
            LayoutElement(element, context);
        }
        // When LevelNumber is positive, this pops that level's elements, then the level itself,
        // then decrements the counter. At zero nothing is popped.
        if (context.StackList.LevelNumber > 0)
        {
            context.ElementStackList.Pop(context.StackList.LevelNumber, context);
            context.StackList.PopLevel(context.StackList.LevelNumber);
            context.StackList.LevelNumber--;
        }
        return element;
    }
}
/// <summary>
/// "big" tag object. Its constructor uses the same attribute loop as AddressTag, with no extra
/// attributes.
/// </summary>
internal class BigTag : HtmlTagBase
{
    internal override int HashName => 46073;

    internal override string Name => "big";

    internal BigTag(HtmlTokenizer tokenizer, StyleContext context)
    {
        while (!tokenizer.IsTagEnd())
        {
            switch (tokenizer.ReadAttributeName())
            {
                case 3407:
                    if (base.ID == null)
                    {
                        base.ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (base.ClassRule == null)
                    {
                        base.ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    if (base.InlineStyle == null)
                    {
                        string text = tokenizer.ReadAttributeValueUntilQuote();
                        if (text != null)
                        {
                            base.InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
                        }
                    }
                    break;
                default:
                    ReadAttribute(tokenizer);
                    break;
            }
        }
        tokenizer.SkipToTagClose();
    }
}
/// <summary>
/// Layout node for blockquote. BlockquoteContent parses its children at construction, and
/// IsContainer starts true.
/// </summary>
internal class BlockquoteBlock : HtmlLayoutNode
{
    private BlockquoteTag tag;

    private BlockquoteContent contents;

    private bool isContainer = true;

    internal override ElementList Contents => contents;

    internal override HtmlTagBase HtmlTag => tag;

    internal override bool IsContainer
    {
        get
        {
            return isContainer;
        }
        set
        {
            isContainer = value;
        }
    }

    internal BlockquoteBlock(BlockquoteTag htmlTag, ElementList2 elements, HtmlTokenizer tokenizer, StyleContext context)
        : base(null)
    {
        tag = htmlTag;
        contents = new BlockquoteContent(tokenizer, elements, context);
        contents.ParseContents();
    }

    /// <summary>
    /// Differs from BigBlock in four ways: box styles are always applied, no extra entry set is
    /// pushed, heading margin defaults apply, and layout goes through LayoutContainerElement.
    /// </summary>
    internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
    {
        BlockQuoteElement element = new BlockQuoteElement();
        context.PushElement(HtmlTag);
        context.ApplyStyles(element);
        TextStyle style = (TextStyle)element.Styles;
        element.BoxStyles.Border.TextColor = style.TextColor;
        context.ApplyBoxStyles(element);
        bool display = true;
        bool isInline = false;
        if (element.BoxStyles.Display.HasValue)
        {
            switch (element.BoxStyles.Display.GetValueOrDefault())
            {
                case DisplayKind.None:
                    element = null;
                    display = false;
                    context.LevelAdded = false;
                    break;
                case DisplayKind.Inline:
                    isInline = true;
                    break;
            }
        }
        if (display)
        {
            element.ParentLayoutElement = parent;
            StyleResolver.AdjustFontSize(element);
            StyleResolver.UpdateLineHeight(element, context);
            // Styles are read again after the font size and line height adjustments, and this read
            // is what gets passed to ResolveAllUnits.
            TextStyle style2 = (TextStyle)element.Styles;
            if (!isInline)
            {
                // Margin defaults keyed by element.Id apply only when display is not Inline, and
                // before units are resolved.
                element.BoxStyles.Margin.ApplyHeadingDefaults(element.Id);
            }
            UnitResolver.ResolveAllUnits(style2, element.BoxStyles, isInline);
            if (element.BoxStyles.Background.ImageUrl != null)
            {
                element.BackgroundImageResource = ImageCache.LoadImage(context, element.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
            }
            LayoutContainerElement(element, context);
        }
        if (context.StackList.LevelNumber > 0)
        {
            context.ElementStackList.Pop(context.StackList.LevelNumber, context);
            context.StackList.PopLevel(context.StackList.LevelNumber);
            context.StackList.LevelNumber--;
        }
        return element;
    }
}
/// <summary>
/// Child parser for blockquote. It tracks nested blockquotes with the parser's ParentCount and
/// stops on the first end tag it does not treat specially.
/// </summary>
internal class BlockquoteContent : ElementList
{
    protected internal override void ParseContents()
    {
        // Runs until the parser is empty, unless an end tag returns earlier.
        while (!base.Parser.IsEmpty)
        {
            base.Parser.ReadNextToken();
            if (base.Parser.StartTag)
            {
                // A nested start tag equal to BlockquoteTag.HashName raises ParentCount before the
                // tag is handled.
                if (base.Parser.TagName == 46574465)
                {
                    base.Parser.ParentCount++;
                }
                // Each start tag is first handled, then added as a child under the same tag name.
                HandleTag(base.Parser.TagName);
                AddChildElement(base.Parser.TagName);
            }
            else if (base.Parser.TagClosed)
            {
                switch (base.Parser.TagName)
                {
                    // Closing blockquote. When ParentCount is 1 it stays 1. Otherwise it is
                    // decremented, so 3 becomes 2. In both cases HandleEndTag runs and this
                    // content's parsing returns.
                    case 46574465:
                        if (base.Parser.ParentCount == 1)
                        {
                            HandleEndTag(base.Parser.TagName);
                            return;
                        }
                        base.Parser.ParentCount--;
                        HandleEndTag(base.Parser.TagName);
                        return;
                    // These two end tags (the second equals BodyTag.HashName) end parsing without
                    // HandleEndTag being called.
                    case 3418:
                    case 11228793:
                        return;
                    // 1977 is LineBreakTag's default hash. Its end tag goes to HandleTag like a
                    // start tag, and the loop continues.
                    case 1977:
                        HandleTag(base.Parser.TagName);
                        continue;
                    // Any other end tag is handled and also ends this content. BodyContent does
                    // the opposite and keeps reading.
                    default:
                        HandleEndTag(base.Parser.TagName);
                        return;
                }
            }
            else if (base.Parser.TextContent)
            {
                // Text tokens are passed to HandleText. Token kinds that match none of the three
                // flags are skipped.
                HandleText();
            }
        }
    }

    internal BlockquoteContent(HtmlTokenizer tokenizer, ElementList2 elements, StyleContext context)
        : base(tokenizer, elements, context)
    {
    }
}
internal class BlockquoteTag : HtmlTagBase
{
    internal override int HashName => 46574465;

    internal override string Name => "blockquote";

    internal BlockquoteTag(HtmlTokenizer tokenizer, StyleContext context)
    {
        while (!tokenizer.IsTagEnd())
        {
            switch (tokenizer.ReadAttributeName())
            {
                case 3407:
                    if (base.ID == null)
                    {
                        base.ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (base.ClassRule == null)
                    {
                        base.ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    if (base.InlineStyle == null)
                    {
                        string text = tokenizer.ReadAttributeValueUntilQuote();
                        if (text != null)
                        {
                            base.InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
                        }
                    }
                    break;
                default:
                    ReadAttribute(tokenizer);
                    break;
            }
        }
        tokenizer.SkipToTagClose();
    }
}
/// <summary>
/// Layout node for body. It can push the body's presentational attributes and an optional top-level
/// tag before its own styles.
/// </summary>
internal class BodyBlock : HtmlLayoutNode
{
    private BodyTag tag;

    private BodyContent contents;

    private HtmlRootTag topLevelHtmlTag;

    internal override ElementList Contents => contents;

    internal override HtmlTagBase HtmlTag => tag;

    internal override bool IsContainer => true;

    /// <summary>
    /// Write-only. When it is set, BuildLayoutElement pushes this tag before anything from the
    /// body.
    /// </summary>
    internal HtmlRootTag TopLevelHtmlTag
    {
        set
        {
            topLevelHtmlTag = value;
        }
    }

    /// <summary>
    /// Builds an empty BodyTag and BodyContent without reading any tokens.
    /// </summary>
    internal BodyBlock()
        : base(null)
    {
        tag = new BodyTag();
        contents = new BodyContent();
    }

    internal BodyBlock(BodyTag htmlTag, ElementList2 elements, HtmlTokenizer tokenizer, StyleContext context)
        : base(null)
    {
        tag = htmlTag;
        contents = new BodyContent(tokenizer, elements, context);
        // Body is assigned before ParseContents runs.
        contents.Body = tag;
        contents.ParseContents();
    }

    /// <summary>
    /// Turns the body's text color, header/footer alignment and background attributes into one
    /// pushed entry set. Nothing is pushed when none of them is present.
    /// </summary>
    private void PushBodyAttributes(StyleContext context)
    {
        int count = 0;
        BackgroundRule backgroundRule = null;
        ColorAttribute colorAttribute = null;
        TextAlignStyle textAlignStyle = null;
        if (tag.TextColor != null)
        {
            colorAttribute = new ColorAttribute();
            colorAttribute.Value = new ColorValue(tag.TextColor);
            count++;
        }
        if (tag.HeaderFooterTextAlign != TextAlignKind.NotSet)
        {
            textAlignStyle = new TextAlignStyle();
            textAlignStyle.TextAlignValue = new TextAlignValue(tag.HeaderFooterTextAlign);
            count++;
        }
        // Built when either background attribute is present. Both values are passed as they are,
        // so one of them may be null. Repeat Off, attachment Stretch and a LeftTop position with
        // zero point offsets are always added.
        if (tag.BgColor != null || tag.Background != null)
        {
            HashedStyleEntry<BackgroundValueBase>[] entries = new HashedStyleEntry<BackgroundValueBase>[5]
            {
                new HashedStyleEntry<BackgroundValueBase>(510035525, new BackgroundColorValue(tag.BgColor)),
                new HashedStyleEntry<BackgroundValueBase>(137106767, new BackgroundImageValue(tag.Background)),
                new HashedStyleEntry<BackgroundValueBase>(19010090, new BackgroundRepeatValue(BackgroundRepeatKind.Off)),
                new HashedStyleEntry<BackgroundValueBase>(808234079, new BackgroundAttachmentValue(BackgroundAttachmentKind.Stretch)),
                new HashedStyleEntry<BackgroundValueBase>(440052479, new BackgroundPositionValue(BackgroundPositionKind.LeftTop, Length2.Zero, LengthUnit.Points, Length2.Zero, LengthUnit.Points))
            };
            backgroundRule = new BackgroundRule();
            backgroundRule.BackgroundArray = entries;
            count++;
        }
        // The array holds exactly count entries, in a fixed order: background, then color, then
        // text align. For example, with only TextColor and BgColor set, count is 2, slot 0 holds
        // the background rule and slot 1 holds the color.
        if (count > 0)
        {
            StyleEntry[] attributes = new StyleEntry[count];
            int index = 0;
            if (backgroundRule != null)
            {
                attributes[index] = new StyleEntry(1617181893, backgroundRule);
                index++;
            }
            if (colorAttribute != null)
            {
                attributes[index] = new StyleEntry(510035525, colorAttribute);
                index++;
            }
            if (textAlignStyle != null)
            {
                attributes[index] = new StyleEntry(1982903832, textAlignStyle);
                index++;
            }
            StyleEntry2 styleEntries = new StyleEntry2(attributes);
            context.PushElement(HtmlTag.HashName, styleEntries);
            // LevelAdded is set only when something was pushed.
            context.LevelAdded = true;
        }
    }

    internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
    {
        BodyLayoutElement element = new BodyLayoutElement();
        // The body element always gets index 1.
        element.Index = 1;
        element.ParentLayoutElement = parent;
        if (topLevelHtmlTag != null)
        {
            context.PushElement(topLevelHtmlTag);
        }
        // LevelAdded is cleared here, after the top-level push, so PushBodyAttributes alone
        // decides whether it is true.
        context.LevelAdded = false;
        PushBodyAttributes(context);
        // Assigned after the body attributes are pushed and before the body tag itself is pushed.
        element.StyleSheetForHeaderFooter = context;
        context.PushElement(HtmlTag);
        context.ApplyStyles(element);
        TextStyle style = (TextStyle)element.Styles;
        element.BoxStyles.Border.TextColor = style.TextColor;
        context.ApplyBoxStyles(element);
        bool display = true;
        bool isInline = false;
        if (element.BoxStyles.Display.HasValue)
        {
            switch (element.BoxStyles.Display.GetValueOrDefault())
            {
                case DisplayKind.None:
                    element = null;
                    display = false;
                    context.LevelAdded = false;
                    break;
                case DisplayKind.Inline:
                    isInline = true;
                    break;
            }
        }
        if (display)
        {
            StyleResolver.AdjustFontSize(element);
            StyleResolver.UpdateLineHeight(element, context);
            UnitResolver.ResolveAllUnits(style, element.BoxStyles, isInline);
            if (element.BoxStyles.Background.ImageUrl != null)
            {
                element.BackgroundImageResource = ImageCache.LoadImage(context, element.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
            }
            else if (tag.Background != null)
            {
                element.BackgroundImageResource = ImageCache.LoadImage(context, tag.Background, context.BaseHtmlPath);
            }
            // A resolved font size of zero falls back to 12.
            if (Length2.Equal(style.Font.FontSize, Length2.Zero))
            {
                style.Font.FontSize = Length2.FromSingle(12f);
            }
            // The body lays out its children through LayoutInlineChildren, not through
            // LayoutElement or LayoutContainerElement.
            LayoutInlineChildren(element, context);
        }
        // Pops the current level without the LevelNumber > 0 check the other blocks use, and does
        // not decrement LevelNumber.
        context.ElementStackList.Pop(context.StackList.LevelNumber, context);
        context.StackList.PopLevel(context.StackList.LevelNumber);
        return element;
    }
}
/// <summary>
/// Child parser for body. It reads until the body's own end tag or the end of input.
/// </summary>
internal class BodyContent : ElementList
{
    private BodyTag body;

    /// <summary>
    /// The body tag whose content this is.
    /// </summary>
    internal BodyTag Body
    {
        get
        {
            return body;
        }
        set
        {
            body = value;
        }
    }

    /// <summary>
    /// Other end tags do not stop the loop, so stray closing tags inside the body are handled and
    /// parsing goes on.
    /// </summary>
    protected internal override void ParseContents()
    {
        while (!base.Parser.IsEmpty)
        {
            base.Parser.ReadNextToken();
            if (base.Parser.StartTag)
            {
                HandleTag(base.Parser.TagName);
                AddChildElement(base.Parser.TagName);
            }
            else if (base.Parser.TagClosed)
            {
                switch (base.Parser.TagName)
                {
                    // Equal to BodyTag.HashName: the body's end tag ends parsing without
                    // HandleEndTag being called.
                    case 11228793:
                        return;
                    // An end tag with LineBreakTag's default hash is handled as a tag, and the
                    // loop continues.
                    case 1977:
                        HandleTag(base.Parser.TagName);
                        continue;
                }
                // Reached by every other end tag, which is handled before the loop resumes.
                HandleEndTag(base.Parser.TagName);
            }
            else if (base.Parser.TextContent)
            {
                HandleText();
            }
        }
    }

    internal BodyContent()
    {
    }

    internal BodyContent(HtmlTokenizer tokenizer, ElementList2 elements, StyleContext context)
        : base(tokenizer, elements, context)
    {
    }
}
/// <summary>
/// Body tag object. It keeps three presentational values read as raw strings, plus an alignment
/// that only code sets.
/// </summary>
internal class BodyTag : HtmlTagBase
{
    private string bgColor;

    private string textColor;

    private string background;

    /// <summary>
    /// NotSet means PushBodyAttributes adds no text-align entry. No attribute fills it; only the
    /// setter does.
    /// </summary>
    private TextAlignKind headerFooterTextAlign;

    internal string BgColor => bgColor;

    internal string TextColor => textColor;

    internal string Background => background;

    internal TextAlignKind HeaderFooterTextAlign
    {
        get
        {
            return headerFooterTextAlign;
        }
        set
        {
            headerFooterTextAlign = value;
        }
    }

    internal override int HashName => 11228793;

    internal override string Name => "body";

    internal BodyTag()
    {
        headerFooterTextAlign = TextAlignKind.NotSet;
    }

    /// <summary>
    /// The alignment is set to NotSet before parsing, to match the parameterless constructor.
    /// </summary>
    internal BodyTag(HtmlTokenizer tokenizer, StyleContext context)
    {
        headerFooterTextAlign = TextAlignKind.NotSet;
        ParseAttributes(tokenizer, context);
    }

    /// <summary>
    /// The attribute loop of AddressTag plus three cases, each keeping its first value.
    /// </summary>
    internal void ParseAttributes(HtmlTokenizer tokenizer, StyleContext context)
    {
        while (!tokenizer.IsTagEnd())
        {
            switch (tokenizer.ReadAttributeName())
            {
                case 3407:
                    if (base.ID == null)
                    {
                        base.ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (base.ClassRule == null)
                    {
                        base.ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    if (base.InlineStyle == null)
                    {
                        string text = tokenizer.ReadAttributeValueUntilQuote();
                        if (text != null)
                        {
                            base.InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
                        }
                    }
                    break;
                case 677666251:
                    if (bgColor == null)
                    {
                        bgColor = tokenizer.ReadAttributeValue();
                    }
                    break;
                case 6898202:
                    if (textColor == null)
                    {
                        textColor = tokenizer.ReadAttributeValue();
                    }
                    break;
                case 1617181893:
                    if (background == null)
                    {
                        // The background value uses ReadRawAttributeValue, unlike the two color
                        // values.
                        background = tokenizer.ReadRawAttributeValue();
                    }
                    break;
                default:
                    ReadAttribute(tokenizer);
                    break;
            }
        }
        tokenizer.SkipToTagClose();
    }
}
/// <summary>
/// Layout node for "b", built as a ParagraphLayoutElement. Otherwise it follows BigBlock's
/// BuildLayoutElement, including the extra entry set keyed 6968946.
/// </summary>
internal class BoldBlock : HtmlLayoutNode
{
    private BoldTag tag;

    private BodyContentParser contents;

    private bool isContainer;

    private bool isValidContent = true;

    internal override ElementList Contents => contents;

    internal override HtmlTagBase HtmlTag => tag;

    internal override bool IsContainer
    {
        get
        {
            return isContainer;
        }
        set
        {
            isContainer = value;
        }
    }

    internal override bool IsInlineContent => true;

    internal override bool IsValidContent
    {
        get
        {
            return isValidContent;
        }
        set
        {
            isValidContent = value;
        }
    }

    internal BoldBlock(BoldTag htmlTag, ElementList2 elements, HtmlTokenizer tokenizer, StyleContext context)
        : base(null)
    {
        tag = htmlTag;
        contents = new BodyContentParser(tokenizer, elements, context);
        contents.ParseContents();
    }

    /// <summary>
    /// Sets LevelAdded before ParentLayoutElement, and pushes the extra entry set before the font
    /// size and line height are adjusted.
    /// </summary>
    internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
    {
        ParagraphLayoutElement element = new ParagraphLayoutElement();
        context.PushElement(HtmlTag);
        context.ApplyStyles(element);
        TextStyle style = (TextStyle)element.Styles;
        element.BoxStyles.Border.TextColor = style.TextColor;
        if (isValidContent)
        {
            context.ApplyBoxStyles(element);
        }
        bool display = true;
        bool isInline = false;
        if (element.BoxStyles.Display.HasValue)
        {
            switch (element.BoxStyles.Display.GetValueOrDefault())
            {
                case DisplayKind.None:
                    element = null;
                    display = false;
                    context.LevelAdded = false;
                    break;
                case DisplayKind.Inline:
                    isInline = true;
                    break;
            }
        }
        if (display)
        {
            context.LevelAdded = true;
            element.ParentLayoutElement = parent;
            ResourceReference resource = StyleResolver.GetElementProperties(element);
            StyleEntry2 attributes = new StyleEntry2(new StyleEntry[1]
            {
                new StyleEntry(6968946, resource)
            });
            context.PushElement(HtmlTag.HashName, attributes);
            StyleResolver.AdjustFontSize(element);
            StyleResolver.UpdateLineHeight(element, context);
            UnitResolver.ResolveAllUnits(style, element.BoxStyles, isInline);
            if (element.BoxStyles.Background.ImageUrl != null)
            {
                element.BackgroundImageResource = ImageCache.LoadImage(context, element.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
            }
            LayoutElement(element, context);
        }
        if (context.StackList.LevelNumber > 0)
        {
            context.ElementStackList.Pop(context.StackList.LevelNumber, context);
            context.StackList.PopLevel(context.StackList.LevelNumber);
            context.StackList.LevelNumber--;
        }
        return element;
    }
}
/// <summary>
/// Layout node for br. It has no child content and produces a TextElement with a single line.
/// </summary>
internal class LineBreakBlock : HtmlLayoutNode
{
    private LineBreakTag tag;

    internal override HtmlTagBase HtmlTag => tag;

    /// <summary>
    /// Leaves tag null, so HtmlTag returns null for a node built this way.
    /// </summary>
    internal LineBreakBlock()
        : base(null)
    {
    }

    internal LineBreakBlock(LineBreakTag htmlTag)
        : base(null)
    {
        tag = htmlTag;
    }

    internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
    {
        TextElement element = new TextElement();
        // The parent is attached before any styles are pushed, unlike the other blocks here.
        element.ParentLayoutElement = parent;
        context.PushElement(HtmlTag);
        context.ApplyStyles(element);
        context.ApplyBoxStyles(element);
        // LevelAdded is cleared after the styles are applied, so this node never marks a level as
        // added.
        context.LevelAdded = false;
        bool isInline = false;
        bool display = true;
        if (element.BoxStyles.Display.HasValue)
        {
            switch (element.BoxStyles.Display.GetValueOrDefault())
            {
                case DisplayKind.None:
                    element = null;
                    display = false;
                    context.LevelAdded = false;
                    break;
                case DisplayKind.Inline:
                    isInline = true;
                    break;
            }
        }
        if (display)
        {
            StyleResolver.AdjustFontSize(element);
            StyleResolver.UpdateLineHeight(element, context);
            UnitResolver.ResolveAllUnits((TextStyle)element.Styles, element.BoxStyles, isInline);
            // The line list holds one LayoutLine built from null, which gives the break its line.
            element.Lines = new LineList(new LayoutLine(null));
        }
        if (context.StackList.LevelNumber > 0)
        {
            context.ElementStackList.Pop(context.StackList.LevelNumber, context);
            context.StackList.PopLevel(context.StackList.LevelNumber);
            context.StackList.LevelNumber--;
        }
        return element;
    }
}
/// <summary>
/// br tag object whose hash can be overridden.
/// </summary>
internal class LineBreakTag : HtmlTagBase
{
    /// <summary>
    /// Defaults to 1977, the value the content parsers handle as a tag even on an end tag.
    /// </summary>
    private int hashName = 1977;

    internal override int HashName => hashName;

    internal override string Name => "br";

    /// <summary>
    /// Sets HashName to any given value and leaves all attributes unset.
    /// </summary>
    internal LineBreakTag(int tagHash)
    {
        hashName = tagHash;
    }

    internal LineBreakTag(HtmlTokenizer tokenizer, StyleContext context)
    {
        while (!tokenizer.IsTagEnd())
        {
            switch (tokenizer.ReadAttributeName())
            {
                case 3407:
                    if (base.ID == null)
                    {
                        base.ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (base.ClassRule == null)
                    {
                        base.ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    if (base.InlineStyle == null)
                    {
                        string text = tokenizer.ReadAttributeValueUntilQuote();
                        if (text != null)
                        {
                            base.InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
                        }
                    }
                    break;
                default:
                    ReadAttribute(tokenizer);
                    break;
            }
        }
        tokenizer.SkipToTagClose();
    }
}
/// <summary>
/// "b" tag object. Its constructor uses the same attribute loop as AddressTag.
/// </summary>
internal class BoldTag : HtmlTagBase
{
    internal override int HashName => 57;

    internal override string Name => "b";

    internal BoldTag(HtmlTokenizer tokenizer, StyleContext context)
    {
        while (!tokenizer.IsTagEnd())
        {
            switch (tokenizer.ReadAttributeName())
            {
                case 3407:
                    if (base.ID == null)
                    {
                        base.ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (base.ClassRule == null)
                    {
                        base.ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    if (base.InlineStyle == null)
                    {
                        string text = tokenizer.ReadAttributeValueUntilQuote();
                        if (text != null)
                        {
                            base.InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
                        }
                    }
                    break;
                default:
                    ReadAttribute(tokenizer);
                    break;
            }
        }
        tokenizer.SkipToTagClose();
    }
}
/// <summary>
/// Layout node for a button. ButtonContent parses its children at construction, and default
/// padding, border, background and margins are applied after units are resolved.
/// </summary>
internal class ButtonBlock : HtmlLayoutNode
{
    private ButtonTag tag;

    private ButtonContent contents;

    private bool isContainer;

    internal override ElementList Contents => contents;

    internal override HtmlTagBase HtmlTag => tag;

    internal override bool IsContainer
    {
        get
        {
            return isContainer;
        }
        set
        {
            isContainer = value;
        }
    }

    internal ButtonBlock(ButtonTag htmlTag, ElementList2 elements, HtmlTokenizer tokenizer, StyleContext context)
        : base(null)
    {
        tag = htmlTag;
        contents = new ButtonContent(tokenizer, elements, context);
        contents.ParseContents();
    }

    /// <summary>
    /// Fills in every part of the button's box that was not set. Padding comes first, then the
    /// border, which also widens the padding, then the background color, then the margins.
    /// </summary>
    internal static void ApplyDefaultButtonStyle(BoxLayoutElement button)
    {
        // When some padding was given, only the missing sides are filled: 6 horizontally and 0.75
        // vertically. No unit type is set on this path.
        if (button.BoxStyles.PaddingGiven)
        {
            if (!button.BoxStyles.Padding.LeftGiven)
            {
                button.BoxStyles.Padding.Left = Length2.FromSingle(6f);
            }
            if (!button.BoxStyles.Padding.RightGiven)
            {
                button.BoxStyles.Padding.Right = Length2.FromSingle(6f);
            }
            if (!button.BoxStyles.Padding.TopGiven)
            {
                button.BoxStyles.Padding.Top = Length2.FromSingle(0.75f);
            }
            if (!button.BoxStyles.Padding.BottomGiven)
            {
                button.BoxStyles.Padding.Bottom = Length2.FromSingle(0.75f);
            }
        }
        else
        {
            // With no padding at all, a new BoxSpacing comes from CreateDefaultPadding in points
            // and is marked as given.
            BoxSpacing padding = new BoxSpacing();
            padding.ApplyProperties(CreateDefaultPadding().Array);
            button.BoxStyles.Padding = padding;
            button.BoxStyles.PaddingGiven = true;
        }
        // Without a border, a 0.75 solid #707070 border marked as the default style is added, and
        // each padding side grows by 0.75. For example, with no padding given, left goes from 6 to
        // 6.75 and top from 0.75 to 1.5.
        if (!button.BoxStyles.BorderGiven)
        {
            CssBorder border = new CssBorder();
            Length2 width = Length2.FromSingle(0.75f);
            string borderColor = "#707070";
            border.ApplyStyleEntries(CreateDefaultBorder(width, borderColor).ArrayValues);
            border.IsDefaultStyle = true;
            button.BoxStyles.Border = border;
            button.BoxStyles.BorderGiven = true;
            button.BoxStyles.Padding.Top = Length2.Add(button.BoxStyles.Padding.Top, Length2.FromSingle(0.75f));
            button.BoxStyles.Padding.Bottom = Length2.Add(button.BoxStyles.Padding.Bottom, Length2.FromSingle(0.75f));
            button.BoxStyles.Padding.Right = Length2.Add(button.BoxStyles.Padding.Right, Length2.FromSingle(0.75f));
            button.BoxStyles.Padding.Left = Length2.Add(button.BoxStyles.Padding.Left, Length2.FromSingle(0.75f));
        }

        string color = "#D8D8D8";
        ApplyBackgroundColor(color, button);
        ApplyDefaultMargins(button);
    }

    /// <summary>
    /// Each margin side still at its default becomes 0.25 points. Sides set by styles stay
    /// unchanged.
    /// </summary>
    private static void ApplyDefaultMargins(BoxLayoutElement button)
    {
        BoxMetrics margin = button.BoxStyles.Margin;
        if (margin.IsDefaultBottom)
        {
            margin.Bottom = Length2.FromSingle(0.25f);
            margin.BottomMetricType = LengthUnit.Points;
        }
        if (margin.IsDefaultTop)
        {
            margin.Top = Length2.FromSingle(0.25f);
            margin.TopMetricType = LengthUnit.Points;
        }
        if (margin.IsDefaultLeft)
        {
            margin.Left = Length2.FromSingle(0.25f);
            margin.LeftMetricType = LengthUnit.Points;
        }
        if (margin.IsDefaultRight)
        {
            margin.Right = Length2.FromSingle(0.25f);
            margin.RightMetricType = LengthUnit.Points;
        }
    }

    /// <summary>
    /// Fills four slots: the first two share one vertical 0.75-point MetricLength, and the last two
    /// share one horizontal 6-point value.
    /// </summary>
    private static PaddingArrayRule CreateDefaultPadding()
    {
        PaddingArrayRule padding = new PaddingArrayRule();
        MetricLength horizontal = new MetricLength(Length2.FromSingle(6f));
        MetricLength vertical = new MetricLength(Length2.FromSingle(0.75f));
        horizontal.MetricType = LengthUnit.Points;
        vertical.MetricType = LengthUnit.Points;
        padding.Array[0] = new HashedStyleEntry<MetricLength>(136794, vertical);
        padding.Array[1] = new HashedStyleEntry<MetricLength>(426354259, vertical);
        padding.Array[2] = new HashedStyleEntry<MetricLength>(7021096, horizontal);
        padding.Array[3] = new HashedStyleEntry<MetricLength>(448574430, horizontal);
        return padding;
    }

    /// <summary>
    /// Fills twelve slots by repeating style, width and color four times. The same three value
    /// objects are shared by all four groups.
    /// </summary>
    private static BorderDeclaration CreateDefaultBorder(Length2 width, string color)
    {
        BorderDeclaration border = new BorderDeclaration();
        BorderStyleValue borderStyle = new BorderStyleValue(BorderStyleKind.Solid);
        BorderColorValue borderColor = new BorderColorValue(color);
        BorderWidthValue borderWidth = new BorderWidthValue(width);
        borderWidth.MetricType = LengthUnit.Points;
        border.ArrayValues[0] = new HashedStyleEntry<BorderValueBase>(548864878, borderStyle);
        border.ArrayValues[1] = new HashedStyleEntry<BorderValueBase>(663309508, borderWidth);
        border.ArrayValues[2] = new HashedStyleEntry<BorderValueBase>(83960424, borderColor);
        border.ArrayValues[3] = new HashedStyleEntry<BorderValueBase>(1274012590, borderStyle);
        border.ArrayValues[4] = new HashedStyleEntry<BorderValueBase>(789921929, borderWidth);
        border.ArrayValues[5] = new HashedStyleEntry<BorderValueBase>(704614712, borderColor);
        border.ArrayValues[6] = new HashedStyleEntry<BorderValueBase>(1304279675, borderStyle);
        border.ArrayValues[7] = new HashedStyleEntry<BorderValueBase>(1930785673, borderWidth);
        border.ArrayValues[8] = new HashedStyleEntry<BorderValueBase>(1235296202, borderColor);
        border.ArrayValues[9] = new HashedStyleEntry<BorderValueBase>(758017896, borderStyle);
        border.ArrayValues[10] = new HashedStyleEntry<BorderValueBase>(1656587748, borderWidth);
        border.ArrayValues[11] = new HashedStyleEntry<BorderValueBase>(10890914, borderColor);
        return border;
    }

    /// <summary>
    /// If a background exists, only its color is set, and only when ColorApplied is false; then the
    /// method returns. Otherwise a new BackgroundStyle is built from a five-slot array in which
    /// only the color slot is filled.
    /// </summary>
    private static void ApplyBackgroundColor(string color, BoxLayoutElement button)
    {
        if (button.BoxStyles.Background != null)
        {
            if (!button.BoxStyles.Background.ColorApplied)
            {
                button.BoxStyles.Background.Color = Color2.ParseColor(color);
            }
            return;
        }
        BackgroundRule backgroundRule = new BackgroundRule();
        HashedStyleEntry<BackgroundValueBase>[] entries = new HashedStyleEntry<BackgroundValueBase>[5]
        {
            new HashedStyleEntry<BackgroundValueBase>(510035525, new BackgroundColorValue(color)),
            default(HashedStyleEntry<BackgroundValueBase>),
            default(HashedStyleEntry<BackgroundValueBase>),
            default(HashedStyleEntry<BackgroundValueBase>),
            default(HashedStyleEntry<BackgroundValueBase>)
        };
        backgroundRule.BackgroundArray = entries;
        BackgroundStyle background = new BackgroundStyle();
        background.ApplyCssProperties(entries);
        button.BoxStyles.Background = background;
    }
    internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
    {
        // The element is built before any push, so the disabled color entry sits below the tag's
        // own styles.
        ButtonElement element = new ButtonElement();

        // A disabled button pushes a color entry "#A0A0A0" under its HashName before the tag, and
        // sets LevelAdded.
        if (tag.Disabled)
        {
            ColorAttribute attribute = new ColorAttribute();
            attribute.Value = new ColorValue("#A0A0A0");
            StyleEntry2 texts = new StyleEntry2(new StyleEntry[] { new StyleEntry(510035525, attribute) });
            context.PushElement(HtmlTag.HashName, texts);
            context.LevelAdded = true;
        }

        context.PushElement(HtmlTag);
        context.ApplyStyles(element);
        context.ApplyBoxStyles(element);
        // The tag's attributes are copied onto the element after styles are applied.
        element.Attributes = HtmlTag.Attributes;
        // True means the element is laid out. Display None sets it false and the method returns
        // null.
        bool dontDisplay = true;
        bool isInline = false;
        if (element.BoxStyles.Display.HasValue)
        {
            switch (element.BoxStyles.Display.GetValueOrDefault())
            {
                case DisplayKind.None:
                    element = null;
                    dontDisplay = false;
                    context.LevelAdded = false;
                    break;
                case DisplayKind.Inline:
                    isInline = true;
                    break;
            }
        }
        if (dontDisplay)
        {
            element.ParentLayoutElement = parent;
            StyleResolver.AdjustFontSize(element);
            StyleResolver.UpdateLineHeight(element, context);
            TextStyle style = (TextStyle)element.Styles;
            UnitResolver.ResolveAllUnits(style, element.BoxStyles, isInline);
            // A background image is loaded only when the background has its own style and a URL.
            if (element.BoxStyles.Background.IsOwnStyle && element.BoxStyles.Background.ImageUrl != null)
            {
                element.BackgroundImageResource = ImageCache.LoadImage(context, element.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
            }
            // The defaults are applied after units are resolved and before layout, so the layout
            // sees the widened padding.
            ApplyDefaultButtonStyle(element);
            LayoutContainerElement(element, context);
            // The border's text color is copied after layout, whereas the other blocks copy it
            // before applying box styles.
            element.BoxStyles.Border.TextColor = style.TextColor;
        }
        if (context.StackList.LevelNumber > 0)
        {
            context.ElementStackList.Pop(context.StackList.LevelNumber, context);
            context.StackList.PopLevel(context.StackList.LevelNumber);
            context.StackList.LevelNumber--;
        }
        return element;
    }
}
/// <summary>
/// Child parser for a button. Unknown end tags do not stop it; it ends on its closing tag, on the
/// two end tags listed below, or on a start tag with the same closing hash.
/// </summary>
internal class ButtonContent : ElementList
{
    protected internal override void ParseContents()
    {
        while (!base.Parser.IsEmpty)
        {
            base.Parser.ReadNextToken();
            if (base.Parser.StartTag)
            {
                // A start tag with this hash leaves the loop without HandleTag or AddChildElement
                // being called.
                if (base.Parser.TagName == 426354867)
                {
                    break;
                }
                HandleTag(base.Parser.TagName);
                AddChildElement(base.Parser.TagName);
            }
            else if (base.Parser.TagClosed)
            {
                switch (base.Parser.TagName)
                {
                    // The matching end tag is handled, and then parsing returns.
                    case 426354867:
                        HandleEndTag(base.Parser.TagName);
                        return;
                    // An end tag with LineBreakTag's default hash is handled as a tag, and the
                    // loop continues.
                    case 1977:
                        HandleTag(base.Parser.TagName);
                        continue;
                    // These two end tags end parsing without HandleEndTag being called. The second
                    // one equals BodyTag.HashName.
                    case 3418:
                    case 11228793:
                        return;
                    // Any other end tag is handled and the loop keeps reading, unlike
                    // BlockquoteContent, which returns here.
                    default:
                        HandleEndTag(base.Parser.TagName);
                        continue;
                }
            }
            else if (base.Parser.TextContent)
            {
                HandleText();
            }
        }
    }

    internal ButtonContent(HtmlTokenizer tokenizer, ElementList2 elements, StyleContext context)
        : base(tokenizer, elements, context)
    {
    }
}
