/*
 * Turns printable ASCII text into PDF417 text-compaction codewords. GetSubMode classifies each
 * byte as mode flag bits plus a code in the low byte. A compaction loop then walks the text,
 * tracks the current sub-mode and emits each code, adding latch or shift codes 25–29 when the mode
 * must change, or 913 followed by the raw byte for a character in neither table. The codes are
 * padded to an even count and folded in pairs into codewords. The limited variants stop at a
 * codeword budget and leave the stop position in index; callers copy it to encoder.Start so
 * EncodeRemaining can resume there.
 */
using System;

namespace Barcodes
{
	internal class ByteCompaction
	{
		//8 Constants from Spec.

		private const int AlphaMode = 65536;
		/// <summary>
		/// The mode constants from 65536 to 1048576 are each a single power of two above the low
		/// byte. GetSubMode can therefore add a code from 0 to 255 beneath one of them, the loops
		/// test membership with value &amp; mode, and they recover the code with value &amp; 0xff.
		/// </summary>
		private const int LowerMode = 131072;
		private const int MixedMode = 262144;
		private const int PunctuationMode = 524288;
		private const int NonTextMode = 1048576;
		/// <summary>
		/// Emitted before a character found in neither table. Because it is 30 or more, the folding
		/// loop copies it, and the byte after it, as two separate codewords instead of pairing
		/// them.
		/// </summary>
		private const int ByteShift = 913;
		private const int AlphabetSize = 26;

		/// <summary>
		/// Both compaction methods size their interim code buffer at 1850 × 4 = 7400 codes. Writing
		/// past that length throws IndexOutOfRangeException.
		/// </summary>
		private const int MaxCodewords = 1850;

		//9 Index
		private int index;
		/// <summary>
		/// Together with index, this holds state between calls. index is the read position that
		/// CompactLimited advances, and the encoder supplies and receives Values, CodeCount, Start
		/// and AllcodeCount. It stays null after the parameterless constructor, so only
		/// EncodeText(byte[]) can run on such an instance.
		/// </summary>
		private CodewordEncoder encoder;

		//3.3 initialization
		internal ByteCompaction() {}

		internal ByteCompaction(CodewordEncoder encoder)
		{
			this.encoder = encoder;
		}

