/*
 * Lays out and draws one run of HTML text that covers a slice of a character array. The
 * constructor records the slice, its leading and trailing spaces and any %%…%% page-number
 * markers. Measuring shapes the text once into per-script glyph runs (EncodeText, EncodeRun,
 * AddGlyphs), then sums word widths per run. Split uses those widths and the font metrics to place
 * the text, or asks TextLayoutHelper for a line break. The draw methods write each run in its own
 * font at a growing x. Page-number markers are measured as "0" and reshaped at draw time with real
 * numbers: text, startIndex and Length are swapped out for this and restored afterwards.
 */
using App.Html.Styling;
using App.Tables;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using ImageCodecs;
using OpenTypeLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TextLayout;
using TextShaping;
using GlyphBuffer = OpenTypeLayout.GlyphBuffer;
using Units;
using StructureElement = Graphics.BelleTor.StructureElement;

namespace Layout;

internal class HtmlTextElement : LayoutElement
{
	/// <summary>
	/// Source characters. The element covers text[startIndex .. startIndex + Length).
	/// ApplyTextTransform writes into this array in place, and ExpandTabs replaces it with a new
	/// array.
	/// </summary>
	private char[] text;

	/// <summary>
	/// Start of the slice as given to the constructor. It stays fixed when startIndex moves past a
	/// trimmed space, and page-number substitution rebuilds the text from here.
	/// </summary>
	private int originalStart;

	/// <summary>
	/// Slice length as given to the constructor. Page-number substitution copies text up to
	/// originalStart + originalLength.
	/// </summary>
	private int originalLength;

	private int startIndex;

	private TextStyle styles = new TextStyle();

	private FontSet textFont = FontSet.TimesRoman;

	/// <summary>
	/// Default leading of textFont at the current size, set in Split. Tagged drawing passes it as
	/// the leading attribute, or passes lineLeading when it is zero.
	/// </summary>
	private float defaultLeading;

	private Length2 lineLeading = Length2.Zero;

	/// <summary>
	/// Baseline offset set in Split. The overline and line-through positions are derived from it.
	/// </summary>
	private float baseline;

	/// <summary>
	/// Cached float font size. It is refreshed from FontSize by measuring, Split and each draw
	/// method before use.
	/// </summary>
	private float fontSize;

	private bool isPreText;

	private StyleContext styleSheet;

	private GlyphBuffer[] glyphInformationList = new GlyphBuffer[2];

	private bool isSplit;

	private bool isBaseTextElement = true;

	private bool isFormText;

	private int glyphStartIndex;

	private bool breakingCharacterNeedToConsider;

	/// <summary>
	/// Set by EncodeText so that shaping runs once. The page-number draw paths clear it to force a
	/// reshape of the substituted text.
	/// </summary>
	private bool isEncoded;

	/// <summary>
	/// When set, GetFallbackFont returns the entity font for every script.
	/// </summary>
	private bool hasDejaVuFontEntity;

	/// <summary>
	/// Glyph count of the last word seen by the measuring loop. GetContinuation removes this many
	/// glyphs from a run.
	/// </summary>
	private int lastWordLength;

	/// <summary>
	/// Stays null unless the constructor found marker pairs. When non-null, measuring and drawing
	/// go through the substitution path.
	/// </summary>
	private List<TextSegmentInfo> pageNumberSegments;

	/// <summary>
	/// Shaped output: one entry per script run, each with its glyph buffer, font, start index,
	/// length and measured width.
	/// </summary>
	private GlyphRunBuffer contentGlyphs;

	internal override StyleBase Styles
	{
		get
		{
			return styles;
		}
		set
		{
			// The relative weight (bolder, lighter) is resolved before the font lookup because
			// GetFont selects by weight. ParentLayoutElement and styleSheet must already be set;
			// Clone's initializer sets them first.
			styles = (TextStyle)value;
			ResolveRelativeFontWeight(ref styles);
			textFont = styleSheet.FontList.GetFont(styles, styleSheet);
		}
	}

	internal bool IsPreText
	{
		get
		{
			return isPreText;
		}
		set
		{
			isPreText = value;
		}
	}

