/*
 * Holds the part of a text run that follows a line break. It wraps a private HtmlTextElement whose
 * glyph buffer starts at a chosen run and glyph, and forwards measuring, layout and drawing to it
 * after copying its own position and span fields across. One constructor builds a piece from the
 * original HtmlTextElement and the other from an earlier piece; runs after the starting one move
 * out of the source. Split either fits the piece on the line or asks
 * TextLayoutHelper.FindLineBreak for the remainder, and GetContinuation moves the last word into a
 * new piece built with the second constructor.
 */
namespace Layout
{
	internal class TextSplitElement : LayoutElement
	{
		/// <summary>
		/// Character offset of this piece within the shared text; glyphStartIndex is set only when
		/// the piece starts after its source and stays 0 otherwise.
		/// </summary>
		private int startIndex;
		private int glyphStartIndex;
		/// <summary>
		/// Set through LineLeading and handed to the inner element on every draw and render.
		/// </summary>
		private Units.Length2 lineLeading = Units.Length2.Zero;

		/// <summary>
		/// The first glyph run keeps only glyphs from runStart onward. Later runs move into this
		/// element and are cleared in the source, so each run is owned by one piece only; a clone
		/// (keepSourceRuns) copies them and leaves its original whole.
		/// </summary>
		internal TextSplitElement(HtmlTextElement source, bool afterSource, int runIndex, int runStart, bool keepSourceRuns = false)
		{
		  // The inner element gets the source's text, parent, style sheet and font, so measuring
		  // and drawing work against the same text as the source.
		  element = new HtmlTextElement();
		  element.Text = source.Text;
		  element.ParentLayoutElement = source.ParentLayoutElement;
		  element.StyleSheet = source.StyleSheet;
		  element.TextFont = source.TextFont;
		  textFont = source.TextFont;
		  // These three values are read only by Clone, which uses them to rebuild the piece.
		  scriptStartIndex = runStart;
		  scriptIndex = runIndex;
		  startAfterSource = afterSource;
		  // The buffer first holds only run runIndex and its font; the next two lines trim it to
		  // begin at runStart, e.g. a 10-glyph run with runStart 4 gives start 4 and length 6.
		  element.HtmlContentGlyphInformation = new GlyphRunBuffer(source.HtmlContentGlyphInformation.GlypInformationList[runIndex], source.HtmlContentGlyphInformation.FontList[runIndex]);
		  element.HtmlContentGlyphInformation.ScriptStartIndexs[0] = runStart;
		  element.HtmlContentGlyphInformation.ScriptLengths[0] = source.HtmlContentGlyphInformation.GlypInformationList[runIndex].Length - runStart;

		  OpenTypeLayout.GlyphBuffer glyphs = null;
		  FontSet font = null;

		  for (int i = runIndex + 1; i < source.HtmlContentGlyphInformation.GlypInformationList.Length; i++) {
			glyphs = source.HtmlContentGlyphInformation.GlypInformationList[i];

			// Null entries are skipped; they belong to runs already moved to another piece.
			if (glyphs != null) {
			  font = source.HtmlContentGlyphInformation.FontList[i];

			  element.HtmlContentGlyphInformation.Add(glyphs, font);
			  if (!keepSourceRuns) {
				source.HtmlContentGlyphInformation.ClearAt(i);
			  }
			}
		  }

		  element.GlyphInformationList = source.GlyphInformationList;
		  element.StyleSheet = source.StyleSheet;
		  element.OriginalLength = source.OriginalLength;

		  // Following the source: with source StartIndex 0 and Length 12, this piece starts at 12
		  // in both text and glyphs. Otherwise it starts where the source starts.
		  if (afterSource) {
			startIndex = source.StartIndex + source.Length;
			glyphStartIndex = source.GlyphStartIndex + source.Length;
		  }
		  else {
			startIndex = source.StartIndex;
		  }

		  // The piece spans the rest of the text, e.g. OriginalLength 30 and startIndex 12 give
		  // Length 18.
		  Length = source.OriginalLength - startIndex;
		  LetterSpace = source.LetterSpace;
		  WordSpace = source.WordSpace;
		  element.ParentLineHeight = source.ParentLineHeight;
		  ParentLayoutElement = source.ParentLayoutElement;
		  // Styles writes into the inner element, which already exists at this point.
		  Styles = source.Styles;
		}

