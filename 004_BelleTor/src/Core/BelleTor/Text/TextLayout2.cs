using System;
using System.Collections.Generic;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using TextLayout;

namespace Core.BelleTor.Text
{
	/// <summary>
	/// Base of the line-wrapping classes: holds the text range, the box, the font and the spacing,
	/// and the lines that a subclass's InitializeLines/CalculateLines produce. Coordinates grow
	/// downwards: a line's YOffset is its top below the box's top, and it is written on
	/// y + YOffset + BaseLine (less the YOffset of the first line drawn).
	/// </summary>
	internal abstract partial class TextLayout2
	{
		internal enum LineCalculationMode
		{
			ToHeight,
			All,
			OneLine,
			// ParagraphLayout's name for laying out the one line at the current position.
			ToWidth = OneLine
		}

		private char[] textArray;
		private int start;
		private int end;
		private float width;
		private float height;
		private PdfFont font;
		private float fontSize;
		private float leading;
		private bool leadingSet;
		private bool autoLeading = true;
		private float paragraphIndent;
		private float paragraphSpacing;
		private bool initialNewParagraph = true;
		private bool wrapText;
		private readonly List<TextLine> lines = new List<TextLine>();
		private TextLine[] lineArray;
		private bool linesDirty = true;
		private bool allLinesCalculated;
		private int visibleLineCount;
		private bool calculating;

		#region Constructors

		protected TextLayout2(char[] text, int start, int length, float width, float height, PdfFont font, float fontSize, bool wrapText)
		{
			this.textArray = text;
			this.start = start;
			this.end = start + length - 1;
			this.width = width;
			this.height = height;
			this.font = font;
			this.fontSize = fontSize;
			this.wrapText = wrapText;
		}

		protected TextLayout2(char[] text, int start, int length, float width, float height, PdfFont font, float fontSize, bool wrapText, float leading)
			: this(text, start, length, width, height, font, fontSize, wrapText)
		{
			Leading = leading;
		}

		/// <summary>
		/// The continuation of a layout that overflowed: same text, font and spacing, from start on,
		/// in a new box.
		/// </summary>
		protected TextLayout2(int start, float width, float height, bool newParagraph, TextLayout2 previous)
			: this(previous)
		{
			this.start = start;
			this.width = width;
			this.height = height;
			this.initialNewParagraph = newParagraph;
		}

		/// <summary>
		/// A copy of the settings and text of source; its lines are laid out again.
		/// </summary>
		protected TextLayout2(TextLayout2 source)
		{
			textArray = source.textArray;
			start = source.start;
			end = source.end;
			width = source.width;
			height = source.height;
			font = source.font;
			fontSize = source.fontSize;
			leading = source.leading;
			leadingSet = source.leadingSet;
			autoLeading = source.autoLeading;
			paragraphIndent = source.paragraphIndent;
			paragraphSpacing = source.paragraphSpacing;
			initialNewParagraph = source.initialNewParagraph;
			wrapText = source.wrapText;
			NeedNestedTag = source.NeedNestedTag;
			KernSpacing = source.KernSpacing;
			KerningEnabled = source.KerningEnabled;
			CleanParagraphBreaks = source.CleanParagraphBreaks;
		}

		#endregion

		#region Text and box

		protected virtual char[] TextArray
		{
			get { return textArray; }
			set { textArray = value; Invalidate(); }
		}

		internal int Start
		{
			get { return start; }
		}

		/// <summary>Index of the last character of the range.</summary>
		internal int End
		{
			get { return end; }
		}

		internal float Width
		{
			get { return width; }
			set { if (width != value) { width = value; Invalidate(); } }
		}

		internal float Height
		{
			get { return height; }
			set { if (height != value) { height = value; Invalidate(); } }
		}

		internal PdfFont Font
		{
			get { return font; }
			set { font = value; MetricsPropertyChanged = true; Invalidate(); }
		}

		internal float FontSize
		{
			get { return fontSize; }
			set { fontSize = value; MetricsPropertyChanged = true; Invalidate(); }
		}

