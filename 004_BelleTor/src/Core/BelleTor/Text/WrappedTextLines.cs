/*
 * Breaks a character range into lines that fit a width, scanning forward one whitespace run and
 * one word at a time. InitializeLines resets the scan state, then CalculateLines repeatedly calls
 * SkipWhitespace and ReadWord until the mode's stop condition; those two append TextLine entries
 * through AddHardLine and AddWrappedLine, and FinishLines closes the last line once the scan
 * passes End. Widths are kept as integers in the font's glyph-width units rather than points.
 * Whitespace after a placed word stays pending until the next word shows whether it shares the
 * line. The overflow methods reuse the scan position to hand the rest of the text to a new
 * instance.
 */
using Core.BelleTor.Text;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using TextLayout;

namespace Core.BelleTor.Text
{
	internal class WrappedTextLines:TextLayout2
	{
		#region Fields

		/// <summary>
		/// Width limit in glyph-width units, set from Width in InitializeLines.
		/// </summary>
		private int	maxLineWidth = 0;
		
		private int	paragraphIndentWidth;
		private int	spaceWidth;
		private int	ideographicSpaceWidth;
		/// <summary>
		/// Index in TextArray of the next character to scan; it passes End once the whole range has
		/// been read.
		/// </summary>
		private int	position;
		/// <summary>
		/// Spaces on the current line, pending ones included; AddWrappedLine subtracts the pending
		/// count so trailing spaces of a wrapped line are not stored.
		/// </summary>
		private int lineSpaceCount;
		/// <summary>
		/// Whitespace read since the last placed word; it joins the line only together with the
		/// next word that fits.
		/// </summary>
		private int	pendingSpaceCount;
		private int	pendingSpaceWidth;
		/// <summary>
		/// Length and width of the word being measured, not yet placed on a line.
		/// </summary>
		private int wordLength;
		private int wordWidth;
		private int lineStart;
		private int lineLength;
		private int		lineWidth;
		/// <summary>
		/// Width left for the current line: maxLineWidth less the paragraph indent on a paragraph's
		/// first line, the full width on wrapped lines.
		/// </summary>
		private int		availableWidth;
		/// <summary>
		/// Vertical offset of the next line, grown by Leading per line and also by ParagraphSpacing
		/// after a hard return.
		/// </summary>
		private float	currentHeight;
		private bool	isNewParagraph;
		/// <summary>
		/// Set only by FinishLines; CalculateLines returns it and the overflow methods use it to
		/// tell a finished scan from one stopped by height.
		/// </summary>
		private bool	allLinesCalculated;
		/// <summary>
		/// Passed to the base constructor by the text-taking constructors and never changed here.
		/// </summary>
		private static bool universalLineList = true;

		#endregion //Fields

		#region Constructors

		#region Public

		public WrappedTextLines(char[] text, int start, int length, float width, float height, 
			PdfFont font, float fontSize) : base(text, start, length, width, height, font, fontSize, universalLineList)
		{
		}

		#endregion //Public

		internal WrappedTextLines(char[] text, int start, int length, float width, float height, 
			PdfFont font, float fontSize, float leading) : base(text, start, length, width, height, font, fontSize, universalLineList, leading)
		{
		}

		/// <summary>
		/// Used by GetOverflow to continue layout from start in a new box, keeping the paragraph
		/// state of the first line that did not fit.
		/// </summary>
		private WrappedTextLines(int start, float width, float height, bool initialLineIsNewParagraph, TextLayout2 textLineList):
			base(start, width, height, initialLineIsNewParagraph, textLineList)
		{
		}

		internal WrappedTextLines(TextLayout2 textLines) : base(textLines)
		{

		}

		#endregion //Constructors

		#region Methods and Properties

			#region Public 

				/// <summary>
				/// Each query first calls SetLines(false) before reading LineCount and
				/// VisibleLineCount. When every computed line is visible, the remaining text begins
				/// at lineStart, the line still being built; otherwise it begins at the first
				/// hidden line. End is inclusive, hence the + 1 in both lengths.
				/// </summary>
				public override string GetOverflowText()
				{
					SetLines(false);
					
					if (LineCount == VisibleLineCount)
					{
						if (allLinesCalculated)
						{
							return string.Empty;
						}
						else
						{
							return new string(base.TextArray, lineStart , this.End - lineStart + 1);
						}
					}

					return new string(base.TextArray, this[VisibleLineCount].Start, this.End - this[VisibleLineCount].Start + 1);
				}

