/*
 * Writes the visual appearance of a form field widget as content operators on the inherited
 * ContentCanvas: background fill, border, optional cell dividers, then the field's value.
 * GenerateAppearance draws the plain value through DrawTextValue, which picks one of four layouts
 * from the field's flag bits and fits a font size when none is set. GenerateRichTextAppearance
 * draws styled tags through DrawRichTextValue, BuildTextLineGroups and the recursive LayoutTag,
 * which pass the free line width and the current line group between calls. Both value paths add
 * resolved fonts to the shared Fonts list, may register fonts in the form's resources, and wrap
 * the text in variable-text markers and a saved, clipped graphics state. Font sizing uses one
 * step-halving search, repeated in FitFontSize, FitCjkFontSize and FitMultilineFontSize.
 */
using System.Collections.Generic;

namespace FormAppearance
{
    /// <summary>
    /// Holds the field being drawn and an object number handed back through OriginalObjectNumber.
    /// Every drawing call goes through the inherited canvas, so operators are emitted in exactly
    /// the order the methods call them.
    /// </summary>
    internal class TextFieldAppearance2 : Core.BelleTor.IO.ContentCanvas
    {
        /// <summary>
        /// Kept alongside base.FormField because the flag bits, MaximumLength, DefaultValue, Font
        /// and FormFieldAlign are read from this typed reference.
        /// </summary>
        private BelleTor.Forms.ComboBoxFormField textField;
        /// <summary>
        /// Set to -1 by the constructor that takes no object number, and returned unchanged by
        /// OriginalObjectNumber.
        /// </summary>
        private int originalObjectNumber;

        /// <summary>
        /// Used when there is no object number to keep, so OriginalObjectNumber then reports -1.
        /// </summary>
        internal TextFieldAppearance2(BelleTor.Forms.ComboBoxFormField textField, float pageWidth, float pageHeight, Core.BelleTor.IO.PdfWriter document, App.Pdf.Writing.ChunkedBufferWriter buffer) : base(textField, pageWidth, pageHeight, document, buffer)
        {
            this.originalObjectNumber = -1;
            this.textField = textField;
        }

        /// <summary>
        /// Same as the other constructor, but it stores objectNumber so that OriginalObjectNumber
        /// returns it.
        /// </summary>
        internal TextFieldAppearance2(BelleTor.Forms.ComboBoxFormField textField, int objectNumber, float pageWidth, float pageHeight, Core.BelleTor.IO.PdfWriter document, App.Pdf.Writing.ChunkedBufferWriter buffer) : base(textField, pageWidth, pageHeight, document, buffer)
        {
            this.originalObjectNumber = objectNumber;
            this.textField = textField;
        }

        /// <summary>
        /// Emits the complete appearance in a fixed order: background, stroke color, border path,
        /// optional dividers, then the value text, so later marks paint over earlier ones. Each
        /// part is skipped when its color, style or value is null.
        /// </summary>
        internal void GenerateAppearance()
        {
            // The fill covers the whole widget rectangle, FieldWidth wide and FieldHeight high, starting at the
            // origin.
            if (base.FormField.BackgroundColor != null)
            {
                // DrawFill sets the fill color on this canvas. It must come before the path so
                // that the fill closing the path uses that color.
                base.FormField.BackgroundColor.DrawFill(this);
                base.Write_re(0.0f, 0.0f, base.FieldWidth, base.FieldHeight);
                base.Write_f();
            }
            if (base.FormField.BorderColor != null)
            {
                // Only the stroke color is set here. It stays in effect for the border and divider
                // strokes that follow, and the border block below needs it, so nothing is stroked
                // when BorderColor is null.
                base.FormField.BorderColor.DrawStroke(this);
            }
            if (base.FormField.BorderStyle != null && base.FormField.BorderColor != null)
            {
                // Applies the style's settings before any border path is written. The block runs
                // only when both style and color exist, so a style without a color draws no border
                // and no dividers.
                base.ApplyBorderStyle(base.FormField.BorderStyle);
                // For style type 85 the path comes from ApplyBorderStyle, so only the stroke is written here.
                if (base.FormField.BorderStyle.Type == 85)
                {
                    this.Write_s_();
                }
                else
                {
                    // The rectangle runs along the middle of a border that is BorderWidth thick.
                    // For example, BorderWidth 2 on a 100 by 20 field gives a path at (1, 1) that
                    // is 98 wide and 18 high. The y expression reduces to half the width, the same
                    // as x.
                    base.Write_re(base.BorderWidth / 2f, (float)base.BorderWidth - (float)base.BorderWidth / 2f, base.FieldWidth - (float)base.BorderWidth, base.FieldHeight - (float)base.BorderWidth);
                    this.Write_s_();
                }
                // Flag bit 16777216 adds cell dividers, but only for border style types 83 and 68.
                // Other styles get no dividers even when the bit is set.
                if ((this.textField.Flag & 16777216) == 16777216)
                {
                    if (base.FormField.BorderStyle.Type == 83 || base.FormField.BorderStyle.Type == 68)
                    {
                        if (base.FormField.BorderStyle.Type == 68)
                        {
                            // Only type 68 sets a dash pattern before the dividers. Type 83
                            // strokes them with whatever dash setting is already in effect.
                            this.Write_d(3, 0);
                        }
                        this.DrawCombDividers();
                    }
                }
            }
            // The value is drawn only when DefaultValue is set. An empty string still reaches
            // DrawTextValue.
            if (this.textField.DefaultValue != null)
            {
                this.DrawTextValue();
            }
        }

        /// <summary>
        /// Draws the same background, border and dividers as GenerateAppearance, then lays the
        /// value out as styled rich text instead of one plain string. The two border sections are
        /// separate copies, so a change to one must be repeated in the other.
        /// </summary>
        internal void GenerateRichTextAppearance()
        {
            if (base.FormField.BackgroundColor != null)
            {
                base.FormField.BackgroundColor.DrawFill(this);
                base.Write_re(0.0f, 0.0f, base.FieldWidth, base.FieldHeight);
                base.Write_f();
            }
            if (base.FormField.BorderColor != null)
            {
                base.FormField.BorderColor.DrawStroke(this);
            }
            if (base.FormField.BorderStyle != null && base.FormField.BorderColor != null)
            {
                base.ApplyBorderStyle(base.FormField.BorderStyle);
                if (base.FormField.BorderStyle.Type == 85)
                {
                    this.Write_s_();
                }
                else
                {
                    base.Write_re(base.BorderWidth / 2f, (float)base.BorderWidth - (float)base.BorderWidth / 2f, base.FieldWidth - (float)base.BorderWidth, base.FieldHeight - (float)base.BorderWidth);
                    this.Write_s_();
                }
                if ((this.textField.Flag & 16777216) == 16777216)
                {
                    if (base.FormField.BorderStyle.Type == 83 || base.FormField.BorderStyle.Type == 68)
                    {
                        if (base.FormField.BorderStyle.Type == 68)
                        {
                            this.Write_d(3, 0);
                        }
                        this.DrawCombDividers();
                    }
                }
            }
            // The rich path still gates on DefaultValue, even though the text it draws comes from
            // the RichTextField tags.
            if (this.textField.DefaultValue != null)
            {
                this.DrawRichTextValue();
            }
        }

        /// <summary>
        /// Reports the object number given to the constructor, or -1.
        /// </summary>
        internal override int OriginalObjectNumber
        {
            get { return this.originalObjectNumber; }
        }

