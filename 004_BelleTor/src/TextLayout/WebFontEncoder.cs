/*
 * Converts text into two-byte glyph indexes for a PDF font built on an OpenType outline. It does
 * this either by a direct character-to-glyph lookup or by full OpenType shaping. OutLineData
 * supplies the font and caches its cmap, glyph-to-Unicode table and horizontal metrics; every
 * encode and shape call reads those caches, so it must be set first. The shaping entry points
 * split code points into runs by script and direction and shape each run through ShapeRun and
 * ShapeCodePoints. BuildGlyphBuffer then joins the runs, with null entries standing for line
 * breaks. WriteGlyphs and WriteText emit the indexes as escaped high-byte-first pairs and mark
 * each glyph as used in the font subset.
 */
using System;
using System.Collections.Generic;
using App.Pdf.Writing;
using Bidi;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Fonts;
using OpenTypeLayout;
using TextShaping;
using GlyphBuffer = OpenTypeLayout.GlyphBuffer;

namespace TextLayout
{
	internal class WebFontEncoder : IEncoderSource, IDisposable
	{
		internal WebFontEncoder() : base(false)
		{
		}

		public void Dispose()
		{
			this.Dispose2(true);
			GC.SuppressFinalize(this);
		}

		~WebFontEncoder()
		{
			this.Dispose2(false);
		}

		[System.Security.SecuritySafeCritical]
		protected virtual void Dispose2(bool disposing)
		{
			if (!this.disposed)
			{
				this.disposed = true;
			}
		}

		/// <summary>
		/// Writes the encoding key followed by the IdentityH name; this pairs with the fixed
		/// two-byte glyph codes that Encode and WriteText produce.
		/// </summary>
		public override void DrawEncoding(PdfWriter writer)
		{
			writer.WriteName(IEncoderSource.EncodingName);
			writer.WriteName(WebFontEncoder.IdentityH);
		}

		/// <summary>
		/// Setting the font also replaces the cached cmap, glyph-to-Unicode array and hmtx table,
		/// so they always come from the same font; none of the other members work until this has
		/// been set.
		/// </summary>
		internal OpenTypeFont OutLineData
		{
			set
			{
				this.font = value;
				this.cmapTable = this.font.CmapTable;
				this.glyphToUnicode = this.font.CmapTable.GlyphIndexToUnicodes;
				this.hmtxTable = this.font.HmtxTable;
			}
		}

		/// <summary>
		/// Looks up each UTF-16 unit on its own in the cmap, with no surrogate pairing, and stores
		/// the glyph index high byte first. For example, glyph 291 becomes bytes 1 and 35. The
		/// output is always exactly length * 2 bytes, and each glyph is reported to the subsetter.
		/// </summary>
		public override byte[] Encode(FontSubset subsetter, char[] text, int start, int length, bool rightToLeft)
		{
			byte[] bytes = new byte[length * 2];
			if (rightToLeft)
			{
				// Reads the slice from its last character to its first, so the bytes come out in
				// reverse character order while being filled from the front.
				int index = start + length - 1;
				for (int i = 0; i < length; i++)
				{
					ushort glyph = this.cmapTable.GetGlyphIndex(text[index--]);
					subsetter.GlyphUsed((int)glyph);
					bytes[i * 2] = (byte)(glyph >> 8);
					bytes[i * 2 + 1] = (byte)glyph;
				}
			}
			else
			{
				int index = start;
				for (int j = 0; j < length; j++)
				{
					char glyph = this.cmapTable.GetGlyphIndex(text[index++]);
					subsetter.GlyphUsed((int)glyph);
					bytes[j * 2] = (byte)(glyph >> 8);
					bytes[j * 2 + 1] = (byte)glyph;
				}
			}
			return bytes;
		}

		/// <summary>
		/// Indexes beyond the end of the cached table give 0 instead of throwing.
		/// </summary>
		internal int GetUnicodeForGlyph(int glyph)
		{
			if (glyph < this.glyphToUnicode.Length)
			{
				return this.glyphToUnicode[glyph];
			}
			return 0;
		}

		internal override int MaxBytesPerCharacter
		{
			get
			{
				return 2;
			}
		}

		/// <summary>
		/// Same lookup and byte order as Encode, but written straight into a parenthesised string
		/// with each byte escaped; rightToLeft only reverses the order in which characters are
		/// visited.
		/// </summary>
		internal override void WriteText(BufferChunk buffer, FontSubset subset, char[] text, int start, int length, bool rightToLeft)
		{
			buffer.WriteOpenParen();
			if (rightToLeft)
			{
				for (int i = start + length - 1; i >= start; i--)
				{
					char glyph = this.cmapTable.GetGlyphIndex(text[i]);
					subset.GlyphUsed((int)glyph);
					buffer.WriteEscapedByte((byte)(glyph >> 8));
					buffer.WriteEscapedByte((byte)glyph);
				}
			}
			else
			{
				for (int j = start; j < start + length; j++)
				{
					char glyph = this.cmapTable.GetGlyphIndex(text[j]);
					subset.GlyphUsed((int)glyph);
					buffer.WriteEscapedByte((byte)(glyph >> 8));
					buffer.WriteEscapedByte((byte)glyph);
				}
			}
			buffer.WriteCloseParen();
		}

