using System;

using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Graphics.BelleTor;

namespace TextLayout
{
    /// <summary>
    /// Provides the functionality for writing multi-line text with kerning.
    /// </summary>
    internal class KerningTextLineList : TextLayout2
    {
        //--------------------------------------------
        // Integer Line Calculation Values
        //--------------------------------------------
        private int maxWidth;                       // Max POINT value for right boundary
        private int paragraphIndent;                // Paragraph indent value in POINT
        private int spaceWidth;                     // Width of a single space character in POINT
        private int ideogramSpaceWidth;             // Width of an ideogram space character in POINT

        //--------------------------------------------
        // Integer Line Calculation Status Indicator
        //--------------------------------------------
        private int currentIndex;       // Points to current index of current character in loop

        //-------------------------------------------
        // Integer Line Calculation Info
        //-------------------------------------------
        private int spaceCounter;               // Space count of the current line
        private int newSpaceCount;              // Spaces read since the last word
        private int spaceLength;                // Width of the spaces read since the last word
        private int newWordLen;                 // Character count of a new word
        private int newWordLength;              // Length of a new word in integer value
        private int newLineIndex;               // Start index of the current line
        private int lineLength;                 // Character count of the current line
        private int currentLineWidth;           // Width of the current line in integer value
        private int remainLineLength;           // Remaining line length for a new word in integer value

        private float paraHeight;
        private bool newParagraphIndicator;     // If it is a new paragraph
        private bool reachMaxHeight;

        private bool checkTextRTL;
        private short[] spacingInternal;

        private KerningTextLineList(int start, float width, float height, bool isNewParagraph, TextLayout2 prototype)
            : base(start, width, height, isNewParagraph, prototype)
        {
        }

        /// <summary>
        /// Constructs a text line list with kerning information.
        /// </summary>
        /// <param name="prototype">Text line list to take the text and settings from.</param>
        internal KerningTextLineList(TextLayout2 prototype) : base(prototype)
        {
        }

        /// <summary>
        /// Width of one line in points: the font's plain measure minus the kerning between each
        /// adjacent pair inside the line. Kerning values are in thousandths of an em, so a pair sum
        /// of 50 at font size 12 takes off 50 * 12 / 1000 = 0.6 points. The last character has no
        /// pair inside the line, so the loop stops one short of the end.
        /// </summary>
        internal override float MeasureLine(int line)
        {
            int n = Lines[line].Length;
            int start = Lines[line].Start;
            float height = 0.0f;
            int k, end;
            float returnVal = Font.GetTextWidth(TextArray, start, n, this.FontSize);

            end = start + n;
            // Pairs run from start to end - 2; spacingInternal[k] holds the pair (k, k + 1), so
            // the last character's pair, which crosses into the next line, is left out.
            for (k = start; k < end - 1; k++)
            {
                height += spacingInternal[k];
            }
            height = (height * FontSize) / 1000f;
            returnVal = returnVal - height;

            return returnVal;
        }

        /// <summary>
        /// Represent the underlying character array.
        /// </summary>
        protected override char[] TextArray
        {
            get { return base.TextArray; }
            // The kerning array is indexed by position in this character array, so it is dropped
            // whenever the array changes. CalculateLines rebuilds it lazily before the next
            // layout.
            set
            {
                base.TextArray = value;
                spacingInternal = null;
            }
        }

        internal override TextLayout2 Clone()
        {
            throw new ColorException("This method is not implemented for kerning textline list.");
        }

        /// <summary>
        /// Gets the in-line overflow text of the label.
        /// </summary>
        /// <returns>Text that will not fit in the text area.</returns>
        public override string GetOverflowText()
        {
            // Layout must be current before the visible lines and the read position are compared.
            SetLines(false);
            if (LineCount == VisibleLineCount)
            {
                // reachMaxHeight is set only once the last line has been written, so every
                // character has been placed and nothing overflows.
                if (reachMaxHeight)
                {
                    return String.Empty;
                }
                else
                {
                    // All lines fit but text is still unread, so the overflow starts where the
                    // next unwritten line would begin and runs to End, which is inclusive.
                    return new string(base.TextArray, newLineIndex, this.End - newLineIndex + 1);
                }
            }
            else
            {
                // Some calculated lines fall outside the visible area, so the overflow begins at
                // the first hidden line.
                return new string(base.TextArray, this[VisibleLineCount].Start, End - this[VisibleLineCount].Start + 1);
            }
        }