		/// <summary>
		/// Builds the next piece from an earlier piece, always starting right after that piece's
		/// span, and always clears the moved runs from it; this overload is used by
		/// GetContinuation.
		/// </summary>
		internal TextSplitElement(TextSplitElement source, int runIndex, int runStart)
		{
		  scriptStartIndex = runStart;
		  scriptIndex = runIndex;
		  element = new HtmlTextElement();
		  element.Text = source.Element.Text;
		  element.ParentLayoutElement = source.ParentLayoutElement;
		  element.StyleSheet = source.Element.StyleSheet;
		  element.TextFont = source.Element.TextFont;
		  textFont = source.textFont;
		  element.GlyphInformationList = source.Element.GlyphInformationList;

		  element.HtmlContentGlyphInformation = new GlyphRunBuffer(source.Element.HtmlContentGlyphInformation.GlypInformationList[runIndex], source.Element.HtmlContentGlyphInformation.FontList[runIndex]);
		  element.HtmlContentGlyphInformation.ScriptStartIndexs[0] = runStart;
		  element.HtmlContentGlyphInformation.ScriptLengths[0] = source.Element.HtmlContentGlyphInformation.GlypInformationList[runIndex].Length - runStart;

		  OpenTypeLayout.GlyphBuffer glyphs = null;
		  FontSet font = null;

		  for (int i = runIndex + 1; i < source.Element.HtmlContentGlyphInformation.GlypInformationList.Length; i++) {
			glyphs = source.Element.HtmlContentGlyphInformation.GlypInformationList[i];

			if (glyphs != null) {
			  font = source.Element.HtmlContentGlyphInformation.FontList[i];

			  element.HtmlContentGlyphInformation.Add(glyphs, font);
			  source.Element.HtmlContentGlyphInformation.ClearAt(i);
			}
		  }

		  element.StyleSheet = source.Element.StyleSheet;
		  element.OriginalLength = source.Element.OriginalLength;
		  // E.g. source startIndex 12 and Length 10 put this piece at 22.
		  startIndex = source.startIndex + source.Length;
		  glyphStartIndex = source.glyphStartIndex + source.Length;

		  Length = source.Element.OriginalLength - startIndex;
		  LetterSpace = source.LetterSpace;
		  WordSpace = source.WordSpace;
		  element.ParentLineHeight = source.ParentLineHeight;
		  ParentLayoutElement = source.ParentLayoutElement;
		  Styles = source.Styles;
		}

		internal override void Arrange()
		{
		  // Marks the inner element as a split part before arranging it, then copies back its word
		  // count and full width.
		  element.IsBaseTextElement = false;
		  element.Arrange();
		  WordCount = element.WordCount;
		  MaximumContentWidth = element.MaximumContentWidth;
		}

