/*
 * Breaks text into lines for a fixed-width box and writes those lines to a PDF content canvas,
 * laying out right-to-left runs after reversing them. CalculateLines shapes the text into one
 * glyph buffer per paragraph through the font's encoder. LayoutParagraph, GetNextRun, LayoutRange
 * and LayoutLine then walk each buffer run by run, measuring glyph advances in units of 1000 per
 * font size and closing a line whenever the next glyph would pass availableWidth. Completed lines
 * collect in the lines list and reach the base class through AssignLines. When a height limit
 * stops layout midway, the resume fields record where, and GetOverflow builds a continuation
 * layout that copies them from its previous layout. The Write methods then place each line by
 * alignment, optionally inside marked-content tags, and draw underline and strikeout.
 */
using System;
using System.Collections.Generic;
using Bidi;
using OpenTypeLayout;

namespace TextLayout;

/// <summary>
/// Layout state lives in the fields below and is reset by InitializeLines and CalculateLines;
/// widths are integers in glyph units (1000 per FontSize), while currentY is in the same units as
/// Leading.
/// </summary>
internal class ParagraphLayout : Core.BelleTor.Text.TextLayout2
{
	/// <summary>
	/// Box width in glyph units; a Width of 200 at FontSize 10 gives 20000.
	/// </summary>
	private int maxWidth;

	/// <summary>
	/// ParagraphIndent in glyph units, subtracted from maxWidth for the first line of each
	/// paragraph.
	/// </summary>
	private int indentWidth;

	/// <summary>
	/// Advance of ' ' from the font, added to lineWidth for every whitespace glyph except code
	/// 12288.
	/// </summary>
	private int spaceWidth;

	private int ideographicSpaceWidth;

	/// <summary>
	/// Width the current line may fill: maxWidth minus indentWidth on a paragraph's first line,
	/// maxWidth on every later line.
	/// </summary>
	private int availableWidth;

	/// <summary>
	/// Top offset of the line being built. It grows by Leading per completed line and by Leading
	/// plus ParagraphSpacing per new paragraph, and is compared against the limit chosen in
	/// CalculateLines.
	/// </summary>
	private float currentY;

	/// <summary>
	/// Stored into each line's NewParagraph by SetLineMetrics, and cleared once a line completes.
	/// </summary>
	private bool isNewParagraph;

	/// <summary>
	/// lineLength, lineWidth and lineSpaceCount build up the current line across several runs,
	/// because one line can hold the tail of one run and the head of the next.
	/// </summary>
	private int lineLength;

	private int lineWidth;

	private int lineSpaceCount;

	/// <summary>
	/// Index into paragraphs where layout starts. It is set to the paragraph that did not fit, and
	/// a continuation layout copies it.
	/// </summary>
	private int paragraphIndex;

	/// <summary>
	/// Glyph position where layout stopped under a limit, or -1 when nothing is pending;
	/// GetOverflow and HasOverflow treat any other value as remaining text.
	/// </summary>
	private int resumeIndex = -1;

	/// <summary>
	/// Together with resumeRightToLeft, resumeRtlRunIndex and resumeRunStart, describes the run
	/// being laid out when layout stopped, so resuming continues in the same run and direction.
	/// </summary>
	private int resumeRunEnd = -1;

	private bool resumeRightToLeft;

	private int resumeRtlRunIndex = -1;

	/// <summary>
	/// Count of glyphs of the current paragraph already consumed, carried to the continuation so
	/// that its loop ends when the count reaches the paragraph length.
	/// </summary>
	private int resumeOffset;

	private int resumeRunStart = -1;

	/// <summary>
	/// Line now receiving segments; replaced by a fresh TextLine each time a line completes.
	/// </summary>
	private TextLine currentLine;

	/// <summary>
	/// First glyph of the current run's piece on the current line. It moves past leading whitespace
	/// and starts every LineSegment built for the line.
	/// </summary>
	private int segmentStart;

	/// <summary>
	/// Sum of the widths returned by AddSegment for the current line; reset to zero with each new
	/// line.
	/// </summary>
	private int segmentWidth;

	/// <summary>
	/// One shaped glyph buffer per paragraph, with right-to-left ranges already reversed;
	/// continuation layouts reuse it, so shaping happens once.
	/// </summary>
	private List<GlyphBuffer> paragraphs;

	private List<TextLine> lines = new List<TextLine>();

	/// <summary>
	/// Layout this one continues from; CalculateLines copies its paragraphs and resume state.
	/// </summary>
	private ParagraphLayout previous;

	/// <summary>
	/// True when the last CalculateLines ran with no height limit.
	/// </summary>
	private bool linesUnbounded;

	/// <summary>
	/// Never assigned after its initializer in this class, so RtlTextLines always reports true.
	/// </summary>
	private bool rtlTextLines = true;

	/// <summary>
	/// End of the next left-to-right run as forced by AdjustForBracketPair, or -1; the next
	/// GetNextRun call consumes it.
	/// </summary>
	private int pendingRunEnd = -1;

	/// <summary>
	/// Set by a bracket adjustment so the next LayoutLine counts whitespace at the start of a line
	/// instead of skipping it; cleared after one use.
	/// </summary>
	private bool keepLeadingWhitespace;

	/// <summary>
	/// Wraps an existing layout through the base class; none of this class's fields are set here,
	/// so layout state comes from InitializeLines and CalculateLines.
	/// </summary>
	public ParagraphLayout(Core.BelleTor.Text.TextLayout2 layout)
		: base(layout)
	{
	}

	/// <summary>
	/// Builds a layout over text from start for length characters, with the given box size and
	/// font; CalculateLines needs the font's encoder to be a WebFontEncoder to shape it.
	/// </summary>
	public ParagraphLayout(char[] text, int start, int length, float width, float height, Graphics.BelleTor.PdfFont font, float fontSize, bool rightToLeft)
		: base(text, start, length, width, height, font, fontSize, rightToLeft)
	{
	}

	/// <summary>
	/// Copies fields one by one. paragraphs, lines, currentLine and previous are references, so the
	/// copy and its source use the same list objects, and a CalculateLines on either one clears the
	/// lines the other holds.
	/// </summary>
	internal ParagraphLayout(ParagraphLayout source, bool deepCopy)
		: base(source)
	{
		maxWidth = source.maxWidth;
		indentWidth = source.indentWidth;
		spaceWidth = source.spaceWidth;
		ideographicSpaceWidth = source.ideographicSpaceWidth;
		availableWidth = source.availableWidth;
		currentY = source.currentY;
		isNewParagraph = source.isNewParagraph;
		lineLength = source.lineLength;
		lineWidth = source.lineWidth;
		lineSpaceCount = source.lineSpaceCount;
		paragraphIndex = source.paragraphIndex;
		resumeIndex = source.resumeIndex;
		resumeRunEnd = source.resumeRunEnd;
		resumeRightToLeft = source.resumeRightToLeft;
		resumeRtlRunIndex = source.resumeRtlRunIndex;
		resumeOffset = source.resumeOffset;
		resumeRunStart = source.resumeRunStart;
		currentLine = source.currentLine;
		segmentStart = source.segmentStart;
		segmentWidth = source.segmentWidth;
		paragraphs = source.paragraphs;
		lines = source.lines;
		previous = source.previous;
		linesUnbounded = source.linesUnbounded;
	}

	/// <summary>
	/// Continuation layout for text that previousLayout could not place; newParagraph says whether
	/// its first line starts a paragraph and so gets the indent.
	/// </summary>
	internal ParagraphLayout(float width, float height, bool newParagraph, ParagraphLayout previousLayout)
		: base(0, width, height, newParagraph, previousLayout)
	{
		isNewParagraph = newParagraph;
		previous = previousLayout;
	}

	/// <summary>
	/// Returns a layout for text that did not show, or null when there is none.
	/// </summary>
	public override Core.BelleTor.Text.TextLayout2 GetOverflow(float width, float height)
	{
		// Lines from an unlimited calculation ignore the box height, so metrics are flagged as
		// changed before SetLines is called.
		if (linesUnbounded)
		{
			MetricsPropertyChanged = true;
		}
		SetLines(false);
		// All lines are visible, so only a pending resumeIndex means text is left; the
		// continuation keeps the current paragraph flag.
		if (LineCount == VisibleLineCount)
		{
			if (resumeIndex == -1)
			{
				return null;
			}
			return new ParagraphLayout(width, height, isNewParagraph, this);
		}
		// Some lines are hidden; the continuation's first line starts a paragraph exactly when the
		// first hidden line did.
		return new ParagraphLayout(width, height, this[VisibleLineCount].NewParagraph, this);
	}

