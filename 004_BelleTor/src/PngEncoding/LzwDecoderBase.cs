/*
 * Declares the Decode entry point and builds dictionaries of 4096 slots whose first 256 slots
 * share one-byte entries for every byte value.
 */
using System;

namespace PngEncoding
{
	internal abstract class LzwDecoderBase
	{
		private static byte[][] singleByteEntries;

		internal abstract void Decode(byte[] buffer, int offset);

		static LzwDecoderBase()
		{
			singleByteEntries = new byte[256][];
			for (int i = 0; i < 256; i++)
			{
				singleByteEntries[i] = new byte[1] { (byte)i };
			}
		}

		internal static byte[][] CreateDictionary()
		{
			byte[][] array = new byte[4096][];
			singleByteEntries.CopyTo(array, 0);
			return array;
		}
	}
}