		/// <summary>
		/// Positions from start to start + count that fall past the buffer end are skipped, so an
		/// overlong count only truncates the output.
		/// </summary>
		internal void WriteGlyphs(BufferChunk buffer, FontSubset subset, GlyphBuffer glyphs, int start, int count)
		{
			buffer.WriteOpenParen();
			for (int i = start; i < start + count; i++)
			{
				if (i < glyphs.Length)
				{
					GlyphInfo glyph = glyphs[i];
					// Negative code points are the line-break markers BuildGlyphBuffer inserts
					// when markLineBreaks is set; they produce no bytes and are not added to the
					// subset.
					if (glyph.CodePoint >= 0)
					{
						subset.GlyphUsed(glyph.CodePoint);
						buffer.WriteEscapedByte((byte)(glyph.CodePoint >> 8));
						buffer.WriteEscapedByte((byte)glyph.CodePoint);
					}
				}
			}
			buffer.WriteCloseParen();
		}

		/// <summary>
		/// Null or empty text yields an empty buffer. Otherwise the code points are scanned left to
		/// right, keeping one open run that grows while characters fit its script, direction or
		/// weakness rules. When a character fits none of these, the open run is shaped and a new
		/// one starts. CR and LF close the run and add a null placeholder. Runs are never reversed
		/// here, because ShapeRun gets reverse false.
		/// </summary>
		internal override GlyphBuffer ShapeText(char[] text, int start, int length, bool markLineBreaks, short[] offsets)
		{
			bool isOriginal = true;
			GlyphBuffer result;
			if (text == null || text.Length == 0)
			{
				result = new GlyphBuffer(0, this.glyphToUnicode);
			}
			else
			{
				int[] codePoints = WebFontEncoder.ToCodePoints(text, start, length);
				int first = 0;
				List<GlyphInfo[]> runs = new List<GlyphInfo[]>();
				List<BidiRun> rightToLeftRuns = new List<BidiRun>();
				int glyphCount = 0;
				KeyValuePair<ScriptTag, BidiRun> scriptRange = default(KeyValuePair<ScriptTag, BidiRun>);
				// The first character whose script is not Common, Inherited or Unknown sets the
				// starting script. If none exists, scriptRange stays default with a null Value,
				// and the range checks below are skipped.
				for (int j = first; j < codePoints.Length; j++)
				{
					KeyValuePair<ScriptTag, BidiRun> found = ScriptRanges.FindScriptRange(codePoints[j]);
					ScriptTag key = found.Key;
					if (key != ScriptTag.Common && key != ScriptTag.Inherited && key != ScriptTag.Unknown)
					{
						scriptRange = found;
						break;
					}
				}
				bool rightToLeft = this.IsRightToLeftScript(scriptRange.Key);
				int runStart = first;
				int runLength = 1;
				// A leading CR or LF becomes a placeholder at once, and the first run starts after
				// it with length 0.
				if (codePoints[first] == 13 || codePoints[first] == 10)
				{
					runLength = 0;
					runStart = first + 1;
					runs.Add(new GlyphInfo[1]);
					glyphCount++;
				}
				for (int index = first + 1; index < codePoints.Length; index++)
				{
					// A CR LF pair yields one placeholder. The LF adds none when the run is empty
					// and the previous character is CR, while two CRs in a row give two.
					if (codePoints[index] == 13 || codePoints[index] == 10)
					{
						if (runLength > 0)
						{
							this.ShapeRun(codePoints, ref runs, ref rightToLeftRuns, ref glyphCount, scriptRange, rightToLeft, runStart, runLength, false);
							runs.Add(new GlyphInfo[1]);
							glyphCount++;
						}
						else if (codePoints[index] != 10 || codePoints[index - 1] != 13)
						{
							runs.Add(new GlyphInfo[1]);
							glyphCount++;
						}
						// After a line break, right-to-left state falls back to Latin, so each new
						// line starts left to right.
						if (rightToLeft)
						{
							scriptRange = ScriptRanges.LatinScript;
							rightToLeft = false;
						}
						runStart = index + 1;
						runLength = 0;
					}
					else if (scriptRange.Value != null && codePoints[index] >= scriptRange.Value.Start && codePoints[index] <= scriptRange.Value.End)
					{
						runLength++;
					}
					else if ((!rightToLeft && WebFontEncoder.IsWeakCharacter(codePoints[index])) || (rightToLeft && WebFontEncoder.IsWeakCategory(codePoints[index])))
					{
						runLength++;
					}
					else
					{
						KeyValuePair<ScriptTag, BidiRun> next = ScriptRanges.FindScriptRange(codePoints[index]);
						// A run holding only neutral characters is switched to the right-to-left
						// script in place rather than shaped separately.
						if (this.IsRightToLeftScript(next.Key) && WebFontEncoder.IsAllNeutral(codePoints, runStart, runLength))
						{
							scriptRange = next;
							rightToLeft = true;
							runLength++;
						}
						else if (next.Key == ScriptTag.Unknown && !rightToLeft)
						{
							runLength++;
						}
						else if (this.IsRightToLeftScript(next.Key) && WebFontEncoder.IsWeakCategory(codePoints[index - 1]))
						{
							int weakCount = this.CountTrailingWeak(codePoints, index - 1);
							runLength -= weakCount;
							this.ShapeRun(codePoints, ref runs, ref rightToLeftRuns, ref glyphCount, scriptRange, rightToLeft, runStart, runLength, false);
							scriptRange = next;
							rightToLeft = true;
							runStart = index - weakCount;
							runLength = weakCount + 1;
						}
						else
						{
							this.ShapeRun(codePoints, ref runs, ref rightToLeftRuns, ref glyphCount, scriptRange, rightToLeft, runStart, runLength, false);
							scriptRange = next;
							rightToLeft = this.IsRightToLeftScript(scriptRange.Key);
							runStart = index;
							runLength = 1;
						}
					}
					// Inside right-to-left text, a digit group may be reversed in the array or may
					// end the right-to-left state; see ReverseNumberRun.
					if (rightToLeft && this.IsNumberPart(codePoints, index))
					{
						this.ReverseNumberRun(ref codePoints, codePoints.Length, ref isOriginal, ref scriptRange, ref rightToLeft, ref runLength, ref index, false);
					}
				}
				// Shapes whatever run is still open when the scan ends.
				this.ShapeRun(codePoints, ref runs, ref rightToLeftRuns, ref glyphCount, scriptRange, rightToLeft, runStart, runLength, false);
				GlyphBuffer buffer = this.BuildGlyphBuffer(markLineBreaks, runs, glyphCount);
				buffer.RightToLeftGlyphInformation = rightToLeftRuns;
				result = buffer;
			}
			// The first glyph of each new non-zero cluster is shifted left by offsets[cluster −
			// 1]. For example, a glyph starting cluster 3 with offsets[2] = 40 loses 40 from
			// x_offset. Later glyphs in the same cluster are left alone.
			if (offsets != null)
			{
				int lastCluster = 0;
				for (int m = 0; m < result.Length; m++)
				{
					int offset = 0;
					if (result.glyphs[m].Cluster != 0 && result.glyphs[m].Cluster != lastCluster)
					{
						offset = -offsets[result.glyphs[m].Cluster - 1];
						result.glyphs[m].x_offset += offset;
					}
					lastCluster = result.glyphs[m].Cluster;
				}
			}
			return result;
		}

