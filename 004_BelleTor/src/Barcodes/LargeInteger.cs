using System.Numerics;

namespace Barcodes
{
	/// <summary>
	/// An arbitrary-size integer for PDF417 numeric compaction (44-digit groups turned into base
	/// 900), on System.Numerics.BigInteger.
	/// </summary>
	internal class LargeInteger
	{
		private readonly BigInteger value;

		/// <summary>
		/// Parses the digits of the number in the given radix (2 to 36).
		/// </summary>
		internal LargeInteger(string digits, int radix)
		{
			BigInteger result = BigInteger.Zero;
			foreach (char c in digits)
			{
				int digit = c >= '0' && c <= '9' ? c - '0' : char.ToLowerInvariant(c) - 'a' + 10;
				if (digit < 0 || digit >= radix)
				{
					throw new BarcodeDataException("Invalid digit '" + c + "' for radix " + radix + ".");
				}
				result = result * radix + digit;
			}
			value = result;
		}

		private LargeInteger(BigInteger value)
		{
			this.value = value;
		}

		internal static LargeInteger Divide(LargeInteger dividend, LargeInteger divisor)
		{
			return new LargeInteger(BigInteger.Divide(dividend.value, divisor.value));
		}

		internal static LargeInteger Remainder(LargeInteger dividend, LargeInteger divisor)
		{
			return new LargeInteger(BigInteger.Remainder(dividend.value, divisor.value));
		}

		internal static bool AreEqual(LargeInteger left, LargeInteger right)
		{
			return left.value == right.value;
		}

		internal int IntValue()
		{
			return (int)value;
		}
	}
}
