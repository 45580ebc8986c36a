using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Graphics.BelleTor;

namespace BelleTor.PageElements;

internal class ListItemLayout : ListItemBase
{
    private PdfFont font;

    private float fontSize;

    private bool underline;

    private Color2 textColor;

    private Color2 textOutlineColor;

    /// <summary>
    /// Wrapped text of the item. It is built in the constructor and replaced by the Font setter
    /// when character shaping applies.
    /// </summary>
    private TextLayout2 lines;

    /// <summary>
    /// Text width after both indents are removed. The SubLists getter adds one indent back.
    /// </summary>
    private float width;

    private float height;

    private SubListLayout subLists;

    private bool rightToLeft;

    private float leading;

    private float rightIndent;

    private float leftIndent;

    private HorizontalAlignment bulletAlign;

    private int level;

    private float bulletAreaWidth;

    private float paragraphIndent;

    private TextAlignment textAlign;

    private ListItemBase parent;

    private bool strikeThrough;

    private float listItemTopMargin;

    private float listItemBottomMargin;

    private float bulletSize;

    private SectionNumberStyle bulletType;

    private PdfDocumentHelper tag;

    private int tagOrder;

    private PdfDocumentHelper bulletTag;

    private int bulletTagOrder;

    private PdfDocumentHelper bodyTag;

    private int bodyTagOrder;

    private PdfDocumentHelper listItemTag;

    private int listItemTagOrder;

    private PdfDocumentHelper parentTag;

    private bool isAdded;

    /// <summary>
    /// Height the item was created with. Draw and CalculateSplit compare it with the available
    /// height to detect a full, untouched area, where a line that does not strictly fit is still
    /// placed.
    /// </summary>
    private float baseHeight;

    private string bulletPrefix = "";

    private string bulletSuffix = "";

    private float textOutlineWidth = 1f;

    /// <summary>
    /// The sequence CalculateSplit last wrote to, or the sub-lists' sequence when the split went
    /// into a sub-list.
    /// </summary>
    private LineSequence reAssignedQOut;

    /// <summary>
    /// Number of lines counted by the latest GetRequiredHeight call, including sub-list lines.
    /// </summary>
    private int lineCount;

    /// <summary>
    /// When true, the line gap is left out of heights in Draw and GetRequiredHeight, just as in
    /// legacy mode.
    /// </summary>
    private bool lastItem;

    /// <summary>
    /// Copies every style setting from the parent once, so later changes to the parent do not reach
    /// this item. Example: width 200 with left indent 20 and right indent 10 gives a text width of
    /// 170. The text is then wrapped into lines of at most that width within the given height.
    /// </summary>
    internal ListItemLayout(float width, float height, ListItemBase parent, string text)
    {
        this.parent = parent;
        this.height = height;
        baseHeight = height;
        bulletAlign = parent.BulletAlign;
        font = parent.Font;
        fontSize = parent.FontSize;
        leading = parent.Leading;
        leftIndent = parent.LeftIndent;
        paragraphIndent = parent.ParagraphIndent;
        rightIndent = parent.RightIndent;
        textAlign = parent.TextAlign;
        textColor = parent.TextColor;
        textOutlineColor = parent.TextOutlineColor;
        textOutlineWidth = parent.TextOutlineWidth;
        strikeThrough = parent.StrikeThrough;
        level = parent.Level;
        rightToLeft = parent.RightToLeft;
        listItemTopMargin = parent.ListItemTopMargin;
        listItemBottomMargin = parent.ListItemBottomMargin;
        bulletSize = parent.BulletSize;
        bulletSuffix = parent.BulletSuffix;
        bulletPrefix = parent.BulletPrefix;
        bulletType = parent.BulletType;
        bulletAreaWidth = parent.BulletAreaWidth;
        // The indents are read from the parent just above, so this subtraction must stay after
        // those assignments.
        this.width = width - rightIndent - leftIndent;
        lines = font.GetTextLines(text.ToCharArray(), this.width, this.height, fontSize);
        // Leading and paragraph indent are pushed into the new layout here because GetTextLines
        // receives only the text, width, height and size.
        lines.Leading = leading;
        lines.ParagraphIndent = paragraphIndent;
    }

    public PdfFont Font
    {
        get
        {
            return font;
        }
        // The layout gets the new font first. When the font is a TrueTypeFont with shaping
        // enabled, the layout is replaced by the shaped result, and all later measuring and
        // drawing use that result.
        set
        {
            lines.Font = value;
            if ((object)value is TrueTypeFont trueTypeFont && trueTypeFont.UseCharacterShaping)
            {
                lines = value.ApplyCharacterShaping(lines);
            }
            font = value;
        }
    }

