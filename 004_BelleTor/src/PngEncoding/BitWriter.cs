/*
 * Packs bit fields least significant bit first into a 32-bit accumulator and spills them two bytes
 * at a time into a byte buffer. Whole bytes and 16-bit values go straight to the buffer. Callers
 * drain the pending span between start and end with ReadInto or WriteToStream.
 */
using System;
using System.IO;

namespace PngEncoding
{
	internal class BitWriter
	{
		/// <summary>
		/// Pending output is the span from start to end.
		/// </summary>
		protected byte[] buffer;

		private int start;

		private int end;

		private uint bits;

		private int bitCount;

		internal BitWriter()
			: this(4096)
		{
		}

		internal BitWriter(int size)
		{
			buffer = new byte[size];
		}

		internal void Clear()
		{
			start = (end = (bitCount = 0));
		}

		/// <summary>
		/// Bypasses the bit accumulator, so pending bits must be flushed first or they land after
		/// these bytes; WriteShortBE and WriteBytes work the same way.
		/// </summary>
		internal void WriteShortLE(int value)
		{
			buffer[end++] = (byte)value;
			buffer[end++] = (byte)(value >> 8);
		}

		internal void WriteBytes(byte[] data, int offset, int length)
		{
			Array.Copy(data, offset, buffer, end, length);
			end += length;
		}

		internal int BitCount
		{
			get
			{
				return bitCount;
			}
		}

		/// <summary>
		/// Pads the pending bits with zeros to a byte boundary: 1–8 bits give one byte and 9–15
		/// give two.
		/// </summary>
		internal void FlushBits()
		{
			if (bitCount > 0)
			{
				buffer[end++] = (byte)bits;
				if (bitCount > 8)
				{
					buffer[end++] = (byte)(bits >> 8);
				}
			}
			bits = 0u;
			bitCount = 0;
		}

		/// <summary>
		/// value must already fit in count bits because it is ORed in unmasked, and at most 15 bits
		/// stay pending afterwards. Example: 5 pending bits plus a 13-bit field make 18, so two
		/// bytes go out and 2 bits remain.
		/// </summary>
		internal void WriteBits(int value, int count)
		{
			bits |= (uint)(value << bitCount);
			bitCount += count;
			if (bitCount >= 16)
			{
				buffer[end++] = (byte)bits;
				buffer[end++] = (byte)(bits >> 8);
				bits >>= 16;
				bitCount -= 16;
			}
		}

		internal void WriteShortBE(int value)
		{
			buffer[end++] = (byte)(value >> 8);
			buffer[end++] = (byte)value;
		}

		internal bool IsFlushed
		{
			get
			{
				// True only after a drain that asked for more than was pending, because only that
				// resets start and end to zero.
				return end == 0;
			}
		}

		internal int ReadInto(byte[] output, int offset, int length)
		{
			// Moves at most one whole byte of pending bits into the buffer; the rest wait for
			// FlushBits.
			if (bitCount >= 8)
			{
				buffer[end++] = (byte)bits;
				bits >>= 8;
				bitCount -= 8;
			}
			if (length > end - start)
			{
				length = end - start;
				Array.Copy(buffer, start, output, offset, length);
				start = 0;
				end = 0;
			}
			else
			{
				Array.Copy(buffer, start, output, offset, length);
				start += length;
			}
			return length;
		}

		internal int WriteToStream(Stream stream, int length)
		{
			if (bitCount >= 8)
			{
				buffer[end++] = (byte)bits;
				bits >>= 8;
				bitCount -= 8;
			}
			if (length > end - start)
			{
				length = end - start;
				stream.Write(buffer, start, length);
				start = 0;
				end = 0;
			}
			else
			{
				stream.Write(buffer, start, length);
				start += length;
			}
			return length;
		}
	}
}