				public override bool HasOverflow()
				{
					SetLines(false);
					
					// Reports no overflow only when all computed lines are visible and the scan
					// has passed End; a scan stopped early by height counts as overflow whatever
					// the rest holds.
					if (LineCount == VisibleLineCount && position > End)
					{
						return false;
					}

					return true;
				}

				public override TextLayout2 GetOverflow(float width, float height)
				{
					SetLines(false);
					if (LineCount == VisibleLineCount)
					{
						if (position > End)
						{
							return null;
						}
						else
						{
							// Nothing hidden yet but text left unscanned: continue from the start
							// of the unfinished line, passing isNewParagraph so its indent is
							// kept.
							return new WrappedTextLines(lineStart, width, height, isNewParagraph, this);
						}
					}

					return new WrappedTextLines(this[VisibleLineCount].Start, width, height, this[VisibleLineCount].NewParagraph, this);
				}

                internal override TextLayout2 RejectUnsupportedLines()
                {
                    // Always throws; this line list offers no such operation.
                    throw new WebFontException("This method is not supported for universal textline list.");
                }

			#endregion //Public

			#region Internal

				protected override void InitializeLines(bool newParagraph)
				{
					// Converts point lengths to glyph-width units as thousandths of the font size:
					// with FontSize 10 and Width 200, fontSz is 100 and maxLineWidth 20000.
					float fontSz = 1000/FontSize;
					
					isNewParagraph = newParagraph;

					lineStart = Start;

					position = Start;

					maxLineWidth = (int)(Width * fontSz);	

					paragraphIndentWidth = (int)(ParagraphIndent * fontSz);
					
					spaceWidth = Font.GetGlyphWidth(' ');
					ideographicSpaceWidth = Font.GetGlyphWidth((char)0x3000);

					lineWidth = 0;
					
					currentHeight = 0;

					// Only the first line of a paragraph loses the indent width.
					if ( newParagraph )
					{
						availableWidth = maxLineWidth - paragraphIndentWidth;
					}
					else
					{
						availableWidth = maxLineWidth;
					}

					allLinesCalculated = false;
					
					lineSpaceCount = 0;
					pendingSpaceCount = 0;
					pendingSpaceWidth = 0;
					wordLength = 0;
					wordWidth = 0;
					lineLength = 0;
				}

				protected override bool CalculateLines(LineCalculationMode mode)
				{
					switch (mode)
					{
						case LineCalculationMode.ToHeight:
							// Lines keep coming while currentHeight, the offset of the next line,
							// stays within Height less LastLineLeading; 0.001 absorbs float
							// rounding, and LineCount == 0 keeps scanning until a first line
							// exists even when the box is too short.
							float lheight = Height - LastLineLeading + 0.001f;

							while (position <= End && (currentHeight <= lheight || LineCount == 0)) 
							{
								SkipWhitespace();
								ReadWord();
							}

							// FinishLines runs only once the whole range has been read; stopping
							// on height leaves the partial line in the scan fields for a later
							// call.
							if (position > End)
							{
								FinishLines();
							}

							break;

						case LineCalculationMode.All:
							while (position <= End) 
							{
								SkipWhitespace();
								ReadWord();
							}

							FinishLines();
							break;

						case LineCalculationMode.OneLine:
							// Stops as soon as one more line has been stored, whether by wrap or
							// by hard return.
							int linesToCalc = LineCount + 1;
							
							while (position <= End && LineCount < linesToCalc)
							{
								SkipWhitespace();
								ReadWord();
							}
							
							if (position > End)
							{
								FinishLines();
							}
							break;

					}
		
					return allLinesCalculated;
				}

			#endregion //Internal

			#region Private 

				/// <summary>
				/// Adds the last word and any pending whitespace to the open line, stores it and
				/// marks the last stored line HardReturn. The allLinesCalculated guard makes
				/// repeated calls add nothing.
				/// </summary>
				private void FinishLines()
				{
					lineLength += wordLength + pendingSpaceCount;
					lineWidth += wordWidth + pendingSpaceWidth;
					pendingSpaceCount = 0;
					pendingSpaceWidth = 0;
						
					if (!allLinesCalculated)
					{
						AddWrappedLine();

						if (LineCount == 0)
						{
							this.Add(new TextLine(0, 0, 0, 0, 0, true, false, false));
						}

						this[LineCount - 1].HardReturn = true;
						allLinesCalculated = true;
					}	
				}

