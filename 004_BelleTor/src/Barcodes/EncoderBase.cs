/*
 * Holds the state and helpers shared by the encoders: the current mode number (1 is base mode),
 * the code word capacity of one symbol, and a list of finished symbols. SwitchEncoding writes the
 * latch code word for a mode, and LatchEncoding returns to mode 1. When a symbol is full,
 * MoveToOverflow latches back, stores a copy of the buffer, counts the symbol and hands back an
 * empty buffer, so callers must go on with the returned buffer. EncodeSegment packs three values
 * into two code words, and WriteSegment uses it to flush buffered values before a separator or
 * character-set marker.
 */
namespace Barcodes
{
	using System;
	using System.Collections;

	internal class EncoderBase
	{
		/// <summary>
		/// Each entry is a byte[] holding one finished symbol's code words, in order.
		/// </summary>
		private ArrayList overflowDataCodeWords;

		/// <summary>
		/// Counts only MoveToOverflow calls; FlushToOverflow stores a symbol without counting it.
		/// </summary>
		private int totalSymbols;

		/// <summary>
		/// Mode number the code words are currently written in; mode 1 needs no unlatch.
		/// </summary>
		private int currentEncoding;

		private bool isBaseEncoding;

		private bool isCalculated;

		/// <summary>
		/// Code word capacity of one symbol, checked only when the size is calculated.
		/// </summary>
		private int noOfDCW;

		/// <summary>
		/// When set, both overflow methods return the buffer unchanged and store nothing.
		/// </summary>
		private bool overflowDisabled;

		internal int TotalSymbols
		{
			get
			{
				return totalSymbols;
			}
			set
			{
				totalSymbols = value;
			}
		}

		internal int CurrentEncoding
		{
			get
			{
				return currentEncoding;
			}
			set
			{
				currentEncoding = value;
			}
		}

		internal int NoOfDCW
		{
			get
			{
				return noOfDCW;
			}
		}

		internal bool IsCalculated
		{
			get
			{
				return isCalculated;
			}
		}

		internal bool IsBaseEncoding
		{
			get
			{
				return isBaseEncoding;
			}
		}

		internal ArrayList OverFlowDataCodeWords
		{
			get
			{
				// The getter creates the list on first use, so readers never get null.
				if (overflowDataCodeWords == null)
				{
					overflowDataCodeWords = new System.Collections.ArrayList();
				}
				return overflowDataCodeWords;
			}
			set
			{
				overflowDataCodeWords = value;
			}
		}

		internal EncoderBase(int noOfDCW, int currentEncoding, bool isBaseEncoding, bool isCalculated, bool overflowDisabled)
		{
			this.noOfDCW = noOfDCW;
			this.isBaseEncoding = isBaseEncoding;
			this.isCalculated = isCalculated;
			this.currentEncoding = currentEncoding;
			this.overflowDisabled = overflowDisabled;
		}

		internal void AppendEci(byte[] data, int start, int end, CodeWordBuffer codeWords)
		{
			// Each digit is added and then the total is multiplied by ten, so the extra factor of
			// ten is removed at the end: "000123" ends as 1230 and becomes 123.
			int eciNumber = 0;
			for (int i = start; i < end; i++)
			{
				if (data[i] > 47 && data[i] < 58)
				{
					eciNumber += data[i] - 48;
					eciNumber *= 10;
				}
				else
				{
					throw new EciFormatException("ECI number must be 6 digits long.");
				}
			}
			eciNumber /= 10;
			AppendEci(eciNumber, codeWords);
		}