    /// <summary>
    /// These ListItemBase members are read-only views of the same fields. The constructor reads the
    /// same members from its own parent.
    /// </summary>
    PdfFont ListItemBase.Font
    {
        get
        {
            return font;
        }
    }

    public float FontSize
    {
        get
        {
            return fontSize;
        }
        // Resets leading to the font's default leading for the new size, so any custom Leading set
        // earlier is lost. Set Leading after FontSize to keep a custom value.
        set
        {
            fontSize = value;
            lines.FontSize = value;
            // Assigning through the Leading property already updates the layout. The next line
            // sets the same value again.
            float defaultLeading = (Leading = font.GetDefaultLeading(value));
            lines.Leading = defaultLeading;
        }
    }

    float ListItemBase.FontSize
    {
        get
        {
            return fontSize;
        }
    }

    public bool RightToLeft
    {
        get
        {
            return rightToLeft;
        }
        set
        {
            rightToLeft = value;
        }
    }

    bool ListItemBase.RightToLeft
    {
        get
        {
            return rightToLeft;
        }
    }

    public bool Underline
    {
        get
        {
            return underline;
        }
        set
        {
            underline = value;
        }
    }

    public bool StrikeThrough
    {
        get
        {
            return strikeThrough;
        }
        set
        {
            strikeThrough = value;
        }
    }

    bool ListItemBase.StrikeThrough
    {
        get
        {
            return strikeThrough;
        }
    }

    public Color2 TextColor
    {
        get
        {
            return textColor;
        }
        set
        {
            textColor = value;
        }
    }

    Color2 ListItemBase.TextColor
    {
        get
        {
            return textColor;
        }
    }

    public Color2 TextOutlineColor
    {
        get
        {
            return textOutlineColor;
        }
        set
        {
            textOutlineColor = value;
        }
    }

    Color2 ListItemBase.TextOutlineColor
    {
        get
        {
            return textOutlineColor;
        }
    }

    public float TextOutlineWidth
    {
        get
        {
            return textOutlineWidth;
        }
        set
        {
            textOutlineWidth = value;
        }
    }

    float ListItemBase.TextOutlineWidth => TextOutlineWidth;

    /// <summary>
    /// A ColorException from the layout is rethrown with a message saying the getter is not
    /// supported for an overflow list item.
    /// </summary>
    public string Text
    {
        get
        {
            try
            {
                return lines.GetText();
            }
            catch (ColorException)
            {
                throw new ColorException("Get property is not supported in overflow list item.");
            }
        }
        set
        {
            // Passes the text to the existing layout instead of building a new one as the
            // constructor does.
            lines.SetText(value);
        }
    }

    /// <summary>
    /// The indent setters change only the layout's width, so this value keeps the width computed in
    /// the constructor.
    /// </summary>
    internal float Width => width;

    public float Leading
    {
        get
        {
            return leading;
        }
        set
        {
            leading = value;
            lines.Leading = value;
        }
    }

    float ListItemBase.Leading
    {
        get
        {
            return leading;
        }
    }

    public float RightIndent
    {
        get
        {
            return rightIndent;
        }
        // Adjusts the layout width by the change in indent. Going from 10 to 4 widens it by 6, and
        // going from 4 to 10 narrows it by 6. Both branches net out to subtracting (value - old)
        // from the width.
        set
        {
            float difference = value - rightIndent;
            if (difference < 0f)
            {
                difference *= -1f;
                lines.Width = lines.Width + difference;
            }
            else
            {
                lines.Width = lines.Width - difference;
            }
            rightIndent = value;
        }
    }

    float ListItemBase.RightIndent
    {
        get
        {
            return rightIndent;
        }
    }

    public float LeftIndent
    {
        get
        {
            return leftIndent;
        }
        // Uses the same width adjustment as RightIndent. Draw offsets the text by the left indent
        // whether or not RightToLeft is set.
        set
        {
            float difference = value - leftIndent;
            if (difference < 0f)
            {
                difference *= -1f;
                lines.Width = lines.Width + difference;
            }
            else
            {
                lines.Width = lines.Width - difference;
            }
            leftIndent = value;
        }
    }

    float ListItemBase.LeftIndent
    {
        get
        {
            return leftIndent;
        }
    }

    public HorizontalAlignment BulletAlign
    {
        get
        {
            return bulletAlign;
        }
        set
        {
            bulletAlign = value;
        }
    }

    HorizontalAlignment ListItemBase.BulletAlign
    {
        get
        {
            return bulletAlign;
        }
    }

    int ListItemBase.Level
    {
        get
        {
            return level;
        }
    }

    public float BulletAreaWidth
    {
        get
        {
            return bulletAreaWidth;
        }
        set
        {
            bulletAreaWidth = value;
        }
    }

    float ListItemBase.BulletAreaWidth
    {
        get
        {
            return bulletAreaWidth;
        }
    }