	public override string GetOverflowText()
	{
		// Always throws; leftover text of this layout is available only as a layout, through
		// GetOverflow.
		throw new Graphics.BelleTor.ColorException("This function is not supported when RightToLeft property is enabled.");
	}

	/// <summary>
	/// Same test as GetOverflow: true when a line is hidden or a resume position is pending.
	/// </summary>
	public override bool HasOverflow()
	{
		if (linesUnbounded)
		{
			MetricsPropertyChanged = true;
		}
		SetLines(false);
		if (LineCount == VisibleLineCount && resumeIndex == -1)
		{
			return false;
		}
		return true;
	}

	internal override Core.BelleTor.Text.TextLayout2 CloneLayout()
	{
		return new ParagraphLayout(this, true);
	}

	internal override bool RtlTextLines
	{
		get
		{
			return rtlTextLines;
		}
	}

	/// <summary>
	/// Converts box measures to glyph units. Example: Width 200, ParagraphIndent 15 and FontSize 10
	/// give scale 100, maxWidth 20000, indentWidth 1500, and availableWidth 18500 for a new
	/// paragraph; the int casts truncate fractions.
	/// </summary>
	protected override void InitializeLines(bool newParagraph)
	{
		isNewParagraph = newParagraph;
		float scale = 1000f / FontSize;
		maxWidth = (int)(Width * scale);
		indentWidth = (int)(ParagraphIndent * scale);
		spaceWidth = Font.GetGlyphWidth(' ');
		ideographicSpaceWidth = Font.GetGlyphWidth('\u3000');
		lineLength = 0;
		lineWidth = 0;
		lineSpaceCount = 0;
		currentY = 0f;
		if (newParagraph)
		{
			availableWidth = maxWidth - indentWidth;
		}
		else
		{
			availableWidth = maxWidth;
		}
		lines.Clear();
	}

	/// <summary>
	/// Rebuilds all lines and returns false when the limit stopped layout before the last paragraph
	/// ended.
	/// </summary>
	protected override bool CalculateLines(Core.BelleTor.Text.TextLayout2.LineCalculationMode mode)
	{
		// Clears every per-pass field first; a continuation then overwrites the resume fields from
		// previous.
		lineLength = 0;
		lineWidth = 0;
		lineSpaceCount = 0;
		paragraphIndex = 0;
		resumeIndex = -1;
		resumeRunEnd = -1;
		resumeRightToLeft = false;
		resumeRtlRunIndex = -1;
		resumeOffset = 0;
		resumeRunStart = -1;
		currentLine = null;
		segmentStart = 0;
		segmentWidth = 0;
		lines.Clear();
		if (previous != null)
		{
			CopyStateFromPrevious();
		}
		// Shapes only when there are no buffers yet or the text changed; a continuation inherits
		// its buffers from previous and does not reshape.
		if (paragraphs == null || InputTextUpdated)
		{
			// The length is End - Start + 1 because End is inclusive; the cast requires the font's
			// encoder to be a WebFontEncoder.
			paragraphs = ((WebFontEncoder)Font.Encoder).ShapeLines(base.TextArray, Start, End - Start + 1, true);
			foreach (GlyphBuffer item in paragraphs)
			{
				if (item.RightToLeftGlyphInformation != null && item.RightToLeftGlyphInformation.Count > 0)
				{
					foreach (BidiRun rightToLeftGlyphInformation in item.RightToLeftGlyphInformation)
					{
						// Each right-to-left run is reversed in place over Start..End inclusive; a
						// run 4..7 gives ReverseRange(4, 4).
						item.ReverseRange(rightToLeftGlyphInformation.Start, rightToLeftGlyphInformation.End - rightToLeftGlyphInformation.Start + 1);
					}
				}
				InputTextUpdated = false;
			}
		}
		linesUnbounded = false;
		float limit;
		// Chooses the Y limit. ToHeight leaves room for the last line's leading, uses 0.001 to
		// absorb float error and keeps a minimum of 1 so layout can begin; Height 100 with
		// LastLineLeading 12 gives 88.001. ToWidth allows only lines within one unit of the
		// current Y, which with any Leading over 1 means the first line alone. Any other mode has
		// no limit.
		if (mode == Core.BelleTor.Text.TextLayout2.LineCalculationMode.ToHeight)
		{
			limit = Height - LastLineLeading + 0.001f;
			if (limit <= 0f)
			{
				limit = 1f;
			}
		}
		else if (mode == Core.BelleTor.Text.TextLayout2.LineCalculationMode.ToWidth)
		{
			limit = currentY + 1f;
		}
		else
		{
			limit = float.MaxValue;
			linesUnbounded = true;
		}
		bool result = true;
		// Paragraphs before paragraphIndex were placed by a previous layout; a continuation starts
		// with the one that overflowed.
		for (int i = paragraphIndex; i < paragraphs.Count; i++)
		{
			// The line accumulators restart for each paragraph, including a continuation's first
			// paragraph.
			lineWidth = lineLength = (lineSpaceCount = 0);
			// Any paragraph after the first in this pass ends the previous line with a hard return
			// and adds paragraph spacing and the indent.
			if (i > paragraphIndex)
			{
				if (lines.Count > 0)
				{
					lines[lines.Count - 1].HardReturn = true;
				}
				StartNewParagraph();
			}
			bool fits = LayoutParagraph(limit, paragraphs[i]);
			// LayoutParagraph always adds a line, and CompleteLine adds a fresh one after each
			// break, so a trailing line with no items is dropped for a non-empty paragraph.
			if (lines[lines.Count - 1].Items == null && paragraphs[i].Length > 0)
			{
				lines.RemoveAt(lines.Count - 1);
			}
			// Layout stopped inside this paragraph; it is remembered so a continuation starts
			// there.
			if (!fits)
			{
				result = false;
				paragraphIndex = i;
				break;
			}
		}
		// AssignLines always gets at least one line; when shaping produced no paragraphs, that
		// line is a single empty TextLine.
		if (lines.Count > 0)
		{
			AssignLines(lines.ToArray());
		}
		else
		{
			AssignLines(new TextLine[1]
			{
				new TextLine(null)
			});
		}
		return result;
	}

	/// <summary>
	/// Takes the shared buffers and the point where the previous layout stopped; lines and Y are
	/// not copied, so this layout starts at its own top.
	/// </summary>
	private void CopyStateFromPrevious()
	{
		paragraphs = previous.paragraphs;
		paragraphIndex = previous.paragraphIndex;
		resumeIndex = previous.resumeIndex;
		resumeRunEnd = previous.resumeRunEnd;
		resumeRightToLeft = previous.resumeRightToLeft;
		resumeRtlRunIndex = previous.resumeRtlRunIndex;
		resumeOffset = previous.resumeOffset;
		resumeRunStart = previous.resumeRunStart;
	}