		internal void AppendEci(int eciNumber, CodeWordBuffer codeWords)
		{
			// Values up to 126 take one byte after the 241 marker: 3 gives 241, 4.
			if (eciNumber <= 126)
			{
				codeWords.Add(241);
				codeWords.Add((byte)(eciNumber + 1));
			}
			else if (eciNumber > 126 && eciNumber <= 16382)
			{
				// Up to 16382, the offset from 127 is split in base 254 over two bytes, the first
				// starting at 128: 1000 gives 873, so 241, 131, 112.
				codeWords.Add(241);
				codeWords.Add((byte)((eciNumber - 127) / 254 + 128));
				codeWords.Add((byte)((eciNumber - 127) % 254 + 1));
			}
			else if (eciNumber > 16382 && eciNumber <= 999999)
			{
				// Larger numbers use three bytes offset from 16383, the first starting at 192:
				// 20000 gives 3617, so 241, 192, 15, 62. Numbers above 999999 add nothing.
				codeWords.Add(241);
				codeWords.Add((byte)((eciNumber - 16383) / 64516 + 192));
				codeWords.Add((byte)((eciNumber - 16383) / 254 % 254 + 1));
				codeWords.Add((byte)((eciNumber - 16383) % 254 + 1));
			}
		}

		internal CodeWordBuffer MoveToOverflow(CodeWordBuffer codeWords)
		{
			if (!overflowDisabled)
			{
				// Latching first makes each stored symbol end in mode 1, and the next symbol
				// starts in mode 1.
				LatchEncoding(CurrentEncoding, codeWords);
				byte[] symbolCodeWords = new byte[codeWords.Count];
				// Only the first Count entries of Items are copied into the stored symbol.
				System.Array.Copy(codeWords.Items, 0, symbolCodeWords, 0, codeWords.Count);
				if (OverFlowDataCodeWords == null)
				{
					OverFlowDataCodeWords = new ArrayList();
				}
				OverFlowDataCodeWords.Add(symbolCodeWords);
				codeWords = new CodeWordBuffer();
				totalSymbols++;
				CurrentEncoding = 1;
				return codeWords;
			}
			return codeWords;
		}

		internal CodeWordBuffer FlushToOverflow(CodeWordBuffer codeWords)
		{
			if (!overflowDisabled)
			{
				// Same steps as MoveToOverflow for the last symbol, but it is not counted in
				// TotalSymbols.
				LatchEncoding(CurrentEncoding, codeWords);
				byte[] symbolCodeWords = new byte[codeWords.Count];
				System.Array.Copy(codeWords.Items, 0, symbolCodeWords, 0, codeWords.Count);
				if (OverFlowDataCodeWords == null)
				{
					OverFlowDataCodeWords = new ArrayList();
				}
				OverFlowDataCodeWords.Add(symbolCodeWords);
				codeWords = new CodeWordBuffer();
				return codeWords;
			}
			return codeWords;
		}

		internal bool FitsWithin(int count, int capacity)
		{
			// Four code words are kept free: with capacity 10, a count of 6 fits and 7 does not.
			if (count <= capacity - 4)
			{
				return true;
			}
			return false;
		}

		internal int EstimateCodeWords(int count)
		{
			// Two code words per full triple plus four for any leftover values: 7 values give 4 +
			// 4 = 8.
			int codeWordCount = 0;
			codeWordCount += count / 3;
			codeWordCount *= 2;
			if (count % 3 != 0)
			{
				codeWordCount += 4;
			}
			return codeWordCount;
		}

		internal void LatchEncoding(int encoding, CodeWordBuffer codeWords)
		{
			// Modes 1, 2, 4 and 9 return to mode 1 without a code word; mode 8 ends with 124, and
			// modes 5, 6 and 7 end with 254; any other number leaves the mode unchanged.
			switch (encoding)
			{
			default:
				return;
			case 1:
			case 2:
			case 4:
			case 9:
				CurrentEncoding = 1;
				return;
			case 8:
				codeWords.Add(124);
				CurrentEncoding = 1;
				return;
			case 5:
			case 6:
			case 7:
				codeWords.Add(254);
				CurrentEncoding = 1;
				return;
			}
		}