		internal override Units.Length2 GetMaxNonBreakableContentWidth()
		{
		  // The inner element measures with this piece's span and spacing, so these must be pushed
		  // before it is called.
		  element.StartIndex = startIndex;
		  element.GlyphStartIndex = glyphStartIndex;
		  element.Length = Length;
		  element.LetterSpace = LetterSpace;
		  element.WordSpace = WordSpace;
		  element.IsBaseTextElement = false;

		  {
			OpenTypeLayout.GlyphBuffer glyphs = null;
			int start = 0;
			int count = 0;
			int codePoint = 32;

			// Reads run 0 without a null check, so the buffer must have a first run.
			glyphs = element.HtmlContentGlyphInformation.GlypInformationList[0];
			start = element.HtmlContentGlyphInformation.ScriptStartIndexs[0];
			count = glyphs.Length;

			if (!element.IsPreText && start < count) {
			  // The glyph's code point goes through the buffer's table; 32 is also the default,
			  // but it counts only when reached here.
			  codePoint = glyphs.GetTableValue(glyphs[start].CodePoint);

			  if (start < glyphs.Length && codePoint == 32) {
				// Because && binds tighter than ||, this is true for either parent Id, or when
				// both parent and this element have Index 1. A leading space is then skipped:
				// start 0 in an 8-glyph run gives StartIndex 1 and Length 7. Zeroing
				// MaximumContentWidth also makes Split call Arrange again.
				if (ParentLayoutElement.Id == 3418 || ParentLayoutElement.Id == 3034 ||  ParentLayoutElement.Index == 1 && Index == 1) {
				  StartIndex = start + 1;
				  Length = glyphs.Length - 1 - start;
				  element.HtmlContentGlyphInformation.ScriptStartIndexs[0] = start + 1;
				  element.HtmlContentGlyphInformation.ScriptLengths[0] = glyphs.Length - 1 - start;
				  MaximumContentWidth = Units.Length2.Zero;
				  element.MaxNonBreakableContentWidth = Units.Length2.Zero;
				}
			  }
			}
		  }

		  // After measuring, every width and word value is copied from the inner element, so the
		  // piece reports exactly what the inner element computed.
		  element.GetMaxNonBreakableContentWidth();
		  LineBreakingContentIndex = element.LineBreakingContentIndex;
		  FirstWordWidth = element.FirstWordWidth;
		  LastWordWidth = element.LastWordWidth;
		  EndWithSpace = element.EndWithSpace;
		  MaximumContentWidth = element.MaximumContentWidth;
		  NonBreakableElementLength = element.NonBreakableElementLength;
		  MaxNonBreakableContentWidth = element.MaxNonBreakableContentWidth;
		  WordCount = element.WordCount;
		  return MaxNonBreakableContentWidth;
		}

		private HtmlTextElement element;

		/// <summary>
		/// Styles live on the inner element; reading and writing both go straight through.
		/// </summary>
		internal override StyleBase Styles
		{
		  get
		  {
			return element.Styles;
		  }
		  set
		  {
		  	element.Styles = value;
		  }
		}

	  internal HtmlTextElement Element
	  {
		get
		{
		  return element;
		}
	  }

	  internal int StartIndex
	  {
		get
		{
		  return startIndex;
		}
		set
		{
		  startIndex = value;
		}
	  }

	  internal override int Id
	  {
		get
		{
		  return 101;
		}
	  }

	  /// <summary>
	  /// Write-only; the Baseline assignments in Split pass through here to the inner element.
	  /// </summary>
	  internal Units.Length2 Baseline
	  {
		set
		{
		  element.Baseline = value;
		}
	  }

	  internal Units.Length2 LineLeading
	  {
		set
		{
		  lineLeading = value;
		}
	  }

	  private bool breakingCharacterNeedToConsider;

	  /// <summary>
	  /// When set, Split sends a piece that fits to FindLineBreak anyway, using its last run.
	  /// </summary>
	  internal bool BreakingCharacterNeedToConsider
	  {
		get
		{
		  return breakingCharacterNeedToConsider;
		}
		set
		{
		  breakingCharacterNeedToConsider = value;
		}
	  }

