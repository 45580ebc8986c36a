using System.Collections.Generic;
using Barcodes;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// A Royal Mail 4-State Customer Code (RM4SCC) element: digits and letters, each four bars
	/// whose ascenders give the character's row and descenders its column in the 6 by 6 table
	/// (0-5, 6-B, C-H, I-N, O-T, U-Z), a check character from the row and column sums, an ascender
	/// start bar and a full stop bar.
	/// </summary>
	internal class Rm4sccBarcode : PostalBarcodeBase
	{
		private const string Characters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

		/// <summary>
		/// Which two of the four bars carry the ascender (for a row) or descender (for a column).
		/// </summary>
		private static readonly string[] HalfPatterns = { "0011", "0101", "0110", "1001", "1010", "1100" };

		/// <summary>
		/// Full bars 0.2 inch (14.4 points) high, bars 1.44 points wide.
		/// </summary>
		public Rm4sccBarcode(string value, float x, float y) : base(value, x, y, 14.4f, 1.44f)
		{
		}

		internal override int[] GetBars()
		{
			List<int> bars = new List<int>();
			bars.Add(Ascender);
			int rowSum = 0;
			int columnSum = 0;
			foreach (int index in GetIndexes(Value))
			{
				rowSum += index / 6 + 1;
				columnSum += index % 6 + 1;
				AddCharacter(bars, index);
			}
			int checkRow = (rowSum % 6 == 0 ? 6 : rowSum % 6) - 1;
			int checkColumn = (columnSum % 6 == 0 ? 6 : columnSum % 6) - 1;
			AddCharacter(bars, checkRow * 6 + checkColumn);
			bars.Add(Full);
			return bars.ToArray();
		}

		/// <summary>
		/// Table positions of the value's characters (letters in either case; spaces left out).
		/// </summary>
		internal static List<int> GetIndexes(string value)
		{
			List<int> indexes = new List<int>();
			foreach (char c in value.ToUpperInvariant())
			{
				if (c == ' ')
				{
					continue;
				}
				int index = Characters.IndexOf(c);
				if (index < 0)
				{
					throw new BarcodeDataException("Invalid 4-state character, allows only digits and letters.");
				}
				indexes.Add(index);
			}
			return indexes;
		}

		internal static void AddCharacter(List<int> bars, int index)
		{
			string top = HalfPatterns[index / 6];
			string bottom = HalfPatterns[index % 6];
			for (int i = 0; i < 4; i++)
			{
				bool ascender = top[i] == '1';
				bool descender = bottom[i] == '1';
				bars.Add(ascender ? (descender ? Full : Ascender) : (descender ? Descender : Tracker));
			}
		}
	}
}