        /// <summary>
        /// Indicates if there is any overflow text when the text does
        /// not fit inside the text area of the label.
        /// </summary>
        /// <returns>Indicator indicating if there is any in-line overflow textlines when the text does
        ///     not fit inside the text area of the label.</returns>
        public override bool HasOverflow()
        {
            SetLines(false);
            // There is no overflow only when every calculated line is visible and the read
            // position has passed the inclusive End.
            if (LineCount == VisibleLineCount && currentIndex > this.End)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Gets the in-line overflow text of the text line.
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        /// <returns>Object of overflow list.</returns>
        public override TextLayout2 GetOverflow(float width, float height)
        {
            SetLines(false);
            if (LineCount == VisibleLineCount)
            {
                // The whole text has been consumed, so no continuation list is needed.
                if (currentIndex > End)
                    return null;

                // The continuation shares this text array, so it can reuse the same kerning table
                // instead of building it again. It carries the paragraph flag so that an indent
                // still applies when the overflow starts a paragraph.
                KerningTextLineList overflow = new KerningTextLineList(newLineIndex, width, height, newParagraphIndicator, this);
                overflow.spacingInternal = spacingInternal;

                return overflow;
            }
            else
            {
                // The continuation starts at the first line that did not fit and keeps that line's
                // NewParagraph state.
                KerningTextLineList overflow = new KerningTextLineList(this[VisibleLineCount].Start, width, height, this[VisibleLineCount].NewParagraph, this);
                overflow.spacingInternal = spacingInternal;
                return overflow;
            }
        }

        /// <summary>
        /// Initializes the text lines for line breaking calculation.
        /// </summary>
        /// <param name="newParagraph">If is new paragraph or not.</param>
        protected override void InitializeLines(bool newParagraph)
        {
            // Every counter is reset here because CalculateLines can be run again on the same
            // object, and stale values would move the line breaks.
            newParagraphIndicator = newParagraph;

            newLineIndex = Start;
            currentIndex = Start;

            // Layout works in glyph units (thousandths of an em at the current size). One point
            // equals 1000 / FontSize units, so a 144-point width at size 12 becomes 12000 units.
            float oneInPoint = 1000.0f / FontSize;

            maxWidth = (int)(Width * oneInPoint); // Width In Points

            paragraphIndent = (int)(ParagraphIndent * oneInPoint);

            // Glyph widths from the font are already in thousandths of an em, so they need no
            // scaling to match maxWidth.
            spaceWidth = Font.GetGlyphWidth(' ');

            ideogramSpaceWidth = Font.GetGlyphWidth('\u3000');

            currentLineWidth = 0;
            paraHeight = 0.0f;

            // Only the first line of a paragraph loses the indent from its usable width.
            if (newParagraph)
                remainLineLength = maxWidth - paragraphIndent;
            else
                remainLineLength = maxWidth;

            reachMaxHeight = false;
            spaceCounter = 0;
            newSpaceCount = 0;
            spaceLength = 0;
            newWordLen = 0;
            newWordLength = 0;
            lineLength = 0;
        }

        /// <summary>
        /// Fills in the lines for wrapping calculation.
        /// </summary>
        /// <returns>Reach max height or not.</returns>
        protected override bool CalculateLines(TextLayout2.LineCalculationMode mode)
        {
            float stopWidth;

            // Compute the kerning values if they are not set yet
            if (spacingInternal == null)
                BuildKerningLines(checkTextRTL);

            switch (mode)
            {
                case TextLayout2.LineCalculationMode.ToHeight:
                    // The name says width, but this is a height limit. Lines are added while the
                    // running paragraph height stays within the box less the last line's leading,
                    // with a small tolerance so that rounding does not drop a line that fits
                    // exactly.
                    stopWidth = Height - LastLineLeading + 0.001f;   // + 0.001f is just a opening

                    // LineCount == 0 forces at least one line even when the box is shorter than a
                    // single line.
                    while (currentIndex <= this.End && (paraHeight <= stopWidth || LineCount == 0))
                    {
                        ReadWord();
                        InternalAddWord();
                    }

                    // The tail line is only flushed once all input has been read. Otherwise it
                    // stays pending for the next call or for the overflow.
                    if (currentIndex > this.End)
                        WriteLastLine();

                    break;
                case TextLayout2.LineCalculationMode.All:
                    while (currentIndex <= this.End)
                    {
                        ReadWord();
                        InternalAddWord();
                    }

                    if (currentIndex > this.End)
                        WriteLastLine();
                    break;
                case TextLayout2.LineCalculationMode.OneLine:
                    {
                        // Stops as soon as one more line has been produced. A single word can
                        // produce several lines, so the count can go past newCount.
                        int newCount = LineCount + 1;

                        while (currentIndex <= this.End && LineCount < newCount)
                        {
                            ReadWord();
                            InternalAddWord();
                        }

                        if (currentIndex > this.End)
                            WriteLastLine();

                        break;
                    }
            }

            return reachMaxHeight;
        }

        /// <summary>
        /// Sets the space count array.
        /// </summary>
        internal short[] Spacing
        {
            set { this.spacingInternal = value; }
        }

        /// <summary>
        /// Writes the last line to the screen.
        /// </summary>
        void WriteLastLine()
        {
            // Words and spaces still pending are folded into the current line before it is written
            // out.
            lineLength += newWordLen + newSpaceCount;
            currentLineWidth += newWordLength + spaceLength;

            newSpaceCount = 0;
            spaceLength = 0;

            // Guards against a second flush, since each calculation mode may reach this point
            // after the text has ended.
            if (!reachMaxHeight)
            {
                WriteNewLine();

                // Empty input still yields one zero-length line, so the HardReturn marker below
                // always has a line to set and drawing code can index Lines[0].
                if (LineCount == 0)
                {
                    Add(new TextLine(0, 0, 0, 0, 0, true, false, false));
                }

                // The final line is treated like a paragraph end, so justification leaves it
                // ragged and paragraph spacing follows it.
                this[LineCount - 1].HardReturn = true;
                reachMaxHeight = true;
            }
        }

        /// <summary>
        /// Read the word.
        /// </summary>
        void ReadWord()
        {
            // A '\r' followed by '\n' counts as one break. The '\r' writes the hard return and
            // sets lastReturn, and the '\n' then only moves the line start past itself.
            bool lastReturn = false;
            char tempChar = this.TextArray[currentIndex++];
            // Consumes the whole whitespace or control run in front of the next word. Tab counts
            // as one ordinary space; other control characters are skipped without width.
            while (tempChar <= ' ' || tempChar == '\u3000')
            {
                switch (tempChar)
                {
                    case '\t':
                    case ' ':
                        // spaceCounter covers the whole line and is used for justification.
                        // newSpaceCount and spaceLength cover only the gap before the next word,
                        // so that gap can be dropped if the word wraps.
                        spaceCounter++;
                        newSpaceCount++;
                        spaceLength += spaceWidth;
                        lastReturn = false;
                        break;
                    case '\u3000':
                        spaceCounter++;
                        newSpaceCount++;
                        spaceLength += ideogramSpaceWidth;
                        lastReturn = false;
                        break;
                    case '\n':
                        if (!lastReturn)
                        {
                            WriteHardReturn();
                            lastReturn = false;
                        }
                        else
                            newLineIndex++;
                        break;
                    case '\r':
                        WriteHardReturn();
                        lastReturn = true;
                        break;
                    default:
                        lastReturn = false;
                        break;
                }
                // The character at End has already been read, so the index is moved past it. This
                // ensures the closing decrement leaves currentIndex past End and callers finish
                // the text.
                if (currentIndex == this.End)
                {
                    currentIndex++;
                    break;
                }
                else
                {
                    // At this point the run has reached past End. The method returns without
                    // stepping back, so currentIndex stays beyond End.
                    if (currentIndex <= this.End)
                        tempChar = this.TextArray[currentIndex++];
                    else
                        return;
                }
            }
            // Steps back onto the first character of the word, which InternalAddWord reads next.
            currentIndex--;
        }

        /// <summary>
        /// Writes the hard return to screen.
        /// </summary>
        void WriteHardReturn()
        {
            // Pending words and spaces are part of the line that the break ends.
            lineLength += newWordLen + newSpaceCount;
            currentLineWidth += newWordLength + spaceLength;

            Add(new TextLine(newLineIndex, lineLength, currentLineWidth, paraHeight, spaceCounter, newParagraphIndicator, true, false));

            // currentIndex already points past the break character, so the next line starts after
            // it.
            newLineIndex = currentIndex;
            spaceCounter = 0;
            newSpaceCount = 0;
            spaceLength = 0;
            lineLength = 0;
            currentLineWidth = 0;
            // The line after a hard return opens a paragraph, so its usable width loses the
            // indent.
            remainLineLength = maxWidth - paragraphIndent;

            // Paragraph spacing goes below each hard return, on top of the normal leading.
            paraHeight += Leading + ParagraphSpacing;
            newParagraphIndicator = true;
        }

        /// <summary>
        /// Writes the new line to the screen.
        /// </summary>
        void WriteNewLine()
        {
            // Trailing spaces pending at the wrap point are not counted as gaps of this line, so
            // justification does not stretch them.
            Add(new TextLine(newLineIndex, lineLength, currentLineWidth, paraHeight, spaceCounter - newSpaceCount, newParagraphIndicator, false, false));

            // The new line begins at the start of the word that did not fit. That word's
            // characters are already counted in newWordLen.
            newLineIndex = currentIndex - newWordLen;
            spaceCounter = 0;
            newSpaceCount = 0;
            spaceLength = 0;
            lineLength = 0;
            currentLineWidth = 0;
            // A soft wrap never starts a paragraph, so the next line gets the full width.
            remainLineLength = maxWidth;

            paraHeight += Leading;
            newParagraphIndicator = false;
        }

        /// <summary>
        /// Adds a word to the hold.
        /// </summary>
        void InternalAddWord()
        {
            // ReadWord may have consumed the last characters, which leaves no word to add.
            if (currentIndex > this.End)
                return;

            char tempChar = this.TextArray[currentIndex];
            int kerningValue = 0;

            // Collects one word. A word ends at whitespace, after closing punctuation, or after a
            // single CJK character.
            while (tempChar > ' ' && tempChar != '\u3000')
            {
                // Get kerning value before the character appears
                if (!checkTextRTL)
                {
                    // In left-to-right text, spacingInternal[i - 1] is the kern between the
                    // previous character and this one. It is skipped for the first character of a
                    // line, because the line start has no pair to its left.
                    if (currentIndex - newLineIndex > 0 && currentIndex < this.TextArray.Length)
                        kerningValue = Font.GetGlyphWidth(tempChar) - spacingInternal[currentIndex - 1];
                    else
                        kerningValue = Font.GetGlyphWidth(tempChar);
                }
                else
                {
                    // Right-to-left entries are indexed by the left character of the pair, so the
                    // kern is looked up at the current index. The last character of the text has
                    // no entry.
                    if (currentIndex < this.TextArray.Length - 1)
                        kerningValue = Font.GetGlyphWidth(tempChar) - spacingInternal[currentIndex];
                    else
                        kerningValue = Font.GetGlyphWidth(tempChar);
                }

                // The word alone is wider than the space left, so it is broken inside. The check
                // needs at least one character already in the word, so every line receives at
                // least one character and the loop always advances.
                if (newWordLen != 0 && newWordLength + kerningValue > remainLineLength)
                {
                    // Whatever is already on the line is written out first. The characters
                    // collected so far then become the new line, and the rest of the word keeps
                    // going.
                    if (lineLength != 0)
                    {
                        WriteNewLine();
                    }
                    lineLength = newWordLen;
                    currentLineWidth = newWordLength;
                    newWordLen = 0;
                    newWordLength = 0;
                }

                currentIndex++;
                newWordLen++;
                newWordLength += kerningValue;

                // Break points: the end of the text, or right after closing punctuation. A CJK
                // character also ends a word, unless it is opening punctuation, the character after
                // it is closing punctuation or the character before it is opening punctuation. This keeps marks such as '」'
                // or '「' from being left alone at the start or end of a line. currentIndex == 1
                // handles the first character, which has nothing before it.
                if (currentIndex > this.End || IsClosingPunctuation(tempChar) ||
                    (IsCjkChar(tempChar) && !IsOpeningPunctuation(tempChar) && ((currentIndex == 1 && !IsClosingPunctuation(base.TextArray[currentIndex])) ||
                    (currentIndex > 1 && !IsOpeningPunctuation(base.TextArray[currentIndex - 2]) && !IsClosingPunctuation(base.TextArray[currentIndex])))))
                {
                    break;
                }
                else
                {
                    tempChar = this.TextArray[currentIndex];
                }
            }

            // When a space follows the word, the kern between the word's last character and that
            // space is counted in the word. A line break character is not part of the rendered
            // run, so no pair against it is applied.
            if (tempChar <= ' ' || tempChar == '\u3000')
            {
                if (!checkTextRTL)
                {
                    switch (tempChar)
                    {
                        case '\n':
                        case '\r':
                            break;
                        default:
                            if (currentIndex - newLineIndex > 0 && currentIndex < this.TextArray.Length)
                                newWordLength -= spacingInternal[currentIndex - 1];
                            break;
                    }
                }
                else
                {
                    if (currentIndex < this.TextArray.Length - 1)
                        newWordLength -= spacingInternal[currentIndex];
                }
            }

            // The word fits together with the spaces in front of it. If it does not fit, those
            // spaces are dropped rather than carried to the start of the next line.
            if ((newWordLength + spaceLength + currentLineWidth <= remainLineLength))
            {
                lineLength += newWordLen + newSpaceCount;
                currentLineWidth += newWordLength + spaceLength;
            }
            else
            {
                // lineLength > 0 stops an empty line from being written when the first word on a
                // line is already too wide. That case was split in the loop above.
                if (lineLength > 0)
                    WriteNewLine();

                lineLength = newWordLen;
                currentLineWidth = newWordLength;
            }
            newSpaceCount = 0;
            newWordLen = 0;
            newWordLength = 0;
            spaceLength = 0;
        }

        /// <summary>
        /// Determine if the character belongs to the opening
        /// punctuation category.
        /// </summary>
        /// <param name="ch">Character.</param>
        /// <returns>If it is belong in the category.</returns>
        private bool IsOpeningPunctuation(char ch)
        {
            // Characters that must stay attached to the following character, such as opening
            // brackets, opening quotes and currency signs. A CJK character directly after one of
            // these does not end a word.
            switch (ch)
            {
                case '$':
                case '(':
                case '[':
                case '{':
                case '£':
                case '¥':
                case '‘':
                case '‛':
                case '“':
                case '‟':
                case '€':
                case '№':
                case '〈':
                case '《':
                case '「':
                case '『':
                case '【':
                case '〔':
                case '〖':
                case '〘':
                case '〚':
                case '〝':
                case '＄':
                case '（':
                case '＜':
                case '［':
                case '｟':
                case '｢':
                case '￡':
                case '￥':
                case '￦':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determine if the character belongs to the closing
        /// punctuation category.
        /// </summary>
        /// <param name="ch">Character.</param>
        /// <returns>If it is belong in the category.</returns>
        private bool IsClosingPunctuation(char ch)
        {
            // Characters that may not start a line. A word always ends after one of them, and a
            // CJK character directly before one of them does not end a word.
            switch (ch)
            {
                case '!':
                case '%':
                case ')':
                case ',':
                case '-':
                case '.':
                case ':':
                case ';':
                case '?':
                case ']':
                case '}':
                case '¢':
                case '°':
                case '—':
                case '’':
                case '‚':
                case '”':
                case '„':
                case '․':
                case '‥':
                case '…':
                case '‰':
                case '‱':
                case '′':
                case '″':
                case '、':
                case '。':
                case '〉':
                case '》':
                case '」':
                case '』':
                case '】':
                case '〕':
                case '〗':
                case '〙':
                case '〛':
                case '〞':
                case '〟':
                case '・':
                case '！':
                case '％':
                case '）':
                case '，':
                case '－':
                case '．':
                case '＞':
                case '？':
                case '］':
                case '｝':
                case '｠':
                case '｡':
                case '｣':
                case '､':
                case '･':
                case '￠':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determine if the character belongs to the CJK category.
        /// </summary>
        /// <param name="ch">Character.</param>
        /// <returns>If it is belong in the category.</returns>
        private bool IsCjkChar(char ch)
        {
            // Treated as CJK: U+2E80 through U+D7AF, which covers the radicals, kana, unified
            // ideographs and Hangul blocks, and U+F900 through U+FAFF, the compatibility
            // ideographs. Each character in these ranges can be a line break point.
            if (ch < '\u2E80')
                return false;

            if (ch <= '\uD7AF')
                return true;

            if (ch < '\uF900')
                return false;

            if (ch <= '\uFAFF')
                return true;

            return false;
        }

        /// <summary>
        /// Places the text with kerning values.
        /// </summary>
        /// <param name="canvas">Content canvas.</param>
        /// <param name="x">Original x coordinate.</param>
        /// <param name="y">Original y coordinate.</param>
        /// <param name="alignment">Line alignment mode for all lines.</param>
        /// <param name="fillColor">Text color.</param>
        /// <param name="borderColor">Border color.</param>
        /// <param name="lineWidth">Border width.</param>
        /// <param name="strikethroughText">Add a line through the text.</param>
        /// <param name="rtl">Flag indicate special dealing with RTL text.</param>
        /// <param name="underlineText">Underline the text.</param>
        internal override void Draw(ContentCanvas canvas, float x, float y, TextAlignment alignment,
                Color2 fillColor, Color2 borderColor, float lineWidth, bool strikethroughText, bool rtl, bool underlineText)
        {
            // Draws every visible line starting from the first one.
            Draw(canvas, x, y, alignment, fillColor, borderColor, lineWidth, strikethroughText, 0, VisibleLineCount, rtl, underlineText);
        }

        /// <summary>
        /// Places the text with kerning values.
        /// </summary>
        /// <param name="canvas">Content canvas.</param>
        /// <param name="x">Original x coordinate.</param>
        /// <param name="y">Original y coordinate.</param>
        /// <param name="alignment">Line alignment mode for all lines.</param>
        /// <param name="fillColor">Text color.</param>
        /// <param name="borderColor">Border color.</param>
        /// <param name="lineWidth">Border width.</param>
        /// <param name="strikethroughText">Add a line through the text.</param>
        /// <param name="startLine">Index of the first line to draw.</param>
        /// <param name="lineCount">Number of lines to draw.</param>
        /// <param name="rtl">Flag indicate special dealing with RTL text.</param>
        /// <param name="underlineText">Underline the text.</param>
        internal override void Draw(ContentCanvas canvas, float x, float y, TextAlignment alignment,
                Color2 fillColor, Color2 borderColor, float lineWidth,
                bool strikethroughText, int startLine, int lineCount, bool rtl, bool underlineText)
        {
            // The direction has to be stored before layout, because kerning lookups and run order
            // in the writers depend on it.
            checkTextRTL = rtl;

            // Brings the lines up to date before any of them are positioned.
            SetLines(false);

            // An outline is drawn only when a border colour and a positive width are both given.
            // With neither fill nor outline the text is still written, but invisibly, so it stays
            // in the content.
            if (borderColor != null && lineWidth > 0.0f)
            {
                if (fillColor != null)
                {
                    canvas.SetTextRenderingMode(PaintMode.FillAndStroke);
                    canvas.SetStrokeColor(borderColor);
                    canvas.SetFillColor(fillColor);
                }
                else
                {
                    canvas.SetTextRenderingMode(PaintMode.Stroke);
                    canvas.SetStrokeColor(borderColor);
                }
                canvas.SetLineWidth(lineWidth);
                canvas.SetLineStyle(DashPattern.Solid);
            }
            else if (fillColor != null)
            {
                canvas.SetTextRenderingMode(PaintMode.Fill);
                canvas.SetFillColor(fillColor);
            }
            else
            {
                canvas.SetTextRenderingMode(PaintMode.Invisible);
            }

            // Rendering mode and colours are set before the text block opens, and the font is set
            // inside it.
            canvas.SetTextMode();
            canvas.SetFont(Font, FontSize);

            switch (alignment)
            {
                case TextAlignment.Left:
                    AlignLineLeft(canvas, x, y, startLine, lineCount, rtl);
                    break;
                case TextAlignment.Center:
                    AlignLineCenter(canvas, x, y, startLine, lineCount, rtl);
                    break;
                case TextAlignment.Right:
                    AlignLineRight(canvas, x, y, startLine, lineCount, rtl);
                    break;
                case TextAlignment.Justify:
                    AlignLineJustify(canvas, x, y, startLine, lineCount, rtl, false);
                    break;
                case TextAlignment.FullJustify:
                    AlignLineJustify(canvas, x, y, startLine, lineCount, rtl, true);
                    break;
            }

            // Decorations are drawn only when something visible exists to draw them with, meaning
            // a fill or a usable border.
            if (strikethroughText)
            {
                if (fillColor != null || lineWidth > 0.0f && borderColor != null)
                {
                    WriteLineColor(canvas, fillColor, borderColor, lineWidth);
                    WriteLines(canvas, x, GetStartY(y), alignment, fillColor, startLine,
                        lineCount, rtl, Font.GetStrikethroughPos(this.FontSize), borderColor, lineWidth);
                }
            }

            if (underlineText)
            {
                if (fillColor != null || lineWidth > 0.0f && borderColor != null)
                {
                    WriteLineColor(canvas, fillColor, borderColor, lineWidth);
                    // Underline uses the requested range, like strikethrough.
                    WriteLines(canvas, x, GetEndY(y), alignment, fillColor, startLine, lineCount,
                        rtl, Font.GetUnderlinePos(this.FontSize), borderColor, lineWidth);
                }
            }
        }

        /// <summary>
        /// Places the text with kerning values and structure tags.
        /// </summary>
        /// <param name="canvas">Content canvas.</param>
        /// <param name="x">Original x coordinate.</param>
        /// <param name="y">Original y coordinate.</param>
        /// <param name="alignment">Line alignment mode for all lines.</param>
        /// <param name="fillColor">Text color.</param>
        /// <param name="borderColor">Border color.</param>
        /// <param name="lineWidth">Border width.</param>
        /// <param name="strikethroughText">Add a line through the text.</param>
        /// <param name="rtl">Flag indicate special dealing with RTL text.</param>
        /// <param name="underlineText">Underline the text.</param>
        /// <param name="element">Structure element of the text.</param>
        /// <param name="attributes">Attributes of the structure element.</param>
        /// <param name="classes">Classes of the structure element.</param>
        internal override void DrawStyled(ContentCanvas canvas, float x, float y, TextAlignment alignment,
                Color2 fillColor, Color2 borderColor, float lineWidth, bool strikethroughText, bool rtl, bool underlineText,
                StructureElement element, AttributeList attributes, ClassList classes)
        {
            DrawStyled(canvas, x, y, alignment, fillColor, borderColor, lineWidth, strikethroughText, 0, VisibleLineCount, rtl, underlineText,
                    element, attributes, classes);
        }

        /// <summary>
        /// Places the text with kerning values and structure tags.
        /// </summary>
        /// <param name="canvas">Content canvas.</param>
        /// <param name="x">Original x coordinate.</param>
        /// <param name="y">Original y coordinate.</param>
        /// <param name="alignment">Line alignment mode for all lines.</param>
        /// <param name="fillColor">Text color.</param>
        /// <param name="borderColor">Border color.</param>
        /// <param name="lineWidth">Border width.</param>
        /// <param name="strikethroughText">Add a line through the text.</param>
        /// <param name="startLine">Index of the first line to draw.</param>
        /// <param name="lineCount">Number of lines to draw.</param>
        /// <param name="rtl">Flag indicate special dealing with RTL text.</param>
        /// <param name="underlineText">Underline the text.</param>
        /// <param name="element">Structure element of the text.</param>
        /// <param name="attributes">Attributes of the structure element.</param>
        /// <param name="classes">Classes of the structure element.</param>
        internal void DrawStyled(ContentCanvas canvas, float x, float y, TextAlignment alignment,
                Color2 fillColor, Color2 borderColor, float lineWidth,
                bool strikethroughText, int startLine, int lineCount, bool rtl, bool underlineText,
                StructureElement element, AttributeList attributes, ClassList classes)
        {
            // Unlike Draw, this path does not call SetLines and relies on the lines already being
            // calculated.
            checkTextRTL = rtl;

            // Tracks whether a decoration writer ran. If none did, the marked content and the text
            // object are closed here.
            bool endLine = false;

            if (borderColor != null && lineWidth > 0.0f)
            {
                if (fillColor != null)
                {
                    canvas.SetTextRenderingMode(PaintMode.FillAndStroke);
                    canvas.SetStrokeColor(borderColor);
                    canvas.SetFillColor(fillColor);
                }
                else
                {
                    canvas.SetTextRenderingMode(PaintMode.Stroke);
                    canvas.SetStrokeColor(borderColor);
                }
                canvas.SetLineWidth(lineWidth);
                canvas.SetLineStyle(DashPattern.Solid);
            }
            else if (fillColor != null)
            {
                canvas.SetTextRenderingMode(PaintMode.Fill);
                canvas.SetFillColor(fillColor);
            }
            else
            {
                canvas.SetTextRenderingMode(PaintMode.Invisible);
            }

            canvas.SetTextMode();
            canvas.SetFont(Font, FontSize);

            switch (alignment)
            {
                case TextAlignment.Left:
                    AlignLineLeft(canvas, x, y, startLine, lineCount, rtl, element, attributes, classes);
                    break;
                case TextAlignment.Center:
                    AlignLineCenter(canvas, x, y, startLine, lineCount, rtl, element, attributes, classes);
                    break;
                case TextAlignment.Right:
                    AlignLineRight(canvas, x, y, startLine, lineCount, rtl, element, attributes, classes);
                    break;
                case TextAlignment.Justify:
                    AlignLineJustify(canvas, x, y, startLine, lineCount, rtl, false, element, attributes, classes);
                    break;
                case TextAlignment.FullJustify:
                    AlignLineJustify(canvas, x, y, startLine, lineCount, rtl, true, element, attributes, classes);
                    break;
            }

            if (strikethroughText)
            {
                if (fillColor != null || lineWidth > 0.0f && borderColor != null)
                {
                    WriteLineColor(canvas, fillColor, borderColor, lineWidth);
                    WriteTaggedLines(canvas, x, GetStartY(y), alignment, fillColor, startLine,
                        lineCount, rtl, Font.GetStrikethroughPos(this.FontSize), borderColor, lineWidth);
                    endLine = true;
                }
            }

            if (underlineText)
            {
                if (fillColor != null || lineWidth > 0.0f && borderColor != null)
                {
                    WriteLineColor(canvas, fillColor, borderColor, lineWidth);
                    WriteTaggedLines(canvas, x, GetEndY(y), alignment, fillColor, startLine, lineCount,
                        rtl, Font.GetUnderlinePos(this.FontSize), borderColor, lineWidth);
                    endLine = true;
                }
            }

            // With no underline or strikethrough drawn, the tagged content and the text block end
            // here.
            if (!endLine)
            {
                PdfDocumentHelper.EndMarkedContent((ContentWriter)canvas);
                canvas.Write_ET();
            }
        }

        #region Draw Left Aligned Text

        /// <summary>
        /// Draw Left Aligned Text.
        /// </summary>
        /// <param name="canvas">Content canvas</param>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <param name="paragraphStart">Index of the first line to draw</param>
        /// <param name="lines">Number of lines to draw</param>
        /// <param name="rtl">Text direction</param>
        /// <param name="element">Structure element of the text</param>
        /// <param name="attributes">Attributes of the structure element</param>
        /// <param name="classes">Classes of the structure element</param>
        private void AlignLineLeft(ContentCanvas canvas, float x, float y, int paragraphStart, int lines, bool rtl,
            StructureElement element, AttributeList attributes, ClassList classes)
        {
            // Sets the text leading once for every line drawn.
            canvas.SetLeading(Leading);

            // The indented left layout is used only for left-to-right text. RTL text is drawn
            // flush left with no indent.
            if (ParagraphIndent != 0 && !rtl)
            {
                AlignLineLeftWithParaIndent(canvas, x, y, paragraphStart, lines, element, attributes, classes);
            }
            else
            {
                float currY = y + BaseLine;
                for (int i = paragraphStart; i < paragraphStart + lines; i++)
                {
                    canvas.Write_Tm(x, currY);
                    if (Lines[i].Length > 0)
                    {
                        if (NeedNestedTag)
                        {
                            // A tag opens at each paragraph start and also at the first drawn
                            // line, so text that continues from a previous box is still enclosed.
                            if (Lines[i].NewParagraph || i == paragraphStart)
                                TextLayout2.WriteTagLVL(this, canvas, x, currY, i, element, attributes, classes, false);
                        }
                        WriteLineWithParagraphIndent(canvas, i);
                    }
                    currY += Leading;
                    if (Lines[i].HardReturn)
                    {
                        // Each hard return closes the tag that was opened for its paragraph.
                        if (NeedNestedTag)
                            PdfDocumentHelper.EndMarkedContent((ContentWriter)canvas);

                        currY += ParagraphSpacing;

                        // The text position is set again after extra paragraph spacing, because
                        // the vertical step is no longer one leading.
                        if (ParagraphSpacing != 0.0f && i < this.Lines.Length)
                        {
                            canvas.Write_Tm(x, currY);
                        }
                    }
                }

                // Closes the last tag when the final drawn line does not end a paragraph. The
                // index used is lines - 1, counted from zero rather than from paragraphStart.
                if (NeedNestedTag && !Lines[lines - 1].HardReturn)
                    PdfDocumentHelper.EndMarkedContent((ContentWriter)canvas);
            }
        }

        /// <summary>
        /// Align line left with paragraph indent.
        /// </summary>
        /// <param name="canvas">Content canvas</param>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <param name="paragraphStart">Index of the first line to draw</param>
        /// <param name="maxLines">Number of lines to draw</param>
        /// <param name="element">Structure element of the text</param>
        /// <param name="attributes">Attributes of the structure element</param>
        /// <param name="classes">Classes of the structure element</param>
        private void AlignLineLeftWithParaIndent(ContentCanvas canvas, float x, float y, int paragraphStart, int maxLines,
            StructureElement element, AttributeList attributes, ClassList classes)
        {
            float currY = y + BaseLine;

            // A tag is always opened for the first drawn line, whether or not it starts a
            // paragraph.
            if (NeedNestedTag)
                TextLayout2.WriteTagLVL(this, canvas, x, currY, paragraphStart, element, attributes, classes, false);
            // Only the first line of a paragraph is moved right by the indent. A line that
            // continues a paragraph from an earlier box starts at x.
            if (Lines[paragraphStart].NewParagraph)
                canvas.Write_Tm(x + ParagraphIndent, currY);
            else
                canvas.Write_Tm(x, currY);

            for (int i = paragraphStart; i < paragraphStart + maxLines; i++)
            {
                if (i != paragraphStart)
                {
                    if (Lines[i].NewParagraph)
                    {
                        // Paragraph spacing is added in front of a new paragraph here, because
                        // this loop does not check HardReturn.
                        currY += ParagraphSpacing;
                        if (NeedNestedTag)
                        {
                            PdfDocumentHelper.EndMarkedContent((ContentWriter)canvas);
                            TextLayout2.WriteTagLVL(this, canvas, x, currY, i, element, attributes, classes, false);
                        }

                        canvas.Write_Tm(x + ParagraphIndent, currY);
                    }
                    else
                        canvas.Write_Tm(x, currY);
                }

                if (Lines[i].Length > 0)
                    WriteLineWithParagraphIndent(canvas, i);

                currY += Leading;
            }

            if (NeedNestedTag)
                PdfDocumentHelper.EndMarkedContent((ContentWriter)canvas);
        }

        #endregion

        #region Draw Center Aligned Text

        /// <summary>
        /// Draw Center Aligned Text
        /// </summary>
        /// <param name="canvas">Content canvas</param>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <param name="paragraphStart">Index of the first line to draw</param>
        /// <param name="lines">Number of lines to draw</param>
        /// <param name="rtl">Text direction</param>
        /// <param name="element">Structure element of the text</param>
        /// <param name="attributes">Attributes of the structure element</param>
        /// <param name="classes">Classes of the structure element</param>
        private void AlignLineCenter(ContentCanvas canvas, float x, float y, int paragraphStart, int lines, bool rtl,
            StructureElement element, AttributeList attributes, ClassList classes)
        {
            // Lines are positioned one by one with Write_Tm, so leading is never set on the
            // canvas.
            float currY = y + BaseLine;
            if (NeedNestedTag)
                TextLayout2.WriteTagLVL(this, canvas, x, currY, paragraphStart, element, attributes, classes, false);

            for (int i = paragraphStart; i < paragraphStart + lines; i++)
            {
                if (Lines[i].NewParagraph)
                {
                    if (NeedNestedTag)
                    {
                        if (i != paragraphStart)
                            TextLayout2.WriteTagLVL(this, canvas, x, currY, i, element, attributes, classes, false);
                    }
                    if (rtl)
                    {
                        // Centres the line within the width with the indent taken into account.
                        // With width 200, line width 100 and indent 20, the line starts 60 points
                        // in for LTR and 40 points in for RTL.
                        canvas.Write_Tm(x + (-ParagraphIndent + Width - Lines[i].GetWidth(FontSize)) / 2, currY);
                    }
                    else
                    {
                        canvas.Write_Tm(x + (ParagraphIndent + Width - Lines[i].GetWidth(FontSize)) / 2, currY);
                    }
                }
                else
                {
                    // Continuation lines are centred across the full width: (Width - lineWidth) /
                    // 2.
                    canvas.Write_Tm(x + (Width - Lines[i].GetWidth(FontSize)) / 2, currY);
                }

                if (Lines[i].Length > 0)
                    WriteLineWithParagraphIndent(canvas, i);

                currY += Leading;
                if (Lines[i].HardReturn)
                {
                    if (NeedNestedTag)
                        PdfDocumentHelper.EndMarkedContent((ContentWriter)canvas);

                    currY += ParagraphSpacing;
                }
            }

            if (NeedNestedTag && !Lines[lines - 1].HardReturn)
                PdfDocumentHelper.EndMarkedContent((ContentWriter)canvas);
        }

        #endregion

        #region Draw Right Aligned Text

        /// <summary>
        /// Draw Right Aligned Text.
        /// </summary>
        /// <param name="canvas">Content canvas</param>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <param name="paragraphStart">Index of the first line to draw</param>
        /// <param name="lines">Number of lines to draw</param>
        /// <param name="rtl">Text direction</param>
        /// <param name="element">Structure element of the text</param>
        /// <param name="attributes">Attributes of the structure element</param>
        /// <param name="classes">Classes of the structure element</param>
        private void AlignLineRight(ContentCanvas canvas, float x, float y, int paragraphStart, int lines, bool rtl,
            StructureElement element, AttributeList attributes, ClassList classes)
        {
            float currY = y + BaseLine;
            if (NeedNestedTag)
                TextLayout2.WriteTagLVL(this, canvas, x, currY, paragraphStart, element, attributes, classes, false);

            for (int i = paragraphStart; i < paragraphStart + lines; i++)
            {
                if (Lines[i].NewParagraph && NeedNestedTag && i != paragraphStart)
                    TextLayout2.WriteTagLVL(this, canvas, x, currY, i, element, attributes, classes, false);
                if (rtl && Lines[i].NewParagraph)
                {
                    // For RTL text the indent sits on the right, so the first line of a paragraph
                    // ends that far before the right edge.
                    canvas.Write_Tm(x - ParagraphIndent + Width - Lines[i].GetWidth(FontSize), currY);
                }
                else
                {
                    canvas.Write_Tm(x + Width - Lines[i].GetWidth(FontSize), currY);
                }

                if (Lines[i].Length > 0)
                    WriteLineWithParagraphIndent(canvas, i);

                currY += Leading;
                if (Lines[i].HardReturn)
                {
                    if (NeedNestedTag)
                        PdfDocumentHelper.EndMarkedContent((ContentWriter)canvas);

                    currY += ParagraphSpacing;
                }
            }

            if (NeedNestedTag && !Lines[lines - 1].HardReturn)
                PdfDocumentHelper.EndMarkedContent((ContentWriter)canvas);
        }

        #endregion

        #region Draw Justify Aligned Text

        /// <summary>
        /// Draw Justify Aligned Text
        /// </summary>
        /// <param name="canvas">Content canvas</param>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <param name="paragraphStart">Index of the first line to draw</param>
        /// <param name="lines">Number of lines to draw</param>
        /// <param name="rtl">Text direction</param>
        /// <param name="fulljustify">Indicator Fulljustify by delimiter</param>
        /// <param name="element">Structure element of the text</param>
        /// <param name="attributes">Attributes of the structure element</param>
        /// <param name="classes">Classes of the structure element</param>
        private void AlignLineJustify(ContentCanvas canvas, float x, float y, int paragraphStart, int lines, bool rtl,
            bool fulljustify, StructureElement element, AttributeList attributes, ClassList classes)
        {
            float currY = y + BaseLine;

            if (NeedNestedTag)
                TextLayout2.WriteTagLVL(this, canvas, x, currY, paragraphStart, element, attributes, classes, false);

            for (int i = paragraphStart; i < paragraphStart + lines; i++)
            {
                if (Lines[i].Length > 0)
                {
                    // Lines without spaces are stretched through character spacing instead of word
                    // spacing. Ragged paragraph-ending lines are excluded unless full justify is
                    // requested. The leftover width is spread over Length - 1 gaps: width 100,
                    // line 88 and 7 characters give 2 points per gap.
                    if (Lines[i].SpaceCount == 0 && Lines[i].Length > 1 && (!Lines[i].HardReturn || (Lines[i].HardReturn && fulljustify)) &&
                        (i < lines - 1 || fulljustify || (i == lines - 1 && !Lines[i].HardReturn && !fulljustify)))
                    {
                        if (Lines[i].NewParagraph)
                        {
                            // The first line of a paragraph has the indent taken off the width
                            // that is filled.
                            canvas.SetCharacterSpacing(((this.Width - Lines[i].GetWidth(this.FontSize) - (float)this.ParagraphIndent) / ((float)(Lines[i].Length - 1))));
                        }
                        else
                        {
                            canvas.SetCharacterSpacing(((this.Width - Lines[i].GetWidth(this.FontSize)) / ((float)(Lines[i].Length - 1))));
                        }
                    }
                    else
                    {
                        // Character spacing persists on the canvas, so it is cleared for lines
                        // that are not stretched this way.
                        canvas.SetCharacterSpacing(0);
                    }

                    if (Lines[i].NewParagraph)
                    {
                        if (NeedNestedTag)
                        {
                            if (i != paragraphStart)
                                TextLayout2.WriteTagLVL(this, canvas, x, currY, i, element, attributes, classes, false);
                        }
                        // A paragraph-ending RTL line that is not fully justified stays ragged and
                        // is pushed to the right edge, less the indent.
                        if (rtl && !fulljustify && Lines[i].HardReturn)
                        {
                            canvas.Write_Tm((float)(x + (this.Width - this.ParagraphIndent - Lines[i].GetWidth(this.FontSize))), currY);
                        }
                        else if (!rtl)
                        {
                            canvas.Write_Tm((float)(x + (float)this.ParagraphIndent), currY);
                        }
                        else if (rtl && Lines[i].Length > 1)
                        {
                            // A first line of RTL text with more than one character is stretched
                            // from x. A single character cannot be spread, so it is right aligned
                            // instead.
                            canvas.Write_Tm(x, currY);
                        }
                        else
                        {
                            canvas.Write_Tm((float)(x + (this.Width - this.ParagraphIndent - Lines[i].GetWidth(this.FontSize))), currY);
                        }
                    }
                    else if (rtl && !fulljustify && Lines[i].HardReturn)
                    {
                        canvas.Write_Tm((float)(x + (this.Width - Lines[i].GetWidth(this.FontSize))), currY);
                    }
                    else
                    {
                        canvas.Write_Tm(x, currY);
                    }

                    // With no spaces there is nothing for word spacing to widen. Any stretch comes
                    // from the character spacing set above.
                    if (Lines[i].SpaceCount == 0)
                    {
                        WriteJustifyLineWithParagraphIndent(canvas, i, 0);
                    }
                    else if (Lines[i].HardReturn && !fulljustify)
                    {
                        WriteJustifyLineWithParagraphIndent(canvas, i, 0);
                    }
                    else
                    {
                        if (Lines[i].NewParagraph)
                        {
                            // The leftover width is shared equally by the spaces. Width 200, line
                            // 170, indent 10 and 4 spaces give 5 points extra per space.
                            WriteJustifyLineWithParagraphIndent(canvas, i, ((Width - ParagraphIndent - Lines[i].GetWidth(this.FontSize)) / Lines[i].SpaceCount));
                        }
                        else
                        {
                            WriteJustifyLineWithParagraphIndent(canvas, i, ((Width - Lines[i].GetWidth(FontSize)) / Lines[i].SpaceCount));
                        }
                    }
                }

                currY += Leading;
                if (Lines[i].HardReturn)
                {
                    if (NeedNestedTag)
                        PdfDocumentHelper.EndMarkedContent((ContentWriter)canvas);

                    currY += ParagraphSpacing;
                }
            }

            // Resets character spacing so that text written later on this canvas is not stretched.
            canvas.SetCharacterSpacing(0);

            if (NeedNestedTag && !Lines[lines - 1].HardReturn)
                PdfDocumentHelper.EndMarkedContent((ContentWriter)canvas);
        }

        #endregion

        /// <summary>
        /// Computes the text kerning and sets the kerning values.
        /// </summary>
        /// <returns>Text line list holding the text and its kerning values.</returns>
        public BelleTor.PageElements.KerningValues BuildKerningLines(bool rtl)
        {
            checkTextRTL = rtl;
            if (spacingInternal == null)
            {
                // One entry for each adjacent pair, so n characters give n - 1 entries. Entry i
                // always describes the characters at positions i and i + 1.
                spacingInternal = new short[Math.Max(base.TextArray.Length - 1, 0)];
                if (rtl)
                {
                    // For RTL text each pair is looked up in visual order, with the right-hand
                    // character first.
                    for (int i = base.TextArray.Length - 2; i >= 0; i--)
                        spacingInternal[i] = (short)Font.GetKernValue(base.TextArray[i + 1], base.TextArray[i]);
                }
                else
                {
                    for (int i = 1; i < this.TextArray.Length; i++)
                        spacingInternal[i - 1] = (short)Font.GetKernValue(base.TextArray[i - 1], base.TextArray[i]);
                }
            }

            // The kerning table is kept on this object as well as in the returned list.
            return new BelleTor.PageElements.KerningValues(base.TextArray, spacingInternal);
        }

        #region Draw Left Aligned Text

        /// <summary>
        /// Draw Left Aligned Text.
        /// </summary>
        /// <param name="canvas">Content canvas</param>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <param name="paragraphStart">Index of the first line to draw</param>
        /// <param name="lines">Number of lines to draw</param>
        /// <param name="rtl">Text directione</param>
        private void AlignLineLeft(ContentCanvas canvas, float x, float y, int paragraphStart, int lines, bool rtl)
        {
            canvas.SetLeading(this.Leading);

            if (ParagraphIndent != 0 && !rtl)
            {
                AlignLineLeftWithParaIndent(canvas, x, y, paragraphStart, lines);
            }
            else
            {
                float initY = y + this.BaseLine;
                for (int i = paragraphStart; i < (paragraphStart + lines); i++)
                {
                    canvas.Write_Tm(x, initY);
                    if (Lines[i].Length > 0)
                        WriteLine(canvas, i);

                    initY += this.Leading;
                    if (Lines[i].HardReturn)
                    {
                        initY += this.ParagraphSpacing;

                        // The position is set again when paragraph spacing makes the step larger
                        // than the leading.
                        if (ParagraphSpacing != 0.0f && i < this.Lines.Length)
                        {
                            canvas.Write_Tm(x, initY);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Aligns the line left with paragraph indent.
        /// </summary>
        /// <param name="canvas">Content canvas</param>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <param name="paragraphStart">Index of the first line to draw</param>
        /// <param name="maxLines">Number of lines to draw</param>
        private void AlignLineLeftWithParaIndent(ContentCanvas canvas, float x, float y, int paragraphStart, int maxLines)
        {
            float initY = y + this.BaseLine;

            if (Lines[paragraphStart].NewParagraph)
                canvas.Write_Tm(x + this.ParagraphIndent, initY);
            else
                canvas.Write_Tm(x, initY);

            for (int i = paragraphStart; i < (paragraphStart + maxLines); i++)
            {
                if (i != paragraphStart)
                {
                    if (Lines[i].NewParagraph)
                    {
                        // Paragraph spacing goes in front of each later paragraph, since this loop
                        // does not look at HardReturn.
                        initY += this.ParagraphSpacing;
                        canvas.Write_Tm(x + this.ParagraphIndent, initY);
                    }
                    else
                    {
                        canvas.Write_Tm(x, initY);
                    }
                }

                if (Lines[i].Length > 0)
                {
                    WriteLine(canvas, i);
                }
                initY += this.Leading;
            }
        }
        #endregion

        #region Draw Center Aligned Text

        /// <summary>
        /// Draw Center Aligned Text.
        /// </summary>
        /// <param name="canvas">Content canvas</param>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <param name="paragraphStart">Index of the first line to draw</param>
        /// <param name="lines">Number of lines to draw</param>
        /// <param name="rtl">Text directione</param>
        private void AlignLineCenter(ContentCanvas canvas, float x, float y, int paragraphStart, int lines, bool rtl)
        {
            float initY = y + this.BaseLine;
            for (int i = paragraphStart; i < (paragraphStart + lines); i++)
            {
                if (Lines[i].NewParagraph)
                {
                    if (rtl)
                    {
                        // For RTL text the indent moves the centre to the left, and for LTR text
                        // to the right. Each shift is half the indent.
                        canvas.Write_Tm(x + (-this.ParagraphIndent + this.Width - Lines[i].GetWidth(this.FontSize)) / 2, initY);
                    }
                    else
                    {
                        canvas.Write_Tm(x + (this.ParagraphIndent + this.Width - Lines[i].GetWidth(this.FontSize)) / 2, initY);
                    }
                }
                else
                {
                    canvas.Write_Tm(x + (this.Width - Lines[i].GetWidth(this.FontSize)) / 2, initY);
                }


                if (Lines[i].Length > 0)
                {
                    WriteLine(canvas, i);
                }

                initY += this.Leading;
                if (Lines[i].HardReturn)
                {
                    initY += this.ParagraphSpacing;
                }
            }
        }
        #endregion

        #region Draw Right Aligned Text

        /// <summary>
        /// Draw Right Aligned Text.
        /// </summary>
        /// <param name="canvas">Content canvas</param>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <param name="paragraphStart">Index of the first line to draw</param>
        /// <param name="lines">Number of lines to draw</param>
        /// <param name="rtl">Text directione</param>
        private void AlignLineRight(ContentCanvas canvas, float x, float y, int paragraphStart, int lines, bool rtl)
        {
            float initY = y + this.BaseLine;
            for (int i = paragraphStart; i < (paragraphStart + lines); i++)
            {
                if (rtl && Lines[i].NewParagraph)
                {
                    // For RTL text the indent is kept clear at the right edge of the first line of
                    // a paragraph.
                    canvas.Write_Tm(x - this.ParagraphIndent + this.Width - Lines[i].GetWidth(this.FontSize), initY);
                }
                else
                {
                    canvas.Write_Tm(x + this.Width - Lines[i].GetWidth(this.FontSize), initY);
                }

                if (Lines[i].Length > 0)
                {
                    WriteLine(canvas, i);
                }
                initY += this.Leading;
                if (Lines[i].HardReturn)
                {
                    initY += this.ParagraphSpacing;
                }
            }
        }
        #endregion

        #region Draw Justify Aligned Text

        /// <summary>
        /// Draw Justify Aligned Text.
        /// </summary>
        /// <param name="canvas">Content canvas</param>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <param name="paragraphStart">Index of the first line to draw</param>
        /// <param name="lines">Number of lines to draw</param>
        /// <param name="rtl">Text directione</param>
        /// <param name="fulljustify">Indicator Fulljustify by delimiter</param>
        private void AlignLineJustify(ContentCanvas canvas, float x, float y, int paragraphStart, int lines, bool rtl, bool fulljustify)
        {
            float initY = y + this.BaseLine;
            for (int i = paragraphStart; i < (paragraphStart + lines); i++)
            {
                if (Lines[i].Length > 0)
                {
                    // Same stretch rule as the tagged version: lines without spaces are spread by
                    // character spacing over Length - 1 gaps.
                    if (Lines[i].SpaceCount == 0 && Lines[i].Length > 1 && (!Lines[i].HardReturn || (Lines[i].HardReturn && fulljustify)) &&
                        (i < lines - 1 || fulljustify || (i == lines - 1 && !Lines[i].HardReturn && !fulljustify)))
                    {
                        if (Lines[i].NewParagraph)
                        {
                            canvas.SetCharacterSpacing(((this.Width - Lines[i].GetWidth(this.FontSize) - (float)this.ParagraphIndent) / ((float)(Lines[i].Length - 1))));
                        }
                        else
                        {
                            canvas.SetCharacterSpacing(((this.Width - Lines[i].GetWidth(this.FontSize)) / ((float)(Lines[i].Length - 1))));
                        }
                    }
                    else
                    {
                        canvas.SetCharacterSpacing(0);
                    }

                    if (Lines[i].NewParagraph)
                    {
                        if (rtl && !fulljustify && Lines[i].HardReturn)
                        {
                            canvas.Write_Tm((float)(x + (this.Width - this.ParagraphIndent - Lines[i].GetWidth(this.FontSize))), initY);
                        }
                        else if (!rtl)
                        {
                            canvas.Write_Tm((float)(x + (float)this.ParagraphIndent), initY);
                        }
                        else if (rtl && Lines[i].Length > 1)
                        {
                            canvas.Write_Tm(x, initY);
                        }
                        else
                        {
                            canvas.Write_Tm((float)(x + (this.Width - this.ParagraphIndent - Lines[i].GetWidth(this.FontSize))), initY);
                        }
                    }
                    else if (rtl && !fulljustify && Lines[i].HardReturn)
                    {
                        canvas.Write_Tm((float)(x + (this.Width - Lines[i].GetWidth(this.FontSize))), initY);
                    }
                    else
                    {
                        canvas.Write_Tm(x, initY);
                    }

                    if (Lines[i].SpaceCount == 0)
                    {
                        WriteJustifyLine(canvas, i, 0);
                    }
                    else if (Lines[i].HardReturn && !fulljustify)
                    {
                        WriteJustifyLine(canvas, i, 0);
                    }
                    else
                    {
                        if (Lines[i].NewParagraph)
                        {
                            WriteJustifyLine(canvas, i, ((Width - ParagraphIndent - Lines[i].GetWidth(this.FontSize)) / Lines[i].SpaceCount));
                        }
                        else
                        {
                            WriteJustifyLine(canvas, i, ((Width - Lines[i].GetWidth(FontSize)) / Lines[i].SpaceCount));
                        }
                    }
                }

                initY += this.Leading;
                if (Lines[i].HardReturn)
                {
                    initY += this.ParagraphSpacing;
                }

            }

            // Clears character spacing so that it does not carry over to later text.
            canvas.SetCharacterSpacing(0);

        }
        #endregion

        /// <summary>
        /// Writes a non-justified line.
        /// </summary>
        /// <param name="canvas">Content canvas.</param>
        /// <param name="line">Line index.</param>
        private void WriteLine(ContentCanvas canvas, int line)
        {
            int spacingV, end;
            int count = 0;
            int printStart = -1;

            // The line is written as a single TJ array. Runs of characters with zero kerning
            // between them share one string, and each nonzero kern becomes a number after the
            // character it follows.
            canvas.Write_TJ_Open();

            if (!checkTextRTL)
            {
                end = Lines[line].Start + Lines[line].Length;

                // Stops before the last character, because its pair belongs to the next line. That
                // character is added to the final run after the loop.
                for (int i = Lines[line].Start; i < end - 1; i++)
                {
                    spacingV = spacingInternal[i];
                    if (printStart == -1)
                        printStart = i;

                    count++;
                    if (spacingV != 0)
                    {
                        // Flushes the run up to and including character i, so the adjustment falls
                        // between i and i + 1.
                        if (count > 0)
                        {
                            canvas.Write_TJ_Text(TextArray, printStart, count, checkTextRTL);
                            printStart = -1;
                            count = 0;
                        }

                        if (TextArray[i] == ' ')
                        {
                            canvas.Write_TJ_SpaceLength(spacingV);
                        }
                        else
                        {
                            canvas.Write_TJ_SpaceLength(spacingV);
                        }
                    }// End if
                }// End for (i)
                // Adds the line's last character, which the loop skipped, to the run still open.
                count++;
                if (printStart == -1)
                    printStart = end - 1;
            }
            else
            {
                // For RTL text the walk starts at the line's last character and moves back. Entry
                // i - 1 is the pair between i - 1 and i, and the run is sent as the range ending
                // at printStart.
                end = Lines[line].Start + Lines[line].Length - 1;

                for (int i = end; i >= Lines[line].Start + 1; i--)
                {
                    spacingV = spacingInternal[i - 1];
                    if (printStart == -1)
                        printStart = i;

                    count++;
                    if (spacingV != 0)
                    {
                        if (count > 0)
                        {
                            canvas.Write_TJ_Text(TextArray, printStart - (count - 1), count, checkTextRTL);
                            printStart = -1;
                            count = 0;
                        }
                        canvas.Write_TJ_SpaceLength(spacingV);
                    }// End if
                }// End for (i)
                // Adds the first character of the line, which the backward loop does not visit.
                count++;
                if (printStart == -1)
                    printStart = Lines[line].Start;
            }

            if (count > 0)
            {
                // An RTL run was collected backwards from printStart, so its lowest index is
                // printStart - (count - 1).
                int start2 = checkTextRTL ? printStart - (count - 1) : printStart;
                canvas.Write_TJ_Text(TextArray, start2, count, checkTextRTL);
                printStart = -1;
                count = 0;
            }

            canvas.Write_TJ_Close();
        }

        /// <summary>
        /// Writes a non-justified line including a following space.
        /// </summary>
        /// <param name="canvas">Content canvas.</param>
        /// <param name="line">Line index.</param>
        private void WriteLineWithParagraphIndent(ContentCanvas canvas, int line)
        {
            int spacingV, end;
            int count = 0;
            int printStart = -1;

            canvas.Write_TJ_Open();

            if (!checkTextRTL)
            {
                end = Lines[line].Start + Lines[line].Length;
                // Takes in a single space right after the line, so the written text keeps the word
                // separator.
                if (TextArray.Length > end && TextArray[end] == ' ')
                    end++;

                for (int i = Lines[line].Start; i < end - 1; i++)
                {
                    spacingV = spacingInternal[i];
                    if (printStart == -1)
                        printStart = i;

                    count++;
                    if (spacingV != 0)
                    {
                        if (count > 0)
                        {
                            canvas.Write_TJ_Text(TextArray, printStart, count, checkTextRTL);
                            printStart = -1;
                            count = 0;
                        }

                        if (TextArray[i] == ' ')
                        {
                            canvas.Write_TJ_SpaceLength(spacingV);
                        }
                        else
                        {
                            canvas.Write_TJ_SpaceLength(spacingV);
                        }
                    }// End if

                }// End for (i)
                count++;
                if (printStart == -1)
                    printStart = end - 1;
            }
            else
            {
                end = Lines[line].Start + Lines[line].Length - 1;
                // For RTL text, the character after the line's last one is also taken in when it
                // is a space.
                if (TextArray.Length > end + 1 && TextArray[end + 1] == ' ')
                    end++;

                for (int i = end; i >= Lines[line].Start + 1; i--)
                {
                    spacingV = spacingInternal[i - 1];
                    if (printStart == -1)
                        printStart = i;

                    count++;
                    if (spacingV != 0)
                    {
                        if (count > 0)
                        {
                            canvas.Write_TJ_Text(TextArray, printStart - (count - 1), count, checkTextRTL);
                            printStart = -1;
                            count = 0;
                        }
                        canvas.Write_TJ_SpaceLength(spacingV);
                    }// End if
                }// End for (i)
                count++;
                if (printStart == -1)
                    printStart = Lines[line].Start;

            }

            if (count > 0)
            {
                int start2 = checkTextRTL ? printStart - (count - 1) : printStart;
                canvas.Write_TJ_Text(TextArray, start2, count, checkTextRTL);
                printStart = -1;
                count = 0;
            }

            canvas.Write_TJ_Close();
        }

        /// <summary>
        /// Writes a justified line with kerning modifiers.
        /// </summary>
        /// <param name="canvas">Content canvas.</param>
        /// <param name="line">Line index.</param>
        /// <param name="spaceExtra">Kerning modifier value.</param>
        private void WriteJustifyLine(ContentCanvas canvas, int line, float spaceExtra)
        {
            int spacingV, end;
            int count = 0;
            int printStart = -1;
            // TJ numbers are in thousandths of an em, and a positive number moves the next glyph
            // back. Extra space therefore becomes a negative value: 3 points at size 12 give -250.
            int newSpaceExtra = (int)((-spaceExtra * 1000) / this.FontSize);

            canvas.Write_TJ_Open();

            if (!checkTextRTL)
            {
                end = Lines[line].Start + Lines[line].Length;

                for (int i = Lines[line].Start; i < end - 1; i++)
                {
                    spacingV = spacingInternal[i];
                    // Only space characters receive the extra width. Their normal kern is kept and
                    // the extra is added to it.
                    if (TextArray[i] == ' ')
                        spacingV += newSpaceExtra;

                    if (printStart == -1)
                        printStart = i;

                    count++;
                    if (spacingV != 0)
                    {
                        if (count > 0)
                        {
                            canvas.Write_TJ_Text(TextArray, printStart, count, checkTextRTL);
                            printStart = -1;
                            count = 0;
                        }
                        canvas.Write_TJ_SpaceLength(spacingV);
                    }
                }// End for (i)
                count++;
                if (printStart == -1)
                    printStart = end - 1;
            }
            else
            {
                end = Lines[line].Start + Lines[line].Length - 1;
                for (int i = end; i >= Lines[line].Start + 1; i--)
                {
                    spacingV = spacingInternal[i - 1];
                    // The RTL path looks at the character on the right of the pair to decide
                    // whether it is a space.
                    if (this.TextArray[i] == ' ')
                        spacingV += newSpaceExtra;

                    if (printStart == -1)
                        printStart = i;

                    count++;
                    if (spacingV != 0)
                    {
                        if (count > 0)
                        {
                            canvas.Write_TJ_Text(TextArray, printStart - (count - 1), count, checkTextRTL);
                            printStart = -1;
                            count = 0;
                        }
                        canvas.Write_TJ_SpaceLength(spacingV);
                    }// End if
                }// End for (i)
                count++;
                if (printStart == -1)
                    printStart = Lines[line].Start;
            }

            if (count > 0)
            {
                canvas.Write_TJ_Text(TextArray, checkTextRTL ? printStart - (count - 1) : printStart, count, checkTextRTL);
                printStart = -1;
                count = 0;
            }

            canvas.Write_TJ_Close();
        }

        /// <summary>
        /// Writes a justified line with kerning modifiers, including a following space.
        /// </summary>
        /// <param name="canvas">Content canvas.</param>
        /// <param name="line">Line index.</param>
        /// <param name="spaceExtra">Kerning modifier value.</param>
        private void WriteJustifyLineWithParagraphIndent(ContentCanvas canvas, int line, float spaceExtra)
        {
            int spacingV, end;
            int count = 0;
            int printStart = -1;
            // Converted the same way as in WriteJustifyLine: extra points become negative
            // thousandths of an em.
            int newSpaceExtra = (int)((-spaceExtra * 1000) / FontSize);

            canvas.Write_TJ_Open();

            if (!checkTextRTL)
            {
                end = Lines[line].Start + Lines[line].Length;
                // A following space is included, as in WriteLineWithParagraphIndent, and it also
                // receives the extra justification width.
                if (TextArray.Length > end && TextArray[end] == ' ')
                    end++;

                for (int i = Lines[line].Start; i < end - 1; i++)
                {
                    spacingV = spacingInternal[i];
                    if (TextArray[i] == ' ')
                        spacingV += newSpaceExtra;

                    if (printStart == -1)
                        printStart = i;

                    count++;
                    if (spacingV != 0)
                    {
                        if (count > 0)
                        {
                            canvas.Write_TJ_Text(TextArray, printStart, count, checkTextRTL);
                            printStart = -1;
                            count = 0;
                        }

                        canvas.Write_TJ_SpaceLength(spacingV);
                    }
                }// End for (i)
                count++;
                if (printStart == -1)
                    printStart = end - 1;
            }
            else
            {

                end = Lines[line].Start + Lines[line].Length - 1;
                if (TextArray.Length > end + 1 && TextArray[end + 1] == ' ')
                    end++;

                for (int i = end; i >= Lines[line].Start + 1; i--)
                {
                    spacingV = spacingInternal[i - 1];
                    if (this.TextArray[i] == ' ')
                        spacingV += newSpaceExtra;

                    if (printStart == -1)
                        printStart = i;

                    count++;
                    if (spacingV != 0)
                    {
                        if (count > 0)
                        {
                            canvas.Write_TJ_Text(TextArray, printStart - (count - 1), count, checkTextRTL);
                            printStart = -1;
                            count = 0;
                        }
                        canvas.Write_TJ_SpaceLength(spacingV);
                    }// End if
                }// End for (i)
                count++;
                if (printStart == -1)
                    printStart = Lines[line].Start;
            }

            if (count > 0)
            {
                canvas.Write_TJ_Text(TextArray, checkTextRTL ? printStart - (count - 1) : printStart, count, checkTextRTL);
                printStart = -1;
                count = 0;
            }

            canvas.Write_TJ_Close();
        }
    }
}
