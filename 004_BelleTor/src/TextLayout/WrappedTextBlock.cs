/*
 * Breaks a run of shaped glyphs into lines that fit a width, then writes those lines into a PDF
 * content stream with left, center, right, justified or fully justified alignment, in both a plain
 * form and a marked-content (tagged) form. CalculateLines shapes the text into the glyph buffer,
 * then calls ConsumeWhitespace and ReadWord in turn; these advance glyphIndex and record lines
 * through AddHardReturnLine, AddWrappedLine and FinishLines. During breaking, widths are integers
 * scaled to 1000 units per FontSize, and InitializeLines sets the limits that ReadWord compares
 * against. The overflow methods use the cursor that a height-limited pass leaves behind to start a
 * new block on the same glyph buffer. Each writer positions a line with Write_Tm before it emits
 * that line's glyphs.
 */
using System;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Graphics.BelleTor;
using OpenTypeLayout;

namespace TextLayout;

internal class WrappedTextBlock : TextLayout2
{
    #region Private

    /// <summary>
    /// Passed to every base constructor that takes a wrap flag, so each block built from raw text
    /// is created as wrapping.
    /// </summary>
    private static bool wrapsText = true;
    /// <summary>
    /// Width of the block in scaled units, set by InitializeLines as Width * 1000 / FontSize. For
    /// example, 200 points at 10-point size gives 20000.
    /// </summary>
    private int maxWidth = 0;
    /// <summary>
    /// Paragraph indent on the same 1000-per-FontSize scale as maxWidth. It is taken from
    /// availableWidth only on a line that starts a paragraph.
    /// </summary>
    private int indentWidth = 0;
    /// <summary>
    /// Advance of a space glyph. It is added to pendingSpaceWidth for each space or tab found
    /// between words.
    /// </summary>
    private int spaceWidth = 0;
    /// <summary>
    /// Advance of the ideographic space U+3000, which ConsumeWhitespace counts as a space but
    /// measures with its own width.
    /// </summary>
    private int ideographicSpaceWidth = 0;
    /// <summary>
    /// Spaces counted on the current line, including spaces not yet committed. AddWrappedLine
    /// subtracts pendingSpaceCount, so spaces left at the wrap point are not counted for
    /// justification.
    /// </summary>
    private int spaceCount = 0;
    /// <summary>
    /// Whitespace read since the last word was placed. It joins the line only when the next word
    /// fits; otherwise it is dropped at the wrap.
    /// </summary>
    private int pendingSpaceCount = 0;
    private int pendingSpaceWidth = 0;
    /// <summary>
    /// Glyph count and scaled width of the word ReadWord is building. Both are zero between calls.
    /// </summary>
    private int wordLength = 0;
    private int wordWidth = 0;
    /// <summary>
    /// Glyph index where the line being built begins. Recorded lines store this as their Start.
    /// </summary>
    private int lineStart = 0;
    private int lineLength = 0;
    /// <summary>
    /// Scaled width already committed to the line being built, not counting pending spaces or the
    /// current word.
    /// </summary>
    private int currentLineWidth = 0;

    /// <summary>
    /// Width the current line may fill: maxWidth minus indentWidth on a paragraph's first line,
    /// otherwise maxWidth.
    /// </summary>
    private int availableWidth = 0;
    /// <summary>
    /// Running y offset of the next line. Each line adds Leading, and a hard return also adds
    /// ParagraphSpacing. The ToHeight pass stops once this passes the block height.
    /// </summary>
    private float currentHeight = 0;

    /// <summary>
    /// Whether the line being built is the first line of a paragraph. It is stored in each recorded
    /// line and decides whether the indent applies.
    /// </summary>
    private bool lineIsNewParagraph = false;
    /// <summary>
    /// Set once FinishLines has added the final hard-returned line. CalculateLines returns it, and
    /// GetOverflowText uses it to tell that nothing is left.
    /// </summary>
    private bool linesComplete = false;

    /// <summary>
    /// Cursor into glyphs that CalculateLines and its helpers share. When it passes lastGlyphIndex,
    /// all glyphs have been read.
    /// </summary>
    private int glyphIndex = 0;
    private int lastGlyphIndex = 0;

    /// <summary>
    /// Shaped glyphs in visual order. Clones and overflow blocks get the same reference, so they
    /// all read one buffer.
    /// </summary>
    private GlyphBuffer glyphs = null;

    #endregion

    #region Constructors

    /// <summary>
    /// Builds a block from another layout without copying any of the line-breaking state held in
    /// this class.
    /// </summary>
    internal WrappedTextBlock(TextLayout2 paragraph)
        : base(paragraph)
    {
    }

    /// <summary>
    /// Copies the complete line-breaking state of another WrappedTextBlock, so the clone can carry
    /// on from the same cursor. The cast requires the source to be a WrappedTextBlock, and the
    /// clone reads the same glyph buffer as its source.
    /// </summary>
    internal WrappedTextBlock(TextLayout2 paragraph, bool clone)
        : base(paragraph)
    {
        WrappedTextBlock wrappedTextParagraph = (WrappedTextBlock)paragraph;

        maxWidth = wrappedTextParagraph.maxWidth;
        indentWidth = wrappedTextParagraph.indentWidth;
        spaceWidth = wrappedTextParagraph.spaceWidth;
        ideographicSpaceWidth = wrappedTextParagraph.ideographicSpaceWidth;

        pendingSpaceWidth = wrappedTextParagraph.pendingSpaceWidth;
        pendingSpaceCount = wrappedTextParagraph.pendingSpaceCount;
        spaceCount = wrappedTextParagraph.spaceCount;
        wordWidth = wrappedTextParagraph.wordWidth;
        wordLength = wrappedTextParagraph.wordLength;
        lineStart = wrappedTextParagraph.lineStart;
        lineLength = wrappedTextParagraph.lineLength;
        currentLineWidth = wrappedTextParagraph.currentLineWidth;
        availableWidth = wrappedTextParagraph.availableWidth;
        currentHeight = wrappedTextParagraph.currentHeight;
        lineIsNewParagraph = wrappedTextParagraph.lineIsNewParagraph;
        linesComplete = wrappedTextParagraph.linesComplete;
        glyphIndex = wrappedTextParagraph.glyphIndex;
        lastGlyphIndex = wrappedTextParagraph.lastGlyphIndex;
        // The buffer reference is shared rather than reshaped, which keeps glyph indices in the
        // clone the same as in the source.
        glyphs = wrappedTextParagraph.glyphs;
    }

    /// <summary>
    /// Initializes a new instance of the TextParagraph class. 
    /// </summary>
    /// <param name="textArray">Contains the text.</param>
    /// <param name="start">Specifies the zero-based character offset from the start of textArray where the paragraph starts.</param> 
    /// <param name="count">Specifies the number of characters starting from start that are included in this paragraph.</param>
    /// <param name="width">Specifies the width in points.</param>
    /// <param name="height">Specifies the height in points.</param>
    /// <param name="font">Specifies the font.</param>
    /// <param name="fontSize">Specifies the font size in points.</param>
    internal WrappedTextBlock(char[] textArray, int start, int count, float width, float height, PdfFont font, float fontSize)
        : base(textArray, start, count, width, height, font, fontSize, wrapsText)
    {
    }