		/// <summary>
		/// Distance between baselines; unless set, the font's default leading for the size.
		/// </summary>
		internal float Leading
		{
			get { return leadingSet && !autoLeading ? leading : font.GetDefaultLeading(fontSize); }
			set { leading = value; leadingSet = true; autoLeading = false; Invalidate(); }
		}

		internal bool AutoLeading
		{
			get { return autoLeading; }
			set { autoLeading = value; Invalidate(); }
		}

		/// <summary>
		/// Height the last line needs below its top: the part of the leading down to the descender.
		/// </summary>
		internal float LastLineLeading
		{
			get { return BaseLine - font.GetDescender(fontSize); }
		}

		/// <summary>
		/// Distance from a line's top to its baseline; a rich-text run set beside a taller one
		/// takes that one's (SetBaseLine).
		/// </summary>
		internal float BaseLine
		{
			get { return baseLineSet ? baseLine : font.GetBaseLine(fontSize, Leading); }
		}

		internal float ParagraphIndent
		{
			get { return paragraphIndent; }
			set { paragraphIndent = value; Invalidate(); }
		}

		internal float ParagraphSpacing
		{
			get { return paragraphSpacing; }
			set { paragraphSpacing = value; Invalidate(); }
		}

		internal bool NeedNestedTag { get; set; }

		internal bool CleanParagraphBreaks { get; set; }

		internal short[] KernSpacing { get; set; }

		internal bool KerningEnabled { get; set; }

		internal bool KerningEnabledByUser { get; set; }

		/// <summary>Set when the text changes; the OpenType layouts reshape their glyphs then.</summary>
		protected internal bool InputTextUpdated { get; set; }

		/// <summary>Set when font or size change.</summary>
		protected internal bool MetricsPropertyChanged { get; set; }

		internal virtual bool RtlTextLines
		{
			get { return false; }
		}

		internal void SetText(string text)
		{
			SetText(text == null ? new char[0] : text.ToCharArray());
		}

		internal void SetText(char[] text)
		{
			TextArray = text;
			start = 0;
			end = text.Length - 1;
			InputTextUpdated = true;
			Invalidate();
		}

		public virtual string GetText()
		{
			return new string(TextArray, start, end - start + 1);
		}

		#endregion

		#region Lines

		/// <summary>The calculated lines (at least those that fit the height).</summary>
		internal TextLine[] Lines
		{
			get
			{
				if (lineArray == null)
				{
					lineArray = lines.ToArray();
				}
				return lineArray;
			}
		}

		internal TextLine this[int index]
		{
			get { return lines[index]; }
		}

		internal int LineCount
		{
			get { return lines.Count; }
		}

		internal int Count
		{
			get { SetLines(false); return lines.Count; }
		}

		/// <summary>Lines whose text fits into Height.</summary>
		internal int VisibleLineCount
		{
			get { SetLines(false); return visibleLineCount; }
		}

		protected void Add(TextLine line)
		{
			lines.Add(line);
			lineArray = null;
		}

		/// <summary>Replaces the lines by a layout's finished result.</summary>
		protected void AssignLines(TextLine[] newLines)
		{
			lines.Clear();
			lines.AddRange(newLines);
			lineArray = null;
		}

		protected void Invalidate()
		{
			linesDirty = true;
		}

		/// <summary>
		/// Decides whether the text is tagged per paragraph: when more than one paragraph is
		/// visible, each gets its own marked content.
		/// </summary>
		internal void ResolveNestedTags()
		{
			SetLines(false);
			bool nested = false;
			for (int i = 0; i < visibleLineCount - 1; i++)
			{
				if (lines[i].HardReturn)
				{
					nested = true;
					break;
				}
			}
			NeedNestedTag = nested;
		}

		internal void ChangeStringItemFormatting()
		{
			ResolveNestedTags();
		}

		internal void ResetLayout()
		{
			Invalidate();
		}

		internal void EnsureLayout()
		{
			SetLines(false);
		}

		internal void CreateLines()
		{
			SetLines(true);
		}