    public TextAlignment TextAlign
    {
        get
        {
            return textAlign;
        }
        set
        {
            textAlign = value;
        }
    }

    TextAlignment ListItemBase.TextAlign
    {
        get
        {
            return textAlign;
        }
    }

    public float BulletSize
    {
        get
        {
            return bulletSize;
        }
        set
        {
            bulletSize = value;
        }
    }

    float ListItemBase.BulletSize
    {
        get
        {
            return bulletSize;
        }
    }

    float ListItemBase.ListItemBottomMargin
    {
        get
        {
            return listItemBottomMargin;
        }
    }

    /// <summary>
    /// Write-only flag; see the lastItem field for how it changes height calculations.
    /// </summary>
    internal bool LastItem
    {
        set
        {
            lastItem = value;
        }
    }

    internal float ListItemBottomMargin
    {
        get
        {
            return listItemBottomMargin;
        }
    }

    float ListItemBase.ListItemTopMargin
    {
        get
        {
            return listItemTopMargin;
        }
    }

    internal float ListItemTopMargin
    {
        get
        {
            return listItemTopMargin;
        }
    }

    public float ParagraphIndent
    {
        get
        {
            return paragraphIndent;
        }
        set
        {
            paragraphIndent = value;
            lines.ParagraphIndent = value;
        }
    }

    float ListItemBase.ParagraphIndent
    {
        get
        {
            return paragraphIndent;
        }
    }

    string ListItemBase.BulletPrefix => bulletPrefix;

    string ListItemBase.BulletSuffix => bulletSuffix;

    SectionNumberStyle ListItemBase.BulletType => bulletType;

    /// <summary>
    /// Measures the height needed for the part of this item the sequence selects, plus its
    /// sub-lists, and sets LineCount along the way. Outside legacy mode, and for items that are not
    /// last, one line gap of the font at the current size is added. Example: text 30, top margin 2,
    /// bottom margin 3 and gap 1.5 give 36.5, or 35 in legacy mode or for the last item.
    /// </summary>
    internal float GetRequiredHeight(LineSequence sequence)
    {
        // Reset so the count reflects this call only.
        lineCount = 0;
        float requiredHeight = 0f;
        int startLine = 0;
        if (sequence != null)
        {
            // The split is in this item's own text, and the current value holds the first text
            // line still to place.
            if (sequence.GetCount() - 2 == sequence.GetPosition())
            {
                object value = sequence.GetCurrentValue();
                if (value != null)
                {
                    startLine = (int)value;
                }
                if (!PageSettings.UseLegacyTextHeightCalculations && !lastItem)
                {
                    // A resumed item (startLine above 0) has already shown its top margin, so only
                    // the bottom margin is added.
                    if (startLine > 0)
                    {
                        requiredHeight = ((requiredHeight + lines.GetRequiredHeight(startLine)) + listItemBottomMargin + font.GetLineGap(fontSize));
                    }
                    else
                    {
                        requiredHeight = ((requiredHeight + lines.GetRequiredHeight(startLine)) + listItemBottomMargin + listItemTopMargin + font.GetLineGap(fontSize));
                    }
                }
                else if (startLine > 0)
                {
                    requiredHeight = (requiredHeight + lines.GetRequiredHeight(startLine) + listItemBottomMargin);
                }
                else
                {
                    requiredHeight = (requiredHeight + lines.GetRequiredHeight(startLine) + listItemBottomMargin + listItemTopMargin);
                }
                lineCount += lines.Count - startLine;
                if (subLists != null && subLists.Count > 0)
                {
                    requiredHeight += subLists.GetRequiredHeight(sequence);
                    lineCount += subLists.LineCount;
                }
            }
            else if (sequence.GetPosition() < sequence.GetCount() - 2)
            {
                requiredHeight = subLists.GetRequiredHeight(sequence);
                lineCount += subLists.LineCount;
            }
            else if (sequence.GetPosition() == sequence.GetCount() - 1)
            {
                if (!PageSettings.UseLegacyTextHeightCalculations && !lastItem)
                {
                    requiredHeight = ((requiredHeight + lines.GetRequiredHeight(startLine)) + listItemBottomMargin + listItemTopMargin + font.GetLineGap(fontSize));
                }
                else
                {
                    requiredHeight = (requiredHeight + lines.GetRequiredHeight(startLine) + listItemBottomMargin + listItemTopMargin);
                }
                lineCount += lines.Count - startLine;
                if (subLists != null && subLists.Count > 0)
                {
                    requiredHeight += subLists.GetRequiredHeight(sequence);
                    lineCount += subLists.LineCount;
                }
            }
        }
        else
        {
            // Without a sequence, the whole item is measured the same way as a fresh start.
            if (!PageSettings.UseLegacyTextHeightCalculations && !lastItem)
            {
                requiredHeight = ((requiredHeight + lines.GetRequiredHeight(startLine)) + listItemBottomMargin + listItemTopMargin + font.GetLineGap(fontSize));
            }
            else
            {
                requiredHeight = (requiredHeight + lines.GetRequiredHeight(startLine) + listItemBottomMargin + listItemTopMargin);
            }
            lineCount += lines.Count - startLine;
            if (subLists != null && subLists.Count > 0)
            {
                requiredHeight += subLists.GetRequiredHeight(sequence);
                lineCount += subLists.LineCount;
            }
        }
        return requiredHeight;
    }

