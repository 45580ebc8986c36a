/*
 * Encodes text limited to carriage return, '*', '>', space, digits and capital letters in mode 7.
 * Each byte becomes a value from 0 to 39, and WriteValues packs three values into two code words.
 * Values collect in a buffer; when the size is calculated and at least three are held,
 * completeValues gets a copy each time they still fit, so on a miss that copy can be written and
 * the current byte read again in a new symbol. Tilde escapes write the pending values first and
 * then add a separator or character-set marker in base mode.
 */
namespace Barcodes
{
	using System;

	internal class ModeSwitchingEncoder : EncoderBase
	{
		internal ModeSwitchingEncoder(int noOfDCW, bool isCalculated, bool isBaseEncoding, int currentEncoding, bool overflowDisabled) : base(noOfDCW, currentEncoding, isBaseEncoding, isCalculated, overflowDisabled)
		{
		}

		internal CodeWordBuffer EncodeText(byte[] data, bool processTilde, CodeWordBuffer codeWords)
		{
			// values gathers every byte converted since the last flush; completeValues is the last
			// copy of it that was known to fit.
			CodeWordBuffer values = new CodeWordBuffer();
			CodeWordBuffer completeValues = new CodeWordBuffer();
			for (int i = 0; i < data.Length; i++)
			{
				if (processTilde)
				{
					// A tilde followed by '1' marks a separator; a tilde followed by '2' starts a
					// six-digit character-set number, so eight bytes must remain from the tilde.
					if ((data[i] == 126 && i < data.Length - 1 && data[i + 1] == 49) || (data[i] == 126 && i + 8 <= data.Length && data[i + 1] == 50))
					{
						// Pending values are written before the marker so that it keeps its place
						// in the data.
						if (completeValues.Count > 0)
						{
							if (!IsCalculated || FitsWithin(codeWords.Count + CalculateCodeWords(values.Count), NoOfDCW - 1))
							{
								if (CurrentEncoding != 7)
								{
									LatchEncoding(CurrentEncoding, codeWords);
									SwitchEncoding(7, codeWords);
								}
								WriteValues(completeValues, codeWords);
								values = new CodeWordBuffer();
								completeValues = new CodeWordBuffer();
								if (CurrentEncoding != 1)
								{
									LatchEncoding(CurrentEncoding, codeWords);
								}
								// Here a separator is counted as two code words and a
								// character-set marker as four.
								int requiredCodeWords = 0;
								if (data[i] == 126 && i < data.Length - 1 && data[i + 1] == 49)
								{
									requiredCodeWords = 2;
								}
								else
								{
									requiredCodeWords = 4;
								}
								if (!IsCalculated || FitsWithin(codeWords.Count + requiredCodeWords, NoOfDCW))
								{
									if (data[i] == 126 && i < data.Length - 1 && data[i + 1] == 49)
									{
										codeWords.Add(232);
									}
									else
									{
										AppendEci(data, i + 2, i + 8, codeWords);
										// Six here, one below and the loop's increment skip the
										// tilde, the '2' and the six digits.
										i += 6;
									}
								}
								else
								{
									codeWords = MoveToOverflow(codeWords);
									if (data[i] == 126 && i < data.Length - 1 && data[i + 1] == 49)
									{
										codeWords.Add(232);
									}
									else
									{
										AppendEci(data, i + 2, i + 8, codeWords);
										i += 6;
									}
								}
								// Skips the character after the tilde; the loop's increment then
								// moves past it.
								i++;
								continue;
							}
							// The values did not fit: start a new symbol, write them there, then
							// add the marker.
							codeWords = MoveToOverflow(codeWords);
							if (CurrentEncoding != 7)
							{
								LatchEncoding(CurrentEncoding, codeWords);
								SwitchEncoding(7, codeWords);
							}
							WriteValues(completeValues, codeWords);
							if (CurrentEncoding != 1)
							{
								LatchEncoding(CurrentEncoding, codeWords);
							}
							if (data[i] == 126 && i < data.Length - 1 && data[i + 1] == 49)
							{
								codeWords.Add(232);
							}
							else
							{
								AppendEci(data, i + 2, i + 8, codeWords);
								i += 6;
							}
							completeValues = new CodeWordBuffer();
							values = new CodeWordBuffer();
							i++;
							continue;
						}
						if (completeValues.Count == 0 && values.Count > 0)
						{
							// With fewer than three values no latch is written; WriteValues leaves
							// any packed mode and writes them as base-mode code words.
							if (values.Count >= 3 && CurrentEncoding != 7)
							{
								LatchEncoding(CurrentEncoding, codeWords);
								SwitchEncoding(7, codeWords);
							}
							WriteValues(values, codeWords);
							values = new CodeWordBuffer();
							if (CurrentEncoding != 1)
							{
								LatchEncoding(CurrentEncoding, codeWords);
							}
							if (data[i] == 126 && i < data.Length - 1 && data[i + 1] == 49)
							{
								codeWords.Add(232);
							}
							else
							{
								AppendEci(data, i + 2, i + 8, codeWords);
								i += 6;
							}
							i++;
							continue;
						}
						// Nothing is pending: return to mode 1 and add the marker, starting a new
						// symbol first if it does not fit.
						if (completeValues.Count == 0)
						{
							if (CurrentEncoding != 1)
							{
								LatchEncoding(CurrentEncoding, codeWords);
							}
							int requiredCodeWords = 0;
							if (data[i] == 126 && i < data.Length - 1 && data[i + 1] == 49)
							{
								requiredCodeWords = 2;
							}
							else
							{
								requiredCodeWords = 4;
							}
							if (!IsCalculated || FitsWithin(codeWords.Count + requiredCodeWords, NoOfDCW))
							{
								if (data[i] == 126 && i < data.Length - 1 && data[i + 1] == 49)
								{
									codeWords.Add(232);
								}
								else
								{
									AppendEci(data, i + 2, i + 8, codeWords);
									i += 6;
								}
							}
							else
							{
								codeWords = MoveToOverflow(codeWords);
								if (data[i] == 126 && i < data.Length - 1 && data[i + 1] == 49)
								{
									codeWords.Add(232);
								}
								else
								{
									AppendEci(data, i + 2, i + 8, codeWords);
									i += 6;
								}
							}
							i++;
							continue;
						}
					}
				}
				// Any other byte, lower case included, is rejected.
				if ((data[i] >= 65 && data[i] <= 90) || (data[i] >= 48 && data[i] <= 57) || data[i] == 32 || data[i] == 13 || data[i] == 42 || data[i] == 62)
				{
					if (data[i] == 13)
					{
						values.Add(0);
					}
					else if (data[i] == 42)
					{
						values.Add(1);
					}
					else if (data[i] == 62)
					{
						values.Add(2);
					}
					else if (data[i] == 32)
					{
						values.Add(3);
					}
					else if (data[i] >= 48 && data[i] <= 57)
					{
						// Digits map to 4 to 13 ('0' gives 4) and capitals to 14 to 39 ('A' gives
						// 14).
						values.Add((byte)(data[i] - 44));
					}
					else if (data[i] >= 65 && data[i] <= 90)
					{
						values.Add((byte)(data[i] - 51));
					}
				}
				else
				{
					throw new BarcodeDataException("Invalid barcode value");
				}
				// From three values on, every byte is checked, so on the first miss the copy lacks
				// only the current byte.
				if (IsCalculated && values.Count >= 3)
				{
					if (!IsCalculated || FitsWithin(codeWords.Count + CalculateCodeWords(values.Count), NoOfDCW - 1))
					{
						values.CopyTo(ref completeValues);
					}
					else if (completeValues.Count == 0 && values.Count > 0)
					{
						// Not even the first three values fit: start a new symbol and write them
						// all there.
						codeWords = MoveToOverflow(codeWords);
						if (CurrentEncoding != 7)
						{
							LatchEncoding(CurrentEncoding, codeWords);
							SwitchEncoding(7, codeWords);
						}
						WriteValues(values, codeWords);
						values = new CodeWordBuffer();
						completeValues = new CodeWordBuffer();
					}
					else if (completeValues.Count > 0)
					{
						if (CurrentEncoding != 7)
						{
							LatchEncoding(CurrentEncoding, codeWords);
							SwitchEncoding(7, codeWords);
						}
						WriteValues(completeValues, codeWords);
						// The copy goes into this symbol, and the current byte is read again for
						// the next symbol.
						i--;
						values = new CodeWordBuffer();
						completeValues = new CodeWordBuffer();
						codeWords = MoveToOverflow(codeWords);
					}
				}
			}
			// Values still pending at the end are written, in a new symbol if this one is full.
			if (values.Count > 0)
			{
				if (!IsCalculated || FitsWithin(codeWords.Count + CalculateCodeWords(values.Count), NoOfDCW - 1))
				{
					if (CurrentEncoding != 7)
					{
						LatchEncoding(CurrentEncoding, codeWords);
						SwitchEncoding(7, codeWords);
					}
					WriteValues(values, codeWords);
				}
				else
				{
					codeWords = MoveToOverflow(codeWords);
					if (!IsCalculated || FitsWithin(codeWords.Count + CalculateCodeWords(values.Count), NoOfDCW - 1))
					{
						if (CurrentEncoding != 7)
						{
							LatchEncoding(CurrentEncoding, codeWords);
							SwitchEncoding(7, codeWords);
						}
						WriteValues(values, codeWords);
					}
				}
			}
			// Flushing latches back to mode 1, stores the last symbol in OverFlowDataCodeWords and
			// returns an empty buffer.
			if (IsBaseEncoding)
			{
				codeWords = FlushToOverflow(codeWords);
			}
			return codeWords;
		}