	internal char[] Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	internal int OriginalLength
	{
		get
		{
			// Returns the end index of the original slice, not its length. For example, start 5
			// and length 3 give 8. The setter stores the plain length.
			return originalStart + originalLength;
		}
		set
		{
			originalLength = value;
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

	internal Length2 Baseline
	{
		set
		{
			baseline = (float)value;
		}
	}

	internal FontSet TextFont
	{
		get
		{
			return textFont;
		}
		set
		{
			textFont = value;
			// A font that is not an OpenType font object is replaced by the style sheet's default
			// font unless the parent has that one layout Id.
			if (ParentLayoutElement.Id != 445520207 && textFont != null && !textFont.Font.IsOpentypeFontObject)
			{
				textFont = styleSheet.FontList.DefaultFont;
			}
		}
	}

	internal bool IsBaseTextElement
	{
		set
		{
			isBaseTextElement = value;
		}
	}

	internal Length2 FontSize
	{
		get
		{
			Length2 result = styles.Font.FontSize;
			// A zero size on a default-size style becomes 12. The value is written back to the
			// style, so later reads return 12 directly.
			if (result == Length2.Zero && styles.Font.IsDefaultFontSize)
			{
				styles.Font.FontSize = 12f;
				result = 12f;
			}
			return result;
		}
	}

	internal bool IsFormText
	{
		get
		{
			return isFormText;
		}
		set
		{
			isFormText = value;
		}
	}

	internal StyleContext StyleSheet
	{
		get
		{
			return styleSheet;
		}
		set
		{
			styleSheet = value;
		}
	}

	internal GlyphBuffer[] GlyphInformationList
	{
		get
		{
			return glyphInformationList;
		}
		set
		{
			glyphInformationList = value;
		}
	}

	internal int GlyphStartIndex
	{
		get
		{
			return glyphStartIndex;
		}
		set
		{
			glyphStartIndex = value;
		}
	}

	internal GlyphRunBuffer HtmlContentGlyphInformation
	{
		get
		{
			return contentGlyphs;
		}
		set
		{
			contentGlyphs = value;
		}
	}

	internal override int Id => 100;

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

	internal bool HasDejaVuFontEntity
	{
		set
		{
			hasDejaVuFontEntity = value;
		}
	}

	internal int LastWordLength => lastWordLength;

	internal HtmlTextElement()
	{
	}

	/// <summary>
	/// Builds an element over chars[start .. start + length). chars[start] must be a valid index,
	/// because the first character is tested for a space.
	/// </summary>
	internal HtmlTextElement(char[] chars, int start, int length, StyleContext context)
	{
		styleSheet = context;
		text = chars;
		// Both the moving start and the fixed original start begin at the same index.
		startIndex = (originalStart = start);
		Length = (originalLength = length);
		if (chars[start] == ' ')
		{
			StartWithSpace = true;
		}
		// A one-character array counts as ending with a space. Otherwise the character just after
		// the slice decides: a space, '\n' or '\r'.
		if (length == 1 && chars.Length == 1)
		{
			EndWithSpace = true;
		}
		else if (start + length < chars.Length && (chars[start + length] == ' ' || chars[start + length] == '\n' || chars[start + length] == '\r'))
		{
			EndWithSpace = true;
		}
		// Marker scanning happens only when the style context reports page-numbering text.
		if (!context.HasPageNumberingText)
		{
			return;
		}
		int markerStart = -1;
		int markerLength = 0;
		// Each "%%" either opens a marker or closes the open one. For slice "a%%x%%b" at 0: the
		// pair at 1 opens it and i skips to 3; the pair at 4 closes it with length 4 - 1 + 2 = 5,
		// covering indexes 1..5. An opening pair with no closing pair adds nothing.
		for (int i = originalStart; i < originalStart + originalLength; i++)
		{
			if (chars[i] == '%' && i + 1 < chars.Length && chars[i + 1] == '%')
			{
				if (markerStart < 0)
				{
					markerStart = i;
					i++;
					continue;
				}
				markerLength = i - markerStart + 2;
				AddPageNumberSegment(markerStart, markerLength);
				i++;
				markerStart = -1;
			}
		}
	}

	/// <summary>
	/// Copies the whole marker, including both "%%" pairs, into a PlaceholderText. It records the
	/// marker's position in the full array rather than in the slice.
	/// </summary>
	private void AddPageNumberSegment(int start, int length)
	{
		if (pageNumberSegments == null)
		{
			pageNumberSegments = new List<TextSegmentInfo>();
		}
		char[] array = new char[length];
		Array.Copy(text, start, array, 0, array.Length);
		PlaceholderText textSegment = new PlaceholderText(array, 0, ' ');
		TextSegmentInfo item = new TextSegmentInfo
		{
			StartIndexInHtmlText = start,
			Length = length,
			TextSegment = textSegment
		};
		pageNumberSegments.Add(item);
	}

	/// <summary>
	/// Draws one stroke per decoration kind across the element's Width. y is reset after each kind,
	/// so offsets never add up. With fontSize 10 the line width is 0.5, an underline is drawn at y
	/// + 2, and a line-through at y - (baseline + 1).
	/// </summary>
	private void DrawTextDecoration(ContentWriter writer, float x, float y)
	{
		float originalY = y;
		bool isDecorated = false;
		for (int i = 0; i < styles.TextDecoration.Length; i++)
		{
			switch (styles.TextDecoration[i])
			{
			case TextDecorationKind.Underline:
				y += fontSize * 0.2f;
				isDecorated = true;
				break;
			case TextDecorationKind.Overline:
				y -= baseline / 2.5f;
				y += fontSize * 0.1f;
				isDecorated = true;
				break;
			case TextDecorationKind.LineThrough:
				y -= baseline + fontSize * 0.1f;
				isDecorated = true;
				break;
			}
			if (isDecorated)
			{
				writer.SetGraphicsMode();
				writer.SetLineWidth(fontSize * 0.05f);
				writer.SetLineCap(LineCapStyle.Butt);
				writer.SetStrokeColor(styles.TextColor);
				writer.Write_m_(x, y);
				writer.Write_l_(x + (float)Width, y);
				writer.Write_S();
			}
			y = originalY;
			isDecorated = false;
		}
	}

	/// <summary>
	/// Same offsets as DrawTextDecoration. Each line is drawn inside its own artifact
	/// marked-content sequence, after closing the caller's open sequence. isTagged is left false so
	/// the caller does not close it again.
	/// </summary>
	private void DrawTaggedTextDecoration(ContentWriter writer, float x, float y, StructureElement element, ref bool isTagged, float textRise)
	{
		float originalY = y;
		bool isDecorated = false;
		for (int i = 0; i < styles.TextDecoration.Length; i++)
		{
			switch (styles.TextDecoration[i])
			{
			case TextDecorationKind.Underline:
				y += fontSize * 0.2f;
				isDecorated = true;
				break;
			case TextDecorationKind.Overline:
				y -= baseline / 2.5f;
				y += fontSize * 0.1f;
				isDecorated = true;
				break;
			case TextDecorationKind.LineThrough:
				y -= baseline + fontSize * 0.1f;
				isDecorated = true;
				break;
			}
			// The text rise is applied to the structure element even when this entry is not a
			// decoration kind, as long as the rise is non-zero.
			if (isDecorated || textRise != 0f)
			{
				element.ApplyTextRise(styles.TextDecoration[i], textRise);
			}
			if (isDecorated)
			{
				PdfDocumentHelper.EndMarkedContent(writer);
				writer.SetGraphicsMode();
				isTagged = false;
				ArtifactElement.BeginMarkedContent(writer);
				writer.SetGraphicsMode();
				writer.SetLineWidth(fontSize * 0.05f);
				writer.SetLineCap(LineCapStyle.Butt);
				writer.SetStrokeColor(styles.TextColor);
				writer.Write_m_(x, y);
				writer.Write_l_(x + (float)Width, y);
				writer.Write_S();
				PdfDocumentHelper.EndMarkedContent(writer);
				isTagged = false;
			}
			y = originalY;
			isDecorated = false;
		}
	}

	/// <summary>
	/// Changes case in place over the current slice. Capitalize upper-cases the slice's first
	/// character and each character after a space, so "ab cd" becomes "Ab Cd". Uppercase and
	/// Lowercase change every non-space character.
	/// </summary>
	private void ApplyTextTransform()
	{
		int i = startIndex;
		for (int end = startIndex + Length; i < end; i++)
		{
			if (text[i] == ' ')
			{
				if (i + 1 < end && styles.TextTransform == TextTransformKind.Capitalize && text[i + 1] != ' ')
				{
					text[i + 1] = char.ToUpper(text[i + 1]);
				}
				continue;
			}
			switch (styles.TextTransform)
			{
			case TextTransformKind.Uppercase:
				text[i] = char.ToUpper(text[i]);
				break;
			case TextTransformKind.Lowercase:
				text[i] = char.ToLower(text[i]);
				break;
			case TextTransformKind.Capitalize:
				if (i == startIndex)
				{
					text[i] = char.ToUpper(text[i]);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Replaces each tab in the slice with spaces up to the next multiple-of-8 column, counting
	/// from startIndex and from just after the previous tab. It returns the adjusted length.
	/// Example: "ab\tc" has the tab at column 2, giving 6 spaces; the text becomes "ab" plus 6
	/// spaces plus "c", and length grows by 5.
	/// </summary>
	private int ExpandTabs(int length)
	{
		int tabPosition = 0;
		int padding = 0;
		int column = 0;
		int position = startIndex;
		int end = startIndex + Length;
		while (position < end)
		{
			if (text[position] == '\t')
			{
				tabPosition = position;
				// Column 8 gives 8 - 0 = 8 spaces; column 10 gives 8 - 2 = 6.
				if (column < 8)
				{
					padding = 8 - column;
				}
				else
				{
					padding = column % 8;
					padding = 8 - padding;
				}
				// The head is the whole array before the tab, including characters ahead of
				// startIndex, followed by the padding. The tail is everything after the tab. Both
				// are joined into a new array.
				char[] head = new char[position + padding];
				Array.Copy(text, head, tabPosition);
				while (tabPosition < head.Length)
				{
					head[tabPosition] = ' ';
					tabPosition++;
				}
				length += padding - 1;
				end += padding - 1;
				int tailLength = text.Length - position;
				char[] tail = new char[tailLength - 1];
				int tailStart = position + 1;
				Array.Copy(text, tailStart, tail, 0, tailLength - 1);
				text = new char[head.Length + tail.Length];
				Array.Copy(head, 0, text, 0, head.Length);
				Array.Copy(tail, 0, text, head.Length, tail.Length);
				column = 0;
				// Scanning resumes just past the inserted spaces, and the column restarts at 0
				// there.
				position = tabPosition;
			}
			else
			{
				position++;
				column++;
			}
		}
		return length;
	}

	/// <summary>
	/// Picks a font for a script run. Unknown scripts are treated as Latin. A registry list with
	/// more than one family gives the first family. A list with a single name, or a null list,
	/// gives the style sheet default. A script with no registry entry returns null, and EncodeText
	/// then keeps textFont.
	/// </summary>
	private FontSet GetFallbackFont(ScriptTag script)
	{
		List<string> familyNames = null;
		if (script == ScriptTag.Unknown)
		{
			script = ScriptTag.Latin;
		}
		if (hasDejaVuFontEntity)
		{
			return styleSheet.FontList.DefaultEntityFont;
		}
		if (!FontRegistry.scriptFallbacks.ContainsKey(script))
		{
			return null;
		}
		familyNames = FontRegistry.scriptFallbacks[script];
		if (familyNames != null && familyNames.Count > 1)
		{
			string fontFamilyName = familyNames[0];
			return styleSheet.FontList.GetFont(fontFamilyName, styles, styleSheet);
		}
		return styleSheet.FontList.DefaultFont;
	}

	/// <summary>
	/// Arranging an element is just measuring it, and the result is cached.
	/// </summary>
	internal override void Arrange()
	{
		GetMaxNonBreakableContentWidth();
	}

	/// <summary>
	/// Measures every run and caches the widest word. The work is skipped while the cached value is
	/// non-zero, so text whose widest word is zero is measured again on each call. It also sets
	/// MaximumContentWidth, FirstWordWidth, LastWordWidth and WordCount, and stores each run's
	/// width with SetContentWidth.
	/// </summary>
	internal override Length2 GetMaxNonBreakableContentWidth()
	{
		if (MaxNonBreakableContentWidth == Length2.Zero)
		{
			float wordSpace = (float)styles.WordSpace.Value;
			float letterSpace = (float)styles.LetterSpace.Value;
			Length2 maxWordWidth = Length2.Zero;
			int glyphCode = 0;
			float glyphWidth = 0f;
			float wordWidth = 0f;
			float spaceWidth = 0f;
			float scriptWidth = 0f;
			float totalWidth = 0f;
			fontSize = (float)FontSize;
			int wordCount = 0;
			if (isBaseTextElement)
			{
				if (pageNumberSegments == null)
				{
					EncodeText();
				}
				else
				{
					// For measuring, each page-number marker is replaced by a single '0'. Slice
					// "a%%x%%b" is shaped as "a0b". The original text, start and length are
					// restored afterwards, but the shaped glyphs are those of the substituted
					// text.
					StringBuilder stringBuilder = new StringBuilder();
					int segmentEnd = originalStart;
					for (int i = 0; i < pageNumberSegments.Count; i++)
					{
						stringBuilder.Append(text, segmentEnd, pageNumberSegments[i].StartIndexInHtmlText - segmentEnd);
						stringBuilder.Append('0');
						segmentEnd = pageNumberSegments[i].StartIndexInHtmlText + pageNumberSegments[i].Length;
						if (i + 1 == pageNumberSegments.Count)
						{
							stringBuilder.Append(text, segmentEnd, originalStart + originalLength - segmentEnd);
						}
					}
					char[] savedText = text;
					int savedStart = startIndex;
					int savedLength = Length;
					text = stringBuilder.ToString().ToCharArray();
					startIndex = 0;
					Length = text.Length;
					EncodeText();
					text = savedText;
					startIndex = savedStart;
					Length = savedLength;
				}
			}
			int wordStart = startIndex;
			int wordGlyphCount = 0;
			int glyphPosition = 0;
			int glyphIndex = 0;
			GlyphBuffer glyphs = null;
			FontSet font = null;
			float lastWordWidth = 0f;
			for (int j = 0; j < contentGlyphs.GlypInformationList.Length; j++)
			{
				glyphs = contentGlyphs.GlypInformationList[j];
				if (glyphs == null)
				{
					continue;
				}
				font = contentGlyphs.FontList[j];
				glyphIndex = contentGlyphs.ScriptStartIndexs[j];
				// Split continuations start at the run's recorded start index and fall back to 0
				// when it lies past the end of the buffer.
				if (!isBaseTextElement)
				{
					glyphStartIndex = glyphIndex;
					glyphIndex = ((glyphIndex < glyphs.Length) ? glyphIndex : 0);
					glyphPosition = glyphIndex;
				}
				// Advances are summed in font units and scaled by fontSize / 1000 when a word
				// ends. For example, two glyphs of 500 at size 12 make 1000 * 12 / 1000 = 12.
				// letterSpace is added once per non-space glyph. The do-while reads one glyph even
				// before checking the buffer length.
				do
				{
					glyphCode = glyphs.GetTableValue(glyphs[glyphIndex].CodePoint);
					// A breaking character as the first glyph of the element, or as the last glyph
					// of a run, marks where a line break may occur.
					if (glyphIndex == 0 && totalWidth == 0f && TextLayoutHelper.IsBreakingCharacter(glyphCode))
					{
						LineBreakingContentIndex = glyphIndex;
					}
					if (glyphIndex == glyphs.Length - 1 && TextLayoutHelper.IsBreakingCharacter(glyphCode))
					{
						LineBreakingContentIndex = glyphIndex;
					}
					if (glyphCode != 32)
					{
						if (glyphPosition - glyphStartIndex > 0 && glyphPosition < glyphs.Length)
						{
							glyphWidth += font.Font.GetGlyphAdvance(glyphs[glyphIndex]) + glyphs[glyphIndex].x_offset;
						}
						else
						{
							glyphWidth = font.Font.GetGlyphAdvance(glyphs[glyphIndex]);
						}
						wordWidth += letterSpace;
						wordGlyphCount++;
					}
					else
					{
						// A space (glyph code 32) ends a word. The word's width plus the space's
						// width, wordSpace and letterSpace are added to both the element total and
						// this run's total.
						glyphWidth = glyphWidth * fontSize / 1000f;
						wordWidth += glyphWidth;
						spaceWidth = font.Font.GetGlyphAdvance(glyphs[glyphIndex]) * fontSize / 1000f;
						if (wordStart == startIndex)
						{
							FirstWordWidth = wordWidth;
							lastWordWidth = wordWidth;
						}
						else
						{
							lastWordWidth = wordWidth;
							lastWordLength = wordGlyphCount;
						}
						if (maxWordWidth < wordWidth)
						{
							maxWordWidth = wordWidth;
							// Records the glyph count of the widest word so far, which the line
							// breaker can read as NonBreakableElementLength.
							NonBreakableElementLength = wordGlyphCount;
							if (wordGlyphCount + 1 < glyphs.Length)
							{
								EndWithSpace = true;
							}
						}
						wordCount++;
						wordStart += glyphPosition + 1;
						totalWidth += wordWidth + spaceWidth;
						totalWidth += wordSpace + letterSpace;
						scriptWidth += wordWidth + spaceWidth + wordSpace + letterSpace;
						glyphWidth = 0f;
						wordWidth = 0f;
						wordGlyphCount = 0;
					}
					glyphPosition++;
					glyphIndex++;
				}
				while (glyphIndex < glyphs.Length);
				// A word still open when the run ends has no trailing space. Only its own width is
				// added, and EndWithSpace is cleared.
				if (glyphWidth > 0f)
				{
					glyphWidth = glyphWidth * fontSize / 1000f;
					wordWidth += glyphWidth;
					totalWidth += wordWidth;
					scriptWidth += wordWidth;
					if (wordStart == startIndex)
					{
						FirstWordWidth = wordWidth;
						lastWordWidth = wordWidth;
					}
					else
					{
						lastWordWidth = wordWidth;
						lastWordLength = wordGlyphCount;
					}
					if (maxWordWidth < wordWidth)
					{
						maxWordWidth = wordWidth;
						NonBreakableElementLength = glyphPosition;
					}
					EndWithSpace = false;
					wordCount++;
				}
				// These totals are written once per run, so after the loop they describe the last
				// run. The per-run counters are reset before the next run.
				LastWordWidth = lastWordWidth;
				WordCount = wordCount;
				glyphPosition = 0;
				contentGlyphs.SetContentWidth(scriptWidth, j);
				scriptWidth = 0f;
				glyphIndex = 0;
				wordWidth = 0f;
				lastWordWidth = 0f;
				wordCount = 0;
			}
			MaximumContentWidth = totalWidth;
			MaxNonBreakableContentWidth = maxWordWidth;
		}
		return MaxNonBreakableContentWidth;
	}

	internal override LayoutElement Split(Length2 availableWidth, Length2 availableHeight)
	{
		// Spacing is copied to base-class properties because the draw methods read WordSpace and
		// LetterSpace, not the style.
		float wordSpace = (float)styles.WordSpace.Value;
		float letterSpace = (float)styles.LetterSpace.Value;
		LetterSpace = letterSpace;
		WordSpace = wordSpace;
		fontSize = (float)FontSize;
		if (fontSize == 0f)
		{
			fontSize = 12f;
		}
		defaultLeading = textFont.Font.GetDefaultLeading(fontSize);
		DefaultLineHeight = defaultLeading;
		Length2? lineHeight = styles.LineHeight.LineHeight;
		bool split = false;
		// A leading space is dropped when this is the first element of a parent that is itself
		// first, unless the text is preformatted or a single character.
		if (startIndex < text.Length && text[startIndex] == ' ' && ParentElementIndex == 1 && Index == 1 && !isPreText && Length > 1)
		{
			startIndex++;
			Length--;
		}
		// For right alignment or a float, a trailing space is dropped so the measured width
		// excludes it.
		if (styles.TextAlign == TextAlignKind.Right || IsFloatEnable)
		{
			if (startIndex < Length && text.Length > startIndex + Length && text[startIndex + Length - 1] == ' ' && !isPreText)
			{
				Length--;
			}
		}
		if (contentGlyphs == null)
		{
			EncodeText();
		}
		// A parent line height of exactly 0 is replaced by 1 before the height is computed.
		if (ParentLineHeight.HasValue && ParentLineHeight == (Length2)0f)
		{
			ParentLineHeight = 1f;
		}
		// With no explicit line height, a size below 11 and a parent whose Id is not in
		// IsSpecialLayoutId, the leading and baseline are recomputed from DefaultLineHeight. Other
		// cases use defaultLeading.
		if (!lineHeight.HasValue && fontSize < 11f && !IsSpecialLayoutId(ParentLayoutElement.Id))
		{
			DefaultLineHeight = textFont.Font.GetDefaultLeading(fontSize);
			baseline = textFont.Font.GetBaseLine(fontSize, (float)DefaultLineHeight);
			Height = TextLayoutHelper.ComputeLineHeight(textFont.Font, fontSize, ParentLineHeight, styles.LineHeight.LineHeightMetricType);
		}
		else
		{
			baseline = textFont.Font.GetBaseLine(fontSize, defaultLeading);
			Height = TextLayoutHelper.ComputeLineHeight(textFont.Font, (float)FontSize, ParentLineHeight, styles.LineHeight.LineHeightMetricType);
		}
		Length2 contentWidth = Length2.Zero;
		// The cached content width is reused. Otherwise Arrange measures the text first.
		if (MaximumContentWidth != Length2.Zero)
		{
			contentWidth = MaximumContentWidth;
		}
		else
		{
			Arrange();
			contentWidth = MaximumContentWidth;
		}
		// Form text is not broken by width. LayoutFormText only sets metrics and checks the box.
		if (IsFormText)
		{
			return LayoutFormText(availableWidth, availableHeight, lineHeight);
		}
		if (!isSplit)
		{
			AssignedAdjustableLineHeight = Height;
			MaxFontSize = FontSize;
			Ascender = textFont.Font.GetAscender(fontSize);
			Descender = -textFont.Font.GetDescender(fontSize);
			ParentLayoutElement.Ascender = Ascender;
			ParentLayoutElement.Descender = Descender;
			MaxAscender = Ascender;
			MaxDescender = Descender;
			LineGap = textFont.Font.GetLineGap(fontSize);
			// A sub or sup (or text styled vertical-align: sub or super) takes the font's offset,
			// scaled by the line box's largest font so far, or by its own font before it has any.
			LayoutElement lineBox = ParentLayoutElement.ParentLayoutElement;
			// Falls back to the line box's own style size while its MaxFontSize is still zero.
			float lineFontSize = (float)(lineBox.MaxFontSize > Length2.Zero ? lineBox.MaxFontSize : ((TextStyle)lineBox.Styles).Font.FontSize);
			if (SuperScriptEnable || styles.VerticalAlign == VerticalAlignKind.Super)
			{
				// The superscript offset scales by this element's own size for the element itself
				// and by the line size for its parent. With an offset of 350 units, size 8 and
				// line size 12, these are 2.8 and 4.2. The subscript offsets use the line size for
				// both values.
				ParentLayoutElement.SuperscriptCharYPosition = textFont.Font.SuperscriptCharYPosition * fontSize / 1000f;
				ParentLayoutElement.SuperscriptCharYPositionForParent = textFont.Font.SuperscriptCharYPosition * lineFontSize / 1000f;
			}
			else if (SubScriptEnable || styles.VerticalAlign == VerticalAlignKind.Sub)
			{
				ParentLayoutElement.SubscriptCharYPosition = textFont.Font.SubscriptCharYPosition * lineFontSize / 1000f;
				ParentLayoutElement.SubscriptCharYPositionForParent = textFont.Font.SubscriptCharYPosition * lineFontSize / 1000f;
			}
			if (ParentLineHeight.HasValue)
			{
				// A numeric line height multiplies the font size, so 1.5 at size 12 gives 18.
				// Other kinds use the length as given. Without a parent line height, the actual
				// height is ascender plus descender plus line gap.
				if (styles.LineHeight.LineHeightMetricType != ResultCode.Number)
				{
					styles.LineHeight.ActualLineHeight = lineHeight;
				}
				else
				{
					styles.LineHeight.ActualLineHeight = fontSize * (float)lineHeight.Value;
				}
			}
			else
			{
				styles.LineHeight.ActualLineHeight = MaxAscender + MaxDescender + LineGap;
			}
			if (!isPreText)
			{
				Length2 scriptWidth = Length2.Zero;
				Length2 usedWidth = Length2.Zero;
				// A tolerance of 0.001 lets content exactly as wide as the space still count as
				// fitting.
				if (contentWidth > availableWidth - (Length2)0.001 && Height <= availableHeight)
				{
					for (int i = 0; i < contentGlyphs.GlypInformationList.Length; i++)
					{
						if (contentGlyphs.GlypInformationList[i] != null)
						{
							scriptWidth = contentGlyphs.ContentWidth[i];
							if (scriptWidth > availableWidth - (Length2)0.001 && Height <= availableHeight)
							{
								// The first run that overflows the remaining width is handed to
								// FindLineBreak with its run index. A non-null result is the
								// continuation for the next line. A null result means nothing is
								// carried over, and under ForcedOverflow this element keeps its
								// full width.
								LayoutElement continuation = TextLayoutHelper.FindLineBreak(this, null, availableWidth, isPreText, ref split, i);
								if (continuation != null)
								{
									IsSplittedElement = split;
									return continuation;
								}
								IsSplittedElement = split;
								if (ForcedOverflow)
								{
									Width = contentWidth;
								}
								return null;
							}
							if (Height > availableHeight)
							{
								IsHeightFit = false;
								ParentLayoutElement.IsHeightFit = false;
								IsSplittedElement = split;
								return this;
							}
						}
						// Runs that fit consume width, so each later run is tested against what
						// remains.
						usedWidth = usedWidth + scriptWidth;
						availableWidth = availableWidth - scriptWidth;
					}
					Width = usedWidth;
				}
				else
				{
					// Even when everything fits, this flag makes the line breaker run on the final
					// run entry.
					if (breakingCharacterNeedToConsider)
					{
						for (int j = 0; j < contentGlyphs.GlypInformationList.Length; j++)
						{
							if (contentGlyphs.GlypInformationList[j] == null)
							{
								continue;
							}
							scriptWidth = contentGlyphs.ContentWidth[j];
							if (j == contentGlyphs.ContentWidth.Length - 1)
							{
								LayoutElement continuation = TextLayoutHelper.FindLineBreak(this, null, availableWidth, isPreText, ref split, j);
								if (continuation != null)
								{
									IsSplittedElement = split;
									return continuation;
								}
								IsSplittedElement = split;
								return null;
							}
						}
					}
					// When the text does not fit the height, this element and its parent are both
					// marked as not fitting, and the element itself is returned so that it moves
					// on whole.
					if (Height > availableHeight)
					{
						IsHeightFit = false;
						ParentLayoutElement.IsHeightFit = false;
						IsSplittedElement = split;
						return this;
					}
					Width = contentWidth;
				}
			}
			else
			{
				// Preformatted text is never broken by width. Only its height is checked.
				if (Height > availableHeight)
				{
					IsHeightFit = false;
					ParentLayoutElement.IsHeightFit = false;
					IsSplittedElement = split;
					return this;
				}
				Width = contentWidth;
			}
		}
		else
		{
			Width = contentWidth;
		}
		// Null means the whole element was placed on this line.
		return null;
	}

	/// <summary>
	/// Moves the last word of the first shaped run to a new element. A run of 10 glyphs whose last
	/// word has 3 keeps 7 here, loses LastWordWidth from Width, and a TextSplitElement is built
	/// with the run index and 7. A run of one glyph is returned unsplit, and null comes back when
	/// no run exists.
	/// </summary>
	internal override LayoutElement GetContinuation()
	{
		for (int i = 0; i < contentGlyphs.GlypInformationList.Length; i++)
		{
			if (contentGlyphs.GlypInformationList[i] != null)
			{
				int scriptLength = contentGlyphs.ScriptLengths[i];
				if (scriptLength > 1)
				{
					contentGlyphs.ScriptLengths[i] = scriptLength - lastWordLength;
					Width = Width - LastWordWidth;
					TextSplitElement splitElement = new TextSplitElement(this, true, i, scriptLength - lastWordLength);
					IsSplittedElement = true;
					return splitElement;
				}
				IsSplittedElement = false;
				return this;
			}
		}
		return null;
	}

	/// <summary>
	/// Shapes the current slice once. It applies the text transform, trims edge spaces and expands
	/// tabs before shaping, so the glyphs reflect the edited text.
	/// </summary>
	private void EncodeText()
	{
		if (isEncoded)
		{
			return;
		}
		isEncoded = true;
		if (styles.TextTransform != 0)
		{
			ApplyTextTransform();
		}
		// Unlike the trim in Split, a leading space is also dropped when the previous element
		// already ended with a space.
		if (startIndex < text.Length && text[startIndex] == ' ' && (((ParentLayoutElement.Index == 1 && Index == 1) || PreviousElementEndWithSpace) && !isPreText && Length > 1))
		{
			startIndex++;
			Length--;
		}
		if ((styles.TextAlign == TextAlignKind.Right || IsFloatEnable) && startIndex < text.Length && text[startIndex + Length - 1] == ' ' && !isPreText)
		{
			Length--;
		}
		Length = ExpandTabs(Length);
		// A style naming a font shapes the whole slice with textFont as a single run. Only the
		// default font name is split by script with fallback fonts.
		if (!styles.Font.IsDefaultFontName)
		{
			GlyphBuffer glyphs = textFont.Font.Encoder.ShapeText(text, startIndex, Length, true, null);
			AddGlyphs(glyphs, textFont);
			return;
		}
		int position = startIndex;
		int remaining = Length;
		int nextPosition;
		for (; position < startIndex + Length; position = nextPosition)
		{
			KeyValuePair<ScriptTag, BidiRun> keyValuePair = ScriptRanges.FindScriptRange(text[position]);
			FontSet font = null;
			// A fallback font is used unless textFont asks to keep its own selection or no
			// fallback exists for the script.
			font = ((textFont.IsNeedToConsiderFontSelectingEventFont || (font = GetFallbackFont(keyValuePair.Key)) == null) ? textFont : font);
			nextPosition = 0;
			EncodeRun(font, position, remaining, ref nextPosition);
			// Stops when shaping made no progress, which would otherwise loop forever on the same
			// position.
			if (nextPosition <= position)
			{
				break;
			}
			remaining -= nextPosition - position;
		}
	}

	/// <summary>
	/// Shapes the first run starting at start. The shaper sets end to where that run stopped, and
	/// the glyphs are appended with the font that shaped them.
	/// </summary>
	private void EncodeRun(FontSet font, int start, int length, ref int end)
	{
		GlyphBuffer glyphs = font.Font.Encoder.ShapeFirstRun(text, start, length, ref end);
		AddGlyphs(glyphs, font);
	}

	/// <summary>
	/// The first call creates the run buffer and later calls append to it, keeping runs in text
	/// order.
	/// </summary>
	private void AddGlyphs(GlyphBuffer glyphs, FontSet font)
	{
		if (contentGlyphs == null)
		{
			contentGlyphs = new GlyphRunBuffer(glyphs, font);
		}
		else
		{
			contentGlyphs.Add(glyphs, font);
		}
		if (glyphs.RightToLeftGlyphInformation == null || glyphs.RightToLeftGlyphInformation.Count <= 0)
		{
			return;
		}
		// Each right-to-left range is reversed in place, with End inclusive. Start 2 and End 5
		// reverse 4 glyphs.
		foreach (BidiRun item in glyphs.RightToLeftGlyphInformation)
		{
			glyphs.ReverseRange(item.Start, item.End - item.Start + 1);
		}
	}

	/// <summary>
	/// Sets the same font metrics and actual line height as Split, then decides fit from box sizes
	/// rather than from glyph widths.
	/// </summary>
	internal LayoutElement LayoutFormText(Length2 availableWidth, Length2 availableHeight, Length2? lineHeight)
	{
		AssignedAdjustableLineHeight = Height;
		MaxFontSize = FontSize;
		Ascender = textFont.Font.GetAscender(fontSize);
		Descender = -textFont.Font.GetDescender(fontSize);
		ParentLayoutElement.Ascender = Ascender;
		ParentLayoutElement.Descender = Descender;
		MaxAscender = Ascender;
		MaxDescender = Descender;
		LineGap = textFont.Font.GetLineGap(fontSize);
		if (ParentLineHeight.HasValue)
		{
			if (styles.LineHeight.LineHeightMetricType != ResultCode.Number)
			{
				styles.LineHeight.ActualLineHeight = lineHeight;
			}
			else
			{
				styles.LineHeight.ActualLineHeight = fontSize * (float)lineHeight.Value;
			}
		}
		else
		{
			styles.LineHeight.ActualLineHeight = MaxAscender + MaxDescender + LineGap;
		}
		return CheckFitWithinBox(availableWidth, availableHeight);
	}

	internal Length2 LineLeading
	{
		set
		{
			lineLeading = value;
		}
	}

	/// <summary>
	/// Draws the element. When it has page-number markers, the real values for the current page are
	/// substituted and the text is reshaped first.
	/// </summary>
	internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
	{
		if (pageNumberSegments == null)
		{
			DrawText(writer, x, y);
			return;
		}
		StringBuilder stringBuilder = new StringBuilder();
		int segmentEnd = originalStart;
		for (int i = 0; i < pageNumberSegments.Count; i++)
		{
			stringBuilder.Append(text, segmentEnd, pageNumberSegments[i].StartIndexInHtmlText - segmentEnd);
			int length = 0;
			char[] value;
			// Placeholders that need section totals also get the section's page count from the
			// document writer.
			if (pageNumberSegments[i].TextSegment.UsesSectionTotals)
			{
				int sectionTotal = writer.DocumentWriter.GetSectionPageCount();
				value = pageNumberSegments[i].TextSegment.GetText(writer.DocumentWriter.CurrentSection, ref length, writer.PageNumber, writer.Document.Pages.Count, writer.SectionPageNumber, sectionTotal);
			}
			else
			{
				value = pageNumberSegments[i].TextSegment.GetText(writer.DocumentWriter.CurrentSection, ref length, writer.PageNumber, writer.Document.Pages.Count, writer.SectionPageNumber);
			}
			stringBuilder.Append(value, 0, length);
			segmentEnd = pageNumberSegments[i].StartIndexInHtmlText + pageNumberSegments[i].Length;
			if (i + 1 == pageNumberSegments.Count)
			{
				stringBuilder.Append(text, segmentEnd, originalStart + originalLength - segmentEnd);
			}
		}
		char[] savedText = text;
		int savedStart = startIndex;
		int savedLength = Length;
		text = stringBuilder.ToString().ToCharArray();
		startIndex = 0;
		Length = text.Length;
		contentGlyphs = null;
		isEncoded = false;
		EncodeText();
		// When the real number is wider than the laid-out Width, right-aligned text moves left by
		// the overflow and centered text by half of it. A Width of 20 and a measured width of 26
		// give shifts of 6 and 3.
		Length2 measuredWidth = TextLayoutHelper.MeasureTextWidth(text, startIndex, Length, (float)styles.WordSpace.Value, (float)styles.LetterSpace.Value, textFont.Font, (float)FontSize) - (Length2)0.001f;
		if (measuredWidth > Width)
		{
			switch (styles.TextAlign)
			{
			case TextAlignKind.Right:
				AlignX = AlignX - (measuredWidth - Width);
				break;
			case TextAlignKind.Center:
				AlignX = AlignX - (measuredWidth - Width) / 2;
				break;
			}
		}
		DrawText(writer, x, y);
		text = savedText;
		startIndex = savedStart;
		Length = savedLength;
	}

	/// <summary>
	/// Tagged counterpart of Draw2 with the same substitution, but without the alignment shift.
	/// </summary>
	internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement element)
	{
		if (pageNumberSegments == null)
		{
			DrawTaggedText(writer, x, y, element);
			return;
		}
		StringBuilder stringBuilder = new StringBuilder();
		int segmentEnd = originalStart;
		for (int i = 0; i < pageNumberSegments.Count; i++)
		{
			stringBuilder.Append(text, segmentEnd, pageNumberSegments[i].StartIndexInHtmlText - segmentEnd);
			int length = 0;
			char[] value;
			if (pageNumberSegments[i].TextSegment.UsesSectionTotals)
			{
				int sectionTotal = writer.DocumentWriter.GetSectionPageCount();
				value = pageNumberSegments[i].TextSegment.GetText(writer.DocumentWriter.CurrentSection, ref length, writer.PageNumber, writer.Document.Pages.Count, writer.SectionPageNumber, sectionTotal);
			}
			else
			{
				value = pageNumberSegments[i].TextSegment.GetText(writer.DocumentWriter.CurrentSection, ref length, writer.PageNumber, writer.Document.Pages.Count, writer.SectionPageNumber);
			}
			stringBuilder.Append(value, 0, length);
			segmentEnd = pageNumberSegments[i].StartIndexInHtmlText + pageNumberSegments[i].Length;
			if (i + 1 == pageNumberSegments.Count)
			{
				stringBuilder.Append(text, segmentEnd, originalStart + originalLength - segmentEnd);
			}
		}
		char[] savedText = text;
		int savedStart = startIndex;
		int savedLength = Length;
		text = stringBuilder.ToString().ToCharArray();
		startIndex = 0;
		Length = text.Length;
		contentGlyphs = null;
		isEncoded = false;
		EncodeText();
		DrawTaggedText(writer, x, y, element);
		text = savedText;
		startIndex = savedStart;
		Length = savedLength;
	}

	/// <summary>
	/// Same substitution as the other Render, for the overload that takes a marked-content flag and
	/// a text rise.
	/// </summary>
	internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement element, bool isMarkedContent, float textRise)
	{
		if (pageNumberSegments == null)
		{
			DrawTaggedText(writer, x, y, element, isMarkedContent, textRise);
			return;
		}
		StringBuilder stringBuilder = new StringBuilder();
		int segmentEnd = originalStart;
		for (int i = 0; i < pageNumberSegments.Count; i++)
		{
			stringBuilder.Append(text, segmentEnd, pageNumberSegments[i].StartIndexInHtmlText - segmentEnd);
			int length = 0;
			char[] value;
			if (pageNumberSegments[i].TextSegment.UsesSectionTotals)
			{
				int sectionTotal = writer.DocumentWriter.GetSectionPageCount();
				value = pageNumberSegments[i].TextSegment.GetText(writer.DocumentWriter.CurrentSection, ref length, writer.PageNumber, writer.Document.Pages.Count, writer.SectionPageNumber, sectionTotal);
			}
			else
			{
				value = pageNumberSegments[i].TextSegment.GetText(writer.DocumentWriter.CurrentSection, ref length, writer.PageNumber, writer.Document.Pages.Count, writer.SectionPageNumber);
			}
			stringBuilder.Append(value, 0, length);
			segmentEnd = pageNumberSegments[i].StartIndexInHtmlText + pageNumberSegments[i].Length;
			if (i + 1 == pageNumberSegments.Count)
			{
				stringBuilder.Append(text, segmentEnd, originalStart + originalLength - segmentEnd);
			}
		}
		char[] savedText = text;
		int savedStart = startIndex;
		int savedLength = Length;
		text = stringBuilder.ToString().ToCharArray();
		startIndex = 0;
		Length = text.Length;
		contentGlyphs = null;
		isEncoded = false;
		EncodeText();
		DrawTaggedText(writer, x, y, element, isMarkedContent, textRise);
		text = savedText;
		startIndex = savedStart;
		Length = savedLength;
	}

	/// <summary>
	/// Writes each shaped run at an x that advances by the run's stored width. AlignX is reset to
	/// zero afterwards, including on the early return, so an alignment shift applies to one draw
	/// only.
	/// </summary>
	private void DrawText(ContentWriter writer, Length2 x, Length2 y)
	{
		// Skips drawing when the converted y is at least 1,000,000, since 1E+08 divided by 100
		// gives that value.
		if (writer.Dimensions.GetPdfY((float)y) * 100f >= 1E+08f)
		{
			AlignX = Length2.Zero;
			return;
		}
		x = x + AlignX;
		x = x + X;
		// Floated elements do not add BoundX.
		if (!IsFloatEnable)
		{
			x = x + BoundX;
		}
		float wordSpace = (float)WordSpace;
		float letterSpace = (float)LetterSpace;
		fontSize = (float)FontSize;
		GlyphBuffer glyphs = null;
		FontSet font = null;
		int scriptStart = 0;
		int scriptLength = 0;
		for (int i = 0; i < contentGlyphs.GlypInformationList.Length; i++)
		{
			glyphs = contentGlyphs.GlypInformationList[i];
			if (glyphs == null)
			{
				continue;
			}
			font = contentGlyphs.FontList[i];
			scriptStart = contentGlyphs.ScriptStartIndexs[i];
			scriptLength = contentGlyphs.ScriptLengths[i];
			writer.SetTextMode();
			// Fonts are tracked by hash, so every run with the same hash draws with the first
			// FontSet registered under it.
			if (writer.DocumentWriter.HtmlFontResourceTracker.ContainsKey(font.FontHash))
			{
				font = writer.DocumentWriter.HtmlFontResourceTracker[font.FontHash];
			}
			else
			{
				writer.DocumentWriter.HtmlFontResourceTracker.Add(font.FontHash, font);
			}
			writer.SetFont(font.Font, fontSize);
			writer.Write_Tm((float)x, (float)y);
			writer.SetCharacterSpacing(letterSpace);
			writer.SetFillColor(styles.TextColor);
			if (scriptLength > 0)
			{
				// For OpenType fonts, each glyph is mapped through the buffer's table to a code
				// and written as a TJ array. The word-space form is used only when wordSpace is
				// non-zero. Other fonts write the glyph line directly.
				if (font.Font.FontType == FontResourceKind.OpenType)
				{
					char[] codes = new char[scriptLength];
					int codeIndex = 0;
					for (int j = scriptStart; j < scriptStart + scriptLength; j++)
					{
						codes[codeIndex++] = (char)glyphs.GetTableValue(glyphs[j].CodePoint);
					}
					writer.Write_TJ_Open();
					if (wordSpace != 0.0)
					{
						writer.Write_TJ(codes, 0, scriptLength, wordSpace, false);
					}
					else
					{
						writer.Write_TJ_Text(codes, 0, scriptLength, false);
					}
					writer.Write_TJ_Close();
				}
				else
				{
					writer.writeGlyphInfoLine(glyphs, scriptStart, scriptLength, wordSpace);
				}
				if (styles.TextDecoration.Length >= 1)
				{
					DrawTextDecoration(writer, (float)x, (float)y);
				}
			}
			x = x + (Length2)contentGlyphs.ContentWidth[i];
		}
		AlignX = Length2.Zero;
	}

	/// <summary>
	/// Like DrawText but always adds BoundX. It does not use the font tracker and draws no
	/// decorations.
	/// </summary>
	private void DrawTaggedText(ContentWriter writer, Length2 x, Length2 y, StructureElement element)
	{
		if (writer.Dimensions.GetPdfY((float)y) * 100f >= 1E+08f)
		{
			AlignX = Length2.Zero;
			return;
		}
		x = x + AlignX;
		x = x + (X + BoundX);
		float wordSpace = (float)WordSpace;
		float letterSpace = (float)LetterSpace;
		fontSize = (float)FontSize;
		GlyphBuffer glyphs = null;
		FontSet font = null;
		int scriptStart = 0;
		int scriptLength = 0;
		for (int i = 0; i < contentGlyphs.GlypInformationList.Length; i++)
		{
			glyphs = contentGlyphs.GlypInformationList[i];
			if (glyphs == null)
			{
				continue;
			}
			font = contentGlyphs.FontList[i];
			scriptStart = contentGlyphs.ScriptStartIndexs[i];
			scriptLength = contentGlyphs.ScriptLengths[i];
			writer.SetTextMode();
			writer.SetFont(font.Font, fontSize);
			writer.Write_Tm((float)x, (float)y);
			writer.SetCharacterSpacing(letterSpace);
			writer.SetFillColor(styles.TextColor);
			if (scriptLength > 0)
			{
				if (font.Font.FontType == FontResourceKind.OpenType)
				{
					char[] codes = new char[scriptLength];
					int codeIndex = 0;
					for (int j = scriptStart; j < scriptStart + scriptLength; j++)
					{
						codes[codeIndex++] = (char)glyphs.GetTableValue(glyphs[j].CodePoint);
					}
					writer.Write_TJ_Open();
					if (wordSpace != 0.0)
					{
						writer.Write_TJ(codes, 0, scriptLength, wordSpace, false);
					}
					else
					{
						writer.Write_TJ_Text(codes, 0, scriptLength, false);
					}
					writer.Write_TJ_Close();
				}
				else
				{
					writer.writeGlyphInfoLine(glyphs, scriptStart, scriptLength, wordSpace);
				}
			}
			x = x + (Length2)contentGlyphs.ContentWidth[i];
		}
		AlignX = Length2.Zero;
	}

	/// <summary>
	/// Like DrawText, but each run is wrapped in marked content. When isMarkedContent is false, the
	/// run opens a sequence for the structure element. When it is true, a sequence is opened only
	/// when there are decorations, using a Span child unless the element is already a Span. Any
	/// sequence still open after a run is closed.
	/// </summary>
	private void DrawTaggedText(ContentWriter writer, Length2 x, Length2 y, StructureElement element, bool isMarkedContent, float textRise)
	{
		if (writer.Dimensions.GetPdfY((float)y) * 100f >= 1E+08f)
		{
			AlignX = Length2.Zero;
			return;
		}
		x = x + AlignX;
		x = x + (X + BoundX);
		float wordSpace = (float)WordSpace;
		float letterSpace = (float)LetterSpace;
		fontSize = (float)FontSize;
		GlyphBuffer glyphs = null;
		StructureElement decorationElement = null;
		FontSet font = null;
		int scriptStart = 0;
		int scriptLength = 0;
		bool isTagged = false;
		for (int i = 0; i < contentGlyphs.GlypInformationList.Length; i++)
		{
			glyphs = contentGlyphs.GlypInformationList[i];
			if (glyphs == null)
			{
				continue;
			}
			font = contentGlyphs.FontList[i];
			scriptStart = contentGlyphs.ScriptStartIndexs[i];
			scriptLength = contentGlyphs.ScriptLengths[i];
			writer.SetTextMode();
			writer.SetFont(font.Font, fontSize);
			writer.Write_Tm((float)x, (float)y);
			writer.SetCharacterSpacing(letterSpace);
			writer.SetFillColor(styles.TextColor);
			if (scriptLength > 0)
			{
				if (!isMarkedContent)
				{
					writer.SetTextMode();
					// A block quotation, or a parent with that layout Id, gets a new paragraph
					// child. The replacement stays as element for later runs in the loop.
					if (element.TagType == StructureTagType.BlockQuotation || ParentLayoutElement.Id == 5629554)
					{
						StructureElement paragraphElement = new StructureElement(StructureTagType.Paragraph, true)
						{
							Parent = element
						};
						element = paragraphElement;
					}
					element.BeginMarkedContent(writer);
					// The leading attribute comes from the font's default leading, or from the
					// value set through LineLeading when that leading is zero.
					if (defaultLeading == 0f)
					{
						element.ApplyAttributes((float)lineLeading);
					}
					else
					{
						element.ApplyAttributes(defaultLeading);
					}
					isTagged = true;
				}
				else if (styles.TextDecoration.Length >= 1 && isMarkedContent)
				{
					if (element.TagType != StructureTagType.Span)
					{
						decorationElement = new StructureElement(StructureTagType.Span, true)
						{
							Parent = element
						};
						decorationElement.BeginMarkedContent(writer);
						isTagged = true;
					}
					else
					{
						decorationElement = element;
						decorationElement.BeginMarkedContent(writer);
						isTagged = true;
					}
				}
				writer.writeGlyphInfoLine(glyphs, scriptStart, scriptLength, wordSpace);
				if (styles.TextDecoration.Length >= 1 && isMarkedContent)
				{
					DrawTaggedTextDecoration(writer, (float)x, (float)y, decorationElement, ref isTagged, textRise);
				}
				else if (styles.TextDecoration.Length >= 1)
				{
					DrawTaggedTextDecoration(writer, (float)x, (float)y, element, ref isTagged, textRise);
				}
				// DrawTaggedTextDecoration clears isTagged after closing the sequence itself, so
				// nothing is closed twice here.
				if (isTagged)
				{
					PdfDocumentHelper.EndMarkedContent(writer);
					writer.SetGraphicsMode();
				}
			}
			x = x + (Length2)contentGlyphs.ContentWidth[i];
		}
		AlignX = Length2.Zero;
	}

	/// <summary>
	/// Decides fit for form text from box sizes. It returns this when the height does not fit and
	/// null otherwise. The width comes from the parent's explicit width when this element has none;
	/// otherwise it comes from this element's own width.
	/// </summary>
	internal LayoutElement CheckFitWithinBox(Length2 availableWidth, Length2 availableHeight)
	{
		if (!isPreText)
		{
			IsSplittedElement = false;
			// An explicit parent height is tested in place of this element's Height.
			if ((ParentLayoutElement.BoxStyles.Height.HasValue && ParentLayoutElement.BoxStyles.Height.Value > availableHeight) || (!ParentLayoutElement.BoxStyles.Height.HasValue && Height > availableHeight))
			{
				IsHeightFit = false;
				return this;
			}
			if (!BoxStyles.Width.HasValue && ParentLayoutElement.BoxStyles.Width.HasValue)
			{
				Width = ParentLayoutElement.BoxStyles.Width.Value;
				// An over-wide box counts as not fitting only when its height also overflows.
				if (ParentLayoutElement.BoxStyles.Width.Value > availableWidth && Height > availableHeight)
				{
					IsHeightFit = false;
					return this;
				}
				WordCount = TextLayoutHelper.CountWords(text, startIndex, Length);
			}
			else
			{
				Width = BoxStyles.Width.Value;
				if (BoxStyles.Width.Value > availableWidth && Height > availableHeight)
				{
					IsHeightFit = false;
					return this;
				}
				WordCount = TextLayoutHelper.CountWords(text, startIndex, Length);
			}
		}
		else
		{
			// Preformatted text takes the parent's width without any fit check.
			Width = ParentLayoutElement.BoxStyles.Width.Value;
		}
		return null;
	}

	/// <summary>
	/// Builds a new element over the same array and current slice, so the constructor recomputes
	/// the space flags and markers. The initializer sets ParentLayoutElement and StyleSheet before
	/// Styles, because the Styles setter reads both.
	/// </summary>
	internal override LayoutElement Clone()
	{
		return new HtmlTextElement(text, startIndex, Length, styleSheet)
		{
			ParentLayoutElement = ParentLayoutElement,
			StyleSheet = styleSheet,
			Styles = styles.Clone()
		};
	}

	/// <summary>
	/// Returns true for seven specific layout Ids. Split uses it to keep those parents out of the
	/// small-font leading path.
	/// </summary>
	internal bool IsSpecialLayoutId(int id)
	{
		switch (id)
		{
		case 23684646:
		case 86147604:
		case 423471123:
		case 426354867:
		case 445520207:
		case 506042859:
		case 673419368:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Takes the parent weight from the direct parent when the parent has that one Id, and from the
	/// grandparent otherwise. It then maps Bolder or Lighter to a concrete weight.
	/// </summary>
	private void ResolveRelativeFontWeight(ref TextStyle style)
	{
		if (ParentLayoutElement.Id == 11228793)
		{
			styles.ParentFontWeight = (int)((TextStyle)ParentLayoutElement.Styles).Font.Weight;
		}
		else
		{
			styles.ParentFontWeight = (int)((TextStyle)ParentLayoutElement.ParentLayoutElement.Styles).Font.Weight;
		}
		if (style.Font.Weight == FontWeightKind.Bolder)
		{
			styles.Font.Weight = GetBolderWeight(styles);
		}
		else if (style.Font.Weight == FontWeightKind.Lighter)
		{
			styles.Font.Weight = GetLighterWeight(styles);
		}
	}

	/// <summary>
	/// Parent weight 100–300 gives Normal, 400–500 gives Bold and 600–900 gives Weight900. For
	/// example, 400 gives Bold. Any value outside those ranges, such as 350 or 0, gives Normal.
	/// </summary>
	private FontWeightKind GetBolderWeight(TextStyle style)
	{
		FontWeightKind result = FontWeightKind.Normal;
		int parentFontWeight = style.ParentFontWeight;
		if (parentFontWeight >= 100 && parentFontWeight <= 300)
		{
			result = FontWeightKind.Normal;
		}
		else if (parentFontWeight >= 400 && parentFontWeight <= 500)
		{
			result = FontWeightKind.Bold;
		}
		else if (parentFontWeight >= 600 && parentFontWeight <= 900)
		{
			result = FontWeightKind.Weight900;
		}
		return result;
	}

	/// <summary>
	/// Parent weight 100–500 gives Weight100, 600–700 gives Normal and 800–900 gives Bold. For
	/// example, 700 gives Normal. Any value outside those ranges gives Normal.
	/// </summary>
	private FontWeightKind GetLighterWeight(TextStyle style)
	{
		FontWeightKind result = FontWeightKind.Normal;
		int parentFontWeight = style.ParentFontWeight;
		if (parentFontWeight >= 100 && parentFontWeight <= 500)
		{
			result = FontWeightKind.Weight100;
		}
		else if (parentFontWeight >= 600 && parentFontWeight <= 700)
		{
			result = FontWeightKind.Normal;
		}
		else if (parentFontWeight >= 800 && parentFontWeight <= 900)
		{
			result = FontWeightKind.Bold;
		}
		return result;
	}
}