    /// <summary>
    /// Height of all text lines only, without margins, line gap or sub-lists.
    /// </summary>
    internal float GetTextRequiredHeight()
    {
        return lines.GetRequiredHeight(0);
    }

    internal int GetTextLineCount()
    {
        return lines.Count;
    }

    /// <summary>
    /// Created on first read. Draw and the split code read the field directly and treat null as
    /// having no sub-lists. The width adds back one indent: with text width 170 from indents 20
    /// left and 10 right, a left-to-right item gives 180 and a right-to-left item gives 190.
    /// </summary>
    public SubListLayout SubLists
    {
        get
        {
            if (subLists == null)
            {
                if (rightToLeft)
                {
                    return subLists = new SubListLayout(width + leftIndent, height, this, rightToLeft);
                }
                return subLists = new SubListLayout(width + rightIndent, height, this, rightToLeft);
            }
            return subLists;
        }
    }

    /// <summary>
    /// Draw copies this value into the sub-lists before drawing them, so the full-area checks work
    /// at every depth.
    /// </summary>
    internal float BaseHeight
    {
        get
        {
            return baseHeight;
        }
        set
        {
            baseHeight = value;
        }
    }

    internal LineSequence ReAssignedQOut => reAssignedQOut;

    internal int LineCount => lineCount;

    /// <summary>
    /// Follows the last sub-list down until it reaches an item with no sub-list entries, and
    /// returns that innermost, last-placed item.
    /// </summary>
    internal ListItemLayout GetLastItem()
    {
        if (subLists == null || subLists.Count == 0)
        {
            return this;
        }
        return subLists.GetLastItem();
    }