				/// <summary>
				/// Consumes a run of characters at or below space plus 0x3000: spaces and tabs add
				/// spaceWidth, 0x3000 adds ideographicSpaceWidth, other control characters are
				/// skipped with no width. A \r\n pair gives one hard line: \r adds it, and the
				/// following \n only moves lineStart past itself.
				/// </summary>
				private void SkipWhitespace()
				{
					bool lineFeind = false;

					char c = TextArray[position++];

					while (c <= (char)' ' || c == 0x3000)
					{
						switch (c)
						{
							case ' ':
							case '\t':
								lineSpaceCount++;
								pendingSpaceCount++;
								pendingSpaceWidth += spaceWidth;

								lineFeind = false;
								break;

							case (char)0x3000:
								lineSpaceCount++;
								pendingSpaceCount++;
								pendingSpaceWidth += ideographicSpaceWidth;

								lineFeind = false;
								break;

							case '\n':
								if (!lineFeind)
								{
									AddHardLine();
									lineFeind = false;
								}
								else
								{
									lineStart++;
								}
								break;

							case '\r':
								AddHardLine();
								lineFeind = true;
								break;

							default:
								lineFeind = false;
								break;
						}
					

						// Example: text " a" with Start 0 and End 1; after the space, position is
						// 1 == End, so it goes to 2 and the backup below returns it to 1, where
						// ReadWord reads 'a'. If the run itself reaches End, the early return
						// leaves position past End and the scan is over.
						if (position == End)
						{
							position++;
							break;
						}
						else if (position <= End)
						{
							c = TextArray[position++];
						}
						else
						{
							return;
						}
					}

					// backup to the correct place.
					position--;
				}

				/// <summary>
				/// Closes the current line at a break character, pending whitespace included, and
				/// starts a paragraph: the next line begins at position, just after the break, gets
				/// the indent, and sits Leading plus ParagraphSpacing lower.
				/// </summary>
				private void AddHardLine()
				{
					lineLength += wordLength + pendingSpaceCount;
					lineWidth += wordWidth + pendingSpaceWidth;

					this.Add(new TextLine(lineStart, lineLength, lineWidth, currentHeight, lineSpaceCount, isNewParagraph, true, false));

					lineStart = position;

					lineSpaceCount = 0;
					pendingSpaceCount = 0;
					pendingSpaceWidth = 0;
					lineLength = 0;
					lineWidth = 0;

					availableWidth = maxLineWidth - paragraphIndentWidth;
					currentHeight += Leading + ParagraphSpacing;
					isNewParagraph = true;
				}

				/// <summary>
				/// Stores the line without the current word, which moves to the next line: position
				/// is already past that word, so position - wordLength is its first character.
				/// </summary>
				private void AddWrappedLine()
				{
					this.Add(new TextLine(lineStart, lineLength, lineWidth, currentHeight, (lineSpaceCount - pendingSpaceCount), isNewParagraph, false, false));

					lineStart = position - wordLength;
					lineSpaceCount = 0;
					pendingSpaceCount = 0;
					pendingSpaceWidth = 0;
					lineLength = 0;
					lineWidth = 0;

					availableWidth = maxLineWidth;
					currentHeight += Leading;
					isNewParagraph = false;
				}

				private void ReadWord()
				{
					if (position > End)
					{
						return;
					}

					char c = TextArray[position];
					int w = 0;

					while ( c > ' ' && c != 0x3000 )
					{
						w = Font.GetGlyphWidth(c);

						// A word wider than the available width is broken between characters: any
						// earlier line content is wrapped away, the part read so far becomes the
						// current line, and measuring continues with the next character.
						if (wordLength != 0 && wordWidth + w > availableWidth)
						{
							if (lineLength != 0)
							{
								AddWrappedLine();
							}

							lineLength = wordLength;
							lineWidth = wordWidth;
							wordLength = 0;
							wordWidth = 0;
						}

						position++;
						wordLength++;
						wordWidth += w;

						// A word ends after a char that may not start a line, or after a CJK char
						// that can break there: it and the char before it may end a line and the
						// next char may start one.
						if ( 
							position > End ||
							IsForbiddenLineStart(c) || 
							(
								IsCjkCharacter(c) && !IsForbiddenLineEnd(c) &&
								(
									(position == 1 && !IsForbiddenLineStart(TextArray[position])) ||
									(position > 1 && !IsForbiddenLineEnd(TextArray[position - 2])  && !IsForbiddenLineStart(TextArray[position]))
								) 
							)
						)
						{
							break;
						}

						// Only reached when position <= End, since the first test above ends the
						// word at the range end.
						c = TextArray[position];
					}

					if ( wordWidth + pendingSpaceWidth + lineWidth <= availableWidth )
					{
						lineLength += wordLength + pendingSpaceCount;
						lineWidth += wordWidth + pendingSpaceWidth;
					}
					else
					{
						if (lineLength > 0)
						{
							AddWrappedLine();
						}

						lineLength = wordLength;
						lineWidth = wordWidth;
					}

					pendingSpaceCount = 0;
					wordLength = 0;
					wordWidth = 0;
					pendingSpaceWidth = 0;
				}

