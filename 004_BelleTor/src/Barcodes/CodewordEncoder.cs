using System;
using System.Collections.Generic;

namespace Barcodes
{
	/// <summary>
	/// Turns the values of a PDF417 symbol into data code words with the library's three
	/// compactions: text (ByteCompaction, the symbol's starting mode, latch 900), byte
	/// (Pdf417ByteCompactor, latch 924 for a multiple of six bytes, else 901) and numeric
	/// (TextCompaction, latch 902). The compaction type is 0 byte, 1 numeric, 2 text or 3
	/// automatic, which writes runs of 13 or more digits numerically, runs of 5 or more text
	/// characters as text, and the rest as bytes.
	/// </summary>
	internal class CodewordEncoder
	{
		private const int TextLatch = 900;

		private const int ByteLatch = 901;

		private const int ByteLatchSix = 924;

		private const int NumericLatch = 902;

		private byte[] values;

		private int compactionType;

		private int start;

		private int codeCount;

		private int allcodeCount;

		private int byteIndex;

		internal CodewordEncoder(byte[] values, int compactionType)
		{
			this.values = values;
			this.compactionType = compactionType;
		}

		internal byte[] Values
		{
			get { return values; }
		}

		/// <summary>
		/// Index of the first value not yet encoded; the compactions move it.
		/// </summary>
		internal int Start
		{
			get { return start; }
			set { start = value; }
		}

		/// <summary>
		/// The code word budget of the segment being encoded.
		/// </summary>
		internal int CodeCount
		{
			get { return codeCount; }
		}

		/// <summary>
		/// The budget a limited compaction left unused.
		/// </summary>
		internal int AllcodeCount
		{
			get { return allcodeCount; }
			set { allcodeCount = value; }
		}

		/// <summary>
		/// Bytes the last byte compaction of a segment consumed.
		/// </summary>
		internal int ByteIndex
		{
			get { return byteIndex; }
			set { byteIndex = value; }
		}

		/// <summary>
		/// All the values' data code words.
		/// </summary>
		internal int[] EncodeCodeWords()
		{
			List<int> codeWords = new List<int>();
			switch (compactionType)
			{
				case 0:
					AppendBytes(codeWords, values, 0, values.Length);
					break;
				case 1:
					codeWords.Add(NumericLatch);
					codeWords.AddRange(new TextCompaction(this).ConvertBase900Decimal(values));
					break;
				case 2:
					codeWords.AddRange(new ByteCompaction(this).EncodeText(values));
					break;
				default:
					EncodeAutomatic(codeWords);
					break;
			}
			start = values.Length;
			return codeWords.ToArray();
		}

		/// <summary>
		/// The code words of one macro PDF417 segment: the values from valueIndex on, in at most
		/// count code words (a latch included); Start then shows where the next segment resumes.
		/// Automatic segments are written in byte compaction.
		/// </summary>
		internal int[] EncodeCodeWords(int valueIndex, int count)
		{
			start = valueIndex;
			codeCount = count;
			List<int> codeWords = new List<int>();
			switch (compactionType)
			{
				case 1:
					codeWords.Add(NumericLatch);
					codeWords.AddRange(new TextCompaction(this).ConvertBase900Decimal());
					break;
				case 2:
					codeWords.AddRange(new ByteCompaction(this).EncodeRemaining());
					break;
				default:
					int[] bytes = new Pdf417ByteCompactor(this).EncodeRemainder();
					codeWords.Add(byteIndex % 6 == 0 ? ByteLatchSix : ByteLatch);
					codeWords.AddRange(bytes);
					break;
			}
			return codeWords.ToArray();
		}

		private void EncodeAutomatic(List<int> codeWords)
		{
			// The symbol starts in text compaction.
			int mode = 2;
			int position = 0;
			while (position < values.Length)
			{
				int digits = CountDigits(position);
				if (digits >= 13)
				{
					codeWords.Add(NumericLatch);
					codeWords.AddRange(new TextCompaction(this).ConvertBase900Decimal(Slice(position, digits)));
					mode = 1;
					position += digits;
					continue;
				}
				int text = CountText(position);
				if (text >= 5 || (text > 0 && position + text == values.Length && mode == 2))
				{
					if (mode != 2)
					{
						codeWords.Add(TextLatch);
					}
					codeWords.AddRange(new ByteCompaction(this).EncodeText(Slice(position, text)));
					mode = 2;
					position += text;
					continue;
				}
				int bytes = CountBytes(position);
				AppendBytes(codeWords, values, position, bytes);
				mode = 0;
				position += bytes;
			}
		}

		private void AppendBytes(List<int> codeWords, byte[] data, int offset, int length)
		{
			codeWords.Add(length % 6 == 0 ? ByteLatchSix : ByteLatch);
			codeWords.AddRange(new Pdf417ByteCompactor(this).EncodeBytes(Slice(data, offset, length)));
		}

		private int CountDigits(int position)
		{
			int count = 0;
			while (position + count < values.Length && IsDigit(values[position + count]))
			{
				count++;
			}
			return count;
		}

		/// <summary>
		/// Text characters from position, stopping before a run of 13 digits.
		/// </summary>
		private int CountText(int position)
		{
			int count = 0;
			while (position + count < values.Length && IsText(values[position + count]))
			{
				if (CountDigits(position + count) >= 13)
				{
					break;
				}
				count++;
			}
			return count;
		}

		/// <summary>
		/// Bytes from position, stopping before a run of 13 digits or 5 text characters.
		/// </summary>
		private int CountBytes(int position)
		{
			int count = 0;
			while (position + count < values.Length)
			{
				if (CountDigits(position + count) >= 13 || CountText(position + count) >= 5)
				{
					break;
				}
				count++;
			}
			return Math.Max(count, 1);
		}

		private static bool IsDigit(byte b)
		{
			return b >= 48 && b <= 57;
		}

		private static bool IsText(byte b)
		{
			return (b >= 32 && b <= 126) || b == 9 || b == 10 || b == 13;
		}

		private byte[] Slice(int offset, int length)
		{
			return Slice(values, offset, length);
		}

		private static byte[] Slice(byte[] data, int offset, int length)
		{
			byte[] result = new byte[length];
			Array.Copy(data, offset, result, 0, length);
			return result;
		}
	}
}