    /// <summary>
    /// Draws the text at x plus the left indent, one top margin below y, then draws the sub-lists
    /// beneath it, and returns the y where the next content should start. When tagging is on, the
    /// list item element gets its bounds first and the body is wrapped in marked content. If the
    /// text does not fit, only the lines that fit are drawn, at least one line is always left out,
    /// and the sub-lists are skipped.
    /// </summary>
    internal float Draw(ContentWriter writer, float x, float y, float availableHeight, LineSequence sequence)
    {
        AttributeList attributes = null;
        ClassList classes = null;
        bool tagged = false;
        // Tags apply only when the document has a tag and the list item tag is a structure
        // element. The body's attribute and class lists are copied so the nested-tag drawing can
        // reuse them.
        if (writer.Document.Tag != null && ListItemTag.IsStructureElement())
        {
            ((StructureElement)(object)ListItemTag).ApplyAttributesBounds(writer, this, x + leftIndent, y, writer.Document.StructureTreeRoot, true, false);
            writer.DocumentWriter.DrawOrder++;
            lines.ResolveNestedTags();
            if (lines.NeedNestedTag)
            {
                ((StructureElement)(object)BodyTag).ApplyAttributesBounds(writer, this, x + leftIndent, y, writer.Document.StructureTreeRoot, false, false);
                attributes = ((StructureElement)(object)BodyTag).GetAttributeListCopy();
                classes = ((StructureElement)(object)BodyTag).GetClassesCopy();
            }
        }
        if (sequence != null)
        {
            // Fresh start after a split: the full text height is compared with the room left.
            if (sequence.GetPosition() == sequence.GetCount() - 1)
            {
                float requiredHeight = 0f;
                requiredHeight = ((PageSettings.UseLegacyTextHeightCalculations || lastItem) ? (lines.GetRequiredHeight(0) + listItemBottomMargin + listItemTopMargin) : (lines.GetRequiredHeight(0) + listItemBottomMargin + listItemTopMargin + font.GetLineGap(fontSize)));
                if (requiredHeight < availableHeight)
                {
                    y += listItemTopMargin;
                    if (writer.Document.Tag != null)
                    {
                        if (!lines.NeedNestedTag || !BodyTag.IsStructureElement())
                        {
                            BodyTag.BeginMarkedContent(writer, this, x + leftIndent, y);
                            lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                            tagged = true;
                        }
                        else
                        {
                            lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                        }
                    }
                    else
                    {
                        lines.Draw(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough);
                    }
                    // Marked content is closed when it was opened here, or when tagging is on and
                    // no nested tag, strike-through or underline is in use.
                    if (tagged || (writer.Document.Tag != null && !lines.NeedNestedTag && !StrikeThrough && !Underline))
                    {
                        PdfDocumentHelper.EndMarkedContent(writer);
                    }
                    availableHeight -= requiredHeight;
                    // y was already moved down by the top margin, so this nets out to y plus
                    // requiredHeight. With y 100, top margin 2 and required height 36.5, the
                    // sub-lists start at 136.5.
                    y = y + requiredHeight - listItemTopMargin;
                    if (subLists != null)
                    {
                        subLists.BaseHeight = baseHeight;
                        y = subLists.Draw(writer, x, y, availableHeight, sequence);
                    }
                }
                else
                {
                    y += listItemTopMargin;
                    availableHeight -= listItemTopMargin;
                    // Number of lines that fit in the space left after the top margin.
                    int visibleLines = lines.GetLineCount(0, availableHeight);
                    // If every line would fit, one is held back so the item still splits.
                    // CalculateSplit records the same reduced count.
                    if (visibleLines == lines.Count)
                    {
                        visibleLines--;
                    }
                    if (writer.Document.Tag != null)
                    {
                        if (!lines.NeedNestedTag || !BodyTag.IsStructureElement())
                        {
                            BodyTag.BeginMarkedContent(writer, this, x + leftIndent, y);
                            lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, visibleLines, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                            tagged = true;
                        }
                        else
                        {
                            lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                        }
                    }
                    else
                    {
                        lines.Draw(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, visibleLines, rightToLeft, strikeThrough);
                    }
                    if (tagged || (writer.Document.Tag != null && !lines.NeedNestedTag && !StrikeThrough && !Underline))
                    {
                        PdfDocumentHelper.EndMarkedContent(writer);
                    }
                }
                // In the overflow case, the returned y includes only the top margin.
                return y;
            }
            // Resuming: the current value gives the first text line to draw.
            if (sequence.GetCount() - 2 == sequence.GetPosition())
            {
                int startLine = 0;
                float requiredHeight = 0f;
                object value = sequence.GetCurrentValue();
                if (value != null)
                {
                    startLine = (int)value;
                }
                // startLine 0 means no text was placed yet, so the top margin applies as for a
                // fresh item.
                if (startLine == 0)
                {
                    requiredHeight = ((!PageSettings.UseLegacyTextHeightCalculations && !lastItem) ? (lines.GetRequiredHeight(startLine) + listItemBottomMargin + listItemTopMargin + font.GetLineGap(fontSize)) : (lines.GetRequiredHeight(startLine) + listItemBottomMargin + listItemTopMargin));
                    // With startLine 0, the second test only matches a single-line item on a full,
                    // untouched area. Such an item is drawn even when its height is not strictly
                    // smaller than the room.
                    if (requiredHeight < availableHeight || (baseHeight == availableHeight && startLine == lines.Count - 1))
                    {
                        y += listItemTopMargin;
                        if (writer.Document.Tag != null)
                        {
                            if (!lines.NeedNestedTag || !BodyTag.IsStructureElement())
                            {
                                BodyTag.BeginMarkedContent(writer, this, x + leftIndent, y);
                                lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                                tagged = true;
                            }
                            else
                            {
                                lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                            }
                        }
                        else
                        {
                            lines.Draw(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough);
                        }
                        if (tagged || (writer.Document.Tag != null && !lines.NeedNestedTag && !StrikeThrough && !Underline))
                        {
                            PdfDocumentHelper.EndMarkedContent(writer);
                        }
                        availableHeight -= requiredHeight;
                        y = y + requiredHeight - listItemTopMargin;
                        if (subLists != null && subLists.Count > 0)
                        {
                            subLists.BaseHeight = baseHeight;
                            y = subLists.Draw(writer, x, y, availableHeight, sequence);
                        }
                    }
                    else
                    {
                        y += listItemTopMargin;
                        availableHeight -= listItemTopMargin;
                        int visibleLines = lines.GetLineCount(0, availableHeight);
                        if (visibleLines == lines.Count)
                        {
                            visibleLines--;
                        }
                        if (writer.Document.Tag != null)
                        {
                            if (!lines.NeedNestedTag || !BodyTag.IsStructureElement())
                            {
                                BodyTag.BeginMarkedContent(writer, this, x + leftIndent, y);
                                lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, visibleLines, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                                tagged = true;
                            }
                            else
                            {
                                lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                            }
                        }
                        else
                        {
                            lines.Draw(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, visibleLines, rightToLeft, strikeThrough);
                        }
                        if (tagged || (writer.Document.Tag != null && !lines.NeedNestedTag && !StrikeThrough && !Underline))
                        {
                            PdfDocumentHelper.EndMarkedContent(writer);
                        }
                    }
                    return y;
                }
                // Resumed text skips the top margin, and only the lines from startLine to the end
                // are measured.
                requiredHeight = ((!PageSettings.UseLegacyTextHeightCalculations && !lastItem) ? (lines.GetRequiredHeight(startLine) + listItemBottomMargin + font.GetLineGap(fontSize)) : (lines.GetRequiredHeight(startLine) + listItemBottomMargin));
                if (requiredHeight < availableHeight || (baseHeight == availableHeight && startLine == lines.Count - 1))
                {
                    if (writer.Document.Tag != null)
                    {
                        if (!lines.NeedNestedTag || !BodyTag.IsStructureElement())
                        {
                            BodyTag.BeginMarkedContent(writer, this, x + leftIndent, y);
                            lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, startLine, lines.Count - startLine, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                            tagged = true;
                        }
                        else
                        {
                            lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                        }
                    }
                    else
                    {
                        lines.Draw(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, startLine, lines.Count - startLine, rightToLeft, strikeThrough);
                    }
                    if (tagged || (writer.Document.Tag != null && !lines.NeedNestedTag && !StrikeThrough && !Underline))
                    {
                        PdfDocumentHelper.EndMarkedContent(writer);
                    }
                    availableHeight -= requiredHeight;
                    // No top margin was added to y on this path, so y moves down by the full
                    // required height.
                    y += requiredHeight;
                    if (subLists != null && subLists.Count > 0)
                    {
                        subLists.BaseHeight = baseHeight;
                        y = subLists.Draw(writer, x, y, availableHeight, sequence);
                    }
                    return y;
                }
                // Counts the lines that fit starting at startLine. If all the remaining lines
                // would fit, one is held back so another split follows.
                int remainingLines = lines.GetLineCount(startLine, availableHeight);
                if (remainingLines + startLine == lines.Count)
                {
                    remainingLines--;
                }
                if (writer.Document.Tag != null)
                {
                    if (!lines.NeedNestedTag || !BodyTag.IsStructureElement())
                    {
                        BodyTag.BeginMarkedContent(writer, this, x + leftIndent, y);
                        lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, startLine, remainingLines, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                        tagged = true;
                    }
                    else
                    {
                        lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                    }
                }
                else
                {
                    lines.Draw(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, startLine, remainingLines, rightToLeft, strikeThrough);
                }
                if (tagged || (writer.Document.Tag != null && !lines.NeedNestedTag && !StrikeThrough && !Underline))
                {
                    PdfDocumentHelper.EndMarkedContent(writer);
                }
                // y is returned unmoved because resumed text adds no top margin.
                return y;
            }
            // The split lies in a sub-list, so only the sub-lists are drawn. subLists must exist
            // on this path.
            if (sequence.GetPosition() < sequence.GetCount() - 2)
            {
                subLists.BaseHeight = baseHeight;
                y = subLists.Draw(writer, x, y, availableHeight, sequence);
            }
            return y;
        }
        // No sequence: the item is drawn from its first line. A single-line item on an area equal
        // to baseHeight is drawn even if it does not strictly fit.
        float fullHeight = ((PageSettings.UseLegacyTextHeightCalculations || lastItem) ? (lines.GetRequiredHeight(0) + listItemBottomMargin + listItemTopMargin) : (lines.GetRequiredHeight(0) + listItemBottomMargin + listItemTopMargin + font.GetLineGap(fontSize)));
        if (fullHeight < availableHeight || (baseHeight == availableHeight && lines.Count == 1))
        {
            y += listItemTopMargin;
            if (writer.Document.Tag != null)
            {
                if (!lines.NeedNestedTag || !BodyTag.IsStructureElement())
                {
                    BodyTag.BeginMarkedContent(writer, this, x + leftIndent, y);
                    lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                    tagged = true;
                }
                else
                {
                    lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                }
            }
            else
            {
                lines.Draw(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough);
            }
            if (tagged || (writer.Document.Tag != null && !lines.NeedNestedTag && !StrikeThrough && !Underline))
            {
                PdfDocumentHelper.EndMarkedContent(writer);
            }
            availableHeight -= fullHeight;
            y = y + fullHeight - listItemTopMargin;
            if (subLists != null && subLists.Count > 0)
            {
                subLists.BaseHeight = baseHeight;
                y = subLists.Draw(writer, x, y, availableHeight, sequence);
            }
        }
        else
        {
            y += listItemTopMargin;
            availableHeight -= listItemTopMargin;
            int fittingLines = lines.GetLineCount(0, availableHeight);
            // Holds one line back so an item that overflows only by its margins still splits.
            if (fittingLines == lines.Count)
            {
                fittingLines--;
            }
            if (writer.Document.Tag != null)
            {
                if (!lines.NeedNestedTag || !BodyTag.IsStructureElement())
                {
                    BodyTag.BeginMarkedContent(writer, this, x + leftIndent, y);
                    lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, fittingLines, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                    tagged = true;
                }
                else
                {
                    lines.DrawTagged(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, lines.Count, rightToLeft, strikeThrough, (StructureElement)(object)BodyTag, attributes, classes, true);
                }
            }
            else
            {
                lines.Draw(writer, x + leftIndent, y, textAlign, textColor, textOutlineColor, textOutlineWidth, underline, 0, fittingLines, rightToLeft, strikeThrough);
            }
            if (tagged || (writer.Document.Tag != null && !lines.NeedNestedTag && !StrikeThrough && !Underline))
            {
                PdfDocumentHelper.EndMarkedContent(writer);
            }
        }
        return y;
    }