		/// <summary>
		/// Lets ScriptSegmenter split the text into lines and per-line isolate spans, then runs the
		/// same run splitting as ShapeText on each line without CR/LF handling. It passes reverse
		/// true, so right-to-left runs are reversed inside the line arrays before shaping. Lines
		/// that are null or empty give empty buffers.
		/// </summary>
		internal List<GlyphBuffer> ShapeLines(char[] text, int start, int length, bool markLineBreaks)
		{
			int[] codePoints = WebFontEncoder.ToCodePoints(text, start, length);
			List<SortedSet<RunSpan>> isolates;
			List<int[]> lines = ScriptSegmenter.Segment(codePoints, 0, codePoints.Length, out isolates);
			List<GlyphBuffer> results = new List<GlyphBuffer>();
			for (int i = 0; i < lines.Count; i++)
			{
				int[] line = lines[i];
				SortedSet<RunSpan> spans = isolates[i];
				if (line == null || line.Length == 0)
				{
					results.Add(new GlyphBuffer(0, this.glyphToUnicode));
				}
				else
				{
					List<GlyphInfo[]> runs = new List<GlyphInfo[]>();
					List<BidiRun> rightToLeftRuns = new List<BidiRun>();
					int glyphCount = 0;
					int count = line.Length;
					KeyValuePair<ScriptTag, BidiRun> scriptRange = default(KeyValuePair<ScriptTag, BidiRun>);
					for (int j = 0; j < count; j++)
					{
						KeyValuePair<ScriptTag, BidiRun> found = ScriptRanges.FindScriptRange(line[j]);
						ScriptTag key = found.Key;
						if (key != ScriptTag.Common && key != ScriptTag.Inherited && key != ScriptTag.Unknown)
						{
							scriptRange = found;
							break;
						}
					}
					bool rightToLeft = this.IsRightToLeftScript(scriptRange.Key);
					int runStart = 0;
					int runLength = 1;
					int isolateEnd = -1;
					for (int index = 1; index < count; index++)
					{
						if (scriptRange.Value != null && line[index] >= scriptRange.Value.Start && line[index] <= scriptRange.Value.End)
						{
							runLength++;
						}
						else if ((!rightToLeft && WebFontEncoder.IsWeakCharacter(line[index])) || (rightToLeft && !WebFontEncoder.IsolateHasLeftToRight(line, index, spans, ref isolateEnd) && WebFontEncoder.IsWeakCategory(line[index])))
						{
							runLength++;
						}
						else
						{
							KeyValuePair<ScriptTag, BidiRun> next = ScriptRanges.FindScriptRange(line[index]);
							if (this.IsRightToLeftScript(next.Key) && WebFontEncoder.IsAllNeutral(line, runStart, runLength))
							{
								scriptRange = next;
								rightToLeft = true;
								runLength++;
							}
							else if (next.Key == ScriptTag.Unknown && !rightToLeft)
							{
								runLength++;
							}
							else
							{
								// Trailing weak characters are not moved into the new
								// right-to-left run when the previous character is the recorded
								// isolate end.
								if (this.IsRightToLeftScript(next.Key) && index - 1 != isolateEnd && WebFontEncoder.IsWeakCategory(line[index - 1]))
								{
									int weakCount = this.CountTrailingWeak(line, index - 1);
									runLength -= weakCount;
									this.ShapeRun(line, ref runs, ref rightToLeftRuns, ref glyphCount, scriptRange, rightToLeft, runStart, runLength, true);
									scriptRange = next;
									rightToLeft = true;
									runStart = index - weakCount;
									runLength = weakCount + 1;
								}
								else
								{
									this.ShapeRun(line, ref runs, ref rightToLeftRuns, ref glyphCount, scriptRange, rightToLeft, runStart, runLength, true);
									scriptRange = next;
									rightToLeft = this.IsRightToLeftScript(scriptRange.Key);
									runStart = index;
									runLength = 1;
								}
								if (rightToLeft)
								{
									isolateEnd = -1;
								}
							}
						}
					}
					this.ShapeRun(line, ref runs, ref rightToLeftRuns, ref glyphCount, scriptRange, rightToLeft, runStart, runLength, true);
					GlyphBuffer buffer = this.BuildGlyphBuffer(markLineBreaks, runs, glyphCount);
					buffer.RightToLeftGlyphInformation = rightToLeftRuns;
					results.Add(buffer);
				}
			}
			return results;
		}