    /// <summary>
    /// Initializes a new instance of the TextParagraph class. 
    /// </summary>
    /// <param name="textArray">Contains the text.</param>
    /// <param name="start">Specifies the zero-based character offset from the start of textArray where the paragraph starts.</param> 
    /// <param name="count">Specifies the number of characters starting from start that are included in this paragraph.</param>
    /// <param name="width">Specifies the width in points.</param>
    /// <param name="height">Specifies the height in points.</param>
    /// <param name="font">Specifies the font.</param>
    /// <param name="fontSize">Specifies the font size in points.</param>
    /// <param name="kernSpacing">Represents the change in character spacing for kerned pairs.</param>
    internal WrappedTextBlock(char[] textArray, int start, int count, float width, float height, PdfFont font, float fontSize, float kernSpacing)
        : base(textArray, start, count, width, height, font, fontSize, wrapsText, kernSpacing)
    {
    }

    /// <summary>
    /// Initializes a new instance of the TextParagraph class. 
    /// </summary>
    /// <param name="start">Specifies the zero-based character offset from the start of textArray where the paragraph starts.</param> 
    /// <param name="width">Specifies the width in points.</param>
    /// <param name="height">Specifies the height in points.</param>
    /// <param name="newParagraph">Specifies whether this paragraph is a new paragraph.</param>
    /// <param name="paragraph">Specifies the <see cref="TextLayout2"/>.</param>
    internal WrappedTextBlock(int start, float width, float height, bool newParagraph, TextLayout2 paragraph)
        : base(start, width, height, newParagraph, paragraph)
    {
    }
    #endregion

