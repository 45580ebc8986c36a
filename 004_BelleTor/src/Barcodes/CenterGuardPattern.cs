using System.Collections;

namespace Barcodes
{
	/// <summary>
	/// The 5-digit EAN/UPC add-on: start guard, five digits whose odd/even parity encodes the
	/// weighted checksum, and a separator between digits; 47 modules, false printed.
	/// </summary>
	internal class CenterGuardPattern : UpcEncoderBase
	{
		/// <summary>
		/// Per checksum value, which of the five digits use even parity (G set).
		/// </summary>
		private static readonly string[] ParityPatterns =
		{
			"EEOOO", "EOEOO", "EOOEO", "EOOOE", "OEEOO",
			"OOEEO", "OOOEE", "OEOEO", "OEOOE", "OOEOE"
		};

		internal BitArray Encode(char[] message)
		{
			if (message.Length < 5)
			{
				throw new BarcodeDataException("Invalid 5-digit supplement, allows only 5 digits.");
			}
			for (int i = 0; i < 5; i++)
			{
				if (!char.IsDigit(message[i]))
				{
					throw new BarcodeDataException("Invalid 5-digit supplement, allows only 5 digits.");
				}
			}
			string parity = ParityPatterns[ComputeFiveDigitChecksum(message)];
			AppendSupplementalSpaces(1);
			AppendBars(1);
			AppendSupplementalSpaces(2);
			for (int i = 0; i < 5; i++)
			{
				if (i > 0)
				{
					AppendBars(1);
					AppendSupplementalSpaces(1);
				}
				if (parity[i] == 'E')
				{
					AppendSupplementalEvenPattern(message[i]);
				}
				else
				{
					AppendSupplementalOddPattern(message[i]);
				}
			}
			return SupplementGuardPattern.Take(Data, 47);
		}
	}
}
