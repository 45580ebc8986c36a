using System.Collections;

namespace Barcodes
{
	/// <summary>
	/// The 2-digit EAN/UPC add-on: start guard, two digits with parity chosen by the value
	/// modulo 4, and the separator between them; 20 modules, false printed as elsewhere.
	/// </summary>
	internal class SupplementGuardPattern : UpcEncoderBase
	{
		internal BitArray Encode(char[] message)
		{
			if (message.Length < 2 || !char.IsDigit(message[0]) || !char.IsDigit(message[1]))
			{
				throw new BarcodeDataException("Invalid 2-digit supplement, allows only 2 digits.");
			}
			int parity = ((message[0] - '0') * 10 + (message[1] - '0')) % 4;
			AppendSupplementalSpaces(1);
			AppendBars(1);
			AppendSupplementalSpaces(2);
			AppendDigit(message[0], (parity & 2) != 0);
			AppendBars(1);
			AppendSupplementalSpaces(1);
			AppendDigit(message[1], (parity & 1) != 0);
			return Take(Data, 20);
		}

		internal void AppendDigit(char digit, bool even)
		{
			if (even)
			{
				AppendSupplementalEvenPattern(digit);
			}
			else
			{
				AppendSupplementalOddPattern(digit);
			}
		}

		internal static BitArray Take(BitArray modules, int count)
		{
			BitArray result = new BitArray(count);
			for (int i = 0; i < count; i++)
			{
				result[i] = modules[i];
			}
			return result;
		}
	}
}