		/// <summary>
		/// Lays the lines out again when something changed, then calculates them up to the height
		/// (or all of them when all is set) and counts the visible ones.
		/// </summary>
		protected void SetLines(bool all)
		{
			// A subclass's CalculateLines may read the counts; the lines it is adding then stand.
			if (calculating)
			{
				CountVisibleLines();
				return;
			}
			calculating = true;
			try
			{
				UpdateLines(all);
			}
			finally
			{
				calculating = false;
			}
		}

		private void UpdateLines(bool all)
		{
			if (linesDirty)
			{
				lines.Clear();
				lineArray = null;
				allLinesCalculated = false;
				linesDirty = false;
				InitializeLines(initialNewParagraph);
			}
			if (!allLinesCalculated)
			{
				allLinesCalculated = CalculateLines(all ? LineCalculationMode.All : LineCalculationMode.ToHeight);
			}
			CountVisibleLines();
		}

		private void CountVisibleLines()
		{
			float limit = height - LastLineLeading + 0.001f;
			int count = 0;
			while (count < lines.Count && lines[count].YOffset <= limit)
			{
				count++;
			}
			visibleLineCount = count;
		}

		protected abstract void InitializeLines(bool newParagraph);

		/// <summary>Adds lines as mode asks; true once the whole text is laid out.</summary>
		protected abstract bool CalculateLines(LineCalculationMode mode);

		public abstract string GetOverflowText();

		public abstract bool HasOverflow();

		public abstract TextLayout2 GetOverflow(float width, float height);

		internal TextLayout2 GetOverflow()
		{
			return GetOverflow(width, height);
		}

		internal virtual TextLayout2 RejectUnsupportedLines()
		{
			return this;
		}

		internal virtual TextLayout2 Clone()
		{
			return CloneLayout();
		}

		internal virtual TextLayout2 CloneLayout()
		{
			return CloneTextParagraph();
		}

		internal virtual TextLayout2 CloneTextParagraph()
		{
			return Font.LineBreaker.CreateLines(this);
		}

		/// <summary>Width of a line in points.</summary>
		internal virtual float MeasureLine(int line)
		{
			SetLines(false);
			return lines[line].GetWidth(fontSize);
		}

		/// <summary>
		/// Width of the widest line from startLine on.
		/// </summary>
		internal float GetMaxWidth(int startLine)
		{
			SetLines(false);
			float max = 0;
			for (int i = startLine; i < lines.Count; i++)
			{
				max = Math.Max(max, MeasureLine(i));
			}
			return max;
		}

		/// <summary>
		/// Number of lines from startLine on that fit into height.
		/// </summary>
		internal int GetLineCount(int startLine, float height)
		{
			SetLines(true);
			if (startLine >= lines.Count)
			{
				return 0;
			}
			float top = lines[startLine].YOffset;
			float limit = height - LastLineLeading + 0.001f;
			int count = 0;
			while (startLine + count < lines.Count && lines[startLine + count].YOffset - top <= limit)
			{
				count++;
			}
			return count;
		}

		/// <summary>Height of the visible text: the last visible line's top plus its leading.</summary>
		internal float GetTextHeight()
		{
			SetLines(false);
			if (visibleLineCount == 0)
			{
				return 0;
			}
			return lines[visibleLineCount - 1].YOffset + LastLineLeading;
		}

		internal float GetTextHeight(int lineCount)
		{
			SetLines(false);
			int n = Math.Min(lineCount, lines.Count);
			return n == 0 ? 0 : lines[n - 1].YOffset + LastLineLeading;
		}

		/// <summary>
		/// Height the whole text needs (all lines laid out), at least minHeight.
		/// </summary>
		internal float GetRequiredHeight(float minHeight)
		{
			SetLines(true);
			float required = lines.Count == 0 ? 0 : lines[lines.Count - 1].YOffset + LastLineLeading;
			return Math.Max(required, minHeight);
		}

		internal float GetRequiredHeight()
		{
			return GetRequiredHeight(0f);
		}

