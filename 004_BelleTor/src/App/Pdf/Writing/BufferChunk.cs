/*
 * Holds one byte array of a linked chain and appends output to it at a running Position: raw
 * bytes, ASCII digits for numbers, spaces, newlines and escaped PDF literal strings.
 * ChunkedBufferWriter links chunks through Next and hands out the current chunk from ReserveSpace
 * once the requested bytes fit. No write method checks bounds, so writing past what was reserved
 * runs off the end of Data and throws IndexOutOfRangeException. PlainBufferSegment reads the chain
 * back and treats each chunk's Position as its count of valid bytes.
 */
using System;

namespace App.Pdf.Writing
{
	internal class BufferChunk
	{
		private BufferChunk next;

		private byte[] buffer;

		private int position;

		internal byte[] Data
		{
			get
			{
				return buffer;
			}
		}

		internal int Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;
			}
		}

		internal BufferChunk Next
		{
			get
			{
				return next;
			}
			set
			{
				next = value;
			}
		}

		internal BufferChunk(int length)
		{
			buffer = new byte[length];
		}

		/// <summary>
		/// Swaps in an empty array of the new size and drops the old contents, but keeps Position.
		/// ChunkedBufferWriter only resizes a chunk that is at Position 0 or that it then sets to
		/// 0.
		/// </summary>
		internal void Resize(int length)
		{
			buffer = new byte[length];
		}

		internal void WriteByte(byte data)
		{
			buffer[position++] = data;
		}

		internal void WriteBytes(byte[] data)
		{
			System.Array.Copy(data, 0, buffer, position, data.Length);
			position += data.Length;
		}

		internal void WriteBytes(byte[] data, int pos, int length)
		{
			System.Array.Copy(data, pos, buffer, position, length);
			position += length;
		}

		internal void WriteSpace()
		{
			buffer[position++] = 32;
		}

		internal void WriteNewline()
		{
			buffer[position++] = 10;
		}

		/// <summary>
		/// Writes at most five significant digits with no trailing zeros, with '-' first for
		/// negatives. The number of integer digits fixes how many fraction digits remain, and the
		/// rest are truncated, not rounded. Example: 2.5 gives whole 2 and fraction 50000 over
		/// divisor 10000, so '2.5'. Zero, negative zero included, is written as '0', and magnitudes
		/// of 100000 or more throw.
		/// </summary>
		internal void WriteFloat(float data)
		{
			if (data == 0f)
			{
				buffer[position++] = 48;
				return;
			}
			if (data < 0f)
			{
				data = 0f - data;
				buffer[position++] = 45;
			}
			int whole = (int)data;
			int fraction;
			int divisor = 0;
			int fractionDivisor;
			if (whole < 10)
			{
				buffer[position++] = (byte)(whole + 48);
				fraction = (int)((data - whole) * 100000f);
				fractionDivisor = 10000;
			}
			else if (whole < 100)
			{
				divisor = 10;
				fraction = (int)((data - whole) * 10000f);
				fractionDivisor = 1000;
			}
			else if (whole < 1000)
			{
				divisor = 100;
				fraction = (int)((data - whole) * 1000f);
				fractionDivisor = 100;
			}
			else if (whole < 10000)
			{
				divisor = 1000;
				fraction = (int)((data - whole) * 100f);
				fractionDivisor = 10;
			}
			else if (whole < 100000)
			{
				divisor = 10000;
				fraction = (int)((data - whole) * 10f);
				fractionDivisor = 1;
			}
			else
			{
				throw new System.Exception("Exceeds float max");
			}
			while (divisor > 0)
			{
				int digit = whole / divisor;
				buffer[position++] = (byte)(digit + 48);
				whole -= digit * divisor;
				divisor /= 10;
			}
			if (fraction > 0)
			{
				buffer[position++] = 46;
				// Fraction digits run from the highest place, so leading zeros stay: 0.05 has
				// fraction 5000 over 10000 and prints '0.05'.
				while (fraction > 0)
				{
					int digit = fraction / fractionDivisor;
					buffer[position++] = (byte)(digit + 48);
					fraction -= digit * fractionDivisor;
					fractionDivisor /= 10;
				}
			}
		}

		/// <summary>
		/// Clamps to 0..1 and writes up to four decimals with no leading zero. For 0.25, i is 2500
		/// and it prints '.25'; 0 and below print '0', and 1 and above print '1'.
		/// </summary>
		internal void WriteUnitFloat(float data)
		{
			if (data <= 0f)
			{
				buffer[position++] = 48;
				return;
			}
			if (data >= 1f)
			{
				buffer[position++] = 49;
				return;
			}
			int i = (int)(data * 10000f);
			bool flag = false;
			int divisor = 1000;
			buffer[position++] = 46;
			while (i > 0)
			{
				byte b = (byte)(i / divisor);
				buffer[position++] = (byte)(b + 48);
				flag = true;
				i -= b * divisor;
				divisor /= 10;
			}
			// Below 0.0001, i is 0 and no digit was written, so the lone '.' is overwritten with
			// '0'.
			if (!flag)
			{
				position--;
				buffer[position++] = 48;
			}
		}

		/// <summary>
		/// Truncates to hundredths, so num is the value times 100 (12.34 gives 1234). Under 100 the
		/// integer part is left out, so 0.5 prints '.5'. Otherwise a divisor chosen by size prints
		/// the integer digits, skipping leading zeros through flag. Magnitudes of 1000000 or more
		/// throw, and anything under 0.01 prints '0' without a sign.
		/// </summary>
		internal void WriteFloatTwoDecimals(float data)
		{
			int num = (int)(data * 100f);
			bool flag = false;
			if (num < 0)
			{
				num = -num;
				buffer[position++] = 45;
			}
			int divisor;
			if (num < 100)
			{
				divisor = 10;
			}
			else
			{
				if (num < 10000)
				{
					divisor = 1000;
				}
				else if (num < 1000000)
				{
					divisor = 100000;
				}
				else if (num < 100000000)
				{
					divisor = 10000000;
				}
				else
				{
					throw new System.Exception("Maximum Float Value Exceeded.");
				}
				// Stopping at divisor 10 leaves the hundredths in num: 150 prints '1' and keeps 50
				// for the fraction loop.
				while (divisor >= 100)
				{
					int digit = num / divisor;
					if (flag || digit > 0)
					{
						buffer[position++] = (byte)(digit + 48);
						flag = true;
					}
					num -= digit * divisor;
					divisor /= 10;
				}
			}
			if (num > 0)
			{
				buffer[position++] = 46;
			}
			while (num > 0)
			{
				int digit = num / divisor;
				buffer[position++] = (byte)(digit + 48);
				flag = true;
				num -= digit * divisor;
				divisor /= 10;
			}
			if (!flag)
			{
				buffer[position++] = 48;
			}
		}

		/// <summary>
		/// The starting divisor only has to be at or above the top digit, because leading zeros are
		/// skipped until flag is set. For example, 12345 starts at 100000, skips one 0 and prints
		/// '12345'. Zero prints '0'.
		/// </summary>
		internal void WriteInt(int data)
		{
			if (data < 0)
			{
				data = -data;
				buffer[position++] = 45;
			}
			int num;
			if (data < 10)
			{
				num = 1;
			}
			else if (data < 100)
			{
				num = 10;
			}
			else if (data < 1000)
			{
				num = 100;
			}
			else if (data < 10000)
			{
				num = 1000;
			}
			else if (data < 1000000)
			{
				num = 100000;
			}
			else
			{
				num = 1000000000;
			}
			bool flag = false;
			while (num >= 1)
			{
				int num2 = (byte)(data / num);
				if (flag || num2 > 0)
				{
					buffer[position++] = (byte)(num2 + 48);
					flag = true;
				}
				data -= num2 * num;
				num /= 10;
			}
			if (!flag)
			{
				buffer[position++] = 48;
			}
		}

		internal void WriteInt(long data)
		{
			if (data < 0)
			{
				data = -data;
				buffer[position++] = 45;
			}
			long num;
			if (data < 10)
			{
				num = 1L;
			}
			else if (data < 100)
			{
				num = 10L;
			}
			else if (data < 1000)
			{
				num = 100L;
			}
			else if (data < 10000)
			{
				num = 1000L;
			}
			else if (data < 100000)
			{
				num = 10000L;
			}
			else if (data < 1000000)
			{
				num = 100000L;
			}
			else if (data < 10000000)
			{
				num = 1000000L;
			}
			else if (data < 100000000)
			{
				num = 10000000L;
			}
			else if (data < 1000000000)
			{
				num = 100000000L;
			}
			else if (data < 10000000000L)
			{
				num = 1000000000L;
			}
			else if (data < 100000000000L)
			{
				num = 10000000000L;
			}
			else if (data < 1000000000000L)
			{
				num = 100000000000L;
			}
			else if (data < 10000000000000L)
			{
				num = 1000000000000L;
			}
			else if (data < 100000000000000L)
			{
				num = 10000000000000L;
			}
			else if (data < 1000000000000000L)
			{
				num = 100000000000000L;
			}
			else if (data < 10000000000000000L)
			{
				num = 1000000000000000L;
			}
			else if (data < 100000000000000000L)
			{
				num = 10000000000000000L;
			}
			else if (data < 1000000000000000000L)
			{
				num = 100000000000000000L;
			}
			else
			{
				num = 1000000000000000000L;
			}
			bool flag = false;
			while (num >= 1)
			{
				int num2 = (byte)(data / num);
				if (flag || num2 > 0)
				{
					buffer[position++] = (byte)(num2 + 48);
					flag = true;
				}
				data -= num2 * num;
				num /= 10;
			}
			if (!flag)
			{
				buffer[position++] = 48;
			}
		}

		/// <summary>
		/// Wraps data in parentheses as a PDF literal string. Byte 13 becomes backslash-r, and '(',
		/// ')' and backslash each get a backslash in front. This needs room for up to 2 *
		/// data.Length + 2 bytes.
		/// </summary>
		internal void WriteLiteralString(byte[] data)
		{
			buffer[position++] = 40;
			for (int i = 0; i < data.Length; i++)
			{
				switch (data[i])
				{
				case 13:
					buffer[position++] = 92;
					buffer[position++] = 114;
					continue;
				case 40:
					buffer[position++] = 92;
					break;
				case 41:
					buffer[position++] = 92;
					break;
				case 92:
					buffer[position++] = 92;
					break;
				}
				buffer[position++] = data[i];
			}
			buffer[position++] = 41;
		}

		/// <summary>
		/// Applies the same escaping to one byte, so a string written byte by byte between
		/// WriteOpenParen and WriteCloseParen matches WriteLiteralString.
		/// </summary>
		internal void WriteEscapedByte(byte data)
		{
			switch (data)
			{
			case 13:
				buffer[position++] = 92;
				buffer[position++] = 114;
				return;
			case 40:
				buffer[position++] = 92;
				break;
			case 41:
				buffer[position++] = 92;
				break;
			case 92:
				buffer[position++] = 92;
				break;
			}
			buffer[position++] = data;
		}

		internal void WriteOpenParen()
		{
			buffer[position++] = 40;
		}

		internal void WriteCloseParen()
		{
			buffer[position++] = 41;
		}
	}
}