	/// <summary>
	/// Lays out one paragraph, taking runs from the end of the buffer toward its start; after each
	/// run, position holds the last glyph of the run before it. Returns true when every glyph is
	/// consumed, and otherwise stores resumeOffset and resumeIndex and returns false.
	/// </summary>
	private bool LayoutParagraph(float maxY, GlyphBuffer paragraph)
	{
		int offset = resumeOffset;
		resumeOffset = 0;
		int position = paragraph.Length - 1;
		// Index of the last right-to-left run, or -1 when the paragraph has none.
		int rtlRunIndex = ((paragraph.RightToLeftGlyphInformation != null && paragraph.RightToLeftGlyphInformation.Count > 0) ? (paragraph.RightToLeftGlyphInformation.Count - 1) : (-1));
		// The paragraph's first line; CompleteLine replaces currentLine as lines finish.
		currentLine = new TextLine(paragraph);
		segmentWidth = 0;
		lines.Add(currentLine);
		bool rightToLeft = false;
		// offset counts consumed glyphs; the loop ends when all are consumed or currentY passes
		// maxY.
		while (offset < paragraph.Length && currentY <= maxY)
		{
			int runStart;
			int runEnd;
			// Starts a fresh run unless a previous layout stopped inside one; a resume index on
			// the buffer's last glyph counts as a fresh start. The run's bounds and direction are
			// saved so that a stop inside it can be resumed.
			if (resumeIndex == -1 || resumeIndex == paragraph.Length - 1)
			{
				GetNextRun(paragraph, position, ref rtlRunIndex, out runStart, out runEnd, ref rightToLeft);
				resumeRunEnd = runEnd;
				resumeRtlRunIndex = rtlRunIndex;
				resumeRightToLeft = rightToLeft;
				resumeRunStart = runStart;
				resumeIndex = -1;
			}
			else
			{
				// Resumes inside the stored run: it starts at the glyph where layout stopped and
				// restores the run's end, direction and run index.
				runStart = resumeIndex;
				resumeIndex = -1;
				runEnd = resumeRunEnd;
				rtlRunIndex = resumeRtlRunIndex;
				rightToLeft = resumeRightToLeft;
			}
			// LayoutRange returns the glyphs consumed and, once the run is done, moves position to
			// the glyph before the run.
			offset += LayoutRange(paragraph, runStart, runEnd, ref position, rightToLeft, maxY);
			// position < runStart means the run finished without overflow. Its unfinished tail,
			// segmentStart..runEnd, goes onto the current line as one segment, and the next run
			// continues that line.
			if (lineLength > 0 && position < runStart)
			{
				segmentWidth += currentLine.AddSegment(new LineSegment(segmentStart, runEnd, rightToLeft));
			}
		}
		// Records the metrics of the last, possibly partial, line.
		SetLineMetrics(lineLength, lineWidth, lineSpaceCount);
		if (offset >= paragraph.Length)
		{
			return true;
		}
		// Stopped by the limit: saves progress for a continuation layout.
		resumeOffset = offset;
		resumeIndex = position;
		return false;
	}

	/// <summary>
	/// Picks the run that ends at position. Example: with right-to-left runs 3..5 and 9..12 in a
	/// 15-glyph buffer, starting at position 14 with index 1, it returns 13..14 left-to-right, then
	/// 9..12 right-to-left (index becomes 0), then 6..8, then 3..5 (index becomes -1), then 0..2.
	/// </summary>
	private void GetNextRun(GlyphBuffer buffer, int position, ref int rtlRunIndex, out int runStart, out int runEnd, ref bool rightToLeft)
	{
		// Direction of the run laid out just before, used by AdjustForBracketPair.
		bool previousRightToLeft = rightToLeft;
		if (rtlRunIndex < 0)
		{
			runStart = 0;
			// The run before the first right-to-left run, or the whole buffer when there are none.
			runEnd = ((buffer.RightToLeftGlyphInformation == null || buffer.RightToLeftGlyphInformation.Count <= 0) ? (buffer.glyphs.Length - 1) : (buffer.RightToLeftGlyphInformation[0].Start - 1));
			rightToLeft = false;
		}
		else if (buffer.RightToLeftGlyphInformation[rtlRunIndex].Start <= position && buffer.RightToLeftGlyphInformation[rtlRunIndex].End >= position)
		{
			runStart = buffer.RightToLeftGlyphInformation[rtlRunIndex].Start;
			runEnd = buffer.RightToLeftGlyphInformation[rtlRunIndex].End;
			rightToLeft = true;
			rtlRunIndex--;
		}
		else
		{
			if (rtlRunIndex == buffer.RightToLeftGlyphInformation.Count - 1)
			{
				runStart = buffer.RightToLeftGlyphInformation[rtlRunIndex].End + 1;
				runEnd = buffer.Length - 1;
			}
			else
			{
				runStart = buffer.RightToLeftGlyphInformation[rtlRunIndex].End + 1;
				runEnd = buffer.RightToLeftGlyphInformation[rtlRunIndex + 1].Start - 1;
			}
			rightToLeft = false;
		}
		// A bracket adjustment on the previous call fixed where this left-to-right run ends.
		if (pendingRunEnd >= 0 && !rightToLeft)
		{
			runEnd = pendingRunEnd;
		}
		pendingRunEnd = -1;
		AdjustForBracketPair(buffer, ref runStart, ref runEnd, rightToLeft, previousRightToLeft);
	}

	/// <summary>
	/// When the run's last glyph not skipped by SkipTrailingNeutrals has bracket type 2 and its
	/// GetPairedBracket value appears earlier in the run, runStart moves up to that glyph and the
	/// glyphs before it become the next run through pendingRunEnd. This applies only to a run
	/// ending at the buffer's end or to a left-to-right run after a right-to-left one. Example: run
	/// 10..20, glyph 20 of type 2, its pair at 14, glyph 13 of bidi class 17 and glyph 12 not:
	/// runStart becomes 13 and pendingRunEnd 12.
	/// </summary>
	private void AdjustForBracketPair(GlyphBuffer buffer, ref int runStart, ref int runEnd, bool rightToLeft, bool previousRightToLeft)
	{
		if (runEnd != buffer.Length - 1 && (rightToLeft || previousRightToLeft == false))
		{
			return;
		}
		// last <= runStart leaves at most one glyph before the skipped ones, so there is nothing
		// to split.
		int last = SkipTrailingNeutrals(buffer, runEnd, runStart);
		if (last <= runStart)
		{
			return;
		}
		char c = (char)buffer.GetTableValue(buffer[last].CodePoint);
		if (EastAsianWidthClass.GetBracketType(c) == 2)
		{
			int pairedBracket = EastAsianWidthClass.GetPairedBracket(c);
			int openingIndex = FindOpeningBracket(buffer, last - 1, runStart, pairedBracket);
			// A pair found at runStart, or not found at all, leaves the run unchanged.
			if (openingIndex > runStart)
			{
				runStart = openingIndex;
				pendingRunEnd = runStart - 1;
				keepLeadingWhitespace = true;
			}
		}
	}

	/// <summary>
	/// Scans down from index for the bracket value; on a hit it returns the hit index moved back
	/// over any bidi-class-17 glyphs directly before it, and it returns lowerBound when the scan
	/// reaches it without a match.
	/// </summary>
	private int FindOpeningBracket(GlyphBuffer buffer, int index, int lowerBound, int bracket)
	{
		while (true)
		{
			if ((ushort)buffer.GetTableValue(buffer[index].CodePoint) == bracket)
			{
				// The result is the first glyph of the class-17 stretch just before the bracket,
				// or the bracket itself when that stretch is empty.
				index = SkipNonSpacingMarks(buffer, index - 1, lowerBound) + 1;
				return index;
			}
			index--;
			if (index <= lowerBound)
			{
				break;
			}
		}
		return lowerBound;
	}

	/// <summary>
	/// Returns the first index at or below index whose glyph is not bidi class 17, stopping at
	/// lowerBound.
	/// </summary>
	private int SkipNonSpacingMarks(GlyphBuffer buffer, int index, int lowerBound)
	{
		while (true)
		{
			if (BidiClassifier.GetBidiClass(buffer.GetTableValue(buffer[index].CodePoint)) == 17)
			{
				index--;
				if (index <= lowerBound)
				{
					break;
				}
				continue;
			}
			return index;
		}
		return index;
	}

	/// <summary>
	/// Walks down past glyphs that IsNeutralOrWeak accepts, except those of bracket type 2, and
	/// returns the glyph it stops on, or lowerBound when it reaches it.
	/// </summary>
	private int SkipTrailingNeutrals(GlyphBuffer buffer, int index, int lowerBound)
	{
		while (true)
		{
			int codePoint = buffer.GetTableValue(buffer[index].CodePoint);
			if (IsNeutralOrWeak(codePoint) && EastAsianWidthClass.GetBracketType((ushort)codePoint) != 2)
			{
				index--;
				if (index <= lowerBound)
				{
					break;
				}
				continue;
			}
			return index;
		}
		return index;
	}