        /// <summary>
        /// Draws MaximumLength - 1 vertical lines, one at each inner cell boundary, and strokes
        /// them all with one operator. For a field 100 wide with MaximumLength 5, cells are 20 wide
        /// and lines sit at x = 20, 40, 60 and 80. With MaximumLength 1 or less the loop adds no
        /// lines.
        /// </summary>
        private void DrawCombDividers()
        {
            float cellWidth = this.GetCombCellWidth();
            int dividerCount = this.textField.MaximumLength - 1;
            float x = cellWidth;
            // Each line runs from y = 1 up to half a border width below the top edge, so it stops
            // at the middle of the top border stroke.
            float top = base.FieldHeight - (float)base.BorderWidth / 2f;
            for (int i = 0; i < dividerCount; i++)
            {
                // Each divider is its own subpath, a move followed by a line, with no close.
                this.Write_m_(x, 1f);
                this.Write_l_(x, top);
                x += cellWidth;
            }
            // One stroke paints every subpath collected in the loop.
            this.Write_s_();
        }

        /// <summary>
        /// Cells divide the whole FieldWidth, not the width inside the border. A 100-wide field
        /// with MaximumLength 4 has cells 25 wide.
        /// </summary>
        private float GetCombCellWidth()
        {
            return base.FieldWidth / (float)this.textField.MaximumLength;
        }

        internal BelleTor.Forms.ComboBoxFormField TextField
        {
            get { return this.textField; }
        }

        /// <summary>
        /// Lays out and draws the rich-text tags. The field object must also be a
        /// RichText.FormFieldHost, because the explicit cast throws InvalidCastException otherwise.
        /// Nothing is written, not even the variable-text markers, when StartTag is null.
        /// </summary>
        private void DrawRichTextValue()
        {
            BelleTor.PageElements.Forms.RichTextField richTextField;
            richTextField = ((RichText.FormFieldHost)(object)this.textField).RichTextField;
            if (richTextField.StartTag != null)
            {
                int padding;
                // A fixed inset of 1 is used here instead of the border width. The clip rectangle
                // and the available width both shrink by it on each side.
                padding = 1;
                base.BeginVariableText();
                Write_q_();
                // Clips to the inset rectangle. W followed by n sets the clip without painting the
                // path, and the q/Q pair around the text restores the previous clip afterwards.
                Write_re(padding, padding, FieldWidth - padding * 2, FieldHeight - padding * 2);
                Write_W();
                Write_n();
                float maxWidthAvailable;
                // For a field 100 wide, the groups wrap at 98.
                maxWidthAvailable = base.FieldWidth - padding * 2;
                float startX;
                startX = 0;
                float offsetY;
                offsetY = 0;
                List<RichText.TextLineGroup> textRuns;
                // BuildTextLineGroups returns null when no groups were produced; nothing is then
                // laid out.
                textRuns = this.BuildTextLineGroups(richTextField, padding);
                float startY;
                startY = 0;
                // Each group receives the running offsetY and then adds its MaxHeight for the next
                // one. A group 12 high followed by a group 10 high gets offsets 0 and 12.
                foreach (RichText.TextLineGroup current in textRuns ?? new List<RichText.TextLineGroup>())
                {
                    current.Layout(maxWidthAvailable, startY, FieldWidth, startX, offsetY);
                    offsetY += current.MaxHeight();
                }
                Write_Q();
                base.EndVariableText();
            }
        }

        /// <summary>
        /// Builds one list of line groups for all top-level tags. Each top-level tag starts a fresh
        /// group at the full inner width, so top-level tags never share a line; only child tags
        /// carry the remaining width along a line. The borderWidth parameter is the padding passed
        /// by DrawRichTextValue.
        /// </summary>
        private List<RichText.TextLineGroup> BuildTextLineGroups(BelleTor.PageElements.Forms.RichTextField richTextField, int borderWidth)
        {
            List<RichText.TextLineGroup> list;
            list = new List<RichText.TextLineGroup>();
            float availableWidth;
            availableWidth = this.FieldWidth - borderWidth * 2;
            float extraWidth;
            extraWidth = 0;
            float extraHeight;
            extraHeight = 0;
            RichText.TextLineGroup textRun;
            textRun = new RichText.TextLineGroup(this);
            foreach (RichText.TextTag current in richTextField.Tags)
            {
                // LayoutContent runs on each top-level tag before LayoutTag reads its widths and
                // heights.
                current.LayoutContent(richTextField);
                // nextTag is null at this level, so LayoutTag joins a tag with its following
                // sibling only between child tags.
                this.LayoutTag(richTextField, current, null, borderWidth, ref availableWidth, extraWidth, extraHeight, list, ref textRun);
                // The group that LayoutTag filled was already registered in list if any text went
                // into it. A new group is therefore started for the next top-level tag.
                textRun = new RichText.TextLineGroup(this);
                availableWidth = this.FieldWidth - borderWidth * 2;
                extraWidth = 0;
                extraHeight = 0;
            }
            // An empty list is returned as null, which DrawRichTextValue treats as having no
            // groups.
            if (list.Count > 0)
            {
                return list;
            }
            return null;
        }

