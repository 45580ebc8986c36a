/*
 * Decodes variable-width LZW codes, packed low bit first into length-prefixed sub-blocks, into a
 * caller's buffer. The constructor reads the minimum code size and the first sub-block length.
 * Decode pulls codes through ReadCode, grows a 4096-slot dictionary of byte arrays with AddEntry,
 * and widens the code when the table reaches each power of two. Decoding stops at the end code, a
 * full buffer, used-up input or a code with no entry.
 */
using System;

namespace PngEncoding
{
	internal class LzwDecoder2 : LzwDecoderBase
	{
		private byte[] data;

		private byte[][] dictionary = CreateDictionary();

		private int initialCodeSize;

		private int initialCodeMask;

		private int codeSize;

		private int codeMask;

		private int dataPosition;

		private int bitBuffer;

		private int bitsInBuffer;

		private byte[] destination;

		private int destinationPosition;

		private int firstFreeCode;

		private int nextCode;

		private int endCode;

		private int clearCode;

		private int initialCodeLimit;

		private int codeLimit;

		private int blockEnd;

		internal LzwDecoder2(byte[] data)
		{
			this.data = data;
			for (int i = 0; i < 256; i++)
			{
				dictionary[i] = new byte[1] { (byte)i };
			}
			// Example: a first byte of 8 gives 9-bit codes, clear code 256, end code 257, first
			// free code 258 and a width increase at 512.
			codeSize = (initialCodeSize = data[dataPosition++] + 1);
			// blockEnd is the index just past the current sub-block: its length byte plus the
			// position after that byte.
			blockEnd = data[dataPosition++] + dataPosition;
			initialCodeMask = 1;
			firstFreeCode = 1;
			for (int j = 1; j < initialCodeSize; j++)
			{
				initialCodeMask = (initialCodeMask << 1) | 1;
				firstFreeCode *= 2;
			}
			codeMask = initialCodeMask;
			initialCodeLimit = firstFreeCode * 2;
			clearCode = firstFreeCode++;
			endCode = firstFreeCode++;
		}

		internal override void Decode(byte[] buffer, int offset)
		{
			destination = buffer;
			destinationPosition = offset;
			int previousCode = 0;
			while (destinationPosition < buffer.Length)
			{
				int code = ReadCode();
				if (code == endCode)
				{
					break;
				}
				// A clear code restarts the table; the next code is emitted as is and becomes the
				// prefix for the next entry.
				if (code == clearCode)
				{
					ResetDictionary();
					code = ReadCode();
					if (code == endCode)
					{
						break;
					}
					byte[] first = GetEntry(code);
					if (first == null)
					{
						break;
					}
					WriteEntry(first);
					previousCode = code;
				}
				else if (IsKnownCode(code))
				{
					byte[] current = GetEntry(code);
					byte[] previous = GetEntry(previousCode);
					if (current == null || previous == null)
					{
						break;
					}
					WriteEntry(current);
					AddEntry(Append(previous, current[0]));
					previousCode = code;
				}
				else
				{
					// A code not yet in the table stands for the previous string plus that
					// string's own first byte.
					byte[] previous = GetEntry(previousCode);
					if (previous == null)
					{
						break;
					}
					byte[] entry = Append(previous, previous[0]);
					WriteEntry(entry);
					AddEntry(entry);
					previousCode = code;
				}
			}
		}

		private int ReadCode()
		{
			while (bitsInBuffer < codeSize)
			{
				// At a sub-block's end the next byte is the following sub-block's length. Running
				// out of input returns the end code, so truncated data ends decoding.
				if (dataPosition == blockEnd)
				{
					if (dataPosition >= data.Length)
					{
						return endCode;
					}
					blockEnd = data[dataPosition++] + dataPosition;
				}
				if (dataPosition >= data.Length)
				{
					return endCode;
				}
				bitBuffer |= data[dataPosition++] << bitsInBuffer;
				bitsInBuffer += 8;
			}
			// Bits leave from the low end, so the oldest unread bits form the code.
			int result = bitBuffer & codeMask;
			bitsInBuffer -= codeSize;
			bitBuffer >>= codeSize;
			return result;
		}

		private void IncreaseCodeSize()
		{
			codeSize++;
			codeMask = (codeMask << 1) | 1;
			codeLimit *= 2;
		}

		private void WriteEntry(byte[] entry)
		{
			// Cuts the entry at the end of the destination, so a long string cannot overrun it.
			int count = Math.Min(entry.Length, destination.Length - destinationPosition);
			if (count <= 0)
			{
				return;
			}
			Array.Copy(entry, 0, destination, destinationPosition, count);
			destinationPosition += count;
		}

		private void ResetDictionary()
		{
			nextCode = firstFreeCode;
			codeSize = initialCodeSize;
			codeMask = initialCodeMask;
			codeLimit = initialCodeLimit;
		}

		private void AddEntry(byte[] entry)
		{
			if (nextCode < 0 || nextCode >= dictionary.Length)
			{
				return;
			}
			dictionary[nextCode++] = entry;
			// The width grows when the next code reaches the limit, and stops at 12 bits since
			// codes stay below 4096.
			if (nextCode == codeLimit && nextCode < 4096)
			{
				IncreaseCodeSize();
			}
		}

		private byte[] Append(byte[] entry, byte value)
		{
			byte[] array = new byte[entry.Length + 1];
			entry.CopyTo(array, 0);
			array[entry.Length] = value;
			return array;
		}

		private byte[] GetEntry(int code)
		{
			if (code < 0 || code >= dictionary.Length)
			{
				return null;
			}
			return dictionary[code];
		}

		private bool IsKnownCode(int code)
		{
			return code < nextCode;
		}
	}
}