		/// <summary>
		/// Combines surrogate pairs into single code points. Unpaired high or low surrogates become
		/// 65533, and a high surrogate followed by a non-surrogate leaves that next unit to be read
		/// on its own.
		/// </summary>
		private static int[] ToCodePoints(char[] text, int start, int length)
		{
			List<int> codePoints = new List<int>();
			for (int i = 0; i < length; i++)
			{
				int high = (int)text[start + i];
				if (!WebFontEncoder.InRange(high, 55296U, 57343U))
				{
					codePoints.Add(high);
				}
				else if (high <= 56319 && i + 1 < length)
				{
					int low = (int)text[start + (i + 1)];
					if (WebFontEncoder.InRange(low, 56320U, 57343U))
					{
						// Standard UTF-16 decoding folded into one constant: high 55357 and low
						// 56832 give 56685568 + 56832 − 56613888 = 128512.
						int codePoint = (high << 10) + low - 56613888;
						i++;
						codePoints.Add(codePoint);
					}
					else
					{
						codePoints.Add(65533);
					}
				}
				else
				{
					codePoints.Add(65533);
				}
			}
			return codePoints.ToArray();
		}

		private static bool InRange(int value, uint low, uint high)
		{
			return value >= (int)low && value <= (int)high;
		}

		/// <summary>
		/// Finds the first span starting at index and scans the positions after it, up to but not
		/// including span.End. It returns true at the first class-0 character and stores span.End.
		/// It returns false when no span starts at index or index is the last position.
		/// </summary>
		private static bool IsolateHasLeftToRight(int[] codePoints, int index, SortedSet<RunSpan> spans, ref int spanEnd)
		{
			foreach (RunSpan span in spans)
			{
				if (span.Start == index && index + 1 < codePoints.Length)
				{
					for (index++; index < codePoints.Length && index < span.End; index++)
					{
						if (BidiClassifier.GetBidiClass(codePoints[index]) == 0)
						{
							spanEnd = span.End;
							return true;
						}
					}
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Counts the character at index (already known to be weak) plus the weak characters before
		/// it, stopping at the array start or at bracket type 2. For example, if positions 3 and 4
		/// are weak and 2 is not, index 4 gives 2.
		/// </summary>
		private int CountTrailingWeak(int[] codePoints, int index)
		{
			int count = 0;
			do
			{
				count++;
				index--;
			}
			while (index >= 0 && WebFontEncoder.IsWeakCategory(codePoints[index]) && EastAsianWidthClass.GetBracketType(codePoints[index]) != 2);
			return count;
		}

		/// <summary>
		/// True when every character in the range has bidi class 8–10, 12 or 18; an empty range
		/// counts as all neutral.
		/// </summary>
		private static bool IsAllNeutral(int[] codePoints, int start, int length)
		{
			for (int i = start; i < start + length; i++)
			{
				sbyte bidiClass = BidiClassifier.GetBidiClass(codePoints[i]);
				if (bidiClass < 8 || bidiClass > 10)
				{
					if (bidiClass != 12)
					{
						if (bidiClass != 18)
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Copies UTF-16 units one by one without surrogate pairing. The starting script comes from
		/// the first character alone. Shaping stops at the first character above 64 that is outside
		/// the current range, in left-to-right state and of known script; its position in text
		/// coordinates is written to breakIndex. If no such character exists, breakIndex is left
		/// unchanged and the whole slice is shaped.
		/// </summary>
		internal override GlyphBuffer ShapeFirstRun(char[] text, int start, int length, ref int breakIndex)
		{
			int[] codePoints = new int[length];
			int source = start;
			int target = 0;
			while (source < start + length)
			{
				codePoints[target] = (int)text[source];
				source++;
				target++;
			}
			int first = 0;
			int count = codePoints.Length;
			bool reverse = false;
			bool isOriginal = true;
			List<GlyphInfo[]> runs = new List<GlyphInfo[]>();
			List<BidiRun> rightToLeftRuns = new List<BidiRun>();
			int glyphCount = 0;
			KeyValuePair<ScriptTag, BidiRun> scriptRange = ScriptRanges.FindScriptRange(codePoints[first]);
			bool rightToLeft = this.IsRightToLeftScript(scriptRange.Key);
			int runStart = first;
			int runLength = 1;
			for (int index = first + 1; index < first + count; index++)
			{
				if (codePoints[index] == 13 || codePoints[index] == 10)
				{
					if (runLength > 0)
					{
						this.ShapeRun(codePoints, ref runs, ref rightToLeftRuns, ref glyphCount, scriptRange, rightToLeft, runStart, runLength, reverse);
						runs.Add(new GlyphInfo[1]);
						glyphCount++;
					}
					else if (codePoints[index] != 10 || codePoints[index - 1] != 13)
					{
						runs.Add(new GlyphInfo[1]);
						glyphCount++;
					}
					if (rightToLeft)
					{
						scriptRange = ScriptRanges.LatinScript;
						rightToLeft = false;
					}
					runStart = index + 1;
					runLength = 0;
				}
				else if (codePoints[index] >= scriptRange.Value.Start && codePoints[index] <= scriptRange.Value.End)
				{
					runLength++;
				}
				else if (codePoints[index] <= 64)
				{
					if ((!rightToLeft && WebFontEncoder.IsWeakCharacter(codePoints[index])) || (rightToLeft && WebFontEncoder.IsWeakCategory(codePoints[index])))
					{
						runLength++;
					}
				}
				else
				{
					if (!(ScriptRanges.FindScriptRange(codePoints[index]).Key == ScriptTag.Unknown | rightToLeft))
					{
						breakIndex = index + start;
						break;
					}
					runLength++;
				}
				if (rightToLeft && this.IsNumberPart(codePoints, index))
				{
					this.ReverseNumberRun(ref codePoints, count, ref isOriginal, ref scriptRange, ref rightToLeft, ref runLength, ref index, true);
				}
			}
			this.ShapeRun(codePoints, ref runs, ref rightToLeftRuns, ref glyphCount, scriptRange, rightToLeft, runStart, runLength, reverse);
			GlyphBuffer buffer = this.BuildGlyphBuffer(true, runs, glyphCount);
			buffer.RightToLeftGlyphInformation = rightToLeftRuns;
			return buffer;
		}

		/// <summary>
		/// Flattens the runs into one buffer of glyphCount entries, or returns null when there are
		/// no runs. Null entries become line-break glyphs whose cluster is one past the previous
		/// glyph's cluster. Their code point is −1 when markLineBreaks is set and 0 otherwise.
		/// </summary>
		private GlyphBuffer BuildGlyphBuffer(bool markLineBreaks, List<GlyphInfo[]> runs, int glyphCount)
		{
			GlyphBuffer result;
			if (runs.Count > 0)
			{
				GlyphBuffer buffer = new GlyphBuffer(glyphCount, this.glyphToUnicode);
				int position = 0;
				int offset = 0;
				int pendingOffset = 0;
				int cluster = 1;
				for (int i = 0; i < runs.Count; i++)
				{
					GlyphInfo[] run = runs[i];
					pendingOffset = 0;
					for (int j = 0; j < run.Length; j++)
					{
						if (run[j] != null)
						{
							offset = run[j].x_offset;
							if (offset != 0)
							{
								// A non-zero x_offset is rescaled with the previous glyph's width
								// metrics. It is zeroed on a run's first glyph or after a negative
								// code point, since there is no usable previous glyph.
								if (j > 0 && buffer[position - 1].CodePoint >= 0)
								{
									offset = this.hmtxTable.GetScaledWidth(offset, buffer[position - 1].CodePoint);
								}
								else
								{
									offset = 0;
								}
							}
							buffer[position] = run[j];
							buffer[position].x_offset = offset - pendingOffset;
							// A zero-advance glyph passes its offset to the next glyph in the same
							// run, which subtracts it. This carry is reset at every run boundary.
							if (buffer[position].x_advance == 0)
							{
								pendingOffset = offset;
							}
							else
							{
								pendingOffset = 0;
							}
						}
						else
						{
							if (position > 0)
							{
								cluster = buffer[position - 1].Cluster + 1;
							}
							if (markLineBreaks)
							{
								buffer[position] = new GlyphInfo(-1, cluster, 0, 0, 0, 0);
							}
							else
							{
								buffer[position] = new GlyphInfo(0, cluster, 0, 0, 0, 0);
							}
						}
						position++;
					}
				}
				result = buffer;
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Entered with index on a number part. It advances over the following number parts,
		/// growing runLength for each. Groups longer than one character are reversed in place. The
		/// exception is a group that opened the run and is not followed by a character of the
		/// current script, which instead ends right-to-left state. For example, for "12" at k and
		/// k+1 the loop stops at k+2, and the final step back leaves index at k+1 with runLength
		/// one larger than on entry.
		/// </summary>
		private void ReverseNumberRun(ref int[] codePoints, int length, ref bool isOriginal, ref KeyValuePair<ScriptTag, BidiRun> scriptRange, ref bool rightToLeft, ref int runLength, ref int index, bool useArrayLength)
		{
			bool single = runLength == 1;
			int numberStart = index;
			index++;
			runLength++;
			if (useArrayLength)
			{
				length = codePoints.Length;
			}
			while (index < length && this.IsNumberPart(codePoints, index))
			{
				index++;
				runLength++;
			}
			if (index - numberStart > 1)
			{
				if (single)
				{
					if (index < length && codePoints[index] >= scriptRange.Value.Start && codePoints[index] <= scriptRange.Value.End)
					{
						// The array is cloned before its first reversal so the caller's array is
						// not changed; isOriginal keeps later reversals from cloning again.
						if (isOriginal)
						{
							codePoints = (int[])codePoints.Clone();
							isOriginal = false;
						}
						Array.Reverse(codePoints, numberStart, index - numberStart);
					}
					else
					{
						scriptRange = ScriptRanges.LatinScript;
						rightToLeft = false;
					}
				}
				else
				{
					if (isOriginal)
					{
						codePoints = (int[])codePoints.Clone();
						isOriginal = false;
					}
					Array.Reverse(codePoints, numberStart, index - numberStart);
				}
			}
			// Steps back to the last number part, because the caller's loop increments index next
			// and must not skip the following character.
			index--;
			runLength--;
		}

		/// <summary>
		/// Empty runs add nothing. Reversal and shaping run under shapeLock, and reversal changes
		/// the caller's array. A right-to-left run records its inclusive glyph range in the final
		/// buffer. For example, with 5 glyphs already present and a run of 3, the range is 5 to 7.
		/// </summary>
		private void ShapeRun(int[] codePoints, ref List<GlyphInfo[]> runs, ref List<BidiRun> rightToLeftRuns, ref int glyphCount, KeyValuePair<ScriptTag, BidiRun> scriptRange, bool rightToLeft, int start, int length, bool reverse)
		{
			if (length > 0)
			{
				GlyphInfo[] glyphs;
				try
				{
					lock (this.shapeLock)
					{
						if (rightToLeft & reverse)
						{
							Array.Reverse(codePoints, start, length);
						}
						glyphs = this.ShapeCodePoints(codePoints, start, length, scriptRange.Key);
					}
				}
				catch (Exception)
				{
					glyphs = new GlyphInfo[length];
					int position = 0;
					for (int j = start; j < start + length; j++)
					{
						glyphs[position] = new GlyphInfo((int)this.cmapTable.GetGlyphIndex(codePoints[j]), position, 0, 0, 0, 0);
						position++;
					}
				}
				runs.Add(glyphs);
				glyphCount += glyphs.Length;
				if (rightToLeft)
				{
					rightToLeftRuns.Add(new BidiRun(glyphCount - glyphs.Length, glyphCount - 1));
				}
			}
		}

		/// <summary>
		/// The features must be registered on the plan before CompileMap, and the shaper is
		/// initialised from the compiled plan before shaping runs; the trimmed glyph info is
		/// returned.
		/// </summary>
		private GlyphInfo[] ShapeCodePoints(int[] codePoints, int start, int length, ScriptTag script)
		{
			GlyphInfo[] result;
			if (codePoints == null || length <= 0)
			{
				result = null;
			}
			else
			{
				TextShaping.GlyphBuffer buffer = new TextShaping.GlyphBuffer(codePoints, start, length, script);
				ShapePlan plan = new ShapePlan(this.font, buffer.Props);
				this.SetupFeatures(plan);
				plan.CompileMap();
				plan.Shaper.InitializeData(plan);
				ShapeExecutor.Shape(plan, buffer, this.font);
				buffer.TrimGlyphs();
				result = buffer.Info;
			}
			return result;
		}

		/// <summary>
		/// Accepts ASCII digits and two further ten-code-point digit ranges.
		/// </summary>
		private bool IsDigit(int c)
		{
			return (c >= 48 && c <= 57) || (c >= 1632 && c <= 1641) || (c >= 1776 && c <= 1785);
		}

		/// <summary>
		/// A separator counts as part of a number only with a digit on each side. For example, the
		/// comma in "1,5" counts, but the comma in "1," does not.
		/// </summary>
		private bool IsNumberPart(int[] codePoints, int index)
		{
			if (this.IsDigit(codePoints[index]))
			{
				return true;
			}
			bool separator = false;
			int c = codePoints[index];
			if (c == 39 || (c >= 44 && c <= 47) || c == 92)
			{
				separator = true;
			}
			return separator && index > 0 && this.IsDigit(codePoints[index - 1]) && index + 1 < codePoints.Length && this.IsDigit(codePoints[index + 1]);
		}

		private bool IsRightToLeftScript(ScriptTag script)
		{
			return script == ScriptTag.Arabic || script == ScriptTag.Hebrew || script == ScriptTag.OldPersian;
		}

		/// <summary>
		/// Registers features in a fixed order: rvrn, a GSUB pause, the direction features,
		/// fractions, rand, trak and HARF. The shaper's own features come next, then BUZZ and the
		/// default list, then the horizontal list for either horizontal direction. The shaper's
		/// overrides are applied last.
		/// </summary>
		private void SetupFeatures(ShapePlan plan)
		{
			FeatureMapBuilder builder = plan.GetMapBuilder();
			builder.AddOptionalFeature(ComplexShaperBase.MakeTag('r', 'v', 'r', 'n'), FeatureFlags.None, 1);
			builder.AddGsubPause(null);
			switch (plan.Props.Direction)
			{
			case TextDirection.LeftToRight:
				builder.AddOptionalFeature(ComplexShaperBase.MakeTag('l', 't', 'r', 'a'), FeatureFlags.None, 1);
				builder.AddOptionalFeature(ComplexShaperBase.MakeTag('l', 't', 'r', 'm'), FeatureFlags.None, 1);
				break;
			case TextDirection.RightToLeft:
				builder.AddOptionalFeature(ComplexShaperBase.MakeTag('r', 't', 'l', 'a'), FeatureFlags.None, 1);
				builder.AddFeatureInfo(ComplexShaperBase.MakeTag('r', 't', 'l', 'm'), FeatureFlags.None, 1);
				break;
			}
			builder.AddFeatureInfo(ComplexShaperBase.MakeTag('f', 'r', 'a', 'c'), FeatureFlags.None, 1);
			builder.AddFeatureInfo(ComplexShaperBase.MakeTag('n', 'u', 'm', 'r'), FeatureFlags.None, 1);
			builder.AddFeatureInfo(ComplexShaperBase.MakeTag('d', 'n', 'o', 'm'), FeatureFlags.None, 1);
			builder.AddOptionalFeature(ComplexShaperBase.MakeTag('r', 'a', 'n', 'd'), FeatureFlags.Random, 255);
			builder.AddOptionalFeature(ComplexShaperBase.MakeTag('t', 'r', 'a', 'k'), FeatureFlags.HasFallback, 1);
			builder.AddOptionalFeature(ComplexShaperBase.MakeTag('H', 'A', 'R', 'F'), FeatureFlags.None, 1);
			plan.Shaper.CollectFeatures(plan);
			builder.AddOptionalFeature(ComplexShaperBase.MakeTag('B', 'U', 'Z', 'Z'), FeatureFlags.None, 1);
			for (int i = 0; i < WebFontEncoder.DefaultFeatures.Length; i++)
			{
				builder.AddFeatureInfo(WebFontEncoder.DefaultFeatures[i].Tag, WebFontEncoder.DefaultFeatures[i].Flags, 1);
			}
			if (plan.Props.Direction == TextDirection.LeftToRight || plan.Props.Direction == TextDirection.RightToLeft)
			{
				for (int j = 0; j < WebFontEncoder.HorizontalFeatures.Length; j++)
				{
					builder.AddFeatureInfo(WebFontEncoder.HorizontalFeatures[j].Tag, WebFontEncoder.HorizontalFeatures[j].Flags, 1);
				}
			}
			plan.Shaper.OverrideFeatures(plan);
		}

		/// <summary>
		/// Every code point below 127 counts as weak whatever its bidi class; above that the
		/// classes match IsWeakCategory.
		/// </summary>
		internal static bool IsWeakCharacter(int codePoint)
		{
			sbyte bidiClass = BidiClassifier.GetBidiClass(codePoint);
			if (codePoint < 127)
			{
				return true;
			}
			switch (bidiClass)
			{
			case 8:
			case 9:
			case 10:
			case 12:
			case 14:
			case 17:
			case 18:
				return true;
			default:
				return false;
			}
		}

		internal static bool IsWeakCategory(int codePoint)
		{
			switch (BidiClassifier.GetBidiClass(codePoint))
			{
			case 8:
			case 9:
			case 10:
			case 12:
			case 14:
			case 17:
			case 18:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Set only by OutLineData; ShapeCodePoints passes it to the shaping plan and executor.
		/// </summary>
		private OpenTypeFont font;

		private CharacterMapTable cmapTable;

		private int[] glyphToUnicode;

		private HmtxTable hmtxTable;

		internal const int ByteShift = 8;

		internal const int ByteMask = 255;

		private bool disposed;

		/// <summary>
		/// Serialises ShapeRun's in-place reversal and shaping across threads sharing this encoder.
		/// </summary>
		private readonly object shapeLock = new object();

		private static byte[] IdentityH = new byte[]
		{
			73,
			100,
			101,
			110,
			116,
			105,
			116,
			121,
			45,
			72
		};

		/// <summary>
		/// Added through AddFeatureInfo for every script and direction.
		/// </summary>
		private static TagFlagPair[] DefaultFeatures = new TagFlagPair[]
		{
			new TagFlagPair(ComplexShaperBase.MakeTag('a', 'b', 'v', 'm'), FeatureFlags.Global),
			new TagFlagPair(ComplexShaperBase.MakeTag('b', 'l', 'w', 'm'), FeatureFlags.Global),
			new TagFlagPair(ComplexShaperBase.MakeTag('c', 'c', 'm', 'p'), FeatureFlags.Global),
			new TagFlagPair(ComplexShaperBase.MakeTag('l', 'o', 'c', 'l'), FeatureFlags.Global),
			new TagFlagPair(ComplexShaperBase.MakeTag('m', 'a', 'r', 'k'), FeatureFlags.Global | FeatureFlags.ManualJoiners),
			new TagFlagPair(ComplexShaperBase.MakeTag('m', 'k', 'm', 'k'), FeatureFlags.Global | FeatureFlags.ManualJoiners),
			new TagFlagPair(ComplexShaperBase.MakeTag('r', 'l', 'i', 'g'), FeatureFlags.Global)
		};

		/// <summary>
		/// Added only when the plan's direction is horizontal.
		/// </summary>
		private static TagFlagPair[] HorizontalFeatures = new TagFlagPair[]
		{
			new TagFlagPair(ComplexShaperBase.MakeTag('c', 'a', 'l', 't'), FeatureFlags.Global),
			new TagFlagPair(ComplexShaperBase.MakeTag('c', 'l', 'i', 'g'), FeatureFlags.Global),
			new TagFlagPair(ComplexShaperBase.MakeTag('c', 'u', 'r', 's'), FeatureFlags.Global),
			new TagFlagPair(ComplexShaperBase.MakeTag('d', 'i', 's', 't'), FeatureFlags.Global),
			new TagFlagPair(ComplexShaperBase.MakeTag('k', 'e', 'r', 'n'), FeatureFlags.Global | FeatureFlags.HasFallback),
			new TagFlagPair(ComplexShaperBase.MakeTag('l', 'i', 'g', 'a'), FeatureFlags.Global),
			new TagFlagPair(ComplexShaperBase.MakeTag('r', 'c', 'l', 't'), FeatureFlags.Global)
		};
	}
}
