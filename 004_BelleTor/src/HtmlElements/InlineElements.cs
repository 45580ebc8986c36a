/*
 * Turns inline markup into styled layout elements for span, s and strike, strong, sub and sup,
 * each handled by a tag class and an element class. The tag class is built first and reads the
 * opening tag's attributes from the HtmlTokenizer up to the tag end. The element class takes that
 * tag and at once parses the child content from the same tokenizer. Later, BuildLayoutElement
 * pushes the tag onto the StyleContext, applies styles and returns null for display none.
 * Otherwise it resolves sizes and units, makes a per-element change (line-through, bold, sub or
 * super alignment, or a DejaVuSans font) and lays the element out. On the way out it pops the
 * context's current level when LevelNumber is above zero.
 */
using Layout;
using App.Html.Styling;

namespace HtmlElements
{
  /// <summary>
  /// Span node; unlike the others it can build an EntityElement whose styling depends on the entity
  /// flags set through HasEntity and HasDejaVuFontEntity.
  /// </summary>
  internal class SpanElement : HtmlLayoutNode
  {
    /// <summary>
    /// Parameterless form with no tag, so HtmlTag stays null and BuildLayoutElement skips pushing a
    /// tag for it.
    /// </summary>
    internal SpanElement() : base()
    {
      // The value passed here is the same number that SpanTag.HashName returns.
      this.contents = new BodyContentParser(9705568);
    }

    /// <summary>
    /// Runs after the SpanTag has been built, so the tokenizer already sits past the opening tag
    /// and the children are read from there.
    /// </summary>
    internal SpanElement(SpanTag tag, ElementList2 parentNode, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2)null)
    {
      this.spanTag = tag;
      this.contents = new BodyContentParser(tokenizer, parentNode, context);
      // Parses the children during construction, so on return the tokenizer has moved past this
      // element's content.
      this.contents.ParseContents();
    }

    private SpanTag spanTag = default;

    internal override ElementList Contents => this.contents;

    internal override HtmlTagBase HtmlTag => this.spanTag;

    private BodyContentParser contents = default;

    /// <summary>
    /// Gets or sets a value indicating whether the element is a container.
    /// </summary>
    internal override bool IsContainer
    {
      get => this.isContainer;
      set => this.isContainer = value;
    }
    private bool isContainer = default;

    /// <summary>
    /// Affects two steps of BuildLayoutElement: when true, box styles are not applied and the
    /// closing level pop is skipped.
    /// </summary>
    private bool hasEntity = default;

    /// <summary>
    /// Read only in BuildLayoutElement, where it replaces a default font name with DejaVuSans.
    /// </summary>
    private bool hasDejaVuFontEntity = default;

    internal override bool IsInlineContent
    {
      get
      {
        return true;
      }
    }

    internal override bool IsValidContent
    {
      get => this.isValidContent;
      set => this.isValidContent = value;
    }
    /// <summary>
    /// Starts true, so box styles are applied unless a caller sets IsValidContent to false.
    /// </summary>
    private bool isValidContent = true;

    /// <summary>
    /// Write-only; the value is only read back inside BuildLayoutElement.
    /// </summary>
    internal bool HasDejaVuFontEntity
    {
      set
      {
        this.hasDejaVuFontEntity = value;
      }
    }

    /// <summary>
    /// Write-only; the stored flag also changes whether the closing level pop runs.
    /// </summary>
    internal bool HasEntity
    {
      set
      {
        this.hasEntity = value;
      }
    }