				/// <summary>
				/// Returns true only for the fixed set of code points below, characters that the
				/// CJK test in ReadWord will not break after; anything unlisted returns false.
				/// </summary>
				private bool IsForbiddenLineEnd(char czar)
				{
					// check the forbidden sets
					switch (czar)
					{
						case (char)0x24:
						case (char)0x28 :
						case (char)0x5b :
						case (char)0x7b :
						case (char)0xa3:
						case (char)0xa5:
						case (char)0x2018:
						case (char)0x201b:
						case (char)0x201c:
						case (char)0x201f:
						case (char)0x20ac:
						case (char)0x2116:
						case (char)0x2329:
						case (char)0x300a:
						case (char)0x300c:
						case (char)0x300e:
						case (char)0x3010:
						case (char)0x3014:
						case (char)0x3016:
						case (char)0x3018:
						case (char)0x301a:
						case (char)0x301d:
						case (char)0xff04:
						case (char)0xff08:
						case (char)0xff1c:
						case (char)0xff3b:
						case (char)0xff5f:
						case (char)0xff62:
						case (char)0xffe1:
						case (char)0xffe5:
						case (char)0xffe6:
							return true;
					}                       

					return false;
				}

				/// <summary>
				/// Returns true for the fixed set below; ReadWord ends a word right after such a
				/// character, and its CJK test will not break before one.
				/// </summary>
				private bool IsForbiddenLineStart(char czar)
				{
					// check the forbidden sets
					switch (czar)
					{
						case (char)0x21:
						case (char)0x25:
						case (char)0x29:
						case (char)0x2c :
						case (char)0x2d :
						case (char)0x2e :
						case (char)0x3a :
						case (char)0x3b :
						case (char)0x3f :
						case (char)0x5d :
						case (char)0x7d:
						case (char)0xa2:
						case (char)0xb0:
						case (char)0x2014:
						case (char)0x2019 :
						case (char)0x201a :
						case (char)0x201d :
						case (char)0x201e :
						case (char)0x2024 :
						case (char)0x2025 :
						case (char)0x2026 :
						case (char)0x2030 :
						case (char)0x2031:
						case (char)0x2032:
						case (char)0x2033:
						case (char)0x3001:
						case (char)0x3002:
						case (char)0x3009:
						case (char)0x300b:
						case (char)0x300d:
						case (char)0x300f:
						case (char)0x3011:
						case (char)0x3015:
						case (char)0x3017:
						case (char)0x3019:
						case (char)0x301b:
						case (char)0x301e:
						case (char)0x301f:
						case (char)0x30fb:
						case (char)0xff01:
						case (char)0xff05:
						case (char)0xff09:
						case (char)0xff0c:
						case (char)0xff0d :
						case (char)0xff0e :
						case (char)0xff1e:
						case (char)0xff1f:
						case (char)0xff3d:
						case (char)0xff5d :
						case (char)0xff60:
						case (char)0xff61:
						case (char)0xff63:
						case (char)0xff64:
						case (char)0xff65:
						case (char)0xffe0:
							return true;
					}                       

					return false;
				}

				/// <summary>
				/// Range test on the UTF-16 code unit: true for 0x2E80 to 0xD7AF and 0xF900 to
				/// 0xFAFF, false elsewhere, so 0x3000 counts but 0xE000 does not.
				/// </summary>
				private bool IsCjkCharacter(char czar)
				{
					if ( czar < 0x2e80 )
					{
						return false;
					}

					if ( czar <= 0xd7af )
					{
						return true;
					}

					if ( czar < 0xf900 )
					{
						return false;
					}

					if ( czar <= 0xfaff )
					{
						return true;
					}

					return false;
				}

			#endregion //Private

		#endregion //Methods and Properties
	}
}