		/// <summary>
		/// Height the lines from startLine to the end need; from line 0 that of the whole text.
		/// </summary>
		internal float GetRequiredHeight(int startLine)
		{
			if (startLine <= 0)
			{
				return GetRequiredHeight(0f);
			}
			SetLines(true);
			if (startLine >= lines.Count)
			{
				return 0;
			}
			return lines[lines.Count - 1].YOffset - lines[startLine].YOffset + LastLineLeading;
		}

		#endregion

		#region Drawing

		internal void Draw(ContentCanvas canvas, float x, float y, TextAlignment alignment, Color2 color, bool underline, bool strikeout)
		{
			Draw(canvas, x, y, alignment, color, null, 0, underline, false, strikeout);
		}

		internal virtual void Draw(ContentCanvas canvas, float x, float y, TextAlignment alignment, Color2 fillColor, Color2 strokeColor, float strokeWidth, bool underline, bool rightToLeft, bool strikeout)
		{
			SetLines(false);
			Draw(canvas, x, y, alignment, fillColor, strokeColor, strokeWidth, underline, 0, visibleLineCount, rightToLeft, strikeout);
		}

		internal virtual void Draw(ContentCanvas canvas, float x, float y, TextAlignment alignment, Color2 fillColor, Color2 strokeColor, float strokeWidth, bool underline, int startLine, int lineCount, bool rightToLeft, bool strikeout)
		{
			WriteText(canvas, x, y, alignment, fillColor, strokeColor, strokeWidth, underline, startLine, lineCount, rightToLeft, strikeout);
		}

		internal void DrawText(ContentCanvas canvas, float x, float y, TextAlignment alignment, Color2 fillColor, Color2 strokeColor, float strokeWidth, bool underline, bool rightToLeft, bool strikeout)
		{
			Draw(canvas, x, y, alignment, fillColor, strokeColor, strokeWidth, underline, rightToLeft, strikeout);
		}

		internal void DrawTextLines(ContentCanvas canvas, float x, float y, TextAlignment alignment, Color2 fillColor, Color2 strokeColor, float strokeWidth, bool underline, bool rightToLeft, bool strikeout)
		{
			Draw(canvas, x, y, alignment, fillColor, strokeColor, strokeWidth, underline, rightToLeft, strikeout);
		}

		internal void DrawForTagging(ContentCanvas canvas, float x, float y, TextAlignment alignment, Color2 fillColor, Color2 strokeColor, float strokeWidth, bool underline, bool rightToLeft, bool strikeout, StructureElement element, AttributeList attributes, ClassList classes)
		{
			DrawStyled(canvas, x, y, alignment, fillColor, strokeColor, strokeWidth, underline, rightToLeft, strikeout, element, attributes, classes);
		}

		/// <summary>Tagged drawing of a line range inside a tag the caller may already have opened.</summary>
		internal void DrawTagged(ContentCanvas canvas, float x, float y, TextAlignment alignment, Color2 fillColor, Color2 strokeColor, float strokeWidth, bool underline, int startLine, int lineCount, bool rightToLeft, bool strikeout, StructureElement element, AttributeList attributes, ClassList classes, bool continueTag)
		{
			WriteTextWithRange(canvas, x, y, alignment, fillColor, strokeColor, strokeWidth, underline, startLine, lineCount, rightToLeft, strikeout, element, attributes, classes, continueTag);
		}

		internal virtual void DrawStyled(ContentCanvas canvas, float x, float y, TextAlignment alignment, Color2 fillColor, Color2 strokeColor, float strokeWidth, bool underline, bool rightToLeft, bool strikeout, StructureElement element, AttributeList attributes, ClassList classes)
		{
			WriteText(canvas, x, y, alignment, fillColor, strokeColor, strokeWidth, underline, rightToLeft, strikeout, element, attributes, classes);
		}

		internal virtual void DrawStyled(ContentCanvas canvas, float x, float y, TextAlignment alignment, Color2 fillColor, Color2 strokeColor, float strokeWidth, bool underline, int startLine, int lineCount, bool rightToLeft, bool strikeout, StructureElement element, AttributeList attributes, ClassList classes)
		{
			WriteText(canvas, x, y, alignment, fillColor, strokeColor, strokeWidth, underline, startLine, lineCount, rightToLeft, strikeout, element, attributes, classes, false);
		}

