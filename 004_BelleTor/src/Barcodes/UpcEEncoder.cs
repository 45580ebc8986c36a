using System.Collections;

namespace Barcodes
{
	/// <summary>
	/// Holds a UPC-E value (number system 0 or 1, six digits, check digit) and lays out its 51
	/// modules: guard, six digits whose parity encodes the number system and check digit, end
	/// guard. The check digit is that of the UPC-A number the value stands for.
	/// </summary>
	internal class UpcEEncoder : UpcEncoderBase
	{
		/// <summary>
		/// Number system 0, per check digit: which of the six digits use even parity; number
		/// system 1 uses the opposite parities.
		/// </summary>
		private static readonly string[] ParityPatterns =
		{
			"EEEOOO", "EEOEOO", "EEOOEO", "EEOOOE", "EOEEOO",
			"EOOEEO", "EOOOEE", "EOEOEO", "EOEOOE", "EOOEOE"
		};

		private readonly char[] valueWithCheckDigit;

		internal UpcEEncoder(string value)
		{
			if (value.Length < 7 || value.Length > 8)
			{
				throw new BarcodeDataException("UPC Version E value must be 7 or 8 characters long.");
			}
			foreach (char c in value)
			{
				if (c < '0' || c > '9')
				{
					throw new BarcodeDataException("Invalid UPC characters.");
				}
			}
			if (value[0] != '0' && value[0] != '1')
			{
				throw new BarcodeDataException("UPC Version E number system must be 0 or 1.");
			}
			valueWithCheckDigit = new char[8];
			value.ToCharArray().CopyTo(valueWithCheckDigit, 0);
			if (value.Length == 7)
			{
				valueWithCheckDigit[7] = ComputeCheckDigit(ToUpcA(valueWithCheckDigit));
			}
		}

		internal char[] ValueWithCheckDigit
		{
			get { return valueWithCheckDigit; }
		}

		/// <summary>
		/// 8 modules before the bars for the number system digit, 51 bar modules, 8 after for the
		/// check digit; the add-ons start 3 modules further, at 70.
		/// </summary>
		internal static float SymbolColumnCount
		{
			get { return 67f; }
		}

		internal static float Sup2SymbolColumnCount
		{
			get { return 90f; }
		}

		internal static float Sup5SymbolColumnCount
		{
			get { return 117f; }
		}

		/// <summary>
		/// The 11 UPC-A digits (without check digit) that number system and six digits expand to.
		/// </summary>
		internal static string ToUpcA(char[] value)
		{
			string d = new string(value, 1, 6);
			string manufacturer;
			string product;
			switch (d[5])
			{
				case '0':
				case '1':
				case '2':
					manufacturer = d.Substring(0, 2) + d[5] + "00";
					product = "00" + d.Substring(2, 3);
					break;
				case '3':
					manufacturer = d.Substring(0, 3) + "00";
					product = "000" + d.Substring(3, 2);
					break;
				case '4':
					manufacturer = d.Substring(0, 4) + "0";
					product = "0000" + d[4];
					break;
				default:
					manufacturer = d.Substring(0, 5);
					product = "0000" + d[5];
					break;
			}
			return value[0] + manufacturer + product;
		}

		private static char ComputeCheckDigit(string upcA)
		{
			int sum = 0;
			for (int i = 0; i < upcA.Length; i++)
			{
				sum += (upcA[i] - '0') * (i % 2 == 0 ? 3 : 1);
			}
			return (char)('0' + (10 - sum % 10) % 10);
		}

		internal BitArray BuildBarPattern()
		{
			string parity = ParityPatterns[valueWithCheckDigit[7] - '0'];
			bool numberSystemOne = valueWithCheckDigit[0] == '1';
			AppendSpaces(1);
			AppendBars(1);
			AppendSpaces(1);
			for (int i = 0; i < 6; i++)
			{
				if ((parity[i] == 'E') != numberSystemOne)
				{
					AppendLeftEvenPattern(valueWithCheckDigit[i + 1]);
				}
				else
				{
					AppendLeftOddPattern(valueWithCheckDigit[i + 1]);
				}
			}
			AppendBars(1);
			AppendSpaces(1);
			AppendBars(1);
			AppendSpaces(1);
			AppendBars(1);
			AppendSpaces(1);
			return Data;
		}

		/// <summary>
		/// Keeps the guards (modules 0-2 and 45-50), drawn as the long bars; the digits become
		/// blank.
		/// </summary>
		internal BitArray MaskLeftHalf(BitArray bars)
		{
			BitArray masked = new BitArray(51, true);
			for (int i = 0; i < 51; i++)
			{
				if (i < 3 || i >= 45)
				{
					masked[i] = bars[i];
				}
			}
			return masked;
		}

		/// <summary>
		/// The complement of MaskLeftHalf: the six digits, the guards blank.
		/// </summary>
		internal BitArray MaskRightHalf(BitArray bars)
		{
			BitArray masked = new BitArray(51, true);
			for (int i = 3; i < 45; i++)
			{
				masked[i] = bars[i];
			}
			return masked;
		}
	}
}