    /// <summary>
    /// Returns null when the resolved display is None; in that case no layout happens, but the
    /// level pop still runs unless hasEntity is set.
    /// </summary>
    internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parentElement)
    {
      EntityElement element = new EntityElement();
      // Null only for a span made with the parameterless constructor; then styles are applied
      // without a tag pushed first.
      if (HtmlTag != null)
        context.PushElement(HtmlTag);
      context.ApplyStyles(element);
      TextStyle textStyle = (TextStyle)element.Styles;
      // Copies the resolved text color into the border's TextColor, so the border color can follow
      // the text color.
      element.BoxStyles.Border.TextColor = textStyle.TextColor;
      // Skipped for entity spans, so an entity span gets text styles but no box styles from the
      // context.
      if (isValidContent && !hasEntity)
        context.ApplyBoxStyles(element);
      bool isVisible = true;
      bool isInline = false;
      BoxStyle boxStyle = element.BoxStyles;
      // A null Display and any value other than None or Inline both leave the element visible with
      // isInline false; only Inline changes how units resolve.
      DisplayKind? display = boxStyle.Display;
      if (display.HasValue)
      {
        switch (display.GetValueOrDefault())
        {
          // Setting element to null makes the method return null, and LevelAdded is cleared on the
          // context.
          case DisplayKind.None:
            {
              element = null;
              isVisible = false;
              context.LevelAdded = false;
              break;
            }
          case DisplayKind.Inline:
            {
              isInline = true;
              break;
            }
        }
      }

      if (isVisible)
      {
        element.ParentLayoutElement = parentElement;
        StyleResolver.AdjustFontSize(element);
        StyleResolver.UpdateLineHeight(element, context);
        // The font override runs only while the font still has the default name, so a font set by
        // a style wins over DejaVuSans. Example: an entity span with a styled font keeps that
        // font, and element.HasEntity stays unset.
        if (((TextStyle)element.Styles).Font.IsDefaultFontName)
        {
          if (hasDejaVuFontEntity)
            ((TextStyle)element.Styles).Font.FontNames = "DejaVuSans";
          element.HasEntity = hasEntity;
        }
        // Uses textStyle and boxStyle taken before the display check; both still refer to this
        // element's styles here.
        UnitResolver.ResolveAllUnits(textStyle, boxStyle, isInline);
        // A background image is loaded only when the box style names a URL, resolved against the
        // context's BaseHtmlPath.
        if (boxStyle.Background.ImageUrl != null)
          element.BackgroundImageResource = ImageCache.LoadImage(context, boxStyle.Background.ImageUrl, context.BaseHtmlPath);
        // Lays out the finished element and its children; size, line height and units are resolved
        // before this call.
        LayoutElement(element, context);
      }

      // Pops the current level from both ElementStackList and StackList, then lowers LevelNumber
      // by one. Example: with LevelNumber 2, level 2 is popped and LevelNumber becomes 1; with
      // LevelNumber 0 nothing is popped.
      if (!hasEntity && context.StackList.LevelNumber > 0)
      {
        context.ElementStackList.Pop(context.StackList.LevelNumber, context);
        context.StackList.PopLevel(context.StackList.LevelNumber);
        context.StackList.LevelNumber -= 1;
      }

      return element;
    }
  }

  /// <summary>
  /// Holds the span tag's id, class list and inline style, read once from the tokenizer in the
  /// constructor.
  /// </summary>
  internal class SpanTag : HtmlTagBase
  {
    internal SpanTag() : base()
    {
    }

    /// <summary>
    /// Reads attribute names until the tokenizer reports the tag end, routing each name code to a
    /// branch.
    /// </summary>
    internal SpanTag(HtmlTokenizer tokenizer, StyleContext context) : base()
    {
      while (!tokenizer.IsTagEnd())
      {
        switch (tokenizer.ReadAttributeName())
        {
          // Sets ID only while it is still null, so a later duplicate does not replace the first
          // value.
          case 3407:
            {
              if (this.ID == null)
                this.ID = tokenizer.ReadIdentifierValue();
              break;
            }
          // Same first-wins rule for the class list.
          case 545266181:
            {
              if (this.ClassRule == null)
                this.ClassRule = tokenizer.ReadClassList();
              break;
            }
          // Parses the quoted value into a StyleEntry2 through the context's inline parser. A null
          // value leaves InlineStyle null, so a later style attribute can still set it.
          case 144877216:
            {
              if (this.InlineStyle == null)
              {
                string style;
                style = tokenizer.ReadAttributeValueUntilQuote();
                if (style != null)
                  this.InlineStyle = new StyleEntry2(context.ParseInline(style.ToCharArray(), 0, style.Length));
              }

              break;
            }
          // Any other attribute is handed to the base ReadAttribute.
          default:
            {
              this.ReadAttribute(tokenizer);
              break;
            }
        }
      }

      // Moves the tokenizer past the rest of the opening tag so that child parsing starts at the
      // content.
      tokenizer.SkipToTagClose();
    }

    internal override int HashName
    {
      get
      {
        return 9705568;
      }
    }

    internal override string Name
    {
      get
      {
        return "span";
      }
    }
  }

  /// <summary>
  /// Tag class for "s". Its attribute loop matches the other tags, but StrikeElement stores it
  /// apart from StrikeTag.
  /// </summary>
  internal class SStrikeTag : HtmlTagBase
  {
    internal SStrikeTag(HtmlTokenizer tokenizer, StyleContext context) : base()
    {
      while (!tokenizer.IsTagEnd())
      {
        switch (tokenizer.ReadAttributeName())
        {
          case 3407:
            {
              if (this.ID == null)
                this.ID = tokenizer.ReadIdentifierValue();
              break;
            }
          case 545266181:
            {
              if (this.ClassRule == null)
                this.ClassRule = tokenizer.ReadClassList();
              break;
            }
          case 144877216:
            {
              if (this.InlineStyle == null)
              {
                string style;
                style = tokenizer.ReadAttributeValueUntilQuote();
                if (style != null)
                  this.InlineStyle = new StyleEntry2(context.ParseInline(style.ToCharArray(), 0, style.Length));
              }

              break;
            }
          default:
            {
              this.ReadAttribute(tokenizer);
              break;
            }
        }
      }

      tokenizer.SkipToTagClose();
    }

    internal override int HashName
    {
      get
      {
        return 32;
      }
    }

    internal override string Name
    {
      get
      {
        return "s";
      }
    }
  }

  /// <summary>
  /// Built from either StrikeTag or SStrikeTag; only one of strikeTag and sTag is set, depending on
  /// the constructor used.
  /// </summary>
  internal class StrikeElement : HtmlLayoutNode
  {
    internal StrikeElement(StrikeTag tag, ElementList2 parentNode, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2)null)
    {
      this.strikeTag = tag;
      this.contents = new BodyContentParser(tokenizer, parentNode, context);
      this.contents.ParseContents();
    }
    /// <summary>
    /// This form leaves strikeTag null, so HtmlTag returns null for an element made from
    /// SStrikeTag.
    /// </summary>
    internal StrikeElement(SStrikeTag tag, ElementList2 parentNode, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2)null)
    {
      this.sTag = tag;
      this.contents = new BodyContentParser(tokenizer, parentNode, context);
      this.contents.ParseContents();
    }
    private BodyContentParser contents = default;

    internal override ElementList Contents => this.contents;

    private SStrikeTag sTag = default;

    /// <summary>
    /// Returns only strikeTag; the SStrikeTag is reached through sTag in BuildLayoutElement.
    /// </summary>
    internal override HtmlTagBase HtmlTag => this.strikeTag;

    private StrikeTag strikeTag = default;

    /// <summary>
    /// Gets or sets a value indicating whether the element is a container.
    /// </summary>
    internal override bool IsContainer
    {
      get => this.isContainer;
      set => this.isContainer = value;
    }
    private bool isContainer = default;

    internal override bool IsInlineContent
    {
      get
      {
        return true;
      }
    }

    internal override bool IsValidContent
    {
      get => this.isValidContent;
      set => this.isValidContent = value;
    }
    private bool isValidContent = true;

    /// <summary>
    /// Follows the same steps as the span build, but uses a GroupElement, always applies box styles
    /// when content is valid, and forces a line-through decoration.
    /// </summary>
    internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parentElement)
    {
      GroupElement element = new GroupElement();
      // Falls back to sTag when HtmlTag is null, so an "s" element still pushes its tag before
      // styles are applied.
      if (HtmlTag != null)
        context.PushElement(HtmlTag);
      else
        context.PushElement(this.sTag);
      context.ApplyStyles(element);
      TextStyle textStyle = (TextStyle)element.Styles;
      element.BoxStyles.Border.TextColor = textStyle.TextColor;
      if (isValidContent)
        context.ApplyBoxStyles(element);
      bool isVisible = true;
      bool isInline = false;
      BoxStyle boxStyle = element.BoxStyles;
      DisplayKind? display = boxStyle.Display;
      if (display.HasValue)
      {
        switch (display.GetValueOrDefault())
        {
          case DisplayKind.None:
            {
              element = null;
              isVisible = false;
              context.LevelAdded = false;
              break;
            }
          case DisplayKind.Inline:
            {
              isInline = true;
              break;
            }
        }
      }

      if (isVisible)
      {
        element.ParentLayoutElement = parentElement;
        StyleResolver.AdjustFontSize(element);
        StyleResolver.UpdateLineHeight(element, context);
        UnitResolver.ResolveAllUnits(textStyle, boxStyle, isInline);
        if (boxStyle.Background.ImageUrl != null)
          element.BackgroundImageResource = ImageCache.LoadImage(context, boxStyle.Background.ImageUrl, context.BaseHtmlPath);
        // Only the first decoration entry is examined. If it is None and still the default, it
        // becomes LineThrough; if None was set by a style, it stays None. Underline and Overline
        // are kept, and any other value becomes LineThrough.
        TextDecorationKind decoration = textStyle.TextDecoration[0];
        if (decoration == TextDecorationKind.None)
        {
          if (textStyle.IsDefaultTextDecoration)
            textStyle.TextDecoration[0] = TextDecorationKind.LineThrough;
        }
        else if (decoration != TextDecorationKind.Underline && decoration != TextDecorationKind.Overline)
        {
          textStyle.TextDecoration[0] = TextDecorationKind.LineThrough;
        }
        LayoutElement(element, context);
      }

      // Same level pop as in the span build, but with no entity check, so it runs whenever
      // LevelNumber is above zero.
      if (context.StackList.LevelNumber > 0)
      {
        context.ElementStackList.Pop(context.StackList.LevelNumber, context);
        context.StackList.PopLevel(context.StackList.LevelNumber);
        context.StackList.LevelNumber -= 1;
      }

      // Null when display was None.
      return element;
    }
  }

  /// <summary>
  /// Tag class for "strike", read with the same first-wins attribute loop as SpanTag.
  /// </summary>
  internal class StrikeTag : HtmlTagBase
  {
    internal StrikeTag(HtmlTokenizer tokenizer, StyleContext context) : base()
    {
      while (!tokenizer.IsTagEnd())
      {
        switch (tokenizer.ReadAttributeName())
        {
          case 3407:
            {
              if (this.ID == null)
                this.ID = tokenizer.ReadIdentifierValue();
              break;
            }
          case 545266181:
            {
              if (this.ClassRule == null)
                this.ClassRule = tokenizer.ReadClassList();
              break;
            }
          case 144877216:
            {
              if (this.InlineStyle == null)
              {
                string style;
                style = tokenizer.ReadAttributeValueUntilQuote();
                if (style != null)
                  this.InlineStyle = new StyleEntry2(context.ParseInline(style.ToCharArray(), 0, style.Length));
              }

              break;
            }
          default:
            {
              this.ReadAttribute(tokenizer);
              break;
            }
        }
      }

      tokenizer.SkipToTagClose();
    }

    internal override int HashName
    {
      get
      {
        return 306046640;
      }
    }

    internal override string Name
    {
      get
      {
        return "strike";
      }
    }
  }

  /// <summary>
  /// Strong node; builds a MarqueeElement and sets its font weight to bold.
  /// </summary>
  internal class StrongElement : HtmlLayoutNode
  {
    internal StrongElement(StrongTag tag, ElementList2 parentNode, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2)null)
    {
      this.strongTag = tag;
      this.contents = new BodyContentParser(tokenizer, parentNode, context);
      this.contents.ParseContents();
    }

    private BodyContentParser contents = default;

    internal override ElementList Contents => this.contents;

    internal override HtmlTagBase HtmlTag => this.strongTag;

    private StrongTag strongTag = default;

    /// <summary>
    /// Gets or sets a value indicating whether the element is a container.
    /// </summary>
    internal override bool IsContainer
    {
      get => this.isContainer;
      set => this.isContainer = value;
    }
    private bool isContainer = default;

    internal override bool IsInlineContent
    {
      get
      {
        return true;
      }
    }

    internal override bool IsValidContent
    {
      get => this.isValidContent;
      set => this.isValidContent = value;
    }
    private bool isValidContent = true;

    /// <summary>
    /// Pushes the tag unconditionally, so HtmlTag must not be null here.
    /// </summary>
    internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parentElement)
    {
      Layout.MarqueeElement element = new Layout.MarqueeElement();
      context.PushElement(HtmlTag);
      context.ApplyStyles(element);
      TextStyle textStyle = (TextStyle)element.Styles;
      element.BoxStyles.Border.TextColor = textStyle.TextColor;
      if (isValidContent)
        context.ApplyBoxStyles(element);
      bool isVisible = true;
      bool isInline = false;
      BoxStyle boxStyle = element.BoxStyles;
      DisplayKind? display = boxStyle.Display;
      if (display.HasValue)
      {
        switch (display.GetValueOrDefault())
        {
          case DisplayKind.None:
            {
              element = null;
              isVisible = false;
              context.LevelAdded = false;
              break;
            }
          case DisplayKind.Inline:
            {
              isInline = true;
              break;
            }
        }
      }

      if (isVisible)
      {
        element.ParentLayoutElement = parentElement;
        if (boxStyle.Background.ImageUrl != null)
          element.BackgroundImageResource = ImageCache.LoadImage(context, boxStyle.Background.ImageUrl, context.BaseHtmlPath);
        // Sets LevelAdded before pushing a second context entry for this element.
        context.LevelAdded = true;
        // Gets the element's resolved properties and wraps them as a one-entry inline style under
        // a fixed key.
        ResourceReference properties = StyleResolver.GetElementProperties(element);
        StyleEntry2 inlineStyle = new StyleEntry2(new StyleEntry[] { new StyleEntry(6968946, properties) });
        // Pushes that style under the tag's HashName. Bold is then set directly on the element's
        // font before font size and line height are derived.
        context.PushElement(HtmlTag.HashName, inlineStyle);
        ((TextStyle)element.Styles).Font.Weight = FontWeightKind.Bold;
        StyleResolver.AdjustFontSize(element);
        StyleResolver.UpdateLineHeight(element, context);
        UnitResolver.ResolveAllUnits(textStyle, boxStyle, isInline);
        LayoutElement(element, context);
      }

      if (context.StackList.LevelNumber > 0)
      {
        context.ElementStackList.Pop(context.StackList.LevelNumber, context);
        context.StackList.PopLevel(context.StackList.LevelNumber);
        context.StackList.LevelNumber -= 1;
      }

      return element;
    }
  }

  internal class StrongTag : HtmlTagBase
  {
    internal StrongTag(HtmlTokenizer tokenizer, StyleContext context) : base()
    {
      while (!tokenizer.IsTagEnd())
      {
        switch (tokenizer.ReadAttributeName())
        {
          case 3407:
            {
              if (this.ID == null)
                this.ID = tokenizer.ReadIdentifierValue();
              break;
            }
          case 545266181:
            {
              if (this.ClassRule == null)
                this.ClassRule = tokenizer.ReadClassList();
              break;
            }
          case 144877216:
            {
              if (this.InlineStyle == null)
              {
                string style;
                style = tokenizer.ReadAttributeValueUntilQuote();
                if (style != null)
                  this.InlineStyle = new StyleEntry2(context.ParseInline(style.ToCharArray(), 0, style.Length));
              }

              break;
            }
          default:
            {
              this.ReadAttribute(tokenizer);
              break;
            }
        }
      }

      tokenizer.SkipToTagClose();
    }

    internal override int HashName
    {
      get
      {
        return 627435190;
      }
    }

    internal override string Name
    {
      get
      {
        return "strong";
      }
    }
  }

  /// <summary>
  /// Sub node; builds a BaselineShiftElement and moves baseline text to subscript.
  /// </summary>
  internal class SubElement : HtmlLayoutNode
  {
    internal SubElement(SubTag tag, ElementList2 parentNode, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2)null)
    {
      this.subTag = tag;
      this.contents = new BodyContentParser(tokenizer, parentNode, context);
      this.contents.ParseContents();
    }

    private BodyContentParser contents = default;

    internal override ElementList Contents => this.contents;

    internal override HtmlTagBase HtmlTag => this.subTag;

    private SubTag subTag = default;

    /// <summary>
    /// Gets or sets a value indicating whether the element is a container.
    /// </summary>
    internal override bool IsContainer
    {
      get => this.isContainer;
      set => this.isContainer = value;
    }
    private bool isContainer = default;

    internal override bool IsInlineContent
    {
      get
      {
        return true;
      }
    }

    internal override bool IsValidContent
    {
      get => this.isValidContent;
      set => this.isValidContent = value;
    }
    private bool isValidContent = true;

    /// <summary>
    /// The same push, style and display steps as StrongElement, except that LevelAdded and the
    /// second push come after the display check. The background image is loaded after unit
    /// resolution.
    /// </summary>
    internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parentElement)
    {
      BaselineShiftElement element = new BaselineShiftElement();
      context.PushElement(HtmlTag);
      context.ApplyStyles(element);
      TextStyle textStyle = (TextStyle)element.Styles;
      element.BoxStyles.Border.TextColor = textStyle.TextColor;
      if (isValidContent)
        context.ApplyBoxStyles(element);
      bool isVisible = true;
      bool isInline = false;
      BoxStyle boxStyle = element.BoxStyles;
      DisplayKind? display = boxStyle.Display;
      if (display.HasValue)
      {
        switch (display.GetValueOrDefault())
        {
          case DisplayKind.None:
            {
              element = null;
              isVisible = false;
              context.LevelAdded = false;
              break;
            }
          case DisplayKind.Inline:
            {
              isInline = true;
              break;
            }
        }
      }

      if (isVisible)
      {
        // Only reached when visible; with display None, LevelAdded stays false.
        context.LevelAdded = true;
        element.ParentLayoutElement = parentElement;
        // Wraps the element's own properties as an inline style and pushes them under the tag's
        // HashName before size and unit resolution.
        ResourceReference properties = StyleResolver.GetElementProperties(element);
        StyleEntry2 inlineStyle = new StyleEntry2(new StyleEntry[] { new StyleEntry(6968946, properties) });
        context.PushElement(HtmlTag.HashName, inlineStyle);
        StyleResolver.AdjustFontSize(element);
        StyleResolver.UpdateLineHeight(element, context);
        UnitResolver.ResolveAllUnits(textStyle, boxStyle, isInline);
        if (boxStyle.Background.ImageUrl != null)
          element.BackgroundImageResource = ImageCache.LoadImage(context, boxStyle.Background.ImageUrl, context.BaseHtmlPath);
        // Only a Baseline alignment becomes Sub; any other VerticalAlign set by a style is kept.
        // Example: a middle alignment stays middle.
        if (textStyle.VerticalAlign == VerticalAlignKind.Baseline)
          textStyle.VerticalAlign = VerticalAlignKind.Sub;
        LayoutElement(element, context);
      }

      if (context.StackList.LevelNumber > 0)
      {
        context.ElementStackList.Pop(context.StackList.LevelNumber, context);
        context.StackList.PopLevel(context.StackList.LevelNumber);
        context.StackList.LevelNumber -= 1;
      }

      return element;
    }
  }

  /// <summary>
  /// Tag class for "sub", read with the same first-wins attribute loop as SpanTag.
  /// </summary>
  internal class SubTag : HtmlTagBase
  {
    internal SubTag(HtmlTokenizer tokenizer, StyleContext context) : base()
    {
      while (!tokenizer.IsTagEnd())
      {
        switch (tokenizer.ReadAttributeName())
        {
          case 3407:
            {
              if (this.ID == null)
                this.ID = tokenizer.ReadIdentifierValue();
              break;
            }
          case 545266181:
            {
              if (this.ClassRule == null)
                this.ClassRule = tokenizer.ReadClassList();
              break;
            }
          case 144877216:
            {
              if (this.InlineStyle == null)
              {
                string style;
                style = tokenizer.ReadAttributeValueUntilQuote();
                if (style != null)
                  this.InlineStyle = new StyleEntry2(context.ParseInline(style.ToCharArray(), 0, style.Length));
              }

              break;
            }
          default:
            {
              this.ReadAttribute(tokenizer);
              break;
            }
        }
      }

      tokenizer.SkipToTagClose();
    }

    internal override int HashName
    {
      get
      {
        return 235744;
      }
    }

    internal override string Name
    {
      get
      {
        return "sub";
      }
    }
  }

  /// <summary>
  /// Sup node; builds a ParagraphElement5 and moves baseline text to superscript.
  /// </summary>
  internal class SupElement : HtmlLayoutNode
  {
    internal SupElement(SupTag tag, ElementList2 parentNode, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2)null)
    {
      this.supTag = tag;
      this.contents = new BodyContentParser(tokenizer, parentNode, context);
      this.contents.ParseContents();
    }

    private BodyContentParser contents = default;

    internal override ElementList Contents => this.contents;

    internal override HtmlTagBase HtmlTag => this.supTag;

    private SupTag supTag = default;

    /// <summary>
    /// Gets or sets a value indicating whether the element is a container.
    /// </summary>
    internal override bool IsContainer
    {
      get => this.isContainer;
      set => this.isContainer = value;
    }
    private bool isContainer = default;

    internal override bool IsInlineContent
    {
      get
      {
        return true;
      }
    }

    internal override bool IsValidContent
    {
      get => this.isValidContent;
      set => this.isValidContent = value;
    }
    private bool isValidContent = true;

    /// <summary>
    /// Mirrors SubElement, but loads the background image before pushing the second context entry.
    /// </summary>
    internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parentElement)
    {
      ParagraphElement5 element = new ParagraphElement5();
      context.PushElement(HtmlTag);
      context.ApplyStyles(element);
      TextStyle textStyle = (TextStyle)element.Styles;
      element.BoxStyles.Border.TextColor = textStyle.TextColor;
      if (isValidContent)
        context.ApplyBoxStyles(element);
      bool isVisible = true;
      bool isInline = false;
      BoxStyle boxStyle = element.BoxStyles;
      DisplayKind? display = boxStyle.Display;
      if (display.HasValue)
      {
        switch (display.GetValueOrDefault())
        {
          case DisplayKind.None:
            {
              element = null;
              isVisible = false;
              context.LevelAdded = false;
              break;
            }
          case DisplayKind.Inline:
            {
              isInline = true;
              break;
            }
        }
      }

      if (isVisible)
      {
        element.ParentLayoutElement = parentElement;
        if (boxStyle.Background.ImageUrl != null)
          element.BackgroundImageResource = ImageCache.LoadImage(context, boxStyle.Background.ImageUrl, context.BaseHtmlPath);
        // Marks the level added and pushes the element's own properties as an inline style under
        // the tag's HashName, as in StrongElement.
        context.LevelAdded = true;
        ResourceReference properties = StyleResolver.GetElementProperties(element);
        StyleEntry2 inlineStyle = new StyleEntry2(new StyleEntry[] { new StyleEntry(6968946, properties) });
        context.PushElement(HtmlTag.HashName, inlineStyle);
        StyleResolver.AdjustFontSize(element);
        StyleResolver.UpdateLineHeight(element, context);
        // element.BoxStyles is the same object held in boxStyle, so this call matches the other
        // elements' calls.
        UnitResolver.ResolveAllUnits(textStyle, element.BoxStyles, isInline);
        // Only a Baseline alignment becomes Super; other alignments from styles are left as they
        // are.
        if (textStyle.VerticalAlign == VerticalAlignKind.Baseline)
          textStyle.VerticalAlign = VerticalAlignKind.Super;
        LayoutElement(element, context);
      }

      if (context.StackList.LevelNumber > 0)
      {
        context.ElementStackList.Pop(context.StackList.LevelNumber, context);
        context.StackList.PopLevel(context.StackList.LevelNumber);
        context.StackList.LevelNumber -= 1;
      }

      return element;
    }
  }

  /// <summary>
  /// Tag class for "sup", read with the same first-wins attribute loop as SpanTag.
  /// </summary>
  internal class SupTag : HtmlTagBase
  {
    internal SupTag(HtmlTokenizer tokenizer, StyleContext context) : base()
    {
      while (!tokenizer.IsTagEnd())
      {
        switch (tokenizer.ReadAttributeName())
        {
          case 3407:
            {
              if (this.ID == null)
                this.ID = tokenizer.ReadIdentifierValue();
              break;
            }
          case 545266181:
            {
              if (this.ClassRule == null)
                this.ClassRule = tokenizer.ReadClassList();
              break;
            }
          case 144877216:
            {
              if (this.InlineStyle == null)
              {
                string style;
                style = tokenizer.ReadAttributeValueUntilQuote();
                if (style != null)
                  this.InlineStyle = new StyleEntry2(context.ParseInline(style.ToCharArray(), 0, style.Length));
              }

              break;
            }
          default:
            {
              this.ReadAttribute(tokenizer);
              break;
            }
        }
      }

      tokenizer.SkipToTagClose();
    }

    internal override int HashName
    {
      get
      {
        return 137440;
      }
    }

    internal override string Name
    {
      get
      {
        return "sup";
      }
    }
  }
}