	/// <summary>
	/// True for bidi classes 9, 10, 12, 17 and 18 as BidiClassifier numbers them.
	/// </summary>
	private bool IsNeutralOrWeak(int codePoint)
	{
		switch (BidiClassifier.GetBidiClass(codePoint))
		{
		case 9:
		case 10:
		case 12:
		case 17:
		case 18:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Lays out lines over runStart..runEnd until the run ends or currentY passes maxY, and returns
	/// the glyphs consumed. On a stop, position stays on the first unplaced glyph for resuming.
	/// Otherwise position becomes the glyph before the run, using resumeRunStart when the run was
	/// resumed midway. Example: run 20..29 resumed at 25 with resumeRunStart 20 consumes 5 and
	/// leaves position at 19.
	/// </summary>
	private int LayoutRange(GlyphBuffer buffer, int runStart, int runEnd, ref int position, bool rightToLeft, float maxY)
	{
		position = runStart;
		while (position <= runEnd && currentY <= maxY)
		{
			LayoutLine(buffer, ref position, runEnd, rightToLeft);
		}
		int result;
		if (currentY > maxY)
		{
			result = position - runStart;
		}
		else
		{
			result = position - runStart;
			if (resumeRunStart != -1)
			{
				runStart = resumeRunStart;
				resumeRunStart = -1;
			}
			position = runStart - 1;
		}
		return result;
	}

	/// <summary>
	/// Adds glyphs from position to the current line until the run ends or a glyph would exceed
	/// availableWidth. In the second case it completes exactly one line and returns with position
	/// on the first glyph of the next line. The saved values hold what the line had before this
	/// piece, so the piece can be rolled back.
	/// </summary>
	private void LayoutLine(GlyphBuffer buffer, ref int position, int runEnd, bool rightToLeft)
	{
		int lastSpace = -1;
		bool afterText = true;
		int lastBreak = -1;
		segmentStart = position;
		int savedLength = lineLength;
		int savedWidth = lineWidth;
		int savedPosition = position;
		int savedSpaceCount = lineSpaceCount;
		while (position <= runEnd)
		{
			int codePoint = buffer.GetTableValue(buffer[position].CodePoint);
			// Codes 1 to 32 and 12288 count as whitespace.
			if ((codePoint > 0 && codePoint <= 32) || codePoint == 12288)
			{
				// Whitespace at the start of a line is skipped by moving segmentStart past it,
				// unless a bracket adjustment asked to keep it. Only the first whitespace after
				// text becomes a break candidate: in "ab  cd", lastSpace is 2.
				if (lineLength > 0 || keepLeadingWhitespace)
				{
					keepLeadingWhitespace = false;
					lineLength++;
					lineSpaceCount++;
					lineWidth += ((codePoint == 12288) ? ideographicSpaceWidth : spaceWidth);
					if (afterText)
					{
						afterText = false;
						lastSpace = position;
					}
				}
				else
				{
					segmentStart = position + 1;
				}
				position++;
				continue;
			}
			afterText = true;
			// A glyph's x_offset counts only when the glyph is not the first on the line.
			int glyphWidth = ((lineLength > 0) ? MeasureGlyph(buffer[position], true) : MeasureGlyph(buffer[position], false));
			if (lineWidth + glyphWidth > availableWidth)
			{
				// This call added no whitespace and less than a full line of width, so the piece
				// has no break point here.
				if (lineLength > 0 && lineSpaceCount - savedSpaceCount <= 0 && lineWidth - savedWidth < availableWidth)
				{
					// The line already held text from earlier runs, so it closes with its earlier
					// metrics and position rolls back, which moves the whole piece to the next
					// line.
					if (savedLength > 0)
					{
						CompleteLine(buffer, savedLength, savedWidth, lineSpaceCount, false, false);
						position = savedPosition;
					}
					else
					{
						// Nothing came before, so the glyphs taken so far become the line and the
						// overflowing glyph starts the next one.
						CompleteLineWithSegment(buffer, new LineSegment(segmentStart, segmentStart + lineLength - 1, rightToLeft), lineLength, lineWidth, lineSpaceCount, false, false);
					}
					lineLength = 0;
					lineWidth = 0;
					lineSpaceCount = 0;
				}
				else
				{
					// Breaks at the best candidate, removes the widths of the glyphs from there up
					// to the overflowing one, and resumes at the break. Example: segment from 0,
					// lastSpace 8, lastBreak 5 and overflow at 12 give break 8, segment 0..7 and
					// widths of 8..11 removed; the next line starts at 8, where the space is
					// skipped.
					int breakIndex = GetBreakIndex(lastSpace, lastBreak, segmentStart, position);
					lineWidth = SubtractWidths(buffer, lineWidth, segmentStart, breakIndex, position);
					CompleteLineWithSegment(buffer, new LineSegment(segmentStart, breakIndex - 1, rightToLeft), lineLength, lineWidth, lineSpaceCount, false, false);
					lineLength = 0;
					lineWidth = 0;
					lineSpaceCount = 0;
					position = breakIndex;
				}
				break;
			}
			lineLength++;
			lineWidth += glyphWidth;
			// A glyph that IsClosingPunctuation accepts allows a break right after it.
			if (WrappedTextBlock.IsClosingPunctuation(codePoint))
			{
				lastBreak = position;
			}
			position++;
		}
	}

	/// <summary>
	/// Removes the widths of glyphs from..to-1, counting x_offset for glyphs after lineStart, as
	/// MeasureGlyph did when they were added.
	/// </summary>
	private int SubtractWidths(GlyphBuffer buffer, int width, int lineStart, int from, int to)
	{
		for (int i = from; i < to; i++)
		{
			bool withOffset = i > lineStart;
			width -= MeasureGlyph(buffer[i], withOffset);
		}
		return width;
	}

	/// <summary>
	/// Chooses the break. It returns position + 1 when the overflowing glyph is the segment's
	/// first, so at least one glyph is placed and layout advances. Otherwise it returns the last
	/// space if that lies after the last closing punctuation, then the glyph just after that
	/// punctuation, and finally the overflowing glyph itself. Example: lastSpace 8 and lastBreak 5
	/// give 8; lastSpace 3 and lastBreak 5 give 6.
	/// </summary>
	private int GetBreakIndex(int lastSpace, int lastBreak, int lineStart, int position)
	{
		if (lineStart == position)
		{
			return position + 1;
		}
		if (lastSpace > -1 && lastSpace > lastBreak)
		{
			return lastSpace;
		}
		if (lastBreak > -1)
		{
			return lastBreak + 1;
		}
		return position;
	}

	/// <summary>
	/// Advances Y by Leading plus ParagraphSpacing from the previous paragraph's last line and
	/// restores the indent for the next line.
	/// </summary>
	private void StartNewParagraph()
	{
		availableWidth = maxWidth - indentWidth;
		currentY += Leading + ParagraphSpacing;
		isNewParagraph = true;
	}

	/// <summary>
	/// Closes currentLine with the given metrics, moves Y by Leading, and starts a new full-width
	/// line; any segments for the closed line must already have been added.
	/// </summary>
	private void CompleteLine(GlyphBuffer buffer, int length, int width, int spaceCount, bool hardReturn, bool hyphenate)
	{
		SetLineMetrics(length, width, spaceCount);
		currentLine.HardReturn = hardReturn;
		currentLine.Hyphenate = hyphenate;
		currentY += Leading;
		isNewParagraph = false;
		availableWidth = maxWidth;
		currentLine = new TextLine(buffer);
		segmentWidth = 0;
		lines.Add(currentLine);
	}

	/// <summary>
	/// Like CompleteLine, but adds segment to currentLine before replacing it, so the segmentWidth
	/// reset afterward covers only the new line.
	/// </summary>
	private void CompleteLineWithSegment(GlyphBuffer buffer, LineSegment segment, int length, int width, int spaceCount, bool hardReturn, bool hyphenate)
	{
		SetLineMetrics(length, width, spaceCount);
		currentLine.HardReturn = hardReturn;
		currentLine.Hyphenate = hyphenate;
		segmentWidth += currentLine.AddSegment(segment);
		currentY += Leading;
		isNewParagraph = false;
		availableWidth = maxWidth;
		currentLine = new TextLine(buffer);
		segmentWidth = 0;
		lines.Add(currentLine);
	}

	/// <summary>
	/// YOffset is currentY at the moment the metrics are set, and NewParagraph is the flag in
	/// effect at that moment.
	/// </summary>
	private void SetLineMetrics(int length, int width, int spaceCount)
	{
		currentLine.Length = length;
		currentLine.MWidth = width;
		currentLine.YOffset = currentY;
		currentLine.SpaceCount = spaceCount;
		currentLine.NewParagraph = isNewParagraph;
	}

	/// <summary>
	/// Returns the glyph's advance from the font, plus its x_offset when withOffset is set.
	/// </summary>
	private int MeasureGlyph(GlyphInfo glyph, bool withOffset)
	{
		return Font.GetGlyphAdvance(glyph) + (withOffset ? glyph.x_offset : 0);
	}

	internal override void WriteText(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, Graphics.BelleTor.TextAlignment alignment, Graphics.BelleTor.Color2 fillColor, Graphics.BelleTor.Color2 strokeColor, float strokeWidth, bool underline, int startLine, int lineCount, bool rightToLeft, bool strikeout)
	{
		SetLines(false);
		if (strokeColor != null && strokeWidth > 0f)
		{
			if (fillColor != null)
			{
				canvas.SetTextRenderingMode(Graphics.BelleTor.PaintMode.FillAndStroke);
				canvas.SetStrokeColor(strokeColor);
				canvas.SetFillColor(fillColor);
			}
			else
			{
				canvas.SetTextRenderingMode(Graphics.BelleTor.PaintMode.Stroke);
				canvas.SetStrokeColor(strokeColor);
			}
			canvas.SetLineWidth(strokeWidth);
			canvas.SetLineStyle(Graphics.BelleTor.DashPattern.Solid);
		}
		else if (fillColor != null)
		{
			canvas.SetTextRenderingMode(Graphics.BelleTor.PaintMode.Fill);
			canvas.SetFillColor(fillColor);
		}
		else
		{
			canvas.SetTextRenderingMode(Graphics.BelleTor.PaintMode.Invisible);
		}
		canvas.SetTextMode();
		canvas.SetFont(Font, FontSize);
		switch (alignment)
		{
		case Graphics.BelleTor.TextAlignment.Left:
			WriteLeft(canvas, x, y, startLine, lineCount, rightToLeft);
			break;
		case Graphics.BelleTor.TextAlignment.Center:
			WriteCenter(canvas, x, y, startLine, lineCount, rightToLeft);
			break;
		case Graphics.BelleTor.TextAlignment.Right:
			WriteRight(canvas, x, y, startLine, lineCount);
			break;
		case Graphics.BelleTor.TextAlignment.Justify:
			WriteJustified(canvas, x, y, startLine, lineCount, rightToLeft, false);
			break;
		case Graphics.BelleTor.TextAlignment.FullJustify:
			WriteJustified(canvas, x, y, startLine, lineCount, rightToLeft, true);
			break;
		}
		if (underline && (fillColor != null || (strokeWidth > 0f && strokeColor != null)))
		{
			ApplyDecorationStyle(canvas, fillColor, strokeColor, strokeWidth);
			DrawDecoration(canvas, x, GetUnderlineY(y), alignment, fillColor, startLine, lineCount, rightToLeft, Font.GetUnderlineThickness(FontSize), strokeColor, strokeWidth);
		}
		if (strikeout && (fillColor != null || (strokeWidth > 0f && strokeColor != null)))
		{
			ApplyDecorationStyle(canvas, fillColor, strokeColor, strokeWidth);
			DrawDecoration(canvas, x, GetStrikeoutY(y), alignment, fillColor, 0, VisibleLineCount, rightToLeft, Font.GetStrikeoutThickness(FontSize), strokeColor, strokeWidth);
		}
	}

	/// <summary>
	/// Writes the line's glyph buffer with the given word spacing, then sets the line's buffer to a
	/// clone taken before the write, so each later write starts from the glyph data the line had
	/// before this one. A line without a buffer writes nothing.
	/// </summary>
	private void WriteLine(Core.BelleTor.IO.ContentCanvas canvas, TextLine line, float wordSpacing)
	{
		if (line.GlyphInformationList != null)
		{
			GlyphBuffer glyphInformationList = line.GlyphInformationList.Clone();
			canvas.WriteGlyphs(line.GlyphInformationList, line, wordSpacing);
			line.GlyphInformationList = glyphInformationList;
		}
	}

	/// <summary>
	/// Left alignment. Indented left-to-right text goes to WriteLeftIndented; otherwise every line
	/// starts at x, each one Leading further along y, with ParagraphSpacing added after a
	/// hard-return line and the text matrix moved whenever that spacing is non-zero.
	/// </summary>
	private void WriteLeft(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, int startLine, int lineCount, bool rightToLeft)
	{
		canvas.SetLeading(Leading);
		if (ParagraphIndent != 0f && !rightToLeft)
		{
			WriteLeftIndented(canvas, x, y, startLine, lineCount);
			return;
		}
		float lineY = y + BaseLine;
		for (int i = startLine; i < startLine + lineCount; i++)
		{
			TextLine line = (TextLine)Lines[i];
			canvas.Write_Tm(x, lineY);
			WriteLine(canvas, line, 0f);
			lineY += Leading;
			if (Lines[i].HardReturn)
			{
				lineY += ParagraphSpacing;
				if (ParagraphSpacing != 0f && i < Lines.Length)
				{
					canvas.Write_Tm(x, lineY);
				}
			}
		}
	}

	/// <summary>
	/// Places each paragraph's first line at x + ParagraphIndent. Spacing is added before lines
	/// flagged NewParagraph rather than after hard returns, and empty lines still advance y.
	/// </summary>
	private void WriteLeftIndented(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, int startLine, int lineCount)
	{
		float lineY = y + BaseLine;
		if (Lines[startLine].NewParagraph)
		{
			canvas.Write_Tm(x + ParagraphIndent, lineY);
		}
		else
		{
			canvas.Write_Tm(x, lineY);
		}
		for (int i = startLine; i < startLine + lineCount; i++)
		{
			if (i != startLine)
			{
				if (Lines[i].NewParagraph)
				{
					lineY += ParagraphSpacing;
					canvas.Write_Tm(x + ParagraphIndent, lineY);
				}
				else
				{
					canvas.Write_Tm(x, lineY);
				}
			}
			if (Lines[i].Length > 0)
			{
				TextLine line = (TextLine)Lines[i];
				WriteLine(canvas, line, 0f);
			}
			lineY += Leading;
		}
	}

	/// <summary>
	/// Centers each line at x + (Width - w) / 2. The indent is added to the free space for a
	/// paragraph's first line, or subtracted from it in right-to-left text. Example: Width 200,
	/// line width 120 and indent 20 give x + 50 left-to-right and x + 30 right-to-left.
	/// </summary>
	private void WriteCenter(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, int startLine, int lineCount, bool rightToLeft)
	{
		float lineY = y + BaseLine;
		for (int i = startLine; i < startLine + lineCount; i++)
		{
			if (Lines[i].NewParagraph)
			{
				if (rightToLeft)
				{
					canvas.Write_Tm(x + (-ParagraphIndent + Width - Lines[i].GetWidth(FontSize)) / 2f, lineY);
				}
				else
				{
					canvas.Write_Tm(x + (ParagraphIndent + Width - Lines[i].GetWidth(FontSize)) / 2f, lineY);
				}
			}
			else
			{
				canvas.Write_Tm(x + (Width - Lines[i].GetWidth(FontSize)) / 2f, lineY);
			}
			if (Lines[i].Length > 0)
			{
				TextLine line = (TextLine)Lines[i];
				WriteLine(canvas, line, 0f);
			}
			lineY += Leading;
			if (Lines[i].HardReturn)
			{
				lineY += ParagraphSpacing;
			}
		}
	}

	/// <summary>
	/// Right alignment at x + Width - w, minus ParagraphIndent for a paragraph's first line in
	/// either direction. Example: Width 200, w 150 and indent 20 give x + 30.
	/// </summary>
	private void WriteRight(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, int startLine, int lineCount)
	{
		float lineY = y + BaseLine;
		for (int i = startLine; i < startLine + lineCount; i++)
		{
			if (Lines[i].NewParagraph)
			{
				canvas.Write_Tm(x - ParagraphIndent + Width - Lines[i].GetWidth(FontSize), lineY);
			}
			else
			{
				canvas.Write_Tm(x + Width - Lines[i].GetWidth(FontSize), lineY);
			}
			if (Lines[i].Length > 0)
			{
				TextLine line = (TextLine)Lines[i];
				WriteLine(canvas, line, 0f);
			}
			lineY += Leading;
			if (Lines[i].HardReturn)
			{
				lineY += ParagraphSpacing;
			}
		}
	}

	/// <summary>
	/// Justifies lines. Free width is Width minus the line width, less ParagraphIndent on a
	/// paragraph's first line. Lines with spaces get word spacing of free width / SpaceCount,
	/// except hard-return lines without fullJustify. Lines with no spaces and more than one glyph
	/// get character spacing of free width / (Length - 1). Example: Width 200 with w 170 and 7
	/// glyphs gives 5; w 180 with 4 spaces also gives 5.
	/// </summary>
	private void WriteJustified(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, int startLine, int lineCount, bool rightToLeft, bool fullJustify)
	{
		float lineY = y + BaseLine;
		for (int i = startLine; i < startLine + lineCount; i++)
		{
			if (Lines[i].Length > 0)
			{
				// Character spacing is set for every non-empty line, so a value from one line
				// never carries over to the next; stretching applies only to lines with no spaces,
				// more than one glyph, and no hard return unless fullJustify is set.
				if (Lines[i].SpaceCount == 0 && Lines[i].Length > 1 && (!Lines[i].HardReturn || (Lines[i].HardReturn && fullJustify)))
				{
					if (i < lineCount - 1 || fullJustify || (i == lineCount - 1 && !Lines[i].HardReturn && !fullJustify))
					{
						if (Lines[i].NewParagraph)
						{
							canvas.SetCharacterSpacing((Width - Lines[i].GetWidth(FontSize) - ParagraphIndent) / (float)(Lines[i].Length - 1));
						}
						else
						{
							canvas.SetCharacterSpacing((Width - Lines[i].GetWidth(FontSize)) / (float)(Lines[i].Length - 1));
						}
					}
					else
					{
						canvas.SetCharacterSpacing(0f);
					}
				}
				else
				{
					canvas.SetCharacterSpacing(0f);
				}
				// Start point for a paragraph's first line. Left-to-right it is indented at x +
				// ParagraphIndent. Right-to-left, a hard-return line under plain justify or a
				// single-glyph line is right-aligned inside the indent, and other lines start at
				// x.
				if (Lines[i].NewParagraph)
				{
					if (rightToLeft && !fullJustify && Lines[i].HardReturn)
					{
						canvas.Write_Tm(x + (Width - ParagraphIndent - Lines[i].GetWidth(FontSize)), lineY);
					}
					else if (!rightToLeft)
					{
						canvas.Write_Tm(x + ParagraphIndent, lineY);
					}
					else if (rightToLeft && Lines[i].Length > 1)
					{
						canvas.Write_Tm(x, lineY);
					}
					else
					{
						canvas.Write_Tm(x + (Width - ParagraphIndent - Lines[i].GetWidth(FontSize)), lineY);
					}
				}
				else if (rightToLeft && !fullJustify && Lines[i].HardReturn)
				{
					// A right-to-left hard-return line under plain justify is right-aligned
					// instead of stretched.
					canvas.Write_Tm(x + (Width - Lines[i].GetWidth(FontSize)), lineY);
				}
				else
				{
					canvas.Write_Tm(x, lineY);
				}
				if (Lines[i].SpaceCount == 0)
				{
					TextLine line = (TextLine)Lines[i];
					WriteLine(canvas, line, 0f);
				}
				else if (Lines[i].HardReturn && !fullJustify)
				{
					TextLine line2 = (TextLine)Lines[i];
					WriteLine(canvas, line2, 0f);
				}
				else if (Lines[i].NewParagraph)
				{
					TextLine line3 = (TextLine)Lines[i];
					WriteLine(canvas, line3, (Width - ParagraphIndent - Lines[i].GetWidth(FontSize)) / (float)Lines[i].SpaceCount);
				}
				else
				{
					TextLine line4 = (TextLine)Lines[i];
					WriteLine(canvas, line4, (Width - Lines[i].GetWidth(FontSize)) / (float)Lines[i].SpaceCount);
				}
			}
			lineY += Leading;
			if (Lines[i].HardReturn)
			{
				lineY += ParagraphSpacing;
			}
		}
		// Resets character spacing so text written after this layout is not stretched.
		canvas.SetCharacterSpacing(0f);
	}

	internal override void WriteText(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, Graphics.BelleTor.TextAlignment alignment, Graphics.BelleTor.Color2 fillColor, Graphics.BelleTor.Color2 strokeColor, float strokeWidth, bool underline, bool rightToLeft, bool strikeout, Graphics.BelleTor.StructureElement element, Graphics.BelleTor.AttributeList attributes, Graphics.BelleTor.ClassList classes)
	{
		WriteTextRange(canvas, x, y, alignment, fillColor, strokeColor, strokeWidth, underline, 0, VisibleLineCount, rightToLeft, strikeout, element, attributes, classes);
	}

	internal override void WriteTextWithRange(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, Graphics.BelleTor.TextAlignment alignment, Graphics.BelleTor.Color2 fillColor, Graphics.BelleTor.Color2 strokeColor, float strokeWidth, bool underline, int startLine, int lineCount, bool rightToLeft, bool strikeout, Graphics.BelleTor.StructureElement element, Graphics.BelleTor.AttributeList attributes, Graphics.BelleTor.ClassList classes, bool continueTag)
	{
		if (strokeColor != null && strokeWidth > 0f)
		{
			if (fillColor != null)
			{
				canvas.SetTextRenderingMode(Graphics.BelleTor.PaintMode.FillAndStroke);
				canvas.SetStrokeColor(strokeColor);
				canvas.SetFillColor(fillColor);
			}
			else
			{
				canvas.SetTextRenderingMode(Graphics.BelleTor.PaintMode.Stroke);
				canvas.SetStrokeColor(strokeColor);
			}
			canvas.SetLineWidth(strokeWidth);
			canvas.SetLineStyle(Graphics.BelleTor.DashPattern.Solid);
		}
		else if (fillColor != null)
		{
			canvas.SetTextRenderingMode(Graphics.BelleTor.PaintMode.Fill);
			canvas.SetFillColor(fillColor);
		}
		else
		{
			canvas.SetTextRenderingMode(Graphics.BelleTor.PaintMode.Invisible);
		}
		canvas.SetTextMode();
		canvas.SetFont(Font, FontSize);
		switch (alignment)
		{
		case Graphics.BelleTor.TextAlignment.Left:
			WriteLeftTagged(canvas, x, y, startLine, lineCount, rightToLeft, element, attributes, classes, continueTag);
			break;
		case Graphics.BelleTor.TextAlignment.Center:
			WriteCenterTagged(canvas, x, y, startLine, lineCount, rightToLeft, element, attributes, classes, continueTag);
			break;
		case Graphics.BelleTor.TextAlignment.Right:
			WriteRightTagged(canvas, x, y, startLine, lineCount, rightToLeft, element, attributes, classes, continueTag);
			break;
		case Graphics.BelleTor.TextAlignment.Justify:
			WriteJustifiedTagged(canvas, x, y, startLine, lineCount, rightToLeft, false, element, attributes, classes, continueTag);
			break;
		case Graphics.BelleTor.TextAlignment.FullJustify:
			WriteJustifiedTagged(canvas, x, y, startLine, lineCount, rightToLeft, true, element, attributes, classes, continueTag);
			break;
		}
		if (underline && (fillColor != null || (strokeWidth > 0f && strokeColor != null)))
		{
			ApplyDecorationStyle(canvas, fillColor, strokeColor, strokeWidth);
			DrawTaggedDecoration(canvas, x, GetUnderlineY(y), alignment, fillColor, startLine, lineCount, rightToLeft, Font.GetUnderlineThickness(FontSize), strokeColor, strokeWidth);
		}
		if (strikeout && (fillColor != null || (strokeWidth > 0f && strokeColor != null)))
		{
			ApplyDecorationStyle(canvas, fillColor, strokeColor, strokeWidth);
			DrawTaggedDecoration(canvas, x, GetStrikeoutY(y), alignment, fillColor, 0, VisibleLineCount, rightToLeft, Font.GetStrikeoutThickness(FontSize), strokeColor, strokeWidth);
		}
	}

	/// <summary>
	/// Works like WriteTextWithRange with continueTag set to false. When neither underline nor
	/// strikeout is drawn, it ends the marked content and the text object itself through
	/// EndMarkedContent and Write_ET.
	/// </summary>
	private void WriteTextRange(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, Graphics.BelleTor.TextAlignment alignment, Graphics.BelleTor.Color2 fillColor, Graphics.BelleTor.Color2 strokeColor, float strokeWidth, bool underline, int startLine, int lineCount, bool rightToLeft, bool strikeout, Graphics.BelleTor.StructureElement element, Graphics.BelleTor.AttributeList attributes, Graphics.BelleTor.ClassList classes)
	{
		bool decorated = false;
		if (strokeColor != null && strokeWidth > 0f)
		{
			if (fillColor != null)
			{
				canvas.SetTextRenderingMode(Graphics.BelleTor.PaintMode.FillAndStroke);
				canvas.SetStrokeColor(strokeColor);
				canvas.SetFillColor(fillColor);
			}
			else
			{
				canvas.SetTextRenderingMode(Graphics.BelleTor.PaintMode.Stroke);
				canvas.SetStrokeColor(strokeColor);
			}
			canvas.SetLineWidth(strokeWidth);
			canvas.SetLineStyle(Graphics.BelleTor.DashPattern.Solid);
		}
		else if (fillColor != null)
		{
			canvas.SetTextRenderingMode(Graphics.BelleTor.PaintMode.Fill);
			canvas.SetFillColor(fillColor);
		}
		else
		{
			canvas.SetTextRenderingMode(Graphics.BelleTor.PaintMode.Invisible);
		}
		canvas.SetTextMode();
		canvas.SetFont(Font, FontSize);
		switch (alignment)
		{
		case Graphics.BelleTor.TextAlignment.Left:
			WriteLeftTagged(canvas, x, y, startLine, lineCount, rightToLeft, element, attributes, classes, false);
			break;
		case Graphics.BelleTor.TextAlignment.Center:
			WriteCenterTagged(canvas, x, y, startLine, lineCount, rightToLeft, element, attributes, classes, false);
			break;
		case Graphics.BelleTor.TextAlignment.Right:
			WriteRightTagged(canvas, x, y, startLine, lineCount, rightToLeft, element, attributes, classes, false);
			break;
		case Graphics.BelleTor.TextAlignment.Justify:
			WriteJustifiedTagged(canvas, x, y, startLine, lineCount, rightToLeft, false, element, attributes, classes, false);
			break;
		case Graphics.BelleTor.TextAlignment.FullJustify:
			WriteJustifiedTagged(canvas, x, y, startLine, lineCount, rightToLeft, true, element, attributes, classes, false);
			break;
		}
		if (underline && (fillColor != null || (strokeWidth > 0f && strokeColor != null)))
		{
			ApplyDecorationStyle(canvas, fillColor, strokeColor, strokeWidth);
			DrawTaggedDecoration(canvas, x, GetUnderlineY(y), alignment, fillColor, startLine, lineCount, rightToLeft, Font.GetUnderlineThickness(FontSize), strokeColor, strokeWidth);
			decorated = true;
		}
		if (strikeout && (fillColor != null || (strokeWidth > 0f && strokeColor != null)))
		{
			ApplyDecorationStyle(canvas, fillColor, strokeColor, strokeWidth);
			DrawTaggedDecoration(canvas, x, GetStrikeoutY(y), alignment, fillColor, 0, VisibleLineCount, rightToLeft, Font.GetStrikeoutThickness(FontSize), strokeColor, strokeWidth);
			decorated = true;
		}
		if (!decorated)
		{
			Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent((Core.BelleTor.IO.ContentWriter)canvas);
			canvas.Write_ET();
		}
	}

	/// <summary>
	/// Tagged left alignment. When NeedNestedTag is set, a tag opens at the first line and at each
	/// paragraph's first line that has glyphs, closes after each hard-return line, and closes once
	/// more at the end when Lines[lineCount - 1] has no hard return.
	/// </summary>
	private void WriteLeftTagged(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, int startLine, int lineCount, bool rightToLeft, Graphics.BelleTor.StructureElement element, Graphics.BelleTor.AttributeList attributes, Graphics.BelleTor.ClassList classes, bool continueTag)
	{
		canvas.SetLeading(Leading);
		if (ParagraphIndent != 0f && !rightToLeft)
		{
			WriteLeftIndentedTagged(canvas, x, y, startLine, lineCount, element, attributes, classes, continueTag);
			return;
		}
		float lineY = y + BaseLine;
		for (int i = startLine; i < startLine + lineCount; i++)
		{
			// The text matrix is set for empty lines too, but only lines with glyphs open a tag
			// and write.
			canvas.Write_Tm(x, lineY);
			if (Lines[i].Length > 0)
			{
				if (NeedNestedTag && (Lines[i].NewParagraph || i == startLine))
				{
					Core.BelleTor.Text.TextLayout2.BeginNestedTag(this, canvas, x, lineY, i, element, attributes, classes, continueTag);
				}
				TextLine line = (TextLine)Lines[i];
				WriteLine(canvas, line, 0f);
			}
			lineY += Leading;
			if (Lines[i].HardReturn)
			{
				if (NeedNestedTag)
				{
					Core.BelleTor.IO.ContentWriter writer = (Core.BelleTor.IO.ContentWriter)canvas;
					Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
				}
				lineY += ParagraphSpacing;
				if (ParagraphSpacing != 0f && i < Lines.Length)
				{
					canvas.Write_Tm(x, lineY);
				}
			}
		}
		if (NeedNestedTag && !Lines[lineCount - 1].HardReturn)
		{
			Core.BelleTor.IO.ContentWriter writer2 = (Core.BelleTor.IO.ContentWriter)canvas;
			Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer2);
		}
	}

	/// <summary>
	/// Opens one tag at the start. At each later paragraph-first line it closes the current tag and
	/// opens another before moving to the indent, and a final close follows the loop whatever the
	/// last line is.
	/// </summary>
	private void WriteLeftIndentedTagged(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, int startLine, int lineCount, Graphics.BelleTor.StructureElement element, Graphics.BelleTor.AttributeList attributes, Graphics.BelleTor.ClassList classes, bool continueTag)
	{
		float lineY = y + BaseLine;
		if (NeedNestedTag)
		{
			Core.BelleTor.Text.TextLayout2.BeginNestedTag(this, canvas, x, lineY, startLine, element, attributes, classes, continueTag);
		}
		if (Lines[startLine].NewParagraph)
		{
			canvas.Write_Tm(x + ParagraphIndent, lineY);
		}
		else
		{
			canvas.Write_Tm(x, lineY);
		}
		for (int i = startLine; i < startLine + lineCount; i++)
		{
			if (i != startLine)
			{
				if (Lines[i].NewParagraph)
				{
					lineY += ParagraphSpacing;
					if (NeedNestedTag)
					{
						Core.BelleTor.IO.ContentWriter writer = (Core.BelleTor.IO.ContentWriter)canvas;
						Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
						Core.BelleTor.Text.TextLayout2.BeginNestedTag(this, canvas, x, lineY, i, element, attributes, classes, continueTag);
					}
					canvas.Write_Tm(x + ParagraphIndent, lineY);
				}
				else
				{
					canvas.Write_Tm(x, lineY);
				}
			}
			if (Lines[i].Length > 0)
			{
				TextLine line = (TextLine)Lines[i];
				WriteLine(canvas, line, 0f);
			}
			lineY += Leading;
		}
		if (NeedNestedTag)
		{
			Core.BelleTor.IO.ContentWriter writer2 = (Core.BelleTor.IO.ContentWriter)canvas;
			Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer2);
		}
	}

