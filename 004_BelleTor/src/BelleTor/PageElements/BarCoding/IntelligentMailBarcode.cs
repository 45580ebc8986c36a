using System.Collections.Generic;
using System.Numerics;
using System.Text;
using Barcodes;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// A USPS Intelligent Mail barcode (4-state customer barcode, USPS-B-3200): the 20-digit
	/// tracking code (barcode identifier, service type, mailer id and serial number) and a routing
	/// (ZIP) code of 0, 5, 9 or 11 digits, written "tracking" or "tracking-routing". The digits
	/// become a 102-bit number with an 11-bit CRC, ten code words, ten 13-bit characters (the 5 of
	/// 13 and 2 of 13 tables, generated) and 65 bars.
	/// </summary>
	internal class IntelligentMailBarcode : PostalBarcodeBase
	{
		/// <summary>
		/// For each bar, the character (0 = A to 9 = J) and bit of its descender, then of its
		/// ascender: the standard's bar to character table.
		/// </summary>
		private static readonly int[] BarTable = {
			7, 2, 4, 3, 1, 10, 0, 0, 9, 12, 2, 8, 5, 5, 6, 11, 8, 9, 3, 1,
			0, 1, 5, 12, 2, 5, 1, 8, 4, 4, 9, 11, 6, 3, 8, 10, 3, 9, 7, 6,
			5, 11, 1, 4, 8, 5, 2, 12, 9, 10, 0, 2, 7, 1, 6, 7, 3, 6, 4, 9,
			0, 3, 8, 6, 6, 4, 2, 7, 1, 1, 9, 9, 7, 10, 5, 2, 4, 0, 3, 8,
			6, 2, 0, 4, 8, 11, 1, 0, 9, 8, 3, 12, 2, 6, 7, 7, 5, 1, 4, 10,
			1, 12, 6, 9, 7, 3, 8, 0, 5, 8, 9, 7, 4, 6, 2, 10, 3, 4, 0, 5,
			8, 4, 5, 7, 7, 11, 1, 9, 6, 0, 9, 6, 0, 6, 4, 8, 2, 1, 3, 2,
			5, 9, 8, 12, 4, 11, 6, 1, 9, 5, 7, 4, 3, 3, 1, 2, 0, 7, 2, 0,
			1, 3, 4, 1, 6, 10, 3, 5, 8, 7, 9, 4, 2, 11, 5, 6, 0, 8, 7, 12,
			4, 2, 8, 1, 5, 10, 3, 0, 9, 3, 0, 9, 6, 5, 2, 4, 7, 8, 1, 7,
			5, 0, 4, 5, 2, 3, 0, 10, 6, 12, 9, 2, 3, 11, 1, 6, 8, 8, 7, 9,
			5, 4, 0, 11, 1, 5, 2, 2, 9, 1, 4, 12, 8, 3, 6, 6, 7, 0, 3, 7,
			4, 7, 7, 5, 0, 12, 1, 11, 2, 9, 9, 0, 6, 8, 5, 3, 3, 10, 8, 2
		};

		private static int[] fiveOf13;

		private static int[] twoOf13;

		/// <summary>
		/// Full bars 0.145 inch (10.44 points) high, bars 0.02 inch (1.44 points) wide.
		/// </summary>
		public IntelligentMailBarcode(string value, float x, float y) : base(value, x, y, 10.44f, 1.44f)
		{
		}

		internal override int[] GetBars()
		{
			int[] characters = GetCharacters();
			int[] bars = new int[65];
			for (int i = 0; i < 65; i++)
			{
				bool descender = ((characters[BarTable[4 * i]] >> BarTable[4 * i + 1]) & 1) == 1;
				bool ascender = ((characters[BarTable[4 * i + 2]] >> BarTable[4 * i + 3]) & 1) == 1;
				bars[i] = ascender ? (descender ? Full : Ascender) : (descender ? Descender : Tracker);
			}
			return bars;
		}

		/// <summary>
		/// The characters A to J of the value.
		/// </summary>
		internal int[] GetCharacters()
		{
			string tracking;
			string routing;
			SplitValue(out tracking, out routing);
			BigInteger value;
			switch (routing.Length)
			{
				case 0:
					value = BigInteger.Zero;
					break;
				case 5:
					value = BigInteger.Parse(routing) + 1;
					break;
				case 9:
					value = BigInteger.Parse(routing) + 100000 + 1;
					break;
				default:
					value = BigInteger.Parse(routing) + 1000000000 + 100000 + 1;
					break;
			}
			value = value * 10 + (tracking[0] - '0');
			value = value * 5 + (tracking[1] - '0');
			for (int i = 2; i < 20; i++)
			{
				value = value * 10 + (tracking[i] - '0');
			}
			int fcs = FrameCheckSequence(value);
			int[] codeWords = new int[10];
			codeWords[9] = (int)(value % 636);
			value /= 636;
			for (int i = 8; i >= 1; i--)
			{
				codeWords[i] = (int)(value % 1365);
				value /= 1365;
			}
			codeWords[0] = (int)value;
			codeWords[9] *= 2;
			if ((fcs & 0x400) != 0)
			{
				codeWords[0] += 659;
			}
			int[] characters = new int[10];
			for (int i = 0; i < 10; i++)
			{
				characters[i] = codeWords[i] < 1287 ? FiveOf13[codeWords[i]] : TwoOf13[codeWords[i] - 1287];
				if ((fcs & (1 << i)) != 0)
				{
					characters[i] = ~characters[i] & 0x1FFF;
				}
			}
			return characters;
		}

		internal override string GetText()
		{
			string tracking;
			string routing;
			SplitValue(out tracking, out routing);
			return routing.Length == 0 ? tracking : tracking + "-" + routing;
		}

		private void SplitValue(out string tracking, out string routing)
		{
			StringBuilder digits = new StringBuilder();
			int trackingLength = -1;
			foreach (char c in Value)
			{
				if (c >= '0' && c <= '9')
				{
					digits.Append(c);
				}
				else if (c == '-' && trackingLength < 0)
				{
					trackingLength = digits.Length;
				}
				else if (c != ' ')
				{
					throw new BarcodeDataException("Invalid Intelligent Mail character, allows only digits and a hyphen before the routing code.");
				}
			}
			if (trackingLength < 0)
			{
				trackingLength = 20;
			}
			if (trackingLength != 20 || digits.Length < 20)
			{
				throw new BarcodeDataException("The Intelligent Mail tracking code has 20 digits.");
			}
			if (digits[1] > '4')
			{
				throw new BarcodeDataException("The second digit of the Intelligent Mail barcode identifier must be 0 to 4.");
			}
			tracking = digits.ToString(0, 20);
			routing = digits.ToString(20, digits.Length - 20);
			if (routing.Length != 0 && routing.Length != 5 && routing.Length != 9 && routing.Length != 11)
			{
				throw new BarcodeDataException("The Intelligent Mail routing code has 0, 5, 9 or 11 digits.");
			}
		}

		/// <summary>
		/// CRC-11 (generator 0xF35, initial 0x7FF) of the 102-bit value, most significant bit first.
		/// </summary>
		private static int FrameCheckSequence(BigInteger value)
		{
			byte[] bytes = new byte[13];
			for (int i = 12; i >= 0; i--)
			{
				bytes[i] = (byte)(value % 256);
				value /= 256;
			}
			int fcs = 0x7FF;
			int data = bytes[0] << 5;
			for (int bit = 2; bit < 8; bit++)
			{
				fcs = ((fcs ^ data) & 0x400) != 0 ? (fcs << 1) ^ 0xF35 : fcs << 1;
				fcs &= 0x7FF;
				data <<= 1;
			}
			for (int i = 1; i < 13; i++)
			{
				data = bytes[i] << 3;
				for (int bit = 0; bit < 8; bit++)
				{
					fcs = ((fcs ^ data) & 0x400) != 0 ? (fcs << 1) ^ 0xF35 : fcs << 1;
					fcs &= 0x7FF;
					data <<= 1;
				}
			}
			return fcs;
		}

		private static int[] FiveOf13
		{
			get { return fiveOf13 ?? (fiveOf13 = BuildNOf13(5, 1287)); }
		}

		private static int[] TwoOf13
		{
			get { return twoOf13 ?? (twoOf13 = BuildNOf13(2, 78)); }
		}

		/// <summary>
		/// The 13-bit characters with n bits set, in the standard's order: each with its bit
		/// reversal from the front, the symmetric ones from the back.
		/// </summary>
		private static int[] BuildNOf13(int n, int length)
		{
			int[] table = new int[length];
			int low = 0;
			int high = length - 1;
			for (int count = 0; count < 8192; count++)
			{
				int bits = 0;
				int reverse = 0;
				for (int b = 0; b < 13; b++)
				{
					if (((count >> b) & 1) == 1)
					{
						bits++;
						reverse |= 1 << (12 - b);
					}
				}
				if (bits != n || reverse < count)
				{
					continue;
				}
				if (reverse == count)
				{
					table[high--] = count;
				}
				else
				{
					table[low++] = count;
					table[low++] = reverse;
				}
			}
			return table;
		}
	}
}