		internal virtual void WriteText(ContentCanvas canvas, float x, float y, TextAlignment alignment, Color2 fillColor, Color2 strokeColor, float strokeWidth, bool underline, bool rightToLeft, bool strikeout, StructureElement element, AttributeList attributes, ClassList classes)
		{
			SetLines(false);
			WriteText(canvas, x, y, alignment, fillColor, strokeColor, strokeWidth, underline, 0, visibleLineCount, rightToLeft, strikeout, element, attributes, classes, false);
		}

		internal virtual void WriteText(ContentCanvas canvas, float x, float y, TextAlignment alignment, Color2 fillColor, Color2 strokeColor, float strokeWidth, bool underline, int startLine, int lineCount, bool rightToLeft, bool strikeout, StructureElement element, AttributeList attributes, ClassList classes, bool artifact)
		{
			WriteMarkedContentStart(this, canvas, x, y + BaseLine, startLine, element, attributes, classes, artifact);
			WriteText(canvas, x, y, alignment, fillColor, strokeColor, strokeWidth, underline, startLine, lineCount, rightToLeft, strikeout);
			PdfDocumentHelper.EndMarkedContent((ContentWriter)canvas);
		}

		internal virtual void WriteTextWithRange(ContentCanvas canvas, float x, float y, TextAlignment alignment, Color2 fillColor, Color2 strokeColor, float strokeWidth, bool underline, int startLine, int lineCount, bool rightToLeft, bool strikeout, StructureElement element, AttributeList attributes, ClassList classes, bool continueTag)
		{
			WriteText(canvas, x, y, alignment, fillColor, strokeColor, strokeWidth, underline, startLine, lineCount, rightToLeft, strikeout, element, attributes, classes, false);
		}

		/// <summary>
		/// Writes the lines startLine.. as plain text runs, each placed by its alignment, then the
		/// underline and strikeout.
		/// </summary>
		internal virtual void WriteText(ContentCanvas canvas, float x, float y, TextAlignment alignment, Color2 fillColor, Color2 strokeColor, float strokeWidth, bool underline, int startLine, int lineCount, bool rightToLeft, bool strikeout)
		{
			SetLines(false);
			SetTextStyle(canvas, fillColor, strokeColor, strokeWidth);
			canvas.SetTextMode();
			canvas.SetFont(Font, FontSize);
			int last = Math.Min(startLine + lineCount, lines.Count);
			float top = TopOf(startLine);
			for (int i = startLine; i < last; i++)
			{
				TextLine line = lines[i];
				float lineWidth = line.GetWidth(fontSize);
				float indent = line.NewParagraph ? paragraphIndent : 0;
				float lineX = x + indent;
				float spacing = 0;
				switch (alignment)
				{
					case TextAlignment.Center:
						lineX = x + (indent + width - lineWidth) / 2f;
						break;
					case TextAlignment.Right:
						lineX = x + width - lineWidth;
						break;
					case TextAlignment.Justify:
					case TextAlignment.FullJustify:
						if (line.Length > 1 && (!line.HardReturn || alignment == TextAlignment.FullJustify))
						{
							spacing = (width - indent - lineWidth) / (line.Length - 1);
						}
						break;
				}
				canvas.SetCharacterSpacing(spacing);
				canvas.Write_Tm(lineX, y + line.YOffset - top + BaseLine);
				if (line.Length > 0)
				{
					canvas.Write_TJ_Open();
					canvas.Write_TJ_Text(TextArray, line.Start, line.Length, rightToLeft);
					canvas.Write_TJ_Close();
				}
			}
			if (spacingUsed(alignment))
			{
				canvas.SetCharacterSpacing(0);
			}
			if (underline && (fillColor != null || strokeWidth > 0 && strokeColor != null))
			{
				ApplyDecorationStyle(canvas, fillColor, strokeColor, strokeWidth);
				DrawDecoration(canvas, x, GetUnderlineY(y), alignment, fillColor, startLine, lineCount, rightToLeft, Font.GetUnderlineOffset(FontSize), strokeColor, strokeWidth);
			}
			if (strikeout && (fillColor != null || strokeWidth > 0 && strokeColor != null))
			{
				ApplyDecorationStyle(canvas, fillColor, strokeColor, strokeWidth);
				DrawDecoration(canvas, x, GetStrikeoutY(y), alignment, fillColor, 0, visibleLineCount, rightToLeft, Font.GetStrikeOffset(FontSize), strokeColor, strokeWidth);
			}
		}