	/// <summary>
	/// Tagged center alignment. A tag opens at the start and at each later paragraph-first line,
	/// and closes after each hard-return line and, if Lines[lineCount - 1] has none, once at the
	/// end; positions match WriteCenter.
	/// </summary>
	private void WriteCenterTagged(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, int startLine, int lineCount, bool rightToLeft, Graphics.BelleTor.StructureElement element, Graphics.BelleTor.AttributeList attributes, Graphics.BelleTor.ClassList classes, bool continueTag)
	{
		float lineY = y + BaseLine;
		if (NeedNestedTag)
		{
			Core.BelleTor.Text.TextLayout2.BeginNestedTag(this, canvas, x, lineY, startLine, element, attributes, classes, continueTag);
		}
		for (int i = startLine; i < startLine + lineCount; i++)
		{
			if (Lines[i].NewParagraph)
			{
				if (NeedNestedTag && i != startLine)
				{
					Core.BelleTor.Text.TextLayout2.BeginNestedTag(this, canvas, x, lineY, i, element, attributes, classes, continueTag);
				}
				if (rightToLeft)
				{
					canvas.Write_Tm(x + (-ParagraphIndent + Width - Lines[i].GetWidth(FontSize)) / 2f, lineY);
				}
				else
				{
					canvas.Write_Tm(x + (ParagraphIndent + Width - Lines[i].GetWidth(FontSize)) / 2f, lineY);
				}
			}
			else
			{
				canvas.Write_Tm(x + (Width - Lines[i].GetWidth(FontSize)) / 2f, lineY);
			}
			if (Lines[i].Length > 0)
			{
				TextLine line = (TextLine)Lines[i];
				WriteLine(canvas, line, 0f);
			}
			lineY += Leading;
			if (Lines[i].HardReturn)
			{
				if (NeedNestedTag)
				{
					Core.BelleTor.IO.ContentWriter writer = (Core.BelleTor.IO.ContentWriter)canvas;
					Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
				}
				lineY += ParagraphSpacing;
			}
		}
		if (NeedNestedTag && !Lines[lineCount - 1].HardReturn)
		{
			Core.BelleTor.IO.ContentWriter writer2 = (Core.BelleTor.IO.ContentWriter)canvas;
			Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer2);
		}
	}

	/// <summary>
	/// Tagged right alignment, with tags placed as in WriteCenterTagged. Unlike WriteRight, the
	/// indent is subtracted only for right-to-left paragraph-first lines.
	/// </summary>
	private void WriteRightTagged(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, int startLine, int lineCount, bool rightToLeft, Graphics.BelleTor.StructureElement element, Graphics.BelleTor.AttributeList attributes, Graphics.BelleTor.ClassList classes, bool continueTag)
	{
		float lineY = y + BaseLine;
		if (NeedNestedTag)
		{
			Core.BelleTor.Text.TextLayout2.BeginNestedTag(this, canvas, x, lineY, startLine, element, attributes, classes, continueTag);
		}
		for (int i = startLine; i < startLine + lineCount; i++)
		{
			if (Lines[i].NewParagraph && NeedNestedTag && i != startLine)
			{
				Core.BelleTor.Text.TextLayout2.BeginNestedTag(this, canvas, x, lineY, i, element, attributes, classes, continueTag);
			}
			if (rightToLeft && Lines[i].NewParagraph)
			{
				canvas.Write_Tm(x - ParagraphIndent + Width - Lines[i].GetWidth(FontSize), lineY);
			}
			else
			{
				canvas.Write_Tm(x + Width - Lines[i].GetWidth(FontSize), lineY);
			}
			if (Lines[i].Length > 0)
			{
				TextLine line = (TextLine)Lines[i];
				WriteLine(canvas, line, 0f);
			}
			lineY += Leading;
			if (Lines[i].HardReturn)
			{
				if (NeedNestedTag)
				{
					Core.BelleTor.IO.ContentWriter writer = (Core.BelleTor.IO.ContentWriter)canvas;
					Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
				}
				lineY += ParagraphSpacing;
			}
		}
		if (NeedNestedTag && !Lines[lineCount - 1].HardReturn)
		{
			Core.BelleTor.IO.ContentWriter writer2 = (Core.BelleTor.IO.ContentWriter)canvas;
			Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer2);
		}
	}

	/// <summary>
	/// Tagged justification with the spacing and positions of WriteJustified. The tag for a
	/// paragraph's first line opens after character spacing is set and before the text matrix is
	/// placed, and character spacing is reset before the final close.
	/// </summary>
	private void WriteJustifiedTagged(Core.BelleTor.IO.ContentCanvas canvas, float x, float y, int startLine, int lineCount, bool rightToLeft, bool fullJustify, Graphics.BelleTor.StructureElement element, Graphics.BelleTor.AttributeList attributes, Graphics.BelleTor.ClassList classes, bool continueTag)
	{
		float lineY = y + BaseLine;
		if (NeedNestedTag)
		{
			Core.BelleTor.Text.TextLayout2.BeginNestedTag(this, canvas, x, lineY, startLine, element, attributes, classes, continueTag);
		}
		for (int i = startLine; i < startLine + lineCount; i++)
		{
			if (Lines[i].Length > 0)
			{
				if (Lines[i].SpaceCount == 0 && Lines[i].Length > 1 && (!Lines[i].HardReturn || (Lines[i].HardReturn && fullJustify)))
				{
					if (i < lineCount - 1 || fullJustify || (i == lineCount - 1 && !Lines[i].HardReturn && !fullJustify))
					{
						if (Lines[i].NewParagraph)
						{
							canvas.SetCharacterSpacing((Width - Lines[i].GetWidth(FontSize) - ParagraphIndent) / (float)(Lines[i].Length - 1));
						}
						else
						{
							canvas.SetCharacterSpacing((Width - Lines[i].GetWidth(FontSize)) / (float)(Lines[i].Length - 1));
						}
					}
					else
					{
						canvas.SetCharacterSpacing(0f);
					}
				}
				else
				{
					canvas.SetCharacterSpacing(0f);
				}
				if (Lines[i].NewParagraph)
				{
					if (NeedNestedTag && i != startLine)
					{
						Core.BelleTor.Text.TextLayout2.BeginNestedTag(this, canvas, x, lineY, i, element, attributes, classes, continueTag);
					}
					if (rightToLeft && !fullJustify && Lines[i].HardReturn)
					{
						canvas.Write_Tm(x + (Width - ParagraphIndent - Lines[i].GetWidth(FontSize)), lineY);
					}
					else if (!rightToLeft)
					{
						canvas.Write_Tm(x + ParagraphIndent, lineY);
					}
					else if (rightToLeft && Lines[i].Length > 1)
					{
						canvas.Write_Tm(x, lineY);
					}
					else
					{
						canvas.Write_Tm(x + (Width - ParagraphIndent - Lines[i].GetWidth(FontSize)), lineY);
					}
				}
				else if (rightToLeft && !fullJustify && Lines[i].HardReturn)
				{
					canvas.Write_Tm(x + (Width - Lines[i].GetWidth(FontSize)), lineY);
				}
				else
				{
					canvas.Write_Tm(x, lineY);
				}
				if (Lines[i].SpaceCount == 0)
				{
					TextLine line = (TextLine)Lines[i];
					WriteLine(canvas, line, 0f);
				}
				else if (Lines[i].HardReturn && !fullJustify)
				{
					TextLine line2 = (TextLine)Lines[i];
					WriteLine(canvas, line2, 0f);
				}
				else if (Lines[i].NewParagraph)
				{
					TextLine line3 = (TextLine)Lines[i];
					WriteLine(canvas, line3, (Width - ParagraphIndent - Lines[i].GetWidth(FontSize)) / (float)Lines[i].SpaceCount);
				}
				else
				{
					TextLine line4 = (TextLine)Lines[i];
					WriteLine(canvas, line4, (Width - Lines[i].GetWidth(FontSize)) / (float)Lines[i].SpaceCount);
				}
			}
			lineY += Leading;
			if (Lines[i].HardReturn)
			{
				if (NeedNestedTag)
				{
					Core.BelleTor.IO.ContentWriter writer = (Core.BelleTor.IO.ContentWriter)canvas;
					Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
				}
				lineY += ParagraphSpacing;
			}
		}
		canvas.SetCharacterSpacing(0f);
		if (NeedNestedTag && !Lines[lineCount - 1].HardReturn)
		{
			Core.BelleTor.IO.ContentWriter writer2 = (Core.BelleTor.IO.ContentWriter)canvas;
			Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer2);
		}
	}
}