    /// <summary>
    /// Decides where this item breaks within the given room and appends that text line index to
    /// sequenceOut. When the text fits, it passes the remaining room to the sub-lists instead.
    /// Heights here add only the margins, without the line gap that Draw and GetRequiredHeight add
    /// outside legacy mode. reAssignedQOut ends up as the sequence that received the entry.
    /// </summary>
    internal void CalculateSplit(LineSequence sequenceIn, LineSequence sequenceOut, float availableHeight)
    {
        // Defaults to this item's own output and is replaced at the end if a sub-list performed
        // the split.
        reAssignedQOut = sequenceOut;
        bool splitInSubLists = false;
        int startLine = 0;
        if (sequenceIn != null)
        {
            if (sequenceIn.GetPosition() == sequenceIn.GetCount() - 1)
            {
                float requiredHeight = lines.GetRequiredHeight(0) + listItemBottomMargin + listItemTopMargin;
                // Not even the first line with its top margin fits (a single line also needs its
                // bottom margin), so 0 is recorded and the whole item moves to the next area.
                if ((GetTextLineCount() > 1 && Leading + listItemTopMargin > availableHeight) || (GetTextLineCount() == 1 && Leading + listItemTopMargin + listItemBottomMargin > availableHeight))
                {
                    sequenceOut.Add(0);
                    return;
                }
                // When the text fits, this item adds no entry of its own and the leftover room
                // goes to the sub-lists.
                if (requiredHeight < availableHeight)
                {
                    availableHeight -= requiredHeight;
                    if (subLists != null)
                    {
                        subLists.CalculateSplit(sequenceIn, sequenceOut, availableHeight);
                        splitInSubLists = true;
                    }
                }
                else
                {
                    availableHeight -= listItemTopMargin;
                    // This can equal lines.Count when all the lines fit but the bottom margin does
                    // not. The decrement then still leaves one line for the next area.
                    int fittingLines = lines.GetLineCount(0, availableHeight);
                    if (fittingLines == lines.Count)
                    {
                        fittingLines--;
                    }
                    sequenceOut.Add(fittingLines);
                }
            }
            else if (sequenceIn.GetCount() - 2 == sequenceIn.GetPosition())
            {
                float requiredHeight = 0f;
                // The current value must be an int here.
                startLine = (int)sequenceIn.GetCurrentValue();
                if (startLine == 0)
                {
                    if ((GetTextLineCount() > 1 && Leading + listItemTopMargin > availableHeight) || (GetTextLineCount() == 1 && Leading + listItemTopMargin + listItemBottomMargin > availableHeight))
                    {
                        // The early exit applies only when sequenceOut already has more entries
                        // than sequenceIn. Otherwise the normal measurement below runs.
                        if (sequenceOut.GetCount() > sequenceIn.GetCount())
                        {
                            sequenceOut.Add(0);
                            return;
                        }
                    }
                    requiredHeight = lines.GetRequiredHeight(startLine) + listItemBottomMargin + listItemTopMargin;
                    if (requiredHeight < availableHeight || (baseHeight == availableHeight && (lines.Count == 1 || startLine == lines.Count - 1)))
                    {
                        availableHeight -= requiredHeight;
                        if (subLists != null)
                        {
                            subLists.CalculateSplit(sequenceIn, sequenceOut, availableHeight);
                            splitInSubLists = true;
                        }
                    }
                    else
                    {
                        availableHeight -= listItemTopMargin;
                        int fittingLines = lines.GetLineCount(0, availableHeight);
                        if (fittingLines == lines.Count)
                        {
                            fittingLines--;
                        }
                        sequenceOut.Add(fittingLines);
                    }
                }
                else
                {
                    // Not even one line fits and the area is smaller than a full one, so startLine
                    // is recorded again and the remaining text waits for the next area.
                    if (Leading > availableHeight && baseHeight > availableHeight)
                    {
                        sequenceOut.Add(startLine);
                        return;
                    }
                    requiredHeight = lines.GetRequiredHeight(startLine) + listItemBottomMargin;
                    if (requiredHeight < availableHeight || (baseHeight == availableHeight && (lines.Count == 1 || startLine == lines.Count - 1)))
                    {
                        availableHeight -= requiredHeight;
                        if (subLists != null)
                        {
                            subLists.CalculateSplit(sequenceIn, sequenceOut, availableHeight);
                            splitInSubLists = true;
                        }
                    }
                    else
                    {
                        int fittingLines = lines.GetLineCount(startLine, availableHeight);
                        if (fittingLines + startLine == lines.Count)
                        {
                            fittingLines--;
                        }
                        // Stored as an absolute line index: resuming at 8 with 3 lines fitting
                        // records 11.
                        sequenceOut.Add(fittingLines + startLine);
                    }
                }
            }
            else if (sequenceIn.GetPosition() < sequenceIn.GetCount() - 2)
            {
                // The split is inside a sub-list, and that sub-list's output sequence is taken
                // over directly.
                subLists.CalculateSplit(sequenceIn, sequenceOut, availableHeight);
                reAssignedQOut = subLists.ReAssignedQOut;
            }
        }
        else
        {
            // For multi-line items, the early exit also needs the room to be below the parent's
            // Height, which is read by casting the parent to ListContainer. On a full-height area,
            // the text is measured instead.
            if ((GetTextLineCount() == 1 && lines.Leading + listItemTopMargin + listItemBottomMargin > availableHeight) || (GetTextLineCount() > 1 && lines.Leading + listItemTopMargin > availableHeight && availableHeight < ((ListContainer)(object)parent).Height))
            {
                sequenceOut.Add(0);
                return;
            }
            float requiredHeight = lines.GetRequiredHeight(0) + listItemBottomMargin + listItemTopMargin;
            // When sequenceOut holds exactly one entry, a single-line item is placed even if it
            // does not strictly fit.
            if (requiredHeight < availableHeight || (sequenceOut.GetCount() == 1 && lines.Count == 1))
            {
                availableHeight -= requiredHeight;
                if (subLists != null)
                {
                    subLists.CalculateSplit(sequenceIn, sequenceOut, availableHeight);
                    splitInSubLists = true;
                }
            }
            else
            {
                availableHeight -= listItemTopMargin;
                int fittingLines = lines.GetLineCount(0, availableHeight);
                if (fittingLines == lines.Count)
                {
                    fittingLines--;
                }
                sequenceOut.Add(fittingLines);
            }
        }
        // Both operands are plain booleans, so the non-short-circuit & gives the same result as
        // &&.
        if ((subLists != null) & splitInSubLists)
        {
            reAssignedQOut = subLists.ReAssignedQOut;
        }
    }