	  internal override LayoutElement Split(Units.Length2 availableWidth, Units.Length2 availableHeight)
	  {
		float fontSize = (float)element.FontSize;
		ResultCode metricType = ((TextStyle)element.Styles).LineHeight.LineHeightMetricType;
		Units.Length2? lineHeight = ((TextStyle)element.Styles).LineHeight.LineHeight;

		// Font metrics are taken at the inner element's font size; the descender is negated when
		// stored.
		DefaultLineHeight = (Units.Length2)textFont.Font.GetDefaultLeading(fontSize);
		AssignedAdjustableLineHeight = Height;
		MaxFontSize = element.FontSize;
		Ascender = (Units.Length2)textFont.Font.GetAscender(fontSize);
		Descender = -(Units.Length2)textFont.Font.GetDescender(fontSize);
		MaxAscender = Ascender;
		MaxDescender = Descender;
		LineGap = (Units.Length2)textFont.Font.GetLineGap((float)element.FontSize);

		bool resetFirstWord = false;

		{
		  OpenTypeLayout.GlyphBuffer glyphs = null;
		  int start = 0;
		  int count = 0;

		  glyphs = element.HtmlContentGlyphInformation.GlypInformationList[0];
		  start = element.HtmlContentGlyphInformation.ScriptStartIndexs[0];
		  count = glyphs.Length;

		  // The same leading-space trim as in measuring, but with its own parent test (the parent's
		  // place on the line, 1 on a later line of the parent); here it applies only when this
		  // element is the first child.
		  if (!element.IsPreText && start < count && start < glyphs.Length && glyphs.GetTableValue(glyphs[start].CodePoint) == 32) {
			if (ParentElementIndex == 1 || ParentLayoutElement.Id == 11228793 || ParentLayoutElement.Id == 3418) {
			  if (Index == 1) {
				StartIndex = start + 1;
				Length = glyphs.Length - 1 - start;
				element.HtmlContentGlyphInformation.ScriptStartIndexs[0] = start + 1;
				element.HtmlContentGlyphInformation.ScriptLengths[0] = glyphs.Length - 1 - start;
				MaximumContentWidth = Units.Length2.Zero;
				element.MaxNonBreakableContentWidth = Units.Length2.Zero;
			  }
			}
		  }
		}

		// Both branches take Baseline from the font's default leading and Height from
		// ComputeLineHeight. The first applies when no line height is set, the size is under 11
		// and the parent Id is not a special layout Id, and it reads the leading through
		// DefaultLineHeight.
		if (lineHeight == null && fontSize < 11f && !element.IsSpecialLayoutId(ParentLayoutElement.Id)) {
		  DefaultLineHeight = (Units.Length2)textFont.Font.GetDefaultLeading(fontSize);
		  Baseline = (Units.Length2)textFont.Font.GetBaseLine(fontSize, (float)DefaultLineHeight);
		  Height = TextLayoutHelper.ComputeLineHeight(textFont.Font, fontSize, ParentLineHeight, metricType);
		}
		else {
		  Baseline = (Units.Length2)textFont.Font.GetBaseLine(fontSize, textFont.Font.GetDefaultLeading(fontSize));
		  Height = TextLayoutHelper.ComputeLineHeight(textFont.Font, fontSize, ParentLineHeight, metricType);
		}

		// A zero width means the piece was not arranged yet or its leading space was trimmed, so
		// Arrange computes it again.
		if (MaximumContentWidth == Units.Length2.Zero) {
		  Arrange();
		}

		Units.Length2 contentWidth = MaximumContentWidth;

		// Form text returns from its own layout routine and skips everything below.
		if (element.IsFormText) {
		  return element.LayoutFormText(availableWidth, availableHeight, lineHeight);
		}


		AssignedAdjustableLineHeight = Height;

		// The positions are in 1000-unit font space scaled by font size, e.g. 350 at size 12 gives
		// 4.2. Both branches need a grandparent, since its MaxFontSize is read.
		if (SuperScriptEnable || ((TextStyle)element.Styles).VerticalAlign == App.Html.Styling.VerticalAlignKind.Super) {
		  ParentLayoutElement.SuperscriptCharYPosition = (Units.Length2)(textFont.Font.SuperscriptCharYPosition * ((float)fontSize / 1000));
		  ParentLayoutElement.SuperscriptCharYPositionForParent = (Units.Length2)(textFont.Font.SuperscriptCharYPosition * ((float)ParentLayoutElement.ParentLayoutElement.MaxFontSize / 1000));
		}
		else if (SubScriptEnable || ((TextStyle)element.Styles).VerticalAlign == App.Html.Styling.VerticalAlignKind.Sub) {
		  ParentLayoutElement.SubscriptCharYPosition = (Units.Length2)(textFont.Font.SubscriptCharYPosition * ((float)ParentLayoutElement.ParentLayoutElement.MaxFontSize / 1000));
		  ParentLayoutElement.SubscriptCharYPositionForParent = (Units.Length2)(textFont.Font.SubscriptCharYPosition * ((float)ParentLayoutElement.MaxFontSize / 1000));
		}

		// With a Number metric the actual height is font size times the factor, e.g. 12 × 1.5 =
		// 18, and lineHeight must be non-null; other metrics use lineHeight as given. Without a
		// parent line height it becomes ascender plus descender plus line gap.
		if (ParentLineHeight != null) {
		  if (metricType != ResultCode.Number) {
			((TextStyle)element.Styles).LineHeight.ActualLineHeight = lineHeight;
		  }
		  else {
			((TextStyle)element.Styles).LineHeight.ActualLineHeight = new Units.Length2?((Units.Length2)((float)element.FontSize * (float)lineHeight.Value));
		  }
		}
		else {
		  ((TextStyle)element.Styles).LineHeight.ActualLineHeight = new Units.Length2?((MaxAscender + MaxDescender) + LineGap);
		}

		Units.Length2 runWidth = Units.Length2.Zero;
		Units.Length2 totalWidth = Units.Length2.Zero;

		// The overflow path runs only when content is wider than the space by more than 0.001 and
		// the height fits.
		if (contentWidth > availableWidth + (Units.Length2)0.001 && Height <= availableHeight) {
		  OpenTypeLayout.GlyphBuffer glyphs = null;

		  for (int k = 0; k < element.HtmlContentGlyphInformation.GlypInformationList.Length; k++) {
			glyphs = element.HtmlContentGlyphInformation.GlypInformationList[k];

			if (glyphs != null) {
			  runWidth = (Units.Length2)element.HtmlContentGlyphInformation.ContentWidth[k];

			  // The first run wider than the remaining width goes to FindLineBreak with its index;
			  // its result, or null, is returned, and resetFirstWord, which FindLineBreak may
			  // change, sets IsSplittedElement.
			  if (runWidth > availableWidth + (Units.Length2)0.001 && Height <= availableHeight) {
				LayoutElement next = TextLayoutHelper.FindLineBreak(null, this, availableWidth, element.IsPreText, ref resetFirstWord, k);

				if (next != null) {
				  IsSplittedElement = resetFirstWord;
				  return next;
				}
				else {
				  IsSplittedElement = resetFirstWord;
				  return null;
				}
			  }
			}

			totalWidth += runWidth;
			// The space left shrinks per run, e.g. 100 available with runs of 40 and 70 tests the
			// second run against 60, so it breaks.
			availableWidth -= runWidth;
		  }

		  Width = totalWidth;
		}
		else {
		  if (breakingCharacterNeedToConsider) {
			OpenTypeLayout.GlyphBuffer glyphs = null;

			for (int k = 0; k < element.HtmlContentGlyphInformation.GlypInformationList.Length; k++) {
			  glyphs = element.HtmlContentGlyphInformation.GlypInformationList[k];

			  if (glyphs != null) {
				runWidth = (Units.Length2)element.HtmlContentGlyphInformation.ContentWidth[k];

				// Only the run at the last index of ContentWidth, and only when it is not null, is
				// sent to FindLineBreak.
				if (k == element.HtmlContentGlyphInformation.ContentWidth.Length - 1) {
				  LayoutElement next = TextLayoutHelper.FindLineBreak(null, this, availableWidth, element.IsPreText, ref resetFirstWord, k);

				  if (next != null) {
					IsSplittedElement = resetFirstWord;
					return next;
				  }
				  else {
					IsSplittedElement = resetFirstWord;
					return null;
				  }
				}
			  }
			}
		  }

		  // If the piece is too tall, it and its parent are marked as not fitting and flagged for
		  // overflow, and the piece returns itself so it moves on whole.
		  if (Height > availableHeight) {
			IsHeightFit = false;
			ParentLayoutElement.IsHeightFit = false;
			IsSplittedElement = resetFirstWord;
			RemoveStyleElementInOverFlow = true;
			ParentLayoutElement.RemoveStyleElementInOverFlow = true;
			return this;
		  }
		  else {
			// The piece fits: it takes the full content width and returns null, meaning no
			// remainder.
			Width = contentWidth;
			IsSplittedElement = resetFirstWord;
		  }
		}

		return null;
	  }