    #region Methods
    /// <summary>
    /// Writes lines startLine through startLine + numberOfLinesToWrite - 1 with the chosen
    /// alignment, then draws any underline or strikeout. SetLines runs first because every writer
    /// indexes Lines, and both limits must fall inside the computed lines.
    /// </summary>
    internal override void WriteText(ContentCanvas writer, float x, float y, TextAlignment horizontalAlign, Color2 fillColor, Color2 outlineColor, float lineWidth, bool underline, int startLine, int numberOfLinesToWrite, bool writeGlyphBlock, bool strikeout)
    {
        SetLines(false);

        // The rendering mode depends on which paints are given. An outline counts only when its
        // line width is positive; with no fill and no usable outline, the text is placed in
        // Invisible mode.
        if (outlineColor != null && lineWidth > 0)
        {
            if (fillColor != null)
            {
                writer.SetTextRenderingMode(PaintMode.FillAndStroke);
                writer.SetStrokeColor(outlineColor);
                writer.SetFillColor(fillColor);
            }
            else
            {
                writer.SetTextRenderingMode(PaintMode.Stroke);
                writer.SetStrokeColor(outlineColor);
            }
            writer.SetLineWidth(lineWidth);
            writer.SetLineStyle(DashPattern.Solid);
        }
        else
        {
            if (fillColor != null)
            {
                writer.SetTextRenderingMode(PaintMode.Fill);
                writer.SetFillColor(fillColor);
            }
            else
            {
                writer.SetTextRenderingMode(PaintMode.Invisible);
            }
        }
        writer.SetTextMode();

        writer.SetFont(Font, FontSize);

        // Any alignment value not listed here writes no text, but the underline and strikeout
        // steps below still run.
        switch (horizontalAlign)
        {
            case TextAlignment.Left:
                WriteLeftAlignedText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock);
                break;
            case TextAlignment.Center:
                WriteCenterAlignedText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock);
                break;
            case TextAlignment.Right:
                WriteRightAlignedText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock);
                break;
            case TextAlignment.Justify:
                WriteJustifyText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock, false);
                break;
            case TextAlignment.FullJustify:
                WriteJustifyText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock, true);
                break;
        }
        if (underline)
        {
            // Decorations are drawn only when something would paint them. The short DrawLine call
            // prepares the paint state before the long overload draws the line.
            if (fillColor != null || lineWidth > 0 && outlineColor != null)
            {
                DrawLine(writer, fillColor, outlineColor, lineWidth);
                DrawLine(writer, x, GetYForLine(y), horizontalAlign, fillColor, startLine, numberOfLinesToWrite, writeGlyphBlock, Font.GetUnderlineOffset(FontSize), outlineColor, lineWidth);
            }
        }

        if (strikeout)
        {
            if (fillColor != null || lineWidth > 0 && outlineColor != null)
            {
                DrawLine(writer, fillColor, outlineColor, lineWidth);
                // Strikeout covers the lines written, startLine..numberOfLinesToWrite, as the
                // underline does.
                DrawLine(writer, x, GetYForLines(y), horizontalAlign, fillColor, startLine, numberOfLinesToWrite, writeGlyphBlock, Font.GetStrikeOffset(FontSize), outlineColor, lineWidth);
            }
        }
    }

    /// <summary>
    /// The copy continues line breaking from this block's current cursor and reads the same glyph
    /// buffer.
    /// </summary>
    internal override TextLayout2 CloneTextParagraph()
    {
        return new WrappedTextBlock(this, true);
    }

    /// <summary>
    /// Puts each line at x, one Leading below the previous one, and adds ParagraphSpacing after a
    /// hard-returned line. When an indent exists outside glyph-block mode, the work goes to the
    /// first-line variant so that paragraph starts can be shifted right.
    /// </summary>
    private void WriteLeftAlignedText(ContentCanvas writer, float x, float y, int startLine, int numberOfLinesToWrite, bool writeGlyphBlock)
    {
        writer.SetLeading(Leading);
        if (ParagraphIndent != 0 && !writeGlyphBlock)
        {
            WriteLeftAlignedTextFromFirstLine(writer, x, y, startLine, numberOfLinesToWrite);
            return;
        }
        // The first baseline sits BaseLine below the given y, and each following line increases
        // yLine.
        float yLine = y + BaseLine;

        for (int i = startLine; i < startLine + numberOfLinesToWrite; i++)
        {
            writer.Write_Tm(x, yLine);
            writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length, 0);
            yLine += Leading;
            if (Lines[i].HardReturn)
            {
                yLine += ParagraphSpacing;
                if (ParagraphSpacing != 0 && i < Lines.Length)
                {
                    writer.Write_Tm(x, yLine);
                }
            }
        }
    }

    /// <summary>
    /// Left alignment with a paragraph indent. A line flagged NewParagraph starts at x +
    /// ParagraphIndent, and ParagraphSpacing is added before that line is placed, not after the
    /// previous hard return. Lines of length zero are positioned but write no glyphs.
    /// </summary>
    private void WriteLeftAlignedTextFromFirstLine(ContentCanvas writer, float x, float y, int startLine, int numberOfLinesToWrite)
    {

        float yLine = y + BaseLine;
        if (Lines[startLine].NewParagraph)
        {
            writer.Write_Tm(x + ParagraphIndent, yLine);
        }
        else
        {
            writer.Write_Tm(x, yLine);
        }

        for (int i = startLine; i < startLine + numberOfLinesToWrite; i++)
        {
            if (i != startLine)
            {
                if (Lines[i].NewParagraph)
                {
                    yLine += ParagraphSpacing;
                    writer.Write_Tm(x + ParagraphIndent, yLine);
                }
                else
                {
                    writer.Write_Tm(x, yLine);
                }
            }

            if (Lines[i].Length > 0)
            {
                writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length, 0);
            }
            yLine += Leading;
        }
    }

    private void WriteCenterAlignedText(ContentCanvas writer, float x, float y, int startLine, int numberOfLinesToWrite, bool writeGlyphBlock)
    {
        float yLine = y + BaseLine;
        for (int i = startLine; i < startLine + numberOfLinesToWrite; i++)
        {
            if (Lines[i].NewParagraph)
            {
                if (writeGlyphBlock)
                {
                    writer.Write_Tm(x + (-ParagraphIndent + Width - Lines[i].GetWidth(FontSize)) / 2, yLine);
                }
                else
                {
                    writer.Write_Tm(x + (ParagraphIndent + Width - Lines[i].GetWidth(FontSize)) / 2, yLine);
                }
            }
            else
            {
                writer.Write_Tm(x + (Width - Lines[i].GetWidth(FontSize)) / 2, yLine);
            }

            if (Lines[i].Length > 0)
            {
                writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length, 0);
            }

            yLine += Leading;
            if (Lines[i].HardReturn)
            {
                yLine += ParagraphSpacing;
            }
        }
    }

    /// <summary>
    /// Right-aligns each line so that it ends at x + Width. In glyph-block mode a paragraph's first
    /// line ends ParagraphIndent short of that edge.
    /// </summary>
    private void WriteRightAlignedText(ContentCanvas writer, float x, float y, int startLine, int numberOfLinesToWrite, bool writeGlyphBlock)
    {
        float yLine = y + BaseLine;

        for (int i = startLine; i < startLine + numberOfLinesToWrite; i++)
        {
            if (writeGlyphBlock && Lines[i].NewParagraph)
            {
                writer.Write_Tm(x - ParagraphIndent + Width - Lines[i].GetWidth(FontSize), yLine);
            }
            else
            {
                writer.Write_Tm(x + Width - Lines[i].GetWidth(FontSize), yLine);
            }

            if (Lines[i].Length > 0)
            {
                writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length, 0);
            }

            yLine += Leading;
            if (Lines[i].HardReturn)
            {
                yLine += ParagraphSpacing;
            }
        }
    }

    /// <summary>
    /// Stretches lines to Width in one of two ways. A line with spaces gets extra word spacing,
    /// passed to writeGlyphInfoLine. A line with no spaces gets character spacing spread across the
    /// gaps between its glyphs. Character spacing is reset for each non-empty line and again at the
    /// end, so the setting does not carry into later text.
    /// </summary>
    private void WriteJustifyText(ContentCanvas writer, float x, float y, int startLine, int numberOfLinesToWrite, bool writeGlyphBlock, bool fullJustify)
    {
        float yLine = y + BaseLine;

        for (int i = startLine; i < startLine + numberOfLinesToWrite; i++)
        {
            if (Lines[i].Length > 0)
            {
                // Given the operator precedence, this works out as follows. For Justify, a
                // spaceless line longer than one glyph is stretched only if it has no hard return.
                // For FullJustify, every spaceless line longer than one glyph is stretched,
                // including the last line.
                if (Lines[i].SpaceCount == 0 && Lines[i].Length > 1 && (!Lines[i].HardReturn || Lines[i].HardReturn & fullJustify) && (i < startLine + numberOfLinesToWrite - 1 | fullJustify == true || i == startLine + numberOfLinesToWrite - 1 && !Lines[i].HardReturn && fullJustify == false))
                {
                    if (Lines[i].NewParagraph)
                    {
                        // The gap is split over Length - 1 joins between glyphs; for example, 30
                        // units spare over 4 glyphs gives 10 per join. A one-glyph line has no
                        // join and is not stretched.
                        writer.SetCharacterSpacing(
                            (Width - Lines[i].GetWidth(FontSize) - ParagraphIndent) / (Lines[i].Length - 1));
                    }
                    else
                    {
                        writer.SetCharacterSpacing((Width - Lines[i].GetWidth(FontSize)) / (Lines[i].Length - 1));
                    }
                }
                else
                {
                    writer.SetCharacterSpacing(0);
                }

                // Start position for a paragraph's first line. In glyph-block mode, a Justify line
                // ending in a hard return, or a single-glyph line, is pushed toward the right
                // edge, short by the indent. A glyph-block line of more than one glyph starts at
                // x. Outside glyph-block mode the line starts at the indent.
                if (Lines[i].NewParagraph)
                {
                    if (writeGlyphBlock && !fullJustify && Lines[i].HardReturn)
                    {
                        writer.Write_Tm(x + (Width - ParagraphIndent - Lines[i].GetWidth(FontSize)), yLine);
                    }
                    else if (!writeGlyphBlock)
                    {
                        writer.Write_Tm(x + ParagraphIndent, yLine);
                    }
                    else if (writeGlyphBlock && Lines[i].Length > 1)
                    {
                        writer.Write_Tm(x, yLine);
                    }
                    else
                    {
                        writer.Write_Tm(x + (Width - ParagraphIndent - Lines[i].GetWidth(FontSize)), yLine);
                    }
                }
                else if (writeGlyphBlock && !fullJustify && Lines[i].HardReturn)
                {
                    writer.Write_Tm(x + (Width - Lines[i].GetWidth(FontSize)), yLine);
                }
                else
                {
                    writer.Write_Tm(x, yLine);
                }

                // Word spacing spreads the spare width evenly over the line's spaces. For example,
                // Width 200, line width 180 and 4 spaces gives 5 per space. Under Justify, a line
                // ending in a hard return keeps natural spacing, so a paragraph's last line is not
                // stretched.
                if (Lines[i].SpaceCount == 0)
                {
                    writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length, 0);
                }
                else if (Lines[i].HardReturn && fullJustify == false)
                {
                    writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length, 0);
                }
                else if (Lines[i].NewParagraph)
                {
                    writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length,
                        (Width - ParagraphIndent - Lines[i].GetWidth(FontSize)) / Lines[i].SpaceCount);
                }
                else
                {
                    writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length,
                        (Width - Lines[i].GetWidth(FontSize)) / Lines[i].SpaceCount);
                }
            }

            yLine += Leading;
            if (Lines[i].HardReturn)
            {
                yLine += ParagraphSpacing;
            }
        }
        writer.SetCharacterSpacing(0);
    }
    #endregion

    #region Tagged Content

    /// <summary>
    /// Tagged entry point that writes all visible lines, from 0 to VisibleLineCount, and closes the
    /// marked content itself.
    /// </summary>
    internal override void WriteText(ContentCanvas writer, float x, float y, TextAlignment horizontalAlign, Color2 fillColor, Color2 outlineColor, float lineWidth, bool underline, bool writeGlyphBlock, bool strikeout, StructureElement tag, AttributeList parentTag, ClassList artifactStructureType)
    {
        WriteText(writer, x, y, horizontalAlign, fillColor, outlineColor, lineWidth, underline, 0, VisibleLineCount, writeGlyphBlock, strikeout, tag, parentTag, artifactStructureType);
    }

    /// <summary>
    /// Tagged writer for a chosen line range that passes the artifact flag on to the alignment
    /// methods. Unlike the private overload, it does not end marked content or write ET after the
    /// text.
    /// </summary>
    internal override void WriteText(ContentCanvas writer, float x, float y, TextAlignment horizontalAlign, Color2 fillColor, Color2 outlineColor, float lineWidth, bool underline, int startLine, int numberOfLinesToWrite, bool writeGlyphBlock, bool strikeout, StructureElement tag, AttributeList parentTag, ClassList artifactStructureType, bool artifact)
    {

        if (outlineColor != null && lineWidth > 0)
        {
            if (fillColor != null)
            {
                writer.SetTextRenderingMode(PaintMode.FillAndStroke);
                writer.SetStrokeColor(outlineColor);
                writer.SetFillColor(fillColor);
            }
            else
            {
                writer.SetTextRenderingMode(PaintMode.Stroke);
                writer.SetStrokeColor(outlineColor);
            }
            writer.SetLineWidth(lineWidth);
            writer.SetLineStyle(DashPattern.Solid);
        }
        else
        {
            if (fillColor != null)
            {
                writer.SetTextRenderingMode(PaintMode.Fill);
                writer.SetFillColor(fillColor);
            }
            else
            {
                writer.SetTextRenderingMode(PaintMode.Invisible);
            }
        }

        writer.SetTextMode();
        writer.SetFont(Font, FontSize);

        switch (horizontalAlign)
        {
            case TextAlignment.Left:
                WriteLeftAlignedText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock, tag, parentTag, artifactStructureType, artifact);
                break;
            case TextAlignment.Center:
                WriteCenterAlignedText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock, tag, parentTag, artifactStructureType, artifact);
                break;
            case TextAlignment.Right:
                WriteRightAlignedText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock, tag, parentTag, artifactStructureType, artifact);
                break;
            case TextAlignment.Justify:
                WriteJustifyText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock, false, tag, parentTag, artifactStructureType, artifact);
                break;
            case TextAlignment.FullJustify:
                WriteJustifyText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock, true, tag, parentTag, artifactStructureType, artifact);
                break;
        }
        if (underline)
        {
            if (fillColor != null || (lineWidth > 0 && outlineColor != null))
            {
                DrawLine(writer, fillColor, outlineColor, lineWidth);

                DrawTaggedLine(writer, x, GetYForLine(y), horizontalAlign, fillColor, startLine, numberOfLinesToWrite, writeGlyphBlock, Font.GetUnderlineOffset(FontSize), outlineColor, lineWidth);
            }
        }

        if (strikeout)
        {
            if (fillColor != null || (lineWidth > 0 && outlineColor != null))
            {
                DrawLine(writer, fillColor, outlineColor, lineWidth);
                DrawTaggedLine(writer, x, GetYForLines(y), horizontalAlign, fillColor, startLine, numberOfLinesToWrite, writeGlyphBlock, Font.GetStrikeOffset(FontSize), outlineColor, lineWidth);
            }
        }
    }

    /// <summary>
    /// Same painting and alignment steps as the tagged entry point, with artifact fixed to false.
    /// Marked content is ended and ET written only when no underline or strikeout was drawn.
    /// </summary>
    private void WriteText(ContentCanvas writer, float x, float y, TextAlignment horizontalAlign, Color2 fillColor, Color2 outlineColor, float lineWidth, bool underline, int startLine, int numberOfLinesToWrite, bool writeGlyphBlock, bool strikeout, StructureElement tag, AttributeList parentTag, ClassList artifactStructureType)
    {
        bool artifactNotWritten = false;

        if (outlineColor != null && lineWidth > 0)
        {
            if (fillColor != null)
            {
                writer.SetTextRenderingMode(PaintMode.FillAndStroke);
                writer.SetStrokeColor(outlineColor);
                writer.SetFillColor(fillColor);
            }
            else
            {
                writer.SetTextRenderingMode(PaintMode.Stroke);
                writer.SetStrokeColor(outlineColor);
            }
            writer.SetLineWidth(lineWidth);
            writer.SetLineStyle(DashPattern.Solid);
        }
        else
        {
            if (fillColor != null)
            {
                writer.SetTextRenderingMode(PaintMode.Fill);
                writer.SetFillColor(fillColor);
            }
            else
            {
                writer.SetTextRenderingMode(PaintMode.Invisible);
            }
        }

        writer.SetTextMode();
        writer.SetFont(Font, FontSize);

        switch (horizontalAlign)
        {
            case TextAlignment.Left:
                WriteLeftAlignedText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock, tag, parentTag, artifactStructureType, false);
                break;
            case TextAlignment.Center:
                WriteCenterAlignedText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock, tag, parentTag, artifactStructureType, false);
                break;
            case TextAlignment.Right:
                WriteRightAlignedText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock, tag, parentTag, artifactStructureType, false);
                break;
            case TextAlignment.Justify:
                WriteJustifyText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock, false, tag, parentTag, artifactStructureType, false);
                break;
            case TextAlignment.FullJustify:
                WriteJustifyText(writer, x, y, startLine, numberOfLinesToWrite, writeGlyphBlock, true, tag, parentTag, artifactStructureType, false);
                break;
        }
        if (underline)
        {
            if (fillColor != null || (lineWidth > 0 && outlineColor != null))
            {
                DrawLine(writer, fillColor, outlineColor, lineWidth);
                DrawTaggedLine(writer, x, GetYForLine(y), horizontalAlign, fillColor, startLine, numberOfLinesToWrite, writeGlyphBlock, Font.GetUnderlineOffset(FontSize), outlineColor, lineWidth);
                artifactNotWritten = true;
            }
        }

        if (strikeout)
        {
            if (fillColor != null || (lineWidth > 0 && outlineColor != null))
            {
                DrawLine(writer, fillColor, outlineColor, lineWidth);
                DrawTaggedLine(writer, x, GetYForLines(y), horizontalAlign, fillColor, startLine, numberOfLinesToWrite, writeGlyphBlock, Font.GetStrikeOffset(FontSize), outlineColor, lineWidth);
                artifactNotWritten = true;
            }
        }

        // The flag is true exactly when DrawTaggedLine ran for an underline or a strikeout, so
        // this closing step happens only when neither was drawn.
        if (!artifactNotWritten)
        {
            PdfDocumentHelper.EndMarkedContent((ContentWriter)writer);
            writer.Write_ET();
        }
    }

    /// <summary>
    /// Tagged left alignment. With NeedNestedTag, a marked-content sequence opens before the first
    /// non-empty line of the range and before each non-empty paragraph-start line. Each sequence
    /// closes after a hard-returned line. Opening must come before the glyphs are written, and
    /// closing after them.
    /// </summary>
    private void WriteLeftAlignedText(ContentCanvas writer, float x, float y, int startLine, int numberOfLinesToWrite, bool writeGlyphBlock, StructureElement tag, AttributeList parentTag, ClassList artifactStructureType, bool artifact)
    {
        writer.SetLeading(Leading);
        if (ParagraphIndent != 0 && !writeGlyphBlock)
        {
            WriteLeftAlignedTextFromFirstLine(writer, x, y, startLine, numberOfLinesToWrite, tag, parentTag, artifactStructureType, artifact);
            return;
        }
        float yLine = y + BaseLine;

        for (int i = startLine; i < startLine + numberOfLinesToWrite; i++)
        {
            writer.Write_Tm(x, yLine);
            if (Lines[i].Length > 0)
            {
                // A line that continues a paragraph from an earlier range opens a sequence only
                // when it is the first line of this range, so text at the top of the range still
                // gets its tag.
                if (NeedNestedTag && (Lines[i].NewParagraph || i == startLine))
                {
                    WriteMarkedContentStart(this, writer, x, yLine, i, tag, parentTag, artifactStructureType, artifact);
                }
                writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length, 0);
            }
            yLine += Leading;
            if (Lines[i].HardReturn)
            {
                if (NeedNestedTag)
                {
                    PdfDocumentHelper.EndMarkedContent((ContentWriter)writer);
                }
                yLine += ParagraphSpacing;
                if (ParagraphSpacing != 0 && i < Lines.Length)
                {
                    writer.Write_Tm(x, yLine);
                }
            }
        }
        // The last line of the range decides whether the open tag still needs closing.
        if (NeedNestedTag && !Lines[startLine + numberOfLinesToWrite - 1].HardReturn)
        {
            PdfDocumentHelper.EndMarkedContent((ContentWriter)writer);
        }
    }

    /// <summary>
    /// Indented tagged variant. It opens one sequence at the start of the range, and at each later
    /// paragraph start it closes the current sequence and opens the next. It always closes the last
    /// sequence at the end, whatever line ends the range.
    /// </summary>
    private void WriteLeftAlignedTextFromFirstLine(ContentCanvas writer, float x, float y, int startLine, int numberOfLinesToWrite, StructureElement tag, AttributeList parentTag, ClassList artifactStructureType, bool artifact)
    {

        float yLine = y + BaseLine;
        if (NeedNestedTag)
        {
            WriteMarkedContentStart(this, writer, x, yLine, startLine, tag, parentTag, artifactStructureType, artifact);
        }
        if (Lines[startLine].NewParagraph)
        {
            writer.Write_Tm(x + ParagraphIndent, yLine);
        }
        else
        {
            writer.Write_Tm(x, yLine);
        }
        for (int i = startLine; i < startLine + numberOfLinesToWrite; i++)
        {

            if (i != startLine)
            {
                if (Lines[i].NewParagraph)
                {
                    yLine += ParagraphSpacing;

                    if (NeedNestedTag)
                    {
                        PdfDocumentHelper.EndMarkedContent((ContentWriter)writer);
                        WriteMarkedContentStart(this, writer, x, yLine, i, tag, parentTag, artifactStructureType, artifact);
                    }
                    writer.Write_Tm(x + ParagraphIndent, yLine);
                }
                else
                {
                    writer.Write_Tm(x, yLine);
                }
            }

            if (Lines[i].Length > 0)
            {
                writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length, 0);
            }
            yLine += Leading;
        }
        if (NeedNestedTag)
        {
            PdfDocumentHelper.EndMarkedContent((ContentWriter)writer);
        }
    }

    /// <summary>
    /// Tagged centering that uses the same offsets as the plain version. The first sequence opens
    /// before the loop, later paragraph starts open their own, and hard returns close them.
    /// </summary>
    private void WriteCenterAlignedText(ContentCanvas writer, float x, float y, int startLine, int numberOfLinesToWrite, bool writeGlyphBlock, StructureElement tag, AttributeList parentTag, ClassList artifactStructureType, bool artifact)
    {
        float yLine = y + BaseLine;
        if (NeedNestedTag)
        {
            WriteMarkedContentStart(this, writer, x, yLine, startLine, tag, parentTag, artifactStructureType, artifact);
        }

        for (int i = startLine; i < startLine + numberOfLinesToWrite; i++)
        {
            if (Lines[i].NewParagraph)
            {
                // The start line already got its sequence before the loop, so it is not opened a
                // second time here.
                if (NeedNestedTag && i != startLine)
                {
                    WriteMarkedContentStart(this, writer, x, yLine, i, tag, parentTag, artifactStructureType, artifact);
                }
                if (writeGlyphBlock)
                {
                    writer.Write_Tm(x + (-ParagraphIndent + Width - Lines[i].GetWidth(FontSize)) / 2, yLine);
                }
                else
                {
                    writer.Write_Tm(x + (ParagraphIndent + Width - Lines[i].GetWidth(FontSize)) / 2, yLine);
                }
            }
            else
            {
                writer.Write_Tm(x + (Width - Lines[i].GetWidth(FontSize)) / 2, yLine);
            }

            if (Lines[i].Length > 0)
            {
                writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length, 0);
            }

            yLine += Leading;

            if (Lines[i].HardReturn)
            {
                if (NeedNestedTag)
                {
                    PdfDocumentHelper.EndMarkedContent((ContentWriter)writer);
                }
                yLine += ParagraphSpacing;
            }
        }

        if (NeedNestedTag && !Lines[startLine + numberOfLinesToWrite - 1].HardReturn)
        {
            PdfDocumentHelper.EndMarkedContent((ContentWriter)writer);
        }
    }

    /// <summary>
    /// Tagged right alignment. Marked-content sequences open and close the same way as in the
    /// tagged centered writer.
    /// </summary>
    private void WriteRightAlignedText(ContentCanvas writer, float x, float y, int startLine, int numberOfLinesToWrite, bool writeGlyphBlock, StructureElement tag, AttributeList parentTag, ClassList artifactStructureType, bool artifact)
    {
        float yLine = y + BaseLine;

        if (NeedNestedTag)
        {
            WriteMarkedContentStart(this, writer, x, yLine, startLine, tag, parentTag, artifactStructureType, artifact);
        }

        for (int i = startLine; i < startLine + numberOfLinesToWrite; i++)
        {
            if (Lines[i].NewParagraph && NeedNestedTag && i != startLine)
            {
                WriteMarkedContentStart(this, writer, x, yLine, i, tag, parentTag, artifactStructureType, artifact);
            }

            if (writeGlyphBlock && Lines[i].NewParagraph)
            {
                writer.Write_Tm(x - ParagraphIndent + Width - Lines[i].GetWidth(FontSize), yLine);
            }
            else
            {
                writer.Write_Tm(x + Width - Lines[i].GetWidth(FontSize), yLine);
            }

            if (Lines[i].Length > 0)
            {
                writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length, 0);
            }

            yLine += Leading;
            if (Lines[i].HardReturn)
            {
                if (NeedNestedTag)
                {
                    PdfDocumentHelper.EndMarkedContent((ContentWriter)writer);
                }
                yLine += ParagraphSpacing;
            }
        }

        if (NeedNestedTag && !Lines[startLine + numberOfLinesToWrite - 1].HardReturn)
        {
            PdfDocumentHelper.EndMarkedContent((ContentWriter)writer);
        }
    }

    /// <summary>
    /// Tagged justification using the same stretch rules as the plain version. A later paragraph
    /// start opens its sequence only when that line has glyphs, but a hard return closes a sequence
    /// even on an empty line.
    /// </summary>
    private void WriteJustifyText(ContentCanvas writer, float x, float y, int startLine, int numberOfLinesToWrite, bool writeGlyphBlock, bool fullJustify, StructureElement tag, AttributeList parentTag, ClassList artifactStructureType, bool artifact)
    {
        float yLine = y + BaseLine;

        if (NeedNestedTag)
        {
            WriteMarkedContentStart(this, writer, x, yLine, startLine, tag, parentTag, artifactStructureType, artifact);
        }

        for (int i = startLine; i < startLine + numberOfLinesToWrite; i++)
        {
            if (Lines[i].Length > 0)
            {
                if (Lines[i].SpaceCount == 0 && Lines[i].Length > 1 && (!Lines[i].HardReturn || (Lines[i].HardReturn & fullJustify)) && (i < startLine + numberOfLinesToWrite - 1 | fullJustify == true || (i == startLine + numberOfLinesToWrite - 1 && !Lines[i].HardReturn && fullJustify == false)))
                {
                    if (Lines[i].NewParagraph)
                    {
                        writer.SetCharacterSpacing(
                            (Width - Lines[i].GetWidth(FontSize) - ParagraphIndent) / (Lines[i].Length - 1));
                    }
                    else
                    {
                        writer.SetCharacterSpacing((Width - Lines[i].GetWidth(FontSize)) / (Lines[i].Length - 1));
                    }
                }
                else
                {
                    writer.SetCharacterSpacing(0);
                }

                if (Lines[i].NewParagraph)
                {
                    if (NeedNestedTag && i != startLine)
                    {
                        WriteMarkedContentStart(this, writer, x, yLine, i, tag, parentTag, artifactStructureType, artifact);
                    }
                    if (writeGlyphBlock && !fullJustify && Lines[i].HardReturn)
                    {
                        writer.Write_Tm(x + (Width - ParagraphIndent - Lines[i].GetWidth(FontSize)), yLine);
                    }
                    else if (!writeGlyphBlock)
                    {
                        writer.Write_Tm(x + ParagraphIndent, yLine);
                    }
                    else if (writeGlyphBlock && Lines[i].Length > 1)
                    {
                        writer.Write_Tm(x, yLine);
                    }
                    else
                    {
                        writer.Write_Tm(x + (Width - ParagraphIndent - Lines[i].GetWidth(FontSize)), yLine);
                    }
                }

                else if (writeGlyphBlock && !fullJustify && Lines[i].HardReturn)
                {
                    writer.Write_Tm(x + (Width - Lines[i].GetWidth(FontSize)), yLine);
                }
                else
                {
                    writer.Write_Tm(x, yLine);
                }

                if (Lines[i].SpaceCount == 0)
                {
                    writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length, 0);
                }
                else if (Lines[i].HardReturn && fullJustify == false)
                {
                    writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length, 0);
                }
                else if (Lines[i].NewParagraph)
                {
                    writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length,
                        (Width - ParagraphIndent - Lines[i].GetWidth(FontSize)) / Lines[i].SpaceCount);
                }
                else
                {
                    writer.writeGlyphInfoLine(glyphs, Lines[i].Start, Lines[i].Length,
                        (Width - Lines[i].GetWidth(FontSize)) / Lines[i].SpaceCount);
                }
            }

            yLine += Leading;
            if (Lines[i].HardReturn)
            {
                if (NeedNestedTag)
                {
                    PdfDocumentHelper.EndMarkedContent((ContentWriter)writer);
                }
                yLine += ParagraphSpacing;
            }
        }
        // Character spacing is reset before the final close, so text written after this block is
        // not affected.
        writer.SetCharacterSpacing(0);
        if (NeedNestedTag && !Lines[startLine + numberOfLinesToWrite - 1].HardReturn)
        {
            PdfDocumentHelper.EndMarkedContent((ContentWriter)writer);
        }
    }

    #endregion

    /// <summary>
    /// Shapes the text when there is no buffer yet or the input text has changed, then runs the
    /// line breaker until the mode's stopping point. Returns true only once FinishLines has
    /// recorded the final line; a height-limited pass that leaves glyphs unread returns false.
    /// </summary>
    protected override bool CalculateLines(LineCalculationMode mode)
    {
        if (glyphs == null || InputTextUpdated == true)
        {
            // The count End - Start + 1 treats End as inclusive. For example, Start 0 and End 9
            // shape 10 characters.
            glyphs = ((WebFontEncoder)Font.Encoder).ShapeText(this.TextArray, this.Start, this.End - this.Start + 1, true, this.KernSpacing);

            // Each right-to-left run is reversed in place over its inclusive range, so the buffer
            // holds glyphs in visual order. This happens only on a fresh shape, so no run is
            // reversed twice.
            if (glyphs.RightToLeftGlyphInformation != null && glyphs.RightToLeftGlyphInformation.Count > 0)
            {
                foreach (BidiRun glyphRange in glyphs.RightToLeftGlyphInformation)
                {
                    glyphs.ReverseRange(glyphRange.Start, (glyphRange.End - glyphRange.Start + 1));
                }
            }
            // The inclusive last index is the bound checked by every loop in the breaker.
            lastGlyphIndex = glyphs.Length - 1;
            InputTextUpdated = false;
        }

        switch (mode)
        {
            case LineCalculationMode.ToHeight:
                // Space is reserved for the last line's leading, and 0.001 allows for float
                // rounding. For example, Height 100 and LastLineLeading 12 keep adding lines while
                // currentHeight is at most 88.001.
                float height = this.Height - LastLineLeading + 0.001f;
                // The LineCount check ensures that at least one line is attempted even when the
                // block is shorter than a line.
                while (glyphIndex <= lastGlyphIndex && (currentHeight <= height || this.LineCount == 0))
                {
                    ConsumeWhitespace();
                    ReadWord();
                }
                // If glyphs remain, the pass stops without finishing, and the unplaced text
                // becomes overflow.
                if (glyphIndex <= lastGlyphIndex)
                {
                    break;
                }
                FinishLines();
                break;
            case LineCalculationMode.All:
                while (glyphIndex <= lastGlyphIndex)
                {
                    ConsumeWhitespace();
                    ReadWord();
                }
                FinishLines();
                break;
            case LineCalculationMode.OneLine:
                {
                    // Runs until exactly one more line has been recorded, and finishes only if
                    // that also used up the glyphs.
                    int lineCount = this.LineCount + 1;
                    while (glyphIndex <= lastGlyphIndex && this.LineCount < lineCount)
                    {
                        ConsumeWhitespace();
                        ReadWord();
                    }

                    if (glyphIndex > lastGlyphIndex)
                    {
                        FinishLines();
                    }
                    break;
                }
        }

        return linesComplete;
    }

    /// <summary>
    /// Resets the cursor and all width state for a fresh pass from Start. Widths are converted to
    /// the integer scale used during breaking. The glyph buffer is kept, so a block made by
    /// GetOverflow starts from its shared buffer at its own start glyph.
    /// </summary>
    protected override void InitializeLines(bool newParagraph)
    {
        lineIsNewParagraph = newParagraph;
        lineStart = this.Start;
        glyphIndex = this.Start;
        // For example, FontSize 10 gives a factor of 100, so a 200-point width becomes 20000
        // units. The casts drop any fraction.
        float scaleFactor = 1000F / FontSize;

        maxWidth = (int)(this.Width * scaleFactor);

        indentWidth = (int)(this.ParagraphIndent * scaleFactor);

        spaceWidth = Font.GetGlyphWidth(' ');
        ideographicSpaceWidth = Font.GetGlyphWidth('\u3000');
        currentLineWidth = 0;
        currentHeight = 0;

        // Only a paragraph's first line gives up room for the indent.
        if (newParagraph)
        {
            availableWidth = maxWidth - indentWidth;
        }
        else
        {
            availableWidth = maxWidth;
        }

        linesComplete = false;

        spaceCount = 0;
        pendingSpaceCount = 0;
        pendingSpaceWidth = 0;

        wordLength = 0;
        wordWidth = 0;
        lineLength = 0;
    }

    #region Overflow
    /// <summary>
    /// Gets any overflow text within a <see cref="WrappedTextBlock"/>.
    /// </summary>
    /// <param name="width">Specifies the bounding width used for the overflow area in points.</param>
    /// <param name="height">Specifies the bounding height used for the overflow area in points.</param>
    /// <returns>A <see cref="WrappedTextBlock"/> when overflow text exists, otherwise, null.</returns>
    /// <remarks>Always call the <see cref="TextLayout2.HasOverflow"/> method before calling the GetOverflow method to determine whether overflow text exists.</remarks>
    /// <see cref="TextLayout2.HasOverflow"/>
    public override TextLayout2 GetOverflow(float width, float height)
    {
        // Answers from the computed lines. The overflow begins at the first line that is not
        // visible, or, when every computed line is visible but glyphs remain, at the start of the
        // line still being built. The new block receives the same glyph buffer and last index, so
        // it continues over the same shaped text.
        SetLines(false);

        // When every computed line is visible, the cursor shows whether the pass ran out of glyphs
        // or stopped early for lack of height.
        if (LineCount == VisibleLineCount)
        {
            if (glyphIndex > lastGlyphIndex)
            {
                return null;
            }

            WrappedTextBlock tp = new WrappedTextBlock(lineStart, width, height, lineIsNewParagraph, this);
            tp.glyphs = glyphs;
            tp.lastGlyphIndex = lastGlyphIndex;
            return tp;
        }
        else
        {
            // Some computed lines don't fit the visible area, so the first hidden line becomes the
            // new block's start. It keeps that line's paragraph flag so the indent still applies.
            WrappedTextBlock tp = new WrappedTextBlock(this[VisibleLineCount].Start, width, height, this[VisibleLineCount].NewParagraph, this);
            tp.glyphs = glyphs;
            tp.lastGlyphIndex = lastGlyphIndex;
            return tp;
        }
    }

    /// <summary>
    /// At Start 0 the base text is returned. Otherwise Start is a glyph index, and its Cluster
    /// gives the character offset in TextArray from which the text runs to End inclusive.
    /// </summary>
    public override string GetText()
    {
        if (Start == 0)
        {
            return base.GetText();
        }

        int a = glyphs[Start].Cluster;
        return new string(this.TextArray, a, this.End - a + 1);
    }


    /// <summary>
    /// Determines whether a <see cref="WrappedTextBlock"/> has any overflow text.
    /// </summary>
    /// <returns>true, if overflow text exists, otherwise, false.</returns>
    public override bool HasOverflow()
    {
        // There is no overflow only when all computed lines are visible and the cursor has passed
        // the last glyph.
        SetLines(false);

        if (LineCount == VisibleLineCount && glyphIndex > lastGlyphIndex)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Returns the characters from the first unplaced position through End. The glyph index where
    /// the overflow starts is mapped back to a character offset through that glyph's Cluster, as
    /// GetOverflow chooses it.
    /// </summary>
    public override string GetOverflowText()
    {
        SetLines(false);
        int start = 0;
        if (LineCount == VisibleLineCount)
        {
            // A finished pass with every line visible means nothing is left over.
            if (linesComplete)
            {
                return String.Empty;
            }
            start = glyphs[lineStart].Cluster;
            return new string(this.TextArray, start, this.End - start + 1);
        }
        start = glyphs[this[VisibleLineCount].Start].Cluster;
        return new string(this.TextArray, start, this.End - start + 1);
    }

    #endregion

    /// <summary>
    /// True for a fixed set of code points. ReadWord never ends a word after one of them and avoids
    /// a break after a character that follows one.
    /// </summary>
    internal static bool IsOpeningPunctuation(int codepoint)
    {
        switch (codepoint)
        {
            case 36:
            case 40:
            case 91:
            case 123:
            case 163:
            case 165:
            case 8216:
            case 8219:
            case 8220:
            case 8223:
            case 8364:
            case 8470:
            case 12296:
            case 12298:
            case 12300:
            case 12302:
            case 12304:
            case 12308:
            case 12310:
            case 12312:
            case 12314:
            case 12317:
            case 65284:
            case 65288:
            case 65308:
            case 65339:
            case 65375:
            case 65378:
            case 65505:
            case 65509:
            case 65510:
                return true;
        }
        return false;
    }
    /// <summary>
    /// True for a fixed set of code points. ReadWord always ends a word after one of them, and
    /// avoids breaking just before one.
    /// </summary>
    internal static bool IsClosingPunctuation(int codepoint)
    {
        switch (codepoint)
        {
            case 33:
            case 37:
            case 41:
            case 44:
            case 45:
            case 46:
            case 58:
            case 59:
            case 63:
            case 93:
            case 125:
            case 162:
            case 176:
            case 8212:
            case 8217:
            case 8218:
            case 8221:
            case 8222:
            case 8228:
            case 8229:
            case 8230:
            case 8240:
            case 8241:
            case 8242:
            case 8243:
            case 12289:
            case 12290:
            case 12297:
            case 12299:
            case 12301:
            case 12303:
            case 12305:
            case 12309:
            case 12311:
            case 12313:
            case 12315:
            case 12318:
            case 12319:
            case 12539:
            case 65281:
            case 65285:
            case 65289:
            case 65292:
            case 65293:
            case 65294:
            case 65310:
            case 65311:
            case 65341:
            case 65373:
            case 65376:
            case 65377:
            case 65379:
            case 65380:
            case 65381:
            case 65504:
                return true;
        }
        return false;
    }
    /// <summary>
    /// Range test: true for 0x2E80 to 0xD7AF and for 0xF900 to 0xFAFF, both inclusive. For example,
    /// 0x4E00 is true, while 0xE000 and 0x10000 are false. ReadWord treats each such character as a
    /// possible break point.
    /// </summary>
    internal static bool IsCjkCharacter(int codepoint)
    {
        if (codepoint < 0x2E80)
        {
            return false;
        }
        else if (codepoint <= 0xD7AF)
        {
            return true;
        }
        else if (codepoint < 0xF900)
        {
            return false;
        }
        else if (codepoint <= 0xFAFF)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Commits the pending spaces and word to the line, records it, and marks the last line as
    /// hard-returned, so the writers treat the block's end like a paragraph end. The linesComplete
    /// guard keeps a second call from adding another line.
    /// </summary>
    private void FinishLines()
    {
        lineLength += wordLength + pendingSpaceCount;
        currentLineWidth += wordWidth + pendingSpaceWidth;
        pendingSpaceCount = 0;
        pendingSpaceWidth = 0;

        if (!linesComplete)
        {
            AddWrappedLine();

            // so we have the last line hard returned
            if (LineCount == 0)
            {
                this.Add(new TextLine(0, 0, 0, 0, 0, true, false, false));
            }

            this[LineCount - 1].HardReturn = true;
            linesComplete = true;
        }
    }

    /// <summary>
    /// Skips whitespace at the cursor. Spaces, tabs and ideographic spaces go into the pending
    /// counts, and CR or LF records hard-return lines. The caller must ensure glyphIndex is at most
    /// lastGlyphIndex. Code point 0 counts as non-whitespace and ends the scan. Other control
    /// characters below 0x20 are skipped and add no width.
    /// </summary>
    private void ConsumeWhitespace()
    {
        bool previousReturnCarrage = false;
        // consume whitespaces at the beginning of a line
        int codePoint = glyphs.GetTableValue(glyphs[glyphIndex++].CodePoint);
        // Because && binds tighter than ||, the loop runs for 1 to 0x20 inclusive or for 0x3000.
        while (codePoint > 0 && codePoint <= 0x0020 || codePoint == 0x3000)
        {

            switch (codePoint)
            {
                // A tab is measured with the space width, not with its own glyph advance.
                case 0x0009:
                case 0x0020:
                    spaceCount++;
                    pendingSpaceCount++;
                    pendingSpaceWidth += spaceWidth;
                    previousReturnCarrage = false;
                    break;
                case 0x3000:
                    spaceCount++;
                    pendingSpaceCount++;
                    pendingSpaceWidth += ideographicSpaceWidth;
                    previousReturnCarrage = false;
                    break;
                // An LF right after a CR doesn't add a second line. The CR already started the new
                // line at the LF's index, so moving lineStart by one drops the LF from it.
                // Example: "a", CR, LF, "b" at glyphs 0 to 3 gives lineStart 2 after the CR and 3
                // after the LF.
                case 0x000A:
                    if (!previousReturnCarrage)
                    {
                        AddHardReturnLine();
                        previousReturnCarrage = false;
                    }
                    else
                    {
                        lineStart++;
                    }
                    break;
                case 0x000D:
                    AddHardReturnLine();
                    previousReturnCarrage = true;
                    break;
                default:
                    previousReturnCarrage = false;
                    break;
            }

            // When the next glyph is the last one, the loop leaves without reading it. The
            // increment here and the decrement below cancel out, so the last glyph stays unread
            // for the next step.
            if (glyphIndex == lastGlyphIndex)
            {
                glyphIndex++;
                break;
            }
            else if (glyphIndex <= lastGlyphIndex)
            {
                codePoint = glyphs.GetTableValue(glyphs[glyphIndex++].CodePoint);
            }
            else
            {
                // Returning here skips the final decrement, which leaves glyphIndex one past
                // lastGlyphIndex, so the callers' loops end once the buffer ends in whitespace.
                return;
            }
        }
        // Undoes the post-increment that read the first non-whitespace glyph, so ReadWord starts
        // on it.
        glyphIndex--;
    }

    /// <summary>
    /// Ends the current line at a CR or LF, keeping any pending word and spaces. The next line is
    /// marked as a paragraph start, so its available width loses the indent, and the height grows
    /// by Leading plus ParagraphSpacing.
    /// </summary>
    private void AddHardReturnLine()
    {
        lineLength += wordLength + pendingSpaceCount;
        currentLineWidth += wordWidth + pendingSpaceWidth;
        this.Add(new TextLine(lineStart, lineLength, currentLineWidth, currentHeight, spaceCount, lineIsNewParagraph, true, false));
        // glyphIndex is already past the return glyph, so the next line starts after it.
        lineStart = glyphIndex;
        spaceCount = 0;
        pendingSpaceCount = 0;
        pendingSpaceWidth = 0;
        lineLength = 0;
        currentLineWidth = 0;
        availableWidth = (maxWidth - indentWidth);
        currentHeight += this.Leading + this.ParagraphSpacing;
        lineIsNewParagraph = true;
    }

    /// <summary>
    /// Records the current line as a soft wrap. Pending spaces are left out of its space count, so
    /// spaces at the wrap point get no justification spacing. The next line starts at the current
    /// word, glyphIndex - wordLength, which also drops those spaces from the next line.
    /// </summary>
    private void AddWrappedLine()
    {
        this.Add(new TextLine(lineStart, lineLength, currentLineWidth, currentHeight, spaceCount - pendingSpaceCount, lineIsNewParagraph, false, false));
        lineStart = glyphIndex - wordLength;
        spaceCount = 0;
        pendingSpaceCount = 0;
        pendingSpaceWidth = 0;
        lineLength = 0;
        currentLineWidth = 0;
        availableWidth = maxWidth;
        currentHeight += this.Leading;
        lineIsNewParagraph = false;
    }

    /// <summary>
    /// Reads one word from the cursor and either adds it to the current line or wraps first. A word
    /// ends at whitespace, at the end of the buffer, after closing punctuation, or at a permitted
    /// break around a character that passes IsCjkCharacter. A word wider than the whole available
    /// width is cut into pieces, and each piece becomes a line of its own.
    /// </summary>
    private void ReadWord()
    {
        // Cluster of the glyph just taken. It starts at -1, so the first glyph never matches in
        // the cluster-extension loop.
        int prevCluster = -1;
        if (glyphIndex > lastGlyphIndex)
        {
            return;
        }

        int codePoint = glyphs.GetTableValue(glyphs[glyphIndex].CodePoint);
        int glyphWidth = 0;
        while ((codePoint == 0 || codePoint > 0x0020) && codePoint != 0x3000)
        {
            glyphWidth = GetCurrentGlyphWidth();

            // The check applies only once the word has at least one glyph, so a single glyph wider
            // than the line is still placed instead of looping forever.
            if (wordLength != 0 && wordWidth + glyphWidth > availableWidth)
            {
                // Before cutting, glyphs that share the previous glyph's cluster are kept with it,
                // so a shaped cluster is not split across lines. If that reaches whitespace or the
                // end, the cut is dropped and the usual fit test below handles the word.
                while (prevCluster == glyphs[glyphIndex].Cluster)
                {
                    prevCluster = glyphs[glyphIndex].Cluster;
                    glyphIndex++;
                    wordLength++;
                    wordWidth += glyphWidth;
                    if (glyphIndex > lastGlyphIndex)
                        break;

                    codePoint = glyphs.GetTableValue(glyphs[glyphIndex].CodePoint);
                    if ((codePoint != 0 && codePoint <= 0x0020) || codePoint == 0x3000)
                        break;
                }

                if ((codePoint != 0 && codePoint <= 0x0020) || codePoint == 0x3000 || glyphIndex > lastGlyphIndex)
                {
                    break;
                }

                // The line built so far is recorded first. The piece of the word read so far then
                // becomes the new current line, and the word counters restart for the rest of it.
                if (lineLength != 0)
                    AddWrappedLine();

                lineLength = wordLength;
                currentLineWidth = wordWidth;
                wordLength = 0;
                wordWidth = 0;
            }

            if (glyphIndex < lastGlyphIndex)
            {
                prevCluster = glyphs[glyphIndex].Cluster;
            }
            glyphIndex++;
            wordLength++;
            wordWidth += glyphWidth;

            // The word ends after this glyph at the end of the buffer or after closing
            // punctuation. After a character that passes IsCjkCharacter and is not opening
            // punctuation, it also ends, unless the next glyph is closing punctuation or the glyph
            // before is opening punctuation. So a run of three plain ideographs gives three
            // one-glyph words.
            if (glyphIndex > lastGlyphIndex || IsClosingPunctuation(codePoint) || (IsCjkCharacter(codePoint) && !IsOpeningPunctuation(codePoint) && (((glyphIndex == 1) && (!IsClosingPunctuation(glyphs.GetTableValue(glyphs[glyphIndex].CodePoint)))) || (glyphIndex > 1 && !IsOpeningPunctuation(glyphs.GetTableValue(glyphs[glyphIndex - 2].CodePoint)) && !IsClosingPunctuation(glyphs.GetTableValue(glyphs[glyphIndex].CodePoint))))))
            {
                break;
            }
            codePoint = glyphs.GetTableValue(glyphs[glyphIndex].CodePoint);
        }

        // If the word stopped at a space rather than a line break, the following space glyph's
        // x_offset is added to the word's width, except when the word is at the very start of the
        // line.
        if (codePoint > 0 && codePoint <= 0x0020 || codePoint == 0x3000)
        {
            switch (codePoint)
            {
                case 0x000A:
                case 0x000D:
                    break;
                default:
                    if (glyphIndex - lineStart > 0 && glyphIndex < glyphs.Length)
                    {
                        wordWidth += glyphs[glyphIndex].x_offset;
                    }
                    break;
            }
        }

        // Fit test covering the committed line, the pending spaces and the word. For example, with
        // an available width of 20000, a line of 15000, a space of 250 and a word of 5000 total
        // 20250, so the word wraps and the pending space is dropped.
        if (wordWidth + pendingSpaceWidth + currentLineWidth <= availableWidth)
        {
            lineLength += wordLength + pendingSpaceCount;
            currentLineWidth += wordWidth + pendingSpaceWidth;
        }
        else
        {
            // An empty line takes the word even when it overflows, so no empty line is recorded.
            if (lineLength > 0)
            {
                AddWrappedLine();
            }

            lineLength = wordLength;
            currentLineWidth = wordWidth;
        }

        pendingSpaceCount = 0;
        wordLength = 0;
        wordWidth = 0;
        pendingSpaceWidth = 0;
    }

    /// <summary>
    /// Scaled width of the glyph at the cursor. The first glyph of a line counts only its advance,
    /// and later glyphs also add their x_offset.
    /// </summary>
    private int GetCurrentGlyphWidth()
    {
        int glyphWidth = 0;
        if ((glyphIndex - lineStart) > 0 && glyphIndex < glyphs.Length)
        {
            glyphWidth = Font.GetGlyphAdvance(glyphs[glyphIndex]) + glyphs[glyphIndex].x_offset;
        }
        else
            glyphWidth = Font.GetGlyphAdvance(glyphs[glyphIndex]);
        return glyphWidth;
    }
}