        /// <summary>
        /// Lays out one tag's own text and then its child tags recursively. It shares two pieces of
        /// state with the caller: totalAvailableWidth, the width still free on the current line,
        /// and textRun, the group currently being filled. A child that does not fit on the line
        /// starts a new group. Text that wraps after starting part-way along a line is split: its
        /// first line stays in the current group and the rest opens a new one. extraWidth and
        /// extraHeight carry the parent's indent and line offset.
        /// </summary>
        private Core.BelleTor.Text.TextLayout2 LayoutTag(BelleTor.PageElements.Forms.RichTextField richTextField, RichText.TextTag tag, RichText.TextTag nextTag, int borderWidth, ref float totalAvailableWidth, float extraWidth, float extraHeight, List<RichText.TextLineGroup> textRuns, ref RichText.TextLineGroup textRun)
        {
            Core.BelleTor.Text.TextLayout2 textLines;
            textLines = null;
            float indent;
            indent = 0f;
            float lineOffset;
            lineOffset = extraHeight;
            float minTagHeight;
            if (tag.Text != null)
            {
                Graphics.BelleTor.PdfFont font;
                font = tag.Font;
                float fontSize;
                fontSize = tag.FontSize;
                float availableWidth;
                // Two full base border widths come off the remaining line width. The border-style
                // branch below may replace this value.
                availableWidth = totalAvailableWidth - base.BorderWidth * 2;
                float availableHeight;
                availableHeight = base.FieldHeight - base.BorderWidth * 2;
                if (base.FormField.BorderStyle != null)
                {
                    // The style's width, truncated to an int, replaces the parameter for this call
                    // and for every child call made below.
                    borderWidth = (int)base.FormField.BorderStyle.BorderWidth;
                }
                BelleTor.Forms.FieldAlignment formFieldAlign;
                formFieldAlign = textField.FormFieldAlign;
                // The indent rules match DrawTextValue: twice the border for left and center
                // alignment. Right alignment gets that indent only when BorderWidth is nonzero and
                // flag bit 4096 is clear.
                if (formFieldAlign == BelleTor.Forms.FieldAlignment.Left || formFieldAlign == BelleTor.Forms.FieldAlignment.Center)
                {
                    indent = (float)borderWidth * 2f;
                }
                else if (formFieldAlign == BelleTor.Forms.FieldAlignment.Right)
                {
                    if (base.BorderWidth != 0 && (textField.Flag & 4096) != 4096)
                    {
                        indent = (float)borderWidth * 2f;
                    }
                }
                if (textField.BorderStyle != null && (textField.BorderStyle.Type == 66 || textField.BorderStyle.Type == 73))
                {
                    // Style types 66 and 73 double the indent, so a border of 2 gives 8.
                    indent *= 2f;
                }
                lineOffset = FieldHeight;
                TextMode = true;
                if (font == null)
                {
                    // A missing font is replaced by the form's substitute font only when the field
                    // allows it and a substitute exists. Otherwise layout stops with
                    // FormFieldException.
                    if (!base.FormField.UseSubstituteFont || Document.Form.SubstituteFont == null)
                    {
                        throw new BelleTor.Merger.Forms.FormFieldException("One or more Form Field font not found.");
                    }
                    base.Font = font = Document.Form.SubstituteFont;
                }
                else
                {
                    // Appends this font's resolved pair to the shared Fonts list. An embedded copy
                    // is registered in the form resources when ResolveFonts creates one.
                    Fonts = ResolveFonts(font, Fonts);
                }
                char[] text;
                text = tag.Text.ToCharArray();
                float borderSize;
                borderSize = (float)borderWidth;
                if (fontSize <= 0f)
                {
                    // The size is fitted against the remaining line width and the full field
                    // height.
                    fontSize = FitMultilineFontSize(text, font, totalAvailableWidth, FieldHeight, borderSize);
                }
                if (textField.BorderStyle != null && (textField.BorderStyle.Type == 66 || textField.BorderStyle.Type == 73))
                {
                    // Under style 66 or 73, only border widths 1, 2 and 3 get a special reduction;
                    // any other width keeps the value set above. With border 2, a remaining width
                    // of 198 becomes 198 - 16 = 182.
                    switch ((int)borderSize)
                    {
                        case 1:
                            availableWidth = totalAvailableWidth - borderSize * 5f;
                            break;
                        case 2:
                            availableWidth = totalAvailableWidth - borderSize * 8f;
                            break;
                        case 3:
                            availableWidth = totalAvailableWidth - borderSize * 6f - borderSize / 2f;
                            break;
                    }
                    // The line offset is 2 for a border of 1 and three times the border otherwise,
                    // for example 6 for a border of 2.
                    lineOffset = ((borderSize == 1f) ? (borderSize * 2f) : (borderSize * 3f));
                }
                else
                {
                    availableWidth = totalAvailableWidth - borderSize * 2f;
                    // The offset grows with the square of the border: a border of 2 gives 2, and a
                    // border of 3 gives 4.5.
                    lineOffset = borderSize * (borderSize / 2f);
                }
                // The first layout uses the width left on the current line. That width is narrower
                // than a full line when earlier siblings already used part of it.
                textLines = tag.CreateTextAt(availableWidth, availableHeight);
                // Runs only when this tag starts part-way along a line and its text wraps. For
                // example, the full width is 198 and a previous sibling left 78. If the tag breaks
                // into several lines at 78, the first line stays in the current group and the rest
                // is laid out again on a new full-width line.
                if (base.FieldWidth - borderWidth * 2 != totalAvailableWidth && textLines.Count > 1)
                {
                    bool newLineWasCreated;
                    newLineWasCreated = false;
                    indent += extraWidth;
                    int end;
                    end = 0;
                    int startOfPrevLineBeforeSplit;
                    startOfPrevLineBeforeSplit = 0;
                    int firstLineToCheck;
                    firstLineToCheck = 1;
                    string allText;
                    allText = null;
                    // If the first word fits the remaining width, the first line is kept and every
                    // later line is dropped from this layout. end records where the second line
                    // starts in the text, so the remainder can be rebuilt from that point.
                    if (tag.FirstWordWidth < totalAvailableWidth)
                    {
                        startOfPrevLineBeforeSplit = textLines.Lines[0].Length;
                        allText = textLines.GetText();
                        for (int i = firstLineToCheck; i < textLines.Lines.Length; i++)
                        {
                            if (textLines.Lines[i] != null)
                            {
                                if (i == firstLineToCheck)
                                {
                                    end = textLines.Lines[i].Start;
                                }
                                textLines.Lines[i] = null;
                                newLineWasCreated = true;
                            }
                        }
                    }
                    else
                    {
                        // When even the first word does not fit, the width is reset to a full line
                        // instead and no split happens.
                        availableWidth = base.FieldWidth - borderWidth * 2;
                        totalAvailableWidth = availableWidth;
                    }
                    if (newLineWasCreated)
                    {
                        // allText is set only in the branch that can set newLineWasCreated, so it
                        // is never null here. The first line's characters are then laid out again
                        // on their own at the remaining width.
                        allText = allText.Substring(0, startOfPrevLineBeforeSplit);
                        textLines = font.GetTextLines(allText.ToCharArray(), availableWidth, tag.FontSize);
                        textLines.EnsureLayout();
                        // The trimmed first line goes into the current group, and that group is
                        // added to textRuns if it is not already there. The local group is then
                        // replaced.
                        textRun.Elements.Add(new RichText.TextElement(textLines, tag));
                        if (!textRun.Added)
                        {
                            textRuns.Add(textRun);
                        }
                        textRun = null;
                        // The next line is a full line less an extra borderSize on each side. A
                        // field 200 wide with a style width of 1 gives 200 - (2 + 2) = 196.
                        availableWidth = base.FieldWidth - (borderWidth * 2 + borderSize * 2f);
                        totalAvailableWidth = availableWidth;
                        textLines = null;
                        string remainingText;
                        // Everything from the start of the old second line onward becomes the
                        // remainder. It is laid out as a new StyledText with the same style and
                        // font.
                        remainingText = new string(text, end, text.Length - end);
                        text = remainingText.ToCharArray();
                        RichText.StyledText styledText;
                        styledText = new RichText.StyledText(remainingText, tag.Style);
                        styledText.Font = font;
                        styledText.LayoutContent(richTextField);
                        textLines = font.GetTextLines(remainingText.ToCharArray(), totalAvailableWidth, tag.FontSize);
                        textRun = new RichText.TextLineGroup(this);
                        textRun.Elements.Add(new RichText.TextElement(textLines, styledText));
                        // This flag marks that the element is already in the group, so the later
                        // branches do not add this tag's layout a second time.
                        textRun.NewLineCreatedBecauseOfWidthChanges = true;
                    }
                    else
                    {
                        // When no split happened, the inherited line offset is added to this tag's
                        // offset.
                        lineOffset += extraHeight;
                    }
                    extraWidth = 0;
                    // After the wrap handling, the next text starts at a full-line indent with no
                    // inherited extra width.
                    indent = borderWidth * 2;
                }
                if (textLines == null)
                {
                    textLines = tag.CreateTextAt(availableWidth, availableHeight);
                    textRun.Elements.Add(new RichText.TextElement(textLines, tag));
                }
                else if (nextTag != null && !tag.IsContainsSpaceOnly && this.CanJoinNextTag(textLines, nextTag, availableWidth))
                {
                    int lastLineIndex;
                    lastLineIndex = textLines.VisibleLineCount - 1;
                    int leftOverTextStart;
                    leftOverTextStart = textLines.Lines[lastLineIndex].Start;
                    int leftOverTextLength;
                    leftOverTextLength = textLines.Lines[lastLineIndex].Length;
                    string leftOverText;
                    leftOverText = new string(text, leftOverTextStart, leftOverTextLength);
                    // The line is cleared and then removed, so the tag keeps only its earlier
                    // lines.
                    textLines.Lines[lastLineIndex] = null;
                    textLines.RemoveLastLines(1);
                    if (textRun.Elements.Count == 0)
                    {
                        textRun.Elements.Add(new RichText.TextElement(textLines, tag));
                    }
                    if (!textRun.Added)
                    {
                        textRuns.Add(textRun);
                    }
                    textRun = null;
                    // The leftover text is laid out on a fresh full line, less an extra borderSize
                    // on each side. The remaining width computed below is measured from this
                    // leftover text.
                    availableWidth = base.FieldWidth - (borderWidth * 2 + borderSize * 2f);
                    totalAvailableWidth = availableWidth;
                    textLines = null;
                    textRun = new RichText.TextLineGroup(this);
                    RichText.StyledText leftOverStyledText;
                    leftOverStyledText = new RichText.StyledText(leftOverText, tag.Style);
                    leftOverStyledText.Font = font;
                    leftOverStyledText.LayoutContent(richTextField);
                    textLines = font.GetTextLines(leftOverText.ToCharArray(), totalAvailableWidth, tag.FontSize);
                    textLines.EnsureLayout();
                    textRun.Elements.Add(new RichText.TextElement(textLines, leftOverStyledText));
                }
                else if (!textRun.NewLineCreatedBecauseOfWidthChanges)
                {
                    // In the normal case, the tag's layout joins the current group, unless a split
                    // already placed its remainder there.
                    textRun.Elements.Add(new RichText.TextElement(textLines, tag));
                }
                // The Added flag keeps the same group from being added to textRuns twice when
                // several tags fill it.
                if (!textRun.Added)
                {
                    textRun.Added = true;
                    textRuns.Add(textRun);
                }
                if (textLines != null)
                {
                    totalAvailableWidth = GetRemainingWidth(textLines, availableWidth);
                    textLines = null;
                }
            }
            minTagHeight = 0f;
            // Children are laid out in order, and each one looks ahead to its next sibling for the
            // join test.
            for (int i = 0; i < tag.ChildTags.Count; i++)
            {
                RichText.TextTag childTag = tag.ChildTags[i];
                RichText.TextTag nextChildTag = null;
                if (i + 1 < tag.ChildTags.Count)
                {
                    nextChildTag = tag.ChildTags[i + 1];
                }
                // A child that fits neither by its first word nor by its full width moves to a new
                // line. The width resets to full, the child's content height is added to the
                // offset, the indent resets, and a new group is started; the group is registered
                // once it receives text.
                if (!this.TagFitsOnLine(childTag, totalAvailableWidth, ref minTagHeight))
                {
                    totalAvailableWidth = this.FieldWidth - borderWidth * 2;
                    lineOffset += minTagHeight;
                    indent = borderWidth * 2;
                    textRun = new RichText.TextLineGroup(this);
                }
                // The current indent and offset become the child's extraWidth and extraHeight.
                textLines = this.LayoutTag(richTextField, childTag, nextChildTag, borderWidth, ref totalAvailableWidth, indent, lineOffset, textRuns, ref textRun);
                if (textLines != null && !textRun.NewLineCreatedBecauseOfWidthChanges)
                {
                    textRun.Elements.Add(new RichText.TextElement(textLines, childTag));
                }
            }
            return textLines;
        }