        //3.5 pdf417 methods
        internal int[] EncodeText(byte[] text)
        {
            // Each byte must be printable ASCII from 32 to 126, or a tab, line feed or carriage
            // return. Anything else throws BarcodeDataException before any output is produced. An
            // empty array passes and yields an empty codeword array.
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] < 32 || text[i] > 126)
                {
                    if (text[i] != 9 && text[i] != 10 && text[i] != 13)
                    {
                        throw new BarcodeDataException("Text is out of range.");
                    }
                }
            }
            // Resets the shared index even though CompactAll takes its start as a parameter and
            // never reads or writes the field.
            this.index = 0;
            //4.11 Initialize Counters
            int j = this.index; //4.11.1 text-index initialized
            return this.CompactAll(text, j);
        }

		/// <summary>
		/// Continues a text that an earlier limited call cut short. It validates only the bytes
		/// from encoder.Start on, compacts them within a budget of encoder.CodeCount codewords, and
		/// stores the new stop position back in encoder.Start, so repeated calls walk the text in
		/// chunks.
		/// </summary>
		internal int[] EncodeRemaining()
		{
			byte[] array = this.encoder.Values;
			int num = this.encoder.CodeCount;
			int start = this.encoder.Start;
			for (int i = start; i < array.Length; i++)
			{
				if (array[i] < 32 || array[i] > 126)
				{
					if (array[i] != 9 && array[i] != 10 && array[i] != 13)
					{
						throw new BarcodeDataException("Text is out of range.");
					}
				}
			}
			this.index = start;
			int[] result = this.CompactLimited(array, num);
			this.encoder.Start = this.index;
			return result;
		}

		/// <summary>
		/// Compacts text from its beginning within limit codewords. AllcodeCount receives the
		/// budget left over: limit 10 with 4 codewords produced leaves 6. Start receives the index
		/// where reading stopped, ready for EncodeRemaining.
		/// </summary>
		internal int[] EncodeText(byte[] text, int limit)
		{
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] < 32 || text[i] > 126)
				{
					if (text[i] != 9 && text[i] != 10 && text[i] != 13)
					{
						throw new BarcodeDataException("Text is out of range.");
					}
				}
			}
			this.index = 0;
			int[] result = this.CompactLimited(text, limit);
			if (result != null)
			{
				limit -= result.Length;
			}
			this.encoder.AllcodeCount = limit;
			this.encoder.Start = this.index;
			return result;
		}

		//3.5.6 methods
		//3.5.6.4 codeword methods
		private int PunctuationLatch() {return 25;}
		/// <summary>
		/// Several switch codes share a number (27, 28, 29), so a code's meaning depends on the
		/// mode in force. Each branch in the loops therefore updates mode together with the latch
		/// it emits.
		/// </summary>
		private int LowerLatch() {return 27;}
		private int AlphaShift() {return 27;}
		private int MixedLatch() {return 28;}
		private int AlphaLatch() {return 28;}
		private int PunctuationShift() {return 29;}
		private int PunctuationAlphaLatch() {return 29;}

		//3.5.6.2 Find Sub-Mode methods
		private int GetSubMode(byte[] text, int position)
		{
			// A position past the end returns 0, which matches no mode mask. Two-character
			// lookahead near the end of the text therefore never chooses a latch and falls back to
			// a shift.
			if (position >= text.Length) return 0;
			char ch = (char) (text[position] & 0xff);
			// Letters map to their alphabet position: 'C' gives AlphaMode + 2 and 'b' gives
			// LowerMode + 1, so the emitted codes are 2 and 1.
			if (ch >= 'A' && ch <= 'Z')
				return AlphaMode + (ch - 'A');
			if (ch >= 'a' && ch <= 'z')
				return 131072 + (ch - 'a');
			if (ch == ' ')
				return 458778;
			// A character found at the same position in both tables, such as ',' at 13, gets
			// 786432 plus that position. If the positions differ or only one table has it, that
			// table's mode is used. A character in neither table gets NonTextMode plus the byte.
			int index1 = MixedChars.IndexOf(ch);
			int index2 = PunctuationChars.IndexOf(ch);
			if (index1 < 0 && index2 < 0)
				return 1048576 + ch;
			if (index1 == index2)
				return 786432 + index1;
			if (index1 >= 0)
				return 262144 + index1;
			else
				return 524288 + index2;
		}

		/// <summary>
		/// A character's position in each string is the code emitted for it in that sub-mode.
		/// Carriage return, tab, ',', ':', '-', '.', '$', '/' and '*' sit at the same position in
		/// both strings, and the equal-index test in GetSubMode relies on this.
		/// </summary>
		private static string MixedChars = "0123456789&\r\t,:#-.$/+%*=^";
		private static string PunctuationChars = ";<>@[\\]_`~!\r\t,:\n-.$/\"|*()?{}'";

		/// <summary>
		/// Makes a single pass from start to the end of text with no budget. k advances by one per
		/// character, except after leaving punctuation mode, where --k makes the loop read the same
		/// character again in alpha mode.
		/// </summary>
		private int[] CompactAll(byte[] text, int start)
		{
			//interim data structures
			int[] codes = new int[MaxCodewords * 4];
			int mode = AlphaMode;
			//4.11 Initialize Counters
			int count = 0; //4.10.11 interim-byte-count
			int shiftCount = 0; //not specified in 4.11
			int value = 0;
			int k; int max = text.Length;
			for (k = start; k < max; k++)
			{
				//Start at beginning of text(4.5.2.Step(N.1) )
				value = GetSubMode(text, k); //f(i)
				if ( (value & mode) != 0)
				{
					//within current Submode
					codes[count++] = (value & 0xff);
				}
				else if ( (value & 1048576) != 0)
				{
					//non-text chars
					if ( (count & 0x1) != 0)
					{
						// 913 must land at an even offset so that the folding loop meets it as the
						// first of a pair. An odd count therefore gets one filler code 29 first.
						// In punctuation mode that code is the alpha latch, so mode also returns
						// to alpha.
						codes[count++] = (mode & PunctuationMode) != 0 ? PunctuationAlphaLatch() : PunctuationShift();
						mode = (mode & PunctuationMode) != 0 ? AlphaMode : mode;
					}
					codes[count++] = 913;
					codes[count++] = (value & 0xff);
					shiftCount += 2;
				}
				else
				{
					//switch from current mode
					switch(mode)
					{
						// From alpha, lower and mixed characters latch for good. A punctuation
						// character latches through mixed into punctuation only when the next two
						// characters are also punctuation; otherwise a one-character shift (29)
						// keeps alpha. For example, '@' followed by "[]" yields 28, 25, 3.
						case AlphaMode: //alpha
							//Grab upcoming chars
							int next1 = GetSubMode(text, k + 1);
							int next2 = GetSubMode(text, k + 2);

							if ( (value & LowerMode) != 0)
							{
								//Lower Switch
								codes[count++] = LowerLatch();
								codes[count++] = (value & 0xff);
								mode = LowerMode;
							}
							else if ( (value & MixedMode) != 0)
							{
								//Mixed Switch
								codes[count++] = MixedLatch();
								codes[count++] = (value & 0xff);
								mode = MixedMode;
							}
							else if ( (next1 & next2 & PunctuationMode) != 0)
							{
								codes[count++] = MixedLatch();
								codes[count++] = PunctuationLatch();
								codes[count++] = (value & 0xff);
								mode = PunctuationMode;
							}
							else
							{
								codes[count++] = PunctuationShift();
								codes[count++] = (value & 0xff);
							}
							break; //switch(mode){alpha}

						case LowerMode:
							// From lower, an uppercase letter followed by two more uppercase
							// letters latches back to alpha via 28 then 28. A lone uppercase
							// letter gets shift 27 and the mode stays lower. So "abCde" shifts at
							// 'C', while "abCDE" latches.
							if ( (value & AlphaMode) != 0)
							{
								//Upper Switch
								next1 = GetSubMode(text, k+1);
								next2 = GetSubMode(text, k+2);
								if ( (next1 & next2 & AlphaMode) != 0)
								{
									//A2-mode
									codes[count++] = MixedLatch();
									codes[count++] = AlphaLatch();
									mode = AlphaMode;
								}
								else
								{
									//A1-mode
									codes[count++] = AlphaShift();
								}
								codes[count++] = (value & 0xff);
							}
							else if ( (value & MixedMode) != 0)
							{
								//Mixed Switch
								codes[count++] = MixedLatch();
								codes[count++] = (value & 0xff);
								mode = MixedMode;
							}
							else if ( ((next1 = GetSubMode(text, k+1)) & (next2 = GetSubMode(text, k+2)) & PunctuationMode) != 0)
							{
								//Puncuation Switch
								codes[count++] = MixedLatch();
								codes[count++] = PunctuationLatch();
								codes[count++] = (value & 0xff);
								mode = PunctuationMode;
							}
							else
							{
								codes[count++] = PunctuationShift();
								codes[count++] = (value & 0xff);
							}
							break;

						case MixedMode:
							// From mixed, a single code reaches lower (27), alpha (28) or
							// punctuation (25). Alpha and lower need the pair 28, 25 to reach
							// punctuation.
							if ( (value & LowerMode) != 0)
							{
								//Lower Switch
								codes[count++] = LowerLatch();
								codes[count++] = (value & 0xff);
								mode = LowerMode;
							}
							else if ( (value & AlphaMode) != 0)
							{
								//Upper Switch
								codes[count++] = AlphaLatch();
								codes[count++] = (value & 0xff);
								mode = AlphaMode;
							}
							else if ( ((next1 = GetSubMode(text, k+1)) & (next2 = GetSubMode(text, k+2)) & PunctuationMode) != 0)
							{
								//Puncuation Switch
								codes[count++] = PunctuationLatch();
								codes[count++] = (value & 0xff);
								mode = PunctuationMode;
							}
							else
							{
								codes[count++] = PunctuationShift();
								codes[count++] = (value & 0xff);
							}
							break;

						// The only way out of punctuation here is the alpha latch. The code emits
						// 29, switches to alpha, and steps k back so that the for loop's k++
						// reparses the same character in alpha mode.
						case PunctuationMode:
							codes[count++] = PunctuationAlphaLatch();
							mode = AlphaMode;
							--k; //step back to reparse funky char
							break;

					}//end switch
				}//cblock
			}//mode switch returns here

			// Pads to an even count with 29 so every code has a partner in the folding loop.
			if ( (count & 0x1) != 0)
			{
				codes[count++] = PunctuationShift();
			}

			int p25MaxRows = count/2;

			max = count; count = 0;

			int outIndex = 0;
			int[] dataCodeWords = new int[p25MaxRows];
			// Folds the codes in pairs. Two codes below 30 become first × 30 + second: 'H' and 'I'
			// in alpha (7, 8) give 218. A code of 30 or more, such as 913, is copied along with
			// its successor as two separate codewords.
			while(count < max)
			{
				value = codes[count++];
				if (value >= 30)
				{
					dataCodeWords[outIndex++] = value;
					dataCodeWords[outIndex++] = codes[count++];
				}
				else
				{
					dataCodeWords[outIndex++] = value * 30 + codes[count++];
				}
			}
			return dataCodeWords;
		}

		/// <summary>
		/// Runs the same state machine as CompactAll, but driven by the index field and capped at
		/// limit × 2 interim codes, which is limit codewords. It leaves index where reading
		/// stopped, for the caller to store.
		/// </summary>
		private int[] CompactLimited(byte[] text, int limit)
		{
			//interim data structures
			int[] codes = new int[MaxCodewords * 4];
			int mode = AlphaMode;
			int count = 0;
			int shiftCount = 0;
			int p25MaxRows = 0;
			int value = 0;
			int max = text.Length;

			//4.5.2(N.2): end when F = S - 1
			int maxCount = (limit * 2);
			// Stops at the end of the text or once maxCount codes exist. A single step can add up
			// to three codes (for example 28, 25 and the code), so count may end past maxCount.
			while (index < max && count < maxCount)
			{
				value = GetSubMode(text, index);
				//4.5.2(N.3): current mode
				if ( (value & mode) != 0)
				{
					codes[count++] = (value & 0xff);
					// index advances only while count is within maxCount. A character whose codes
					// ran past the cap stays unconsumed and is read again by the next
					// EncodeRemaining.
					if (count <= maxCount)
					{
						index++;
					}
				}
				else if ( (value & NonTextMode) != 0)
				{
					//non-text chars
					if ( (count & 0x1) != 0)
					{
						codes[count++] = (mode & PunctuationMode) != 0 ? PunctuationAlphaLatch() : PunctuationShift();
						mode = (mode & PunctuationMode) != 0 ? AlphaMode : mode;
					}
					codes[count++] = ByteShift;
					codes[count++] = (value & 0xff);
					shiftCount += 2;
				}
				else
				{
					//switch from current mode
					switch(mode)
					{
						case AlphaMode: //alpha
							//Grab upcoming chars
							int next1 = GetSubMode(text, index+1);
							int next2 = GetSubMode(text, index+2);

							if ( (value & LowerMode) != 0)
							{
								//Lower Switch: 4.5.3.1
								codes[count++] = LowerLatch();
								codes[count++] = (value & 0xff);
								mode = LowerMode;
							}
							else if ( (value & MixedMode) != 0)
							{
								//Mixed Switch
								codes[count++] = MixedLatch();
								codes[count++] = (value & 0xff);
								mode = MixedMode;
							}
							else if ( (next1 & next2 & PunctuationMode) != 0)
							{
								codes[count++] = MixedLatch();
								codes[count++] = PunctuationLatch();
								codes[count++] = (value & 0xff);
								mode = PunctuationMode;
							}
							else
							{
								codes[count++] = PunctuationShift();
								codes[count++] = (value & 0xff);
							}
							break; //switch(mode){alpha}

						case LowerMode:
							if ( (value & AlphaMode) != 0)
							{
								//Upper Switch: 4.5.3.2
								next1 = GetSubMode(text, index+1);
								next2 = GetSubMode(text, index+2);
								if ( (next1 & next2 & AlphaMode) != 0)
								{
									//A2-mode
									codes[count++] = MixedLatch();
									codes[count++] = AlphaLatch();
									mode = AlphaMode;
								}
								else
								{
									//A1-mode
									codes[count++] = AlphaShift();
								}
								codes[count++] = (value & 0xff);
							}
							else if ( (value & MixedMode) != 0)
							{
								//Mixed Switch
								codes[count++] = MixedLatch();
								codes[count++] = (value & 0xff);
								mode = MixedMode;
							}
							else if ( ((next1 = GetSubMode(text, index+1)) & (next2 = GetSubMode(text, index+2)) & PunctuationMode) != 0)
							{
								//Puncuation Switch
								codes[count++] = MixedLatch();
								codes[count++] = PunctuationLatch();
								codes[count++] = (value & 0xff);
								mode = PunctuationMode;
							}
							else
							{
								codes[count++] = PunctuationShift();
								codes[count++] = (value & 0xff);
							}
							break;

						case MixedMode:
							if ( (value & LowerMode) != 0)
							{
								//Lower Switch
								codes[count++] = LowerLatch();
								codes[count++] = (value & 0xff);
								mode = LowerMode;
							}
							else if ( (value & AlphaMode) != 0)
							{
								//Upper Switch
								codes[count++] = AlphaLatch();
								codes[count++] = (value & 0xff);
								mode = AlphaMode;
							}
							else if ( ((next1 = GetSubMode(text, index+1)) & (next2 = GetSubMode(text, index+2)) & PunctuationMode) != 0)
							{
								//Puncuation Switch
								codes[count++] = PunctuationLatch();
								codes[count++] = (value & 0xff);
								mode = PunctuationMode;
							}
							else
							{
								codes[count++] = PunctuationShift();
								codes[count++] = (value & 0xff);
							}
							break;

						case PunctuationMode:
							codes[count++] = PunctuationAlphaLatch();
							mode = AlphaMode;
							// This step back cancels the index += 1 below, so the character is
							// reparsed in alpha. Both guards test the same unchanged count, so the
							// two adjustments happen together or not at all.
							if (count <= maxCount)
							{
								//Backup if the data length limited
								index -= 1;
							}
							break;
					}
					//index points to cw producer
					if (count <= maxCount)
					{
						index += 1;
					}
				}
			}
			if ( (count & 0x1) != 0)
			{
				codes[count++] = PunctuationShift();
			}

			// Under the cap the output holds count / 2 codewords. At or over the cap it holds
			// exactly limit codewords built from the first maxCount codes, and any codes beyond
			// that are dropped.
			if (count < maxCount)
			{
				//endmode reached and length not maxed
				p25MaxRows = count/2;
				max = count;
			}
			else if (count >= maxCount)
			{
				//length maxed
				p25MaxRows = limit;
				max = maxCount;
			}

			count = 0;
			int outIndex = 0;
			int[] dataCodeWords = new int[p25MaxRows];
			while(count < max)
			{
				value = codes[count++];
				if (value >= 30)
				{
					dataCodeWords[outIndex++] = value;
					dataCodeWords[outIndex++] = codes[count++];
				}
				else
				{
					dataCodeWords[outIndex++] = value * 30 + codes[count++];
				}
			}
			return dataCodeWords;
		}
	}
}