		internal void SwitchEncoding(int encoding, CodeWordBuffer codeWords)
		{
			// Writes only the latch for the target mode and no unlatch for the current one; mode 1
			// needs no code word, and other numbers change nothing.
			switch (encoding)
			{
			default:
				return;
			case 9:
				codeWords.Add(231);
				CurrentEncoding = 9;
				return;
			case 5:
				codeWords.Add(230);
				CurrentEncoding = 5;
				return;
			case 6:
				codeWords.Add(239);
				CurrentEncoding = 6;
				return;
			case 8:
				codeWords.Add(240);
				CurrentEncoding = 8;
				return;
			case 7:
				codeWords.Add(238);
				CurrentEncoding = 7;
				return;
			case 1:
				CurrentEncoding = 1;
				return;
			}
		}

		internal void EncodeSegment(CodeWordBuffer values, CodeWordBuffer codeWords)
		{
			int count = values.Count;
			int remainder = count % 3;
			if (remainder == 0)
			{
				// The increment adds two and then one, so the loop steps by three; with count 0 it
				// does not run.
				for (int index = 0; index <= count - 2; index += 2, index++)
				{
					// Each triple becomes 1600a + 40b + c + 1, high byte first: values 14, 15, 16
					// give 23017, written as 89 and 233.
					ushort packed = (ushort)(values[index] * 1600 + values[index + 1] * 40 + values[index + 2] + 1);
					codeWords.Add((byte)(packed / 256));
					codeWords.Add((byte)(packed % 256));
				}
			}
			else
			{
				count -= remainder;
				for (int index = 0; index < count; index += 2, index++)
				{
					ushort packed = (ushort)(values[index] * 1600 + values[index + 1] * 40 + values[index + 2] + 1);
					codeWords.Add((byte)(packed / 256));
					codeWords.Add((byte)(packed % 256));
				}
				// A trailing pair is still packed into two code words, with the missing value taken
				// as zero (a Shift 1 pad).
				if (remainder == 2)
				{
					ushort packedPair = (ushort)(values[count] * 1600 + values[count + 1] * 40 + 1);
					codeWords.Add((byte)(packedPair / 256));
					codeWords.Add((byte)(packedPair % 256));
				}
				else if (remainder == 1)
				{
					// Two zero pads would read as Shift 1 and NUL, so a single value leaves the mode
					// and its character is written in ASCII, under the shift or upper shift that
					// the values before it left pending (3: none).
					int shift = 3;
					bool upperShift = false;
					for (int index = 0; index < count; index++)
					{
						// Markers 0, 1 and 2 apply to the next value, and that value clears the
						// marker; marker 1 followed by 30 is an upper shift on the character after
						// it.
						if (shift == 3 && values[index] < 3)
						{
							shift = values[index];
						}
						else
						{
							upperShift = shift == 1 && values[index] == 30;
							shift = 3;
						}
					}
					// Example: value 14 with no shift gives 'A' (65) in mode 5 and 'a' (97) in
					// mode 6, written as 66 or 98.
					int value = values[count];
					bool text = CurrentEncoding == 6;
					// Shift 1: controls; Shift 2: punctuation; Shift 3: '`' to DEL (Text: capitals in
					// place of the lower case); none: space, digits and letters (Text: lower case).
					int character = shift == 0 ? value
						: shift == 1 ? value + (value < 15 ? 33 : value < 22 ? 43 : 69)
						: shift == 2 ? value + (text && value > 0 && value < 27 ? 64 : 96)
						: value + (value == 3 ? 29 : value < 14 ? 44 : text ? 83 : 51);
					// Return to mode 1 before the base-mode code word, with 235 first when an
					// upper shift is pending.
					LatchEncoding(CurrentEncoding, codeWords);
					if (upperShift)
					{
						codeWords.Add(235);
					}
					codeWords.Add((byte)(character + 1));
				}
			}
			// Ends the segment back in mode 1 for any mode that LatchEncoding knows.
			if (CurrentEncoding != 1)
			{
				LatchEncoding(currentEncoding, codeWords);
			}
		}

