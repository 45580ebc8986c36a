/*
 * Converts bytes into one-byte code words in base mode (encoding 1), and two adjacent digits share
 * one code word. When the size is calculated and the next item would cut into the four code words
 * kept free, the filled buffer goes to MoveToOverflow and the same byte is tried again in the new
 * buffer.
 */
namespace Barcodes
{
	internal class DigitPairEncoder : EncoderBase
	{
		internal DigitPairEncoder(int noOfDCW, bool isCalculated, bool isBaseEncoding, bool overflowDisabled) : base(noOfDCW, 1, isBaseEncoding, isCalculated, overflowDisabled)
		{
		}

		internal CodeWordBuffer EncodeAscii(byte[] data, bool processTilde, CodeWordBuffer codeWords)
		{
			for (int i = 0; i < data.Length; i++)
			{
				int requiredCodeWords = 1;
				// A "~2" escape needs the tilde, the '2' and six digits, so eight bytes must
				// remain; it is counted as four code words.
				if (processTilde && data[i] == 126 && i < data.Length - 1 && data[i + 1] == 50 && i + 8 <= data.Length)
				{
					requiredCodeWords = 4;
				}
				if (!IsCalculated || codeWords.Count + requiredCodeWords <= NoOfDCW - 4)
				{
					if (processTilde)
					{
						if (data[i] == 126 && i < data.Length - 1 && data[i + 1] == 49)
						{
							codeWords.Add(232);
							i++;
							continue;
						}
						if (data[i] == 126 && i < data.Length - 1 && data[i + 1] == 50 && i + 8 <= data.Length)
						{
							AppendEci(data, i + 2, i + 8, codeWords);
							// Seven here plus the loop's increment skip all eight bytes of the
							// escape.
							i += 7;
							continue;
						}
					}
					if (data[i] > 47 && data[i] < 58 && i < data.Length - 1 && data[i + 1] > 47 && data[i + 1] < 58)
					{
						// Example: "47" gives 4 * 10 + 7 = 47, written as 177.
						int digitPair = data[i] - 48;
						digitPair *= 10;
						i++;
						digitPair += data[i] - 48;
						codeWords.Add((byte)(digitPair + 130));
					}
					else if (data[i] >= 0 && data[i] <= 127)
					{
						codeWords.Add((byte)(data[i] + 1));
					}
					else if (data[i] > 127 && data[i] <= 255)
					{
						// Bytes above 127 take an upper-shift code word, then the byte less 127:
						// 200 becomes 235, 73.
						codeWords.Add(235);
						codeWords.Add((byte)(data[i] - 128 + 1));
					}
					else
					{
						throw new BarcodeDataException("Invalid barcode value.");
					}
				}
				else
				{
					// An empty buffer with no room means not even one item fits the symbol size.
					if (codeWords.Count == 0)
					{
						throw new BarcodeException("Invalid symbol size for overflow.");
					}
					codeWords = MoveToOverflow(codeWords);
					// Step back so the loop tries this byte again in the new buffer.
					i--;
				}
			}
			if (IsBaseEncoding)
			{
				codeWords = FlushToOverflow(codeWords);
			}
			return codeWords;
		}
	}
}