	  /// <summary>
	  /// Works on the first run that is not null, and returns null when every run is null.
	  /// </summary>
	  internal override LayoutElement GetContinuation()
	  {
		int scriptLength = 0;
		int scriptStart = 0;

		for (int i = 0; i < element.HtmlContentGlyphInformation.GlypInformationList.Length; i++) {
		  if (element.HtmlContentGlyphInformation.GlypInformationList[i] != null) {
			scriptStart = element.HtmlContentGlyphInformation.ScriptStartIndexs[i];
			scriptLength = element.HtmlContentGlyphInformation.ScriptLengths[i];

			// E.g. start 0, length 20 and last word 5: this run keeps 15 glyphs, Width drops by
			// the last word's width, and the new piece starts at glyph 15.
			if (scriptLength > 1) {
			  element.HtmlContentGlyphInformation.ScriptLengths[i] = scriptLength - element.LastWordLength;
			  Width = Width - LastWordWidth;

			  TextSplitElement continuation = new TextSplitElement(this, i, scriptStart + scriptLength - element.LastWordLength);
			  IsSplittedElement = true;
			  return continuation;
			}
			else {
			  // A run of one glyph or fewer cannot be split, so the piece returns itself
			  // unchanged.
			  IsSplittedElement = false;
			  return this;
			}
		  }
		}

		return null;
	  }