        private float GetRemainingWidth(Core.BelleTor.Text.TextLayout2 textLines, float availableWidth)
        {
            float result;
            result = 0;
            if (textLines.VisibleLineCount > 0)
            {
                result = ((textLines.VisibleLineCount == 1) ? textLines.MeasureLine(0) : textLines.MeasureLine(textLines.VisibleLineCount - 1));
            }
            return availableWidth - result;
        }

        /// <summary>
        /// Reports the child's ContentHeight through minTagHeight whatever the result. The tag fits
        /// when either its first word or its whole content is narrower than the remaining width.
        /// With 50 left, a first word 30 wide fits even if the content is 300 wide, and the wrap is
        /// left to LayoutTag.
        /// </summary>
        private bool TagFitsOnLine(RichText.TextTag tag, float totalAvailableWidth, ref float minTagHeight)
        {
            minTagHeight = tag.ContentHeight;
            return tag.FirstWordWidth < totalAvailableWidth || tag.TotalContentWidth < totalAvailableWidth;
        }

        /// <summary>
        /// Returns true only when the layout has more than one visible line, a next tag exists, and
        /// the last line plus the next tag's first word stays under maxWidthAvailable.
        /// </summary>
        private bool CanJoinNextTag(Core.BelleTor.Text.TextLayout2 textLines, RichText.TextTag nextTag, float maxWidthAvailable)
        {
            float lastLineWidth;
            lastLineWidth = textLines.MeasureLine(textLines.VisibleLineCount - 1);
            return textLines.VisibleLineCount > 1 && nextTag != null && lastLineWidth + nextTag.FirstWordWidth < maxWidthAvailable;
        }

