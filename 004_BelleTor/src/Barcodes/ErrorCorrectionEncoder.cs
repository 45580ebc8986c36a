namespace Barcodes
{
	/// <summary>
	/// PDF417 error correction: Reed-Solomon over GF(929), the generator polynomial of level n
	/// (2^(n+1) check words) being the product of (x - 3^i) for i = 1 to 2^(n+1).
	/// </summary>
	internal static class ErrorCorrectionEncoder
	{
		private const int Modulus = 929;

		private static readonly int[][] Generators = new int[9][];

		/// <summary>
		/// The check words of the data code words at the given level (0 to 8), lowest-order
		/// first: Pdf417Barcode appends them from the last to the first.
		/// </summary>
		internal static int[] GetCheckWords(int[] codeWords, int level)
		{
			if (level < 0 || level > 8)
			{
				throw new BarcodeDataException("The PDF417 error correction level must be between 0 and 8.");
			}
			int count = 1 << (level + 1);
			int[] a = GetGenerator(level);
			int[] e = new int[count];
			foreach (int codeWord in codeWords)
			{
				int t1 = (codeWord + e[count - 1]) % Modulus;
				for (int j = count - 1; j >= 1; j--)
				{
					int t2 = (t1 * a[j]) % Modulus;
					e[j] = (e[j - 1] + Modulus - t2) % Modulus;
				}
				e[0] = (Modulus - (t1 * a[0]) % Modulus) % Modulus;
			}
			for (int j = 0; j < count; j++)
			{
				if (e[j] != 0)
				{
					e[j] = Modulus - e[j];
				}
			}
			return e;
		}

		/// <summary>
		/// The generator's coefficients, a[j] of x^j, without the leading 1 of x^k.
		/// </summary>
		private static int[] GetGenerator(int level)
		{
			lock (Generators)
			{
				if (Generators[level] == null)
				{
					int count = 1 << (level + 1);
					// Coefficients of the product so far, lowest order first.
					int[] poly = new int[count + 1];
					poly[0] = 1;
					int root = 1;
					for (int i = 1; i <= count; i++)
					{
						root = root * 3 % Modulus;
						for (int j = i; j >= 1; j--)
						{
							poly[j] = (poly[j - 1] + Modulus - poly[j] * root % Modulus) % Modulus;
						}
						poly[0] = (Modulus - poly[0] * root % Modulus) % Modulus;
					}
					int[] a = new int[count];
					System.Array.Copy(poly, a, count);
					Generators[level] = a;
				}
				return Generators[level];
			}
		}
	}
}