		private int CalculateCodeWords(int count)
		{
			// Two code words per triple, three for one leftover value and five for two: 4 values
			// give 5 and 5 give 7.
			int codeWordCount = 0;
			codeWordCount += count / 3;
			codeWordCount *= 2;
			if (count % 3 != 0)
			{
				codeWordCount += 3;
				if (count % 3 != 1)
				{
					codeWordCount++;
					codeWordCount++;
				}
			}
			return codeWordCount;
		}

		private void WriteValues(CodeWordBuffer values, CodeWordBuffer codeWords)
		{
			int count = values.Count;
			int remainder = values.Count % 3;
			if (remainder == 0)
			{
				// Same packing as EncodeSegment: 1600a + 40b + c + 1, high byte first.
				for (int index = 0; index < count; index += 2, index++)
				{
					ushort packed = (ushort)(1600 * System.Convert.ToInt32(values[index]) + 40 * System.Convert.ToInt32(values[index + 1]) + System.Convert.ToInt32(values[index + 2]) + 1);
					codeWords.Add((byte)(packed / 256));
					codeWords.Add((byte)(packed % 256));
				}
				return;
			}
			count = values.Count - remainder;
			for (int index = 0; index < count; index += 2, index++)
			{
				ushort packed = (ushort)(1600 * System.Convert.ToInt32(values[index]) + 40 * System.Convert.ToInt32(values[index + 1]) + System.Convert.ToInt32(values[index + 2]) + 1);
				codeWords.Add((byte)(packed / 256));
				codeWords.Add((byte)(packed % 256));
			}
			// Leftover values leave mode 7 and are written as base-mode code words.
			if (CurrentEncoding != 1)
			{
				LatchEncoding(CurrentEncoding, codeWords);
			}
			for (int offset = 0; offset < remainder; offset++)
			{
				// Each leftover value maps back to its byte plus one: 0 (carriage return) gives
				// 14, 4 ('0') gives 49 and 14 ('A') gives 66.
				if (values[count + offset] == 0)
				{
					codeWords.Add(14);
				}
				else if (values[count + offset] == 1)
				{
					codeWords.Add(43);
				}
				else if (values[count + offset] == 2)
				{
					codeWords.Add(63);
				}
				else if (values[count + offset] == 3)
				{
					codeWords.Add(33);
				}
				else if (values[count + offset] >= 4 && values[count + offset] <= 13)
				{
					codeWords.Add((byte)(values[count + offset] + 45));
				}
				else if (values[count + offset] >= 14 && values[count + offset] <= 39)
				{
					codeWords.Add((byte)(values[count + offset] + 52));
				}
			}
		}
	}
}