	  internal override void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y)
	  {
		// Pushes this piece's position, span, spacing, width, font and leading into the inner
		// element before drawing.
		element.X = X;
		element.AlignX = AlignX;
		element.BoundX = BoundX;
		element.LetterSpace = LetterSpace;
		element.WordSpace = WordSpace;
		element.StartIndex = StartIndex;
		element.Length = Length;
		element.Width = Width;
		element.TextFont = textFont;
		element.LineLeading = lineLeading;
		element.Draw2(writer, x, y);
		// Clearing AlignX after the draw keeps an alignment offset from carrying over to the next
		// draw.
		AlignX = Units.Length2.Zero;
	  }

	  internal override void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parent)
	  {
	  }

	  internal override void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parent, bool flag, float amount)
	  {
		// Forwards the same fields as Draw2, except the font, then renders through the inner
		// element.
		element.X = X;
		element.AlignX = AlignX;
		element.BoundX = BoundX;
		element.LetterSpace = LetterSpace;
		element.WordSpace = WordSpace;
		element.StartIndex = StartIndex;
		element.Length = Length;
		element.Width = Width;
		element.LineLeading = lineLeading;
		element.Render(writer, x, y, parent, flag, amount);
		AlignX = Units.Length2.Zero;
	  }

	  internal override LayoutElement Clone()
	  {
		// Steps the stored run index back by one when it is above 0, e.g. 2 becomes 1 and 0 stays
		// 0, and rebuilds from the inner element with keepSourceRuns so this piece keeps its runs.
		int index = scriptIndex > 0 ? scriptIndex - 1 : scriptIndex;
		return new TextSplitElement(element, startAfterSource, index, scriptStartIndex, true);
	  }

	  private int scriptIndex;
	  private int scriptStartIndex;
	  /// <summary>
	  /// The second constructor leaves this false.
	  /// </summary>
	  private bool startAfterSource;

	  /// <summary>
	  /// Font taken from the source; Split reads its metrics, and Draw2 passes it to the inner
	  /// element.
	  /// </summary>
	  private FontSet textFont;
	}
}