		/// <summary>
		/// YOffset of the first line drawn: drawing from a later line puts that line at the top.
		/// </summary>
		private float TopOf(int startLine)
		{
			return startLine > 0 && startLine < lines.Count ? lines[startLine].YOffset : 0;
		}

		private static bool spacingUsed(TextAlignment alignment)
		{
			return alignment == TextAlignment.Justify || alignment == TextAlignment.FullJustify;
		}

		/// <summary>Sets the text render mode and colours: fill, stroke, both, or invisible.</summary>
		private static void SetTextStyle(ContentCanvas canvas, Color2 fillColor, Color2 strokeColor, float strokeWidth)
		{
			if (strokeColor != null && strokeWidth > 0)
			{
				canvas.SetTextRenderingMode(fillColor != null ? PaintMode.FillAndStroke : PaintMode.Stroke);
				canvas.SetStrokeColor(strokeColor);
				if (fillColor != null)
				{
					canvas.SetFillColor(fillColor);
				}
				canvas.SetLineWidth(strokeWidth);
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
		}

		/// <summary>First baseline of a box whose top is y (the decorations measure from it).</summary>
		protected float GetUnderlineY(float y) { return y + BaseLine; }
		protected float GetStrikeoutY(float y) { return y + BaseLine; }
		protected float GetYForLine(float y) { return y + BaseLine; }
		protected float GetYForLines(float y) { return y + BaseLine; }
		protected float GetStartY(float y) { return y + BaseLine; }
		protected float GetEndY(float y) { return y + BaseLine; }

		/// <summary>
		/// Closes the text block and sets the colour and width that decoration lines are stroked
		/// with: the text's fill colour, else its outline.
		/// </summary>
		protected void ApplyDecorationStyle(ContentCanvas canvas, Color2 fillColor, Color2 strokeColor, float strokeWidth)
		{
			canvas.Write_ET();
			canvas.SetStrokeColor(fillColor ?? strokeColor);
			canvas.SetLineStyle(DashPattern.Solid);
		}

		protected void WriteLineColor(ContentCanvas canvas, Color2 fillColor, Color2 strokeColor, float strokeWidth)
		{
			ApplyDecorationStyle(canvas, fillColor, strokeColor, strokeWidth);
		}

		protected void DrawLine(ContentCanvas canvas, Color2 fillColor, Color2 strokeColor, float strokeWidth)
		{
			ApplyDecorationStyle(canvas, fillColor, strokeColor, strokeWidth);
		}

		/// <summary>
		/// Strokes a line under each line startLine.. of the text, offset below its baseline
		/// (baseY is the first baseline), as wide as the line's text.
		/// </summary>
		protected void DrawDecoration(ContentCanvas canvas, float x, float baseY, TextAlignment alignment, Color2 fillColor, int startLine, int lineCount, bool rightToLeft, float offset, Color2 strokeColor, float strokeWidth)
		{
			canvas.SetLineWidth(Math.Max(Font.GetUnderlineThickness(FontSize), 0.1f));
			int last = Math.Min(startLine + lineCount, lines.Count);
			float top = TopOf(startLine);
			for (int i = startLine; i < last; i++)
			{
				TextLine line = lines[i];
				float lineWidth = line.GetWidth(fontSize);
				if (line.Length == 0 || lineWidth <= 0)
				{
					continue;
				}
				float indent = line.NewParagraph ? paragraphIndent : 0;
				float lineX = x + indent;
				if (alignment == TextAlignment.Center)
				{
					lineX = x + (indent + width - lineWidth) / 2f;
				}
				else if (alignment == TextAlignment.Right)
				{
					lineX = x + width - lineWidth;
				}
				else if ((alignment == TextAlignment.Justify && !line.HardReturn) || alignment == TextAlignment.FullJustify)
				{
					lineWidth = width - indent;
				}
				float lineY = baseY + line.YOffset - top - offset;
				canvas.Write_m_(lineX, lineY);
				canvas.Write_l_(lineX + lineWidth, lineY);
				canvas.Write_S();
			}
		}

		protected void WriteLines(ContentCanvas canvas, float x, float baseY, TextAlignment alignment, Color2 fillColor, int startLine, int lineCount, bool rightToLeft, float offset, Color2 strokeColor, float strokeWidth)
		{
			DrawDecoration(canvas, x, baseY, alignment, fillColor, startLine, lineCount, rightToLeft, offset, strokeColor, strokeWidth);
		}

		protected void DrawLine(ContentCanvas canvas, float x, float baseY, TextAlignment alignment, Color2 fillColor, int startLine, int lineCount, bool rightToLeft, float offset, Color2 strokeColor, float strokeWidth)
		{
			DrawDecoration(canvas, x, baseY, alignment, fillColor, startLine, lineCount, rightToLeft, offset, strokeColor, strokeWidth);
		}

		/// <summary>Decorations in tagged output are artifacts, not part of the text's structure.</summary>
		protected void DrawTaggedDecoration(ContentCanvas canvas, float x, float baseY, TextAlignment alignment, Color2 fillColor, int startLine, int lineCount, bool rightToLeft, float offset, Color2 strokeColor, float strokeWidth)
		{
			ArtifactElement.BeginMarkedContent((ContentWriter)canvas);
			DrawDecoration(canvas, x, baseY, alignment, fillColor, startLine, lineCount, rightToLeft, offset, strokeColor, strokeWidth);
			PdfDocumentHelper.EndMarkedContent((ContentWriter)canvas);
		}

		protected void WriteTaggedLines(ContentCanvas canvas, float x, float baseY, TextAlignment alignment, Color2 fillColor, int startLine, int lineCount, bool rightToLeft, float offset, Color2 strokeColor, float strokeWidth)
		{
			DrawTaggedDecoration(canvas, x, baseY, alignment, fillColor, startLine, lineCount, rightToLeft, offset, strokeColor, strokeWidth);
		}

		protected void DrawTaggedLine(ContentCanvas canvas, float x, float baseY, TextAlignment alignment, Color2 fillColor, int startLine, int lineCount, bool rightToLeft, float offset, Color2 strokeColor, float strokeWidth)
		{
			DrawTaggedDecoration(canvas, x, baseY, alignment, fillColor, startLine, lineCount, rightToLeft, offset, strokeColor, strokeWidth);
		}

		/// <summary>
		/// Opens the marked content for the paragraph that starts at line: an artifact when asked
		/// (or untagged), else the structure element with the parent's attributes and classes.
		/// </summary>
		protected static void WriteMarkedContentStart(TextLayout2 layout, ContentCanvas canvas, float x, float y, int line, StructureElement element, AttributeList attributes, ClassList classes, bool artifact)
		{
			ContentWriter writer = (ContentWriter)canvas;
			if (artifact || element == null)
			{
				ArtifactElement.BeginMarkedContent(writer);
				return;
			}
			if (attributes != null)
			{
				element.SetAttributeLists(attributes);
			}
			if (classes != null)
			{
				element.SetClasses(classes);
			}
			element.BeginMarkedContent(writer);
		}

		internal static void WriteTagLVL(TextLayout2 layout, ContentCanvas canvas, float x, float y, int line, StructureElement element, AttributeList attributes, ClassList classes, bool artifact)
		{
			WriteMarkedContentStart(layout, canvas, x, y, line, element, attributes, classes, artifact);
		}

		internal static void BeginNestedTag(TextLayout2 layout, ContentCanvas canvas, float x, float y, int line, StructureElement element, AttributeList attributes, ClassList classes, bool continueTag)
		{
			WriteMarkedContentStart(layout, canvas, x, y, line, element, attributes, classes, false);
		}

		#endregion
	}
}