        /// <summary>
        /// Draws the plain value inside a saved, clipped graphics state, bracketed by the
        /// variable-text markers. After working out the indent and font, it takes one of four
        /// layouts, checking flag bits in this order. Bit 8192 replaces every character with '*'
        /// and draws one line. Bit 16777216 puts one character in each cell. With bit 4096 clear it
        /// draws one line; otherwise it lays out wrapped lines.
        /// </summary>
        private void DrawTextValue()
        {
            Graphics.BelleTor.PdfFont font;
            font = this.textField.Font;
            Graphics.BelleTor.Color2 textColor;
            // Black is used when the field has no text color.
            textColor = (this.FormField.TextColor != null) ? this.FormField.TextColor : Graphics.BelleTor.GrayColor.Black;
            float contentWidth;
            // contentWidth uses the base BorderWidth, while the local borderWidth below comes from
            // the border style, or 1 when there is none. The two values can differ.
            contentWidth = this.FieldWidth - this.BorderWidth * 2;
            float contentHeight;
            contentHeight = this.FieldHeight - this.BorderWidth * 2;
            float x;
            x = 0;
            int borderWidth;
            borderWidth = 1;
            if (this.FormField.BorderStyle != null)
            {
                // The cast to int truncates, so a style width of 1.5 counts as 1.
                borderWidth = (int)this.FormField.BorderStyle.BorderWidth;
            }
            BelleTor.Forms.FieldAlignment formFieldAlign;
            formFieldAlign = this.textField.FormFieldAlign;
            // Indent example: a border of 1 with left alignment gives x = 2, and style type 66 or
            // 73 doubles it to 4. Right alignment keeps 0 unless BorderWidth is nonzero and flag
            // bit 4096 is clear.
            if (formFieldAlign == BelleTor.Forms.FieldAlignment.Left || formFieldAlign == BelleTor.Forms.FieldAlignment.Center)
            {
                x = (float)borderWidth * 2f;
            }
            else if (formFieldAlign == BelleTor.Forms.FieldAlignment.Right)
            {
                if (this.BorderWidth != 0 && (this.textField.Flag & 4096) != 4096)
                {
                    x = (float)borderWidth * 2f;
                }
            }
            if (this.textField.BorderStyle != null && (this.textField.BorderStyle.Type == 66 || this.textField.BorderStyle.Type == 73))
            {
                x *= 2f;
            }
            float y;
            y = base.FieldHeight;
            base.TextMode = true;
            if (font == null)
            {
                // For a missing font, the substitute font is used only if the field allows it and
                // the form has one. Otherwise FormFieldException stops the drawing before the
                // variable-text section starts.
                if (!this.FormField.UseSubstituteFont || base.Document.Form.SubstituteFont == null)
                {
                    throw new BelleTor.Merger.Forms.FormFieldException("One or more Form Field font not found.");
                }
                // The substitute also becomes the canvas font.
                this.Font = (font = base.Document.Form.SubstituteFont);
            }
            else
            {
                // ResolveFonts appends two entries to Fonts, so indexes 0 and 1 below refer to the
                // first pair ever added to this list.
                this.Fonts = this.ResolveFonts(font, this.Fonts);
            }
            if (base.Fonts != null)
            {
                // Prefers the second entry of the pair, then the first, then the field's own font.
                // For a non-CJK TrueType font, the second entry is the original font and the first
                // is its embedded copy.
                font = ((base.Fonts[1] != null) ? base.Fonts[1] : ((base.Fonts[0] != null) ? base.Fonts[0] : this.textField.Font));
            }
            float fontSize;
            fontSize = this.textField.FontSize;
            base.BeginVariableText();
            this.Write_q_();
            // The clip rectangle is inset by the local borderWidth on every side, so text cannot
            // paint over the border. A border of 1 on a 100 by 20 field clips to (1, 1, 98, 18).
            this.Write_re((float)borderWidth, (float)borderWidth, base.FieldWidth - (float)borderWidth * 2f, base.FieldHeight - (float)borderWidth * 2f);
            this.Write_W();
            this.Write_n();
            char[] value;
            value = this.textField.DefaultValue.ToCharArray();
            int flags;
            flags = this.textField.Flag;
            // The copy of DefaultValue is overwritten with '*', so the asterisks, not the real
            // characters, are measured and drawn.
            if ((flags & 8192) == 8192)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    value[i] = '*';
                }
                float borderSize = (float)borderWidth;
                if (fontSize <= 0f)
                {
                    // A size that is not positive means auto-size: the size is fitted to the inner
                    // width and height of the field.
                    fontSize = this.FitFontSize(value, font, base.FieldWidth - borderSize * 2f, base.FieldHeight - borderSize * 2f, false);
                }
                // The field height is passed in, so the baseline lands where the font box is
                // centered on the middle of the field.
                y = this.GetVerticalCenterOffset(y, font, fontSize);
                formFieldAlign = this.textField.FormFieldAlign;
                if (formFieldAlign != BelleTor.Forms.FieldAlignment.Center)
                {
                    if (formFieldAlign == BelleTor.Forms.FieldAlignment.Right)
                    {
                        // Right alignment moves the start so the text ends two borders short of
                        // contentWidth, and center adds half that gap. For center, with
                        // contentWidth 98, text 40 wide and a border of 1, x grows by (98 - 40 -
                        // 2) / 2 = 28. Left alignment keeps the indent.
                        x += contentWidth - font.GetTextWidth(value, fontSize) - (float)borderWidth * 2f;
                    }
                }
                else
                {
                    x += (contentWidth - font.GetTextWidth(value, fontSize) - (float)borderWidth * 2f) / 2f;
                }
                // One text object sets the font and fill color and places the text at a single
                // absolute position.
                this.Write_BT();
                this.SetFont(font, fontSize);
                this.SetFillColor(textColor);
                this.Write_Td_(x, y);
                this.WriteTextChars(value);
                this.Write_ET();
            }
            else if ((flags & 16777216) == 16777216)
            {
                int charCount;
                charCount = value.Length;
                float cellWidth;
                cellWidth = this.GetCombCellWidth();
                float previousHalfWidth;
                // Starts at minus half a cell, so the x formula below centers the first character
                // in its cell.
                previousHalfWidth = -cellWidth / 2f;
                float borderSize;
                borderSize = (float)borderWidth;
                // The size is fitted to the first character in a single cell, with width and
                // height measured equally. An empty value is fitted to the cell height alone.
                if (fontSize <= 0f)
                {
                    // CJK TrueType and merger fonts are fitted against the height inside the base
                    // BorderWidth. Other fonts are fitted against the full FieldHeight.
                    if ((font is Core.BelleTor.Text.TrueTypeFont && (font as Core.BelleTor.Text.TrueTypeFont).OutLineData.OS2Table.CjkFont) || font.IsMergerFont)
                    {
                        fontSize = this.FitFontSize(charCount > 0 ? new char[] { value[0] } : value, font, cellWidth - (float)this.BorderWidth * 2f, this.FieldHeight - (float)this.BorderWidth * 2f, true);
                    }
                    else
                    {
                        fontSize = this.FitFontSize(charCount > 0 ? new char[] { value[0] } : value, font, cellWidth - borderSize * 2f, this.FieldHeight, true);
                    }
                }
                y = this.GetVerticalCenterOffset(y, font, fontSize);
                float cellOffset;
                cellOffset = 0;
                int emptyCells;
                emptyCells = 0;
                formFieldAlign = this.textField.FormFieldAlign;
                if (formFieldAlign == BelleTor.Forms.FieldAlignment.Center)
                {
                    x += (contentWidth - font.GetTextWidth(value, fontSize) - (float)borderWidth * 2f) / 2f;
                    // For center alignment, middleCell is the middle cell index, and emptyCells is
                    // middleCell minus half the character count, one fewer when both counts are
                    // even. MaximumLength 10 with 4 characters gives middleCell 4 and halfCount 1,
                    // so 3 empty cells, characters in cells 3 to 6 and 3 empty cells after.
                    // MaximumLength 9 with 3 characters gives 4 - 1 = 3, so cells 3 to 5.
                    int middleCell = (this.textField.MaximumLength - 1) / 2;
                    int halfCount = charCount / 2;
                    if (this.textField.MaximumLength % 2 == 0 && charCount % 2 == 0)
                    {
                        halfCount--;
                    }
                    emptyCells = middleCell - halfCount;
                }
                else if (formFieldAlign == BelleTor.Forms.FieldAlignment.Right)
                {
                    x += contentWidth - font.GetTextWidth(value, fontSize) - (float)borderWidth * 2f;
                    // For right alignment, all empty cells come first: MaximumLength 8 with 5
                    // characters leaves 3. More characters than cells gives a negative count,
                    // which the loop below treats as none.
                    emptyCells = this.textField.MaximumLength - charCount;
                }
                else
                {
                    x = 0f;
                }
                // cellOffset ends as emptyCells times cellWidth, and it shifts only the first
                // character.
                while (emptyCells > 0)
                {
                    cellOffset += cellWidth;
                    emptyCells--;
                }
                this.Write_BT();
                this.SetFont(font, fontSize);
                this.SetFillColor(textColor);
                // Each character is shown separately. The first Td is absolute. After it, y and
                // cellOffset are zeroed, because each later Td offset is relative to the previous
                // character's start.
                for (int i = 0; i < charCount; i++)
                {
                    char[] character;
                    character = new char[]
                    {
                        value[i]
                    };
                    // x moves from the previous glyph's left edge to the left edge of the next
                    // glyph centered in its cell: a full cell, plus half the previous glyph, minus
                    // half this one. Glyph widths are per 1000 units of size, so a width of 500 at
                    // size 12 is 6. With cells 20 wide and glyphs 10 and 6 wide, the first x is 5
                    // and the second x is 22, placing the second glyph at 27, centered on 30.
                    x = cellOffset + cellWidth - font.GetGlyphWidth(value[i]) * fontSize / 1000f / 2f + previousHalfWidth;
                    this.Write_Td_(x, y);
                    this.WriteTextChars(character);
                    // This half width is kept for the next character's offset.
                    previousHalfWidth = font.GetGlyphWidth(value[i]) * fontSize / 1000f / 2f;
                    y = 0;
                    cellOffset = 0;
                }
                this.Write_ET();
            }
            else if ((flags & 4096) != 4096)
            {
                if (font == null)
                {
                    // The single-line layout falls back to Helvetica when no font was resolved.
                    font = Graphics.BelleTor.PdfFont.Helvetica;
                }
                float borderSize;
                borderSize = (float)borderWidth;
                if (fontSize <= 0f)
                {
                    fontSize = this.FitFontSize(value, font, base.FieldWidth - borderSize * 2f, base.FieldHeight - borderSize * 2f, false);
                }
                y = this.GetVerticalCenterOffset(y, font, fontSize);
                float minimumX;
                // The indent is the lowest allowed start. Centered or right-aligned text wider
                // than the field is clamped back to it.
                minimumX = x;
                formFieldAlign = this.textField.FormFieldAlign;
                if (formFieldAlign != BelleTor.Forms.FieldAlignment.Center)
                {
                    if (formFieldAlign == BelleTor.Forms.FieldAlignment.Right)
                    {
                        if (this.textField.BorderStyle != null && (this.textField.BorderStyle.Type == 66 || this.textField.BorderStyle.Type == 73))
                        {
                            // Under style 66 or 73, the right-aligned start ignores the doubled
                            // indent and is measured from 0.
                            x = 0f;
                        }
                        x += contentWidth - font.GetTextWidth(value, fontSize) - (float)borderWidth * 2f;
                    }
                }
                else
                {
                    // Center halves the sum of the indent and the free space. With x 2,
                    // contentWidth 98, text 40 wide and a border of 1, x = (2 + 98 - 40 - 2) / 2 =
                    // 29. Text 120 wide gives -11, which the clamp below raises to 2.
                    x += contentWidth - font.GetTextWidth(value, fontSize) - (float)borderWidth * 2f;
                    x /= 2f;
                }
                if (x < minimumX)
                {
                    x = minimumX;
                }
                this.Write_BT();
                this.SetFont(font, fontSize);
                this.SetFillColor(textColor);
                this.Write_Td_(x, y);
                this.WriteTextChars(value);
                this.Write_ET();
            }
            else
            {
                float borderSize;
                borderSize = (float)borderWidth;
                if (fontSize <= 0f)
                {
                    // The size is fitted against the whole field. FitMultilineFontSize applies its
                    // own border and style reductions and caps the result at 12.
                    fontSize = this.FitMultilineFontSize(value, font, base.FieldWidth, base.FieldHeight, borderSize);
                }
                float boxTop;
                boxTop = 0;
                float boxBottom;
                boxBottom = 0;
                this.GetFontBoundingBox(ref boxTop, ref boxBottom, font);
                float lineSpacing;
                // Line spacing is the font box height at this size: a box 1100 units high at size
                // 10 gives 11.
                lineSpacing = (boxTop - boxBottom) * fontSize / 1000f;
                Core.BelleTor.Text.TextLayout2 textLines;
                textLines = null;
                float horizontalPadding;
                horizontalPadding = borderSize * 2f;
                // Each of the three font families sets its own content width and first-line y,
                // then lays out the wrapped lines within contentWidth and contentHeight.
                if (font is Core.BelleTor.Text.Type1Font)
                {
                    if (this.textField.BorderStyle != null && (this.textField.BorderStyle.Type == 66 || this.textField.BorderStyle.Type == 73))
                    {
                        switch ((int)borderSize)
                        {
                            case 1:
                                horizontalPadding = borderSize * 4f;
                                break;
                            case 2:
                                horizontalPadding = borderSize * 8f;
                                break;
                            case 3:
                                horizontalPadding = borderSize * 6f;
                                break;
                        }
                        contentWidth = base.FieldWidth - horizontalPadding;
                        // y adds the font's descent. With bottom -200 at size 10 and a border of
                        // 1, y = 4 - (-2) = 6, or 2 - (-2) = 4 without the style.
                        y = borderSize * 4f - boxBottom * fontSize / 1000f;
                    }
                    else
                    {
                        horizontalPadding = borderSize * 2f;
                        contentWidth = base.FieldWidth - horizontalPadding;
                        y = borderSize * 2f - boxBottom * fontSize / 1000f;
                    }
                    textLines = font.GetFormattedText(value, contentWidth, contentHeight, fontSize, lineSpacing);
                    // When y is more than contentHeight minus the last line's leading (plus
                    // 0.001), y falls back to the border size.
                    if (y > contentHeight - textLines.LastLineLeading + 0.001f)
                    {
                        y = borderSize;
                    }
                }
                else if (font is Core.BelleTor.Text.TrueTypeFont && (font as Core.BelleTor.Text.TrueTypeFont).OutLineData is global::Fonts.OpenTypeCffFontWriter)
                {
                    // For TrueType fonts whose outline data is an OpenTypeCffFontWriter, y is set
                    // from the border plus half the default leading.
                    if (this.textField.BorderStyle != null && (this.textField.BorderStyle.Type == 66 || this.textField.BorderStyle.Type == 73))
                    {
                        switch ((int)borderSize)
                        {
                            case 1:
                                contentWidth = base.FieldWidth - borderSize * 5f;
                                y = borderSize * 2f + font.GetDefaultLeading(fontSize) / 2f;
                                break;
                            case 2:
                                contentWidth = base.FieldWidth - borderSize * 6f;
                                y = borderSize * 2f + borderSize + font.GetDefaultLeading(fontSize) / 2f;
                                break;
                            case 3:
                                contentWidth = base.FieldWidth - borderSize * 6f - borderSize / 2f;
                                y = borderSize * 2f + borderSize + font.GetDefaultLeading(fontSize) / 2f;
                                break;
                        }
                    }
                    else
                    {
                        // Sizes of 6 or more trim 2.75 borders from the width; smaller sizes trim
                        // 2.
                        if (fontSize >= 6f)
                        {
                            contentWidth = base.FieldWidth - borderSize * 2.75f;
                        }
                        else
                        {
                            contentWidth = base.FieldWidth - borderSize * 2f;
                        }
                        y = borderSize * 2f + font.GetDefaultLeading(fontSize) / 2f;
                    }
                    textLines = font.GetFormattedText(value, contentWidth, contentHeight, fontSize, lineSpacing);
                    // y is clamped to contentHeight minus the last line's leading only when two
                    // conditions hold: the leading plus y passes contentHeight less two borders,
                    // and y already exceeds that limit.
                    if (textLines.Leading + y > contentHeight - borderSize * 2f && y > contentHeight - textLines.LastLineLeading + 0.001f)
                    {
                        y = contentHeight - textLines.LastLineLeading + 0.001f;
                    }
                }
                else
                {
                    if (this.textField.BorderStyle != null && (this.textField.BorderStyle.Type == 66 || this.textField.BorderStyle.Type == 73))
                    {
                        switch ((int)borderSize)
                        {
                            case 1:
                                contentWidth = base.FieldWidth - borderSize * 5f;
                                break;
                            case 2:
                                contentWidth = base.FieldWidth - borderSize * 8f;
                                break;
                            case 3:
                                contentWidth = base.FieldWidth - borderSize * 6f - borderSize / 2f;
                                break;
                        }
                        y = (borderSize == 1f) ? (borderSize * 2f) : (borderSize * 3f);
                    }
                    else
                    {
                        contentWidth = base.FieldWidth - borderSize * 2f;
                        y = borderSize * (borderSize / 2f);
                    }
                    float boxHeight;
                    boxHeight = (boxTop - boxBottom) * fontSize / 1000f;
                    float defaultLeading;
                    defaultLeading = font.GetDefaultLeading(fontSize);
                    // For other fonts, the spacing adds half the gap between the box height and
                    // the default leading. A box of 11 with a leading of 12 gives 12 + 0.5 = 12.5
                    // per line.
                    lineSpacing = (boxHeight > defaultLeading) ? ((boxHeight - defaultLeading) / 2f) : ((defaultLeading - boxHeight) / 2f);
                    textLines = font.GetFormattedText(value, contentWidth, contentHeight, fontSize, defaultLeading + lineSpacing);
                    if (y > contentHeight - textLines.LastLineLeading + 0.001f)
                    {
                        // The same fallback to the border size applies as for Type1 fonts.
                        y = borderSize;
                    }
                }
                formFieldAlign = this.textField.FormFieldAlign;
                // Any alignment other than Center or Right draws left-aligned from the indent x.
                if (formFieldAlign != BelleTor.Forms.FieldAlignment.Center)
                {
                    if (formFieldAlign != BelleTor.Forms.FieldAlignment.Right)
                    {
                        textLines.Draw(this, x, y, Graphics.BelleTor.TextAlignment.Left, textColor, null, 0f, false, false, false);
                    }
                    else
                    {
                        // Right alignment starts at half the horizontal padding left by
                        // contentWidth: a field 100 wide with contentWidth 96 gives x = 2.
                        x = (base.FieldWidth - contentWidth) / 2f;
                        textLines.Draw(this, x, y, Graphics.BelleTor.TextAlignment.Right, textColor, false, false);
                    }
                }
                else
                {
                    textLines.Draw(this, x, y, Graphics.BelleTor.TextAlignment.Center, textColor, null, 0f, false, false, false);
                }
            }
            // Restores the graphics state saved before the clip, whichever branch ran, and then
            // closes the variable-text section.
            this.Write_Q();
            base.EndVariableText();
        }

        /// <summary>
        /// Appends two entries for originalFont to existingFonts, creating the list when it is
        /// null, and returns it. For TrueType, slot 0 is an embedded copy registered in the form's
        /// NewResources and slot 1 the original; for CJK TrueType, slot 0 stays null. For a merger
        /// font with an inner font, slot 1 is the registered inner font, and slot 0 is the original
        /// only if IncludeFont is set. Any other font fills slot 0 only, and a null font adds two
        /// nulls.
        /// </summary>
        private List<Graphics.BelleTor.PdfFont> ResolveFonts(Graphics.BelleTor.PdfFont originalFont, List<Graphics.BelleTor.PdfFont> existingFonts)
        {
            Graphics.BelleTor.PdfFont[] fonts;
            fonts = new Graphics.BelleTor.PdfFont[2];
            Graphics.BelleTor.PdfFont resourceFont;
            resourceFont = null;
            if (originalFont != null)
            {
                if (originalFont is Core.BelleTor.Text.TrueTypeFont)
                {
                    if (!(((Core.BelleTor.Text.TrueTypeFont)(object)originalFont).OutLineData.OS2Table.CjkFont))
                    {
                        resourceFont = new RichText.EmbeddedFont((Core.BelleTor.Text.TrueTypeFont)(object)originalFont, Core.BelleTor.Text.FontEmbedOptions.Default);
                        // FindFont is checked so the same font is not added to NewResources twice.
                        // When a match is found, the stored instance replaces the new wrapper.
                        if (base.Document.Form.NewResources.FindFont(resourceFont) == null)
                        {
                            base.Document.Form.NewResources.AddFont(resourceFont);
                        }
                        else
                        {
                            resourceFont = base.Document.Form.NewResources.FindFont(resourceFont);
                        }
                        fonts[0] = resourceFont;
                    }
                    fonts[1] = originalFont;
                }
                else if (originalFont.IsMergerFont)
                {
                    FormMerging.FontAccessor fontAccessor;
                    fontAccessor = (FormMerging.FontAccessor)(object)originalFont;
                    if (fontAccessor.Font != null)
                    {
                        resourceFont = fontAccessor.Font;
                        if (fontAccessor.IncludeFont)
                        {
                            fonts[0] = originalFont;
                        }
                        if (base.Document.Form.NewResources.FindFont(resourceFont) == null)
                        {
                            base.Document.Form.NewResources.AddFont(resourceFont);
                        }
                        else
                        {
                            resourceFont = base.Document.Form.NewResources.FindFont(resourceFont);
                        }
                        fonts[1] = resourceFont;
                    }
                    else
                    {
                        fonts[0] = originalFont;
                    }
                }
                else
                {
                    fonts[0] = originalFont;
                }
            }
            if (existingFonts == null)
            {
                existingFonts = new List<Graphics.BelleTor.PdfFont>();
            }
            // Entries are added, not replaced, so the list grows by two with every call.
            for (int i = 0; i < fonts.Length; i++)
            {
                Graphics.BelleTor.PdfFont item = fonts[i];
                existingFonts.Add(item);
            }
            return existingFonts;
        }

        /// <summary>
        /// Searches for the largest size whose text width stays below cellWidth and whose default
        /// leading stays below 85% of cellHeight. Sizes start at 1 and rise by 5. On a miss, the
        /// size drops back one step and the step halves, until a miss with a step of 0.01 or less
        /// ends the search. Results below 4 become 4, and the search stops before 1600.
        /// </summary>
        private float FitFontSize(char[] text, Graphics.BelleTor.PdfFont font, float cellWidth, float cellHeight, bool isMaxLineWidthSequal)
        {
            bool fitFontMethodStillWorks;
            fitFontMethodStillWorks = true;
            float size;
            size = 1f;
            float step;
            step = 5f;
            float leading;
            leading = 0f;
            if (this.textField.BorderStyle != null && (this.textField.BorderStyle.Type == 66 || this.textField.BorderStyle.Type == 73))
            {
                // Style 66 or 73 shrinks both dimensions by twice the border, counting a zero
                // border as 1. A width of 100 with a border of 2 becomes 96.
                float inset = (float)((this.BorderWidth == 0) ? 1 : this.BorderWidth);
                cellWidth -= inset * 2f;
                cellHeight -= inset * 2f;
            }
            if (!isMaxLineWidthSequal)
            {
                // Unless the caller passes true, the width is scaled by 0.99, 0.98 or 0.97 for
                // border widths 1, 2 and 3, and by 0.99 for any other width. A width of 100 with a
                // border of 2 becomes 98.
                cellWidth = (((int)this.BorderWidth == 1) ? (cellWidth * 0.99f) : (((int)this.BorderWidth == 2) ? (cellWidth * 0.98f) : (((int)this.BorderWidth == 3) ? (cellWidth * 0.97f) : (cellWidth * 0.99f))));
            }
            if ((font is Core.BelleTor.Text.TrueTypeFont && (font as Core.BelleTor.Text.TrueTypeFont).OutLineData.OS2Table.CjkFont) || font.IsMergerFont)
            {
                // CJK TrueType and merger fonts use the bounding-box height test instead and skip
                // the 0.85 height factor, but the reductions above still apply to them.
                return this.FitCjkFontSize(text, font, cellWidth, cellHeight);
            }
            // A height of 20 leaves 17 for the leading.
            cellHeight *= 0.85f;
            while (fitFontMethodStillWorks && size < 1600f)
            {
                float textWidth;
                textWidth = font.GetTextWidth(text, size);
                leading = font.GetDefaultLeading(size);
                // Trace with a fit limit near 12.3: sizes 1, 6 and 11 fit. 16 misses, so the size
                // returns to 11 with step 2.5. 13.5 misses and the size goes back to 11 with step
                // 1.25. 12.25 fits, 13.5 misses, and the size goes back to 12.25 with step 0.625,
                // continuing until the step is tiny.
                if (textWidth < cellWidth && leading < cellHeight)
                {
                    size += step;
                }
                else if (step <= 0.01f)
                {
                    size -= step;
                    fitFontMethodStillWorks = false;
                }
                else
                {
                    size -= step;
                    step /= 2f;
                }
            }
            if (size < 4f)
            {
                size = 4f;
            }
            return size;
        }

        /// <summary>
        /// Runs the same search as FitFontSize, but the test compares the font box height at the
        /// candidate size against cellHeight, used without scaling.
        /// </summary>
        private float FitCjkFontSize(char[] text, Graphics.BelleTor.PdfFont font, float cellWidth, float cellHeight)
        {
            bool fitFontMethodStillWorks;
            fitFontMethodStillWorks = true;
            float size;
            size = 1f;
            float step;
            step = 5f;
            float height;
            height = 0f;
            while (fitFontMethodStillWorks && size < 1600f)
            {
                float textWidth;
                textWidth = font.GetTextWidth(text, size);
                height = this.GetBoundingBoxHeight(size, font);
                if (textWidth < cellWidth && height < cellHeight)
                {
                    size += step;
                }
                else if (step <= 0.01f)
                {
                    size -= step;
                    fitFontMethodStillWorks = false;
                }
                else
                {
                    size -= step;
                    step /= 2f;
                }
            }
            if (size < 4f)
            {
                size = 4f;
            }
            return size;
        }

        private float GetBoundingBoxHeight(float fSize, Graphics.BelleTor.PdfFont font)
        {
            float top;
            top = 0f;
            float bottom;
            bottom = 0f;
            this.GetFontBoundingBox(ref top, ref bottom, font);
            // Font box units are per 1000 of the size: a top of 880 and a bottom of -120 at size
            // 10 give 10.
            return (top - bottom) * (fSize / 1000f);
        }

        /// <summary>
        /// Shrinks the available width and height by rules that depend on the font family, the
        /// border style and the border width. It then searches, with the same step-halving as
        /// FitFontSize, for the largest size whose wrapped layout does not overflow. The result is
        /// kept between 4 and 12.
        /// </summary>
        private float FitMultilineFontSize(char[] text, Graphics.BelleTor.PdfFont font, float widthNoPadding, float heightNoPadding, float borderWidth)
        {
            if (font is Core.BelleTor.Text.Type1Font)
            {
                if (this.textField.BorderStyle != null && (this.textField.BorderStyle.Type == 66 || this.textField.BorderStyle.Type == 73))
                {
                    switch ((int)borderWidth)
                    {
                        case 1:
                            heightNoPadding -= borderWidth * 2f;
                            widthNoPadding -= borderWidth * 4f;
                            break;
                        case 2:
                            heightNoPadding -= borderWidth * 4f;
                            widthNoPadding -= borderWidth * 6f;
                            break;
                        case 3:
                            heightNoPadding -= borderWidth * 5f;
                            widthNoPadding -= borderWidth * 5f + borderWidth * 1f;
                            break;
                    }
                    // For Type1 with style 66 or 73, the reductions above are followed by two more
                    // borders off each dimension and a 0.92 height factor.
                    widthNoPadding -= borderWidth * 2f;
                    heightNoPadding -= borderWidth * 2f;
                    heightNoPadding *= 0.92f;
                }
                else
                {
                    widthNoPadding -= borderWidth * 2f;
                    heightNoPadding -= borderWidth * 2f;
                    // For Type1 without those styles, tall areas keep 92% of the height and others
                    // keep 85%. A 200 by 50 area with a border of 1 becomes 198 by 48, then 40.8
                    // high.
                    if (heightNoPadding > widthNoPadding)
                    {
                        heightNoPadding *= 0.92f;
                    }
                    else
                    {
                        heightNoPadding *= 0.85f;
                    }
                }
            }
            else if (font is Core.BelleTor.Text.TrueTypeFont && (font as Core.BelleTor.Text.TrueTypeFont).OutLineData is global::Fonts.TrueTypeCidFont)
            {
                if (this.textField.BorderStyle != null && (this.textField.BorderStyle.Type == 66 || this.textField.BorderStyle.Type == 73))
                {
                    switch ((int)borderWidth)
                    {
                        case 1:
                            heightNoPadding -= borderWidth;
                            widthNoPadding -= borderWidth * 4f;
                            break;
                        case 2:
                            heightNoPadding -= borderWidth * 2f;
                            widthNoPadding -= borderWidth * 6f;
                            break;
                        case 3:
                            heightNoPadding -= borderWidth * 3f;
                            widthNoPadding -= borderWidth * 6f + borderWidth * 1f;
                            break;
                    }
                }
                widthNoPadding -= borderWidth * 2f;
                heightNoPadding -= borderWidth * 2f;
                // TrueType CID fonts use the opposite factors: 85% for tall areas and 92%
                // otherwise.
                if (heightNoPadding > widthNoPadding)
                {
                    heightNoPadding *= 0.85f;
                }
                else
                {
                    heightNoPadding *= 0.92f;
                }
            }
            else
            {
                if (this.textField.BorderStyle != null && (this.textField.BorderStyle.Type == 66 || this.textField.BorderStyle.Type == 73))
                {
                    switch ((int)borderWidth)
                    {
                        case 1:
                            heightNoPadding -= borderWidth * 2f;
                            widthNoPadding -= borderWidth * 6f;
                            break;
                        case 2:
                            heightNoPadding -= borderWidth * 6f;
                            widthNoPadding -= borderWidth * 6f;
                            break;
                        case 3:
                            heightNoPadding -= borderWidth * 5f;
                            widthNoPadding -= borderWidth * 5f + borderWidth * 2f;
                            break;
                    }
                    heightNoPadding *= 0.85f;
                }
                else
                {
                    // For other fonts without style 66 or 73, the height is scaled by the
                    // width-to-height ratio, checked from the widest case down. A width over 10
                    // heights keeps 0.5, over 9 keeps 0.55, over 6 keeps 0.83, over 4 keeps 0.78,
                    // over 3 keeps 0.8, and over 2 keeps 0.81. For 200 by 30, 200 is not over 270
                    // but is over 180, so the height becomes 24.9.
                    if (heightNoPadding > widthNoPadding)
                    {
                        heightNoPadding -= heightNoPadding * 0.175f;
                    }
                    else if (heightNoPadding == widthNoPadding)
                    {
                        heightNoPadding *= 0.9f;
                    }
                    else if (heightNoPadding * 10f < widthNoPadding)
                    {
                        heightNoPadding *= 0.5f;
                    }
                    else if (heightNoPadding * 9f < widthNoPadding)
                    {
                        heightNoPadding *= 0.55f;
                    }
                    else if (heightNoPadding * 6f < widthNoPadding)
                    {
                        heightNoPadding *= 0.83f;
                    }
                    else if (heightNoPadding * 4f < widthNoPadding)
                    {
                        heightNoPadding *= 0.78f;
                    }
                    else if (heightNoPadding * 3f < widthNoPadding)
                    {
                        heightNoPadding *= 0.8f;
                    }
                    else if (heightNoPadding * 2f < widthNoPadding)
                    {
                        heightNoPadding *= 0.81f;
                    }
                    else if (heightNoPadding <= widthNoPadding / 2f)
                    {
                        heightNoPadding *= 0.71f;
                    }
                    else
                    {
                        heightNoPadding *= 0.82f;
                    }
                    // Only the width loses border here, 2.5 borders; the height is not reduced by
                    // the border in this branch.
                    widthNoPadding -= borderWidth * 2.5f;
                }
            }
            bool fitFontMethodStillWorks;
            fitFontMethodStillWorks = true;
            float size;
            size = 1f;
            float step;
            step = 5f;
            Core.BelleTor.Text.TextLayout2 textLines;
            textLines = null;
            float boxTop;
            boxTop = 0f;
            float boxBottom;
            boxBottom = 0f;
            this.GetFontBoundingBox(ref boxTop, ref boxBottom, font);
            float lineSpacing;
            lineSpacing = (boxTop - boxBottom) * size / 1000f;
            // Each candidate size is laid out in full, and line spacing follows the font box
            // height at that size. CID TrueType fonts go through GetTextLines without an explicit
            // spacing.
            while (fitFontMethodStillWorks && size < 1600f)
            {
                lineSpacing = (boxTop - boxBottom) * size / 1000f;
                if (font is Core.BelleTor.Text.TrueTypeFont && (font as Core.BelleTor.Text.TrueTypeFont).OutLineData is global::Fonts.TrueTypeCidFont)
                {
                    textLines = font.GetTextLines(text, widthNoPadding, heightNoPadding, size);
                }
                else
                {
                    textLines = font.GetFormattedText(text, widthNoPadding, heightNoPadding, size, lineSpacing);
                }

                // An overflowing layout counts as a miss; a layout that fits raises the size by
                // the current step.
                if (textLines.HasOverflow())
                {
                    if (step <= 0.01f)
                    {
                        size -= step;
                        fitFontMethodStillWorks = false;
                    }
                    else
                    {
                        size -= step;
                        step /= 2f;
                    }
                }
                else
                {
                    size += step;
                }
            }
            if (size < 4f)
            {
                size = 4f;
            }
            else if (size > 12f)
            {
                size = 12f;
            }
            return size;
        }

        /// <summary>
        /// Returns a baseline that puts the middle of the font box at half of yPos. With yPos 20,
        /// top 900, bottom -200 and size 10, the center is 3.5 and the result is 6.5.
        /// </summary>
        private float GetVerticalCenterOffset(float yPos, Graphics.BelleTor.PdfFont font, float fontSize)
        {
            float top;
            top = 0f;
            float bottom;
            bottom = 0f;
            this.GetFontBoundingBox(ref top, ref bottom, font);
            float center;
            center = (top + bottom) / 2f * (fontSize / 1000f);
            return yPos / 2f - center;
        }

        /// <summary>
        /// Reads the font's box in units that the callers scale by fontSize / 1000.
        /// </summary>
        private void GetFontBoundingBox(ref float fontBoundingBoxTop, ref float fontBoundingBoxBottom, Graphics.BelleTor.PdfFont font)
        {
            fontBoundingBoxTop = font.BoundingBoxTop;
            fontBoundingBoxBottom = font.BoundingBoxBottom;
        }
    }
}