		internal void WriteSegment(CodeWordBuffer completeValues, CodeWordBuffer values, byte[] data, int start, int end, bool isFnc1, ref CodeWordBuffer codeWords, int encoding)
		{
			// A separator needs one code word and a character-set marker up to four; this is
			// checked after the values are written.
			int requiredCodeWords = 0;
			if (isFnc1)
			{
				requiredCodeWords = 1;
			}
			else
			{
				requiredCodeWords = 4;
			}
			// completeValues is written when it has entries, otherwise values; when both are empty
			// only the marker is written.
			if (completeValues.Count > 0)
			{
				// The estimate is tested against NoOfDCW - 2, which with the four FitsWithin holds
				// back leaves six code words free; if it fails, the whole segment goes into a new
				// symbol.
				if (!IsCalculated || FitsWithin(codeWords.Count + EstimateCodeWords(completeValues.Count), NoOfDCW - 2))
				{
					if (CurrentEncoding != encoding)
					{
						SwitchEncoding(encoding, codeWords);
						CurrentEncoding = encoding;
					}
					EncodeSegment(completeValues, codeWords);
					if (CurrentEncoding != 1)
					{
						LatchEncoding(CurrentEncoding, codeWords);
					}
					// If only the marker no longer fits after the values, the marker alone moves
					// to a new symbol.
					if (!IsCalculated || FitsWithin(codeWords.Count + requiredCodeWords, NoOfDCW))
					{
						if (isFnc1)
						{
							codeWords.Add(232);
							return;
						}
						AppendEci(data, start, end, codeWords);
						return;
					}
					codeWords = MoveToOverflow(codeWords);
					if (isFnc1)
					{
						codeWords.Add(232);
						return;
					}
					AppendEci(data, start, end, codeWords);
					return;
				}
				// No room here: the values and the marker both start the next symbol, and
				// SwitchEncoding sets CurrentEncoding itself.
				codeWords = MoveToOverflow(codeWords);
				SwitchEncoding(encoding, codeWords);
				EncodeSegment(completeValues, codeWords);
				if (CurrentEncoding != 1)
				{
					LatchEncoding(CurrentEncoding, codeWords);
				}
				if (isFnc1)
				{
					codeWords.Add(232);
					return;
				}
				AppendEci(data, start, end, codeWords);
				return;
			}
			if (completeValues.Count == 0 && values.Count > 0)
			{
				if (!IsCalculated || FitsWithin(codeWords.Count + EstimateCodeWords(values.Count), NoOfDCW - 2))
				{
					if (CurrentEncoding != encoding)
					{
						SwitchEncoding(encoding, codeWords);
						CurrentEncoding = encoding;
					}
					EncodeSegment(values, codeWords);
					if (CurrentEncoding != 1)
					{
						LatchEncoding(CurrentEncoding, codeWords);
					}
					if (!IsCalculated || FitsWithin(codeWords.Count + requiredCodeWords, NoOfDCW))
					{
						if (isFnc1)
						{
							codeWords.Add(232);
							return;
						}
						AppendEci(data, start, end, codeWords);
						return;
					}
					codeWords = MoveToOverflow(codeWords);
					if (isFnc1)
					{
						codeWords.Add(232);
						return;
					}
					AppendEci(data, start, end, codeWords);
					return;
				}
				codeWords = MoveToOverflow(codeWords);
				SwitchEncoding(encoding, codeWords);
				EncodeSegment(values, codeWords);
				if (CurrentEncoding != 1)
				{
					LatchEncoding(CurrentEncoding, codeWords);
				}
				if (isFnc1)
				{
					codeWords.Add(232);
					return;
				}
				AppendEci(data, start, end, codeWords);
			}
			else if (completeValues.Count == 0)
			{
				// No values to write: return to mode 1 and add the marker, starting a new symbol
				// first if it does not fit.
				if (CurrentEncoding != 1)
				{
					LatchEncoding(CurrentEncoding, codeWords);
				}
				if (!IsCalculated || FitsWithin(codeWords.Count + requiredCodeWords, NoOfDCW))
				{
					if (isFnc1)
					{
						codeWords.Add(232);
						return;
					}
					AppendEci(data, start, end, codeWords);
					return;
				}
				codeWords = MoveToOverflow(codeWords);
				if (isFnc1)
				{
					codeWords.Add(232);
					return;
				}
				AppendEci(data, start, end, codeWords);
			}
		}
	}
}