    public PdfDocumentHelper Tag
    {
        get
        {
            return tag;
        }
        // The value is cast to StructureElement and marked so it is not added under the document
        // tag.
        set
        {
            tag = value;
            ((StructureElement)(object)tag).AddUnderDocumentTag = false;
        }
    }

    public int TagOrder
    {
        get
        {
            return tagOrder;
        }
        set
        {
            tagOrder = value;
        }
    }

    /// <summary>
    /// Of the tag holders, Draw uses ListItemTag for bounds and BodyTag for the text's marked
    /// content.
    /// </summary>
    public PdfDocumentHelper BulletTag
    {
        get
        {
            return bulletTag;
        }
        set
        {
            bulletTag = value;
        }
    }

    public int BulletTagOrder
    {
        get
        {
            return bulletTagOrder;
        }
        set
        {
            bulletTagOrder = value;
        }
    }

    public PdfDocumentHelper BodyTag
    {
        get
        {
            return bodyTag;
        }
        set
        {
            bodyTag = value;
        }
    }

    public int BodyTagOrder
    {
        get
        {
            return bodyTagOrder;
        }
        set
        {
            bodyTagOrder = value;
        }
    }

    public PdfDocumentHelper ListItemTag
    {
        get
        {
            return listItemTag;
        }
        set
        {
            listItemTag = value;
        }
    }

    public int ListItemTagOrder
    {
        get
        {
            return listItemTagOrder;
        }
        set
        {
            listItemTagOrder = value;
        }
    }

    internal PdfDocumentHelper ParentTag
    {
        get
        {
            return parentTag;
        }
        set
        {
            parentTag = value;
        }
    }

    internal bool IsAdded
    {
        get
        {
            return isAdded;
        }
        set
        {
            isAdded = value;
        }
    }

    /// <summary>
    /// Exposes the layout itself, so changes made through it bypass the setters above.
    /// </summary>
    internal TextLayout2 Lines => lines;

    internal ListItemBase Parent => parent;
}
