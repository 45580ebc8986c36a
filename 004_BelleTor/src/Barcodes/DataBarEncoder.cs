using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Barcodes
{
	/// <summary>
	/// Builds the module rows of GS1 DataBar symbols (ISO/IEC 24724): Omnidirectional, Limited and
	/// Expanded in one row, and Stacked, Stacked Omnidirectional and Expanded Stacked over several
	/// rows with separator patterns between them. Rows are bit arrays in the library's convention:
	/// false marks a bar module, true a space. The type is read as GS1DataBarType (0
	/// Omnidirectional, 1 Limited, 2 Expanded) or, when stacked, as StackedGS1DataBarType (0 Stacked,
	/// 1 Stacked Omnidirectional, 2 Expanded Stacked).
	/// </summary>
	internal class DataBarEncoder
	{
		private const int SeparatorRows = 3;

		// GS1 DataBar Omnidirectional (Table 3 of the standard): per group of the outside (0-4)
		// and inside (5-8) characters, the value offset, the count of even subsets, the modules of
		// the odd and even elements and their widest element.
		private static readonly int[] GSum = { 0, 161, 961, 2015, 2715, 0, 336, 1036, 1516 };
		private static readonly int[] TEven = { 1, 10, 34, 70, 126, 4, 20, 48, 81 };
		private static readonly int[] ModulesOdd = { 12, 10, 8, 6, 4, 5, 7, 9, 11 };
		private static readonly int[] ModulesEven = { 4, 6, 8, 10, 12, 10, 8, 6, 4 };
		private static readonly int[] WidestOdd = { 8, 6, 4, 3, 1, 2, 4, 6, 8 };
		private static readonly int[] WidestEven = { 1, 3, 5, 6, 8, 7, 5, 3, 1 };

		/// <summary>
		/// The nine finder patterns of GS1 DataBar Omnidirectional.
		/// </summary>
		private static readonly int[][] FinderPatterns = {
			new[] { 3, 8, 2, 1, 1 }, new[] { 3, 5, 5, 1, 1 }, new[] { 3, 3, 7, 1, 1 },
			new[] { 3, 1, 9, 1, 1 }, new[] { 2, 7, 4, 1, 1 }, new[] { 2, 5, 6, 1, 1 },
			new[] { 2, 3, 8, 1, 1 }, new[] { 1, 5, 7, 1, 1 }, new[] { 1, 3, 9, 1, 1 } };

		// GS1 DataBar Expanded (Table 14): groups by value, 17 modules a character.
		private static readonly int[] GSumExpanded = { 0, 348, 1388, 2948, 3988 };
		private static readonly int[] TEvenExpanded = { 4, 20, 52, 104, 204 };
		private static readonly int[] ModulesOddExpanded = { 12, 10, 8, 6, 4 };
		private static readonly int[] ModulesEvenExpanded = { 5, 7, 9, 11, 13 };
		private static readonly int[] WidestOddExpanded = { 7, 5, 4, 3, 1 };
		private static readonly int[] WidestEvenExpanded = { 2, 4, 5, 6, 8 };

		/// <summary>
		/// The six finder patterns A to F of GS1 DataBar Expanded, as written in an odd pair.
		/// </summary>
		private static readonly int[][] FinderPatternsExpanded = {
			new[] { 1, 8, 4, 1, 1 }, new[] { 3, 6, 4, 1, 1 }, new[] { 3, 4, 6, 1, 1 },
			new[] { 3, 2, 8, 1, 1 }, new[] { 2, 6, 5, 1, 1 }, new[] { 2, 2, 9, 1, 1 } };

		/// <summary>
		/// The finder (0 = A to 5 = F) of each pair, by the number of pairs (2 to 11).
		/// </summary>
		private static readonly int[][] FinderSequences = {
			new[] { 0, 0 }, new[] { 0, 1, 1 }, new[] { 0, 2, 1, 3 }, new[] { 0, 4, 1, 3, 2 },
			new[] { 0, 4, 1, 3, 3, 5 }, new[] { 0, 4, 1, 3, 4, 5, 5 }, new[] { 0, 0, 1, 1, 2, 2, 3, 3 },
			new[] { 0, 0, 1, 1, 2, 2, 3, 4, 4 }, new[] { 0, 0, 1, 1, 2, 2, 3, 4, 5, 5 },
			new[] { 0, 0, 1, 1, 2, 3, 3, 4, 4, 5, 5 } };

		private readonly string value;

		private readonly int type;

		private readonly bool linkage;

		private readonly int segmentCount;

		private readonly bool stacked;

		private string humanReadable;

		private List<BitArray> rows;

		private List<BitArray> separators;

		/// <param name="value">The data: a GTIN ("(01)" and 13 or 14 digits) for Omnidirectional,
		/// Stacked and Limited; GS1 element strings in parentheses for Expanded.</param>
		/// <param name="type">The symbol type, as the class summary reads it.</param>
		/// <param name="linkage">Whether a composite component is linked to the symbol.</param>
		/// <param name="segmentCount">Expanded Stacked: symbol characters a row (even, 2 to 20).</param>
		/// <param name="stacked">Whether type is a stacked type.</param>
		internal DataBarEncoder(string value, int type, bool linkage, int segmentCount, bool stacked)
		{
			this.value = value;
			this.type = type;
			this.linkage = linkage;
			this.segmentCount = segmentCount;
			this.stacked = stacked;
		}

		/// <summary>
		/// The human-readable text: the element strings with their AIs in parentheses.
		/// </summary>
		internal string Value
		{
			get { Build(); return humanReadable; }
		}

		internal int RowCount
		{
			get { Build(); return rows.Count; }
		}

		/// <summary>
		/// Height in modules of the separator between two rows.
		/// </summary>
		internal int SeperatorHeight
		{
			get { return SeparatorRows; }
		}

		/// <summary>
		/// The bar rows, top first.
		/// </summary>
		internal BitArray[] GetRows()
		{
			Build();
			return rows.ToArray();
		}

		/// <summary>
		/// The bar rows with a separator after each but the last: bar rows at the even entries,
		/// separators (SeperatorHeight rows packed one after the other) at the odd ones.
		/// </summary>
		internal BitArray[] Encode()
		{
			Build();
			List<BitArray> result = new List<BitArray>();
			for (int i = 0; i < rows.Count; i++)
			{
				result.Add(rows[i]);
				if (i < separators.Count)
				{
					result.Add(separators[i]);
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Width in modules of the first row.
		/// </summary>
		internal int GetColumnCount()
		{
			Build();
			return rows[0].Length;
		}

		/// <summary>
		/// Width in modules of the widest row.
		/// </summary>
		internal int GetSymbolWidth()
		{
			Build();
			int width = 0;
			foreach (BitArray row in rows)
			{
				width = Math.Max(width, row.Length);
			}
			return width;
		}

		private void Build()
		{
			if (rows != null)
			{
				return;
			}
			rows = new List<BitArray>();
			separators = new List<BitArray>();
			if (!stacked)
			{
				switch (type)
				{
					case 0:
						rows.Add(ToModules(OmnidirectionalWidths(), 0, 46, false));
						break;
					case 1:
						rows.Add(ToModules(LimitedWidths(), 0, 47, false));
						break;
					default:
						BuildExpanded(0);
						break;
				}
				return;
			}
			switch (type)
			{
				case 0:
				case 1:
					BuildStacked(type == 1);
					break;
				case 2:
					BuildExpanded(segmentCount < 2 ? 4 : segmentCount);
					break;
				default:
					throw new BarcodeException("GS1-128 with a CC-C composite component is not a GS1 DataBar symbol this encoder writes.");
			}
		}

		/// <summary>
		/// The 13 digits of a GTIN value; a 14th digit must be its check digit. Sets the printed
		/// text.
		/// </summary>
		private string GetGtin()
		{
			string digits = value.StartsWith("(01)") ? value.Substring(4) : value;
			StringBuilder number = new StringBuilder();
			foreach (char c in digits)
			{
				if (c < '0' || c > '9')
				{
					throw new BarcodeDataException("A GS1 DataBar value holds only digits (after an optional (01)).");
				}
				number.Append(c);
			}
			while (number.Length < 13)
			{
				number.Insert(0, '0');
			}
			if (number.Length > 14)
			{
				throw new BarcodeDataException("A GS1 DataBar value has at most 14 digits.");
			}
			string gtin = number.ToString(0, 13);
			char check = CheckDigit(gtin);
			if (number.Length == 14 && number[13] != check)
			{
				throw new BarcodeDataException("The GTIN check digit is not " + number[13] + " but " + check + ".");
			}
			humanReadable = "(01)" + gtin + check;
			return gtin;
		}

		private static char CheckDigit(string digits)
		{
			int sum = 0;
			for (int i = 0; i < digits.Length; i++)
			{
				sum += (digits[digits.Length - 1 - i] - '0') * (i % 2 == 0 ? 3 : 1);
			}
			return (char)('0' + (10 - sum % 10) % 10);
		}

		/// <summary>
		/// The 46 element widths of GS1 DataBar Omnidirectional, starting with the left guard's
		/// space.
		/// </summary>
		private int[] OmnidirectionalWidths()
		{
			long number = long.Parse(GetGtin());
			if (linkage)
			{
				number += 10000000000000L;
			}
			long left = number / 4537077;
			long right = number % 4537077;
			int[] characters = { (int)(left / 1597), (int)(left % 1597), (int)(right / 1597), (int)(right % 1597) };
			int[][] widths = new int[4][];
			for (int i = 0; i < 4; i++)
			{
				bool outside = i % 2 == 0;
				int group = GroupOf(characters[i], outside);
				int offset = characters[i] - GSum[group];
				int odd = outside ? offset / TEven[group] : offset % TEven[group];
				int even = outside ? offset % TEven[group] : offset / TEven[group];
				int[] oddWidths = GetWidths(odd, ModulesOdd[group], 4, WidestOdd[group], outside);
				int[] evenWidths = GetWidths(even, ModulesEven[group], 4, WidestEven[group], !outside);
				widths[i] = Interleave(oddWidths, evenWidths);
			}
			int checksum = 0;
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 8; j++)
				{
					checksum += Weight(79, i * 8 + j) * widths[i][j];
				}
			}
			checksum %= 79;
			if (checksum >= 8)
			{
				checksum++;
			}
			if (checksum >= 72)
			{
				checksum++;
			}
			int[] finderLeft = FinderPatterns[checksum / 9];
			int[] finderRight = FinderPatterns[checksum % 9];
			int[] total = new int[46];
			total[0] = 1;
			total[1] = 1;
			total[44] = 1;
			total[45] = 1;
			for (int i = 0; i < 8; i++)
			{
				total[i + 2] = widths[0][i];
				total[i + 15] = widths[1][7 - i];
				total[i + 23] = widths[3][i];
				total[i + 36] = widths[2][7 - i];
			}
			for (int i = 0; i < 5; i++)
			{
				total[i + 10] = finderLeft[i];
				total[i + 31] = finderRight[4 - i];
			}
			return total;
		}

		private static int GroupOf(int character, bool outside)
		{
			if (outside)
			{
				return character <= 160 ? 0 : character <= 960 ? 1 : character <= 2014 ? 2 : character <= 2714 ? 3 : 4;
			}
			return character <= 335 ? 5 : character <= 1035 ? 6 : character <= 1515 ? 7 : 8;
		}

		/// <summary>
		/// Stacked: the left half (with a bar-space end) over the right half (with a bar-space
		/// start); Stacked Omnidirectional adds the three-row separator with its finder
		/// complements.
		/// </summary>
		private void BuildStacked(bool omnidirectional)
		{
			int[] total = OmnidirectionalWidths();
			bool[] top = new bool[50];
			bool[] bottom = new bool[50];
			int position = 0;
			bool dark = false;
			for (int i = 0; i < 23; i++)
			{
				for (int j = 0; j < total[i]; j++)
				{
					top[position++] = dark;
				}
				dark = !dark;
			}
			top[position] = true;
			bottom[0] = true;
			position = 2;
			dark = true;
			for (int i = 23; i < 46; i++)
			{
				for (int j = 0; j < total[i]; j++)
				{
					bottom[position++] = dark;
				}
				dark = !dark;
			}
			rows.Add(ToBits(top));
			rows.Add(ToBits(bottom));
			bool[][] separator = new bool[SeparatorRows][];
			if (!omnidirectional)
			{
				bool[] line = new bool[50];
				for (int i = 4; i < 46; i++)
				{
					if (top[i] == bottom[i])
					{
						line[i] = !top[i];
					}
					else
					{
						line[i] = !line[i - 1];
					}
				}
				for (int r = 0; r < SeparatorRows; r++)
				{
					separator[r] = line;
				}
			}
			else
			{
				separator[0] = Complement(top, 4, 46, 18, 33);
				separator[1] = new bool[50];
				for (int i = 5; i < 46; i += 2)
				{
					separator[1][i] = true;
				}
				separator[2] = Complement(bottom, 4, 46, 17, 32);
			}
			separators.Add(Pack(separator, 50));
		}

		/// <summary>
		/// The complement of a row between start and end, where over a finder (from finderStart
		/// to finderEnd) the spaces of the row get alternately a bar and a space.
		/// </summary>
		private static bool[] Complement(bool[] row, int start, int end, int finderStart, int finderEnd)
		{
			bool[] line = new bool[row.Length];
			for (int i = start; i < end; i++)
			{
				line[i] = !row[i];
			}
			bool latch = true;
			for (int i = finderStart; i < finderEnd; i++)
			{
				if (!row[i])
				{
					line[i] = latch;
					latch = !latch;
				}
				else
				{
					line[i] = false;
					latch = true;
				}
			}
			return line;
		}

		/// <summary>
		/// GS1 DataBar Limited: two data characters and the check pattern, 47 elements from the
		/// left guard's space.
		/// </summary>
		private int[] LimitedWidths()
		{
			long number = long.Parse(GetGtin());
			if (number > 1999999999999L)
			{
				throw new BarcodeDataException("A GS1 DataBar Limited GTIN starts with 0 or 1.");
			}
			if (linkage)
			{
				number += 2015133531096L;
			}
			int[] characters = { (int)(number / 2013571), (int)(number % 2013571) };
			int[][] widths = new int[2][];
			for (int i = 0; i < 2; i++)
			{
				int group = DataBarLimitedTables.GroupOf(characters[i]);
				int offset = characters[i] - DataBarLimitedTables.GSum[group];
				int[] oddWidths = GetWidths(offset / DataBarLimitedTables.TEven[group], DataBarLimitedTables.ModulesOdd[group], 7, DataBarLimitedTables.WidestOdd[group], true);
				int[] evenWidths = GetWidths(offset % DataBarLimitedTables.TEven[group], DataBarLimitedTables.ModulesEven[group], 7, DataBarLimitedTables.WidestEven[group], false);
				widths[i] = Interleave(oddWidths, evenWidths);
			}
			int checksum = 0;
			for (int i = 0; i < 2; i++)
			{
				for (int j = 0; j < 14; j++)
				{
					checksum += Weight(89, i * 14 + j) * widths[i][j];
				}
			}
			checksum %= 89;
			int[] check = DataBarLimitedTables.CheckPatterns[checksum];
			int[] total = new int[47];
			total[0] = 1;
			total[1] = 1;
			total[44] = 1;
			total[45] = 1;
			total[46] = 5;
			for (int i = 0; i < 14; i++)
			{
				total[i + 2] = widths[0][i];
				total[i + 16] = check[i];
				total[i + 30] = widths[1][i];
			}
			return total;
		}

		/// <summary>
		/// GS1 DataBar Expanded, in one row, or in rows of the given number of symbol characters.
		/// </summary>
		private void BuildExpanded(int charactersPerRow)
		{
			humanReadable = value;
			int[] dataCharacters = ExpandedDataCharacters();
			int symbolCharacters = dataCharacters.Length + 1;
			int pairs = (symbolCharacters + 1) / 2;
			int[] sequence = FinderSequences[pairs - 2];
			int[][] widths = new int[symbolCharacters][];
			int checksum = 0;
			for (int i = 0; i < dataCharacters.Length; i++)
			{
				widths[i + 1] = ExpandedCharacterWidths(dataCharacters[i]);
				int character = i + 1;
				int pair = character / 2;
				bool left = character % 2 == 0;
				int row = 4 * sequence[pair] + (pair % 2 == 0 ? 0 : 2) + (left ? 0 : 1) - 1;
				for (int j = 0; j < 8; j++)
				{
					checksum += Weight(211, row * 8 + j) * widths[i + 1][j];
				}
			}
			widths[0] = ExpandedCharacterWidths(211 * (symbolCharacters - 4) + checksum % 211);
			// Each pair: left character, finder (reversed in even pairs), right character
			// (reversed).
			List<int[]> blocks = new List<int[]>();
			for (int p = 0; p < pairs; p++)
			{
				List<int> block = new List<int>();
				block.AddRange(widths[2 * p]);
				int[] finder = FinderPatternsExpanded[sequence[p]];
				for (int j = 0; j < 5; j++)
				{
					block.Add(p % 2 == 0 ? finder[j] : finder[4 - j]);
				}
				if (2 * p + 1 < symbolCharacters)
				{
					for (int j = 7; j >= 0; j--)
					{
						block.Add(widths[2 * p + 1][j]);
					}
				}
				blocks.Add(block.ToArray());
			}
			if (charactersPerRow == 0 || charactersPerRow >= symbolCharacters)
			{
				List<int> elements = new List<int> { 1, 1 };
				foreach (int[] block in blocks)
				{
					elements.AddRange(block);
				}
				elements.Add(1);
				elements.Add(1);
				rows.Add(ToModules(elements.ToArray(), 0, elements.Count, false));
				return;
			}
			BuildExpandedStacked(blocks, charactersPerRow / 2);
		}

		/// <summary>
		/// Rows of blocksPerRow pairs; every other row (when the row holds an even number of pairs)
		/// runs right to left, and the rows are parted by three-row separators.
		/// </summary>
		private void BuildExpandedStacked(List<int[]> blocks, int blocksPerRow)
		{
			int rowCount = (blocks.Count + blocksPerRow - 1) / blocksPerRow;
			List<bool[]> moduleRows = new List<bool[]>();
			int width = 0;
			for (int r = 1; r <= rowCount; r++)
			{
				int first = (r - 1) * blocksPerRow;
				int count = Math.Min(blocksPerRow, blocks.Count - first);
				bool lastRowOdd = r == rowCount && blocks.Count != r * blocksPerRow && (r * blocksPerRow - blocks.Count) % 2 == 1;
				bool leftToRight = blocksPerRow % 2 == 1 || r % 2 == 1 || lastRowOdd;
				List<int> elements = new List<int> { 1, 1 };
				for (int b = 0; b < count; b++)
				{
					int[] block = leftToRight ? blocks[first + b] : blocks[first + count - 1 - b];
					if (leftToRight)
					{
						elements.AddRange(block);
					}
					else
					{
						// A right-to-left row holds its pairs in reverse order, each reversed and
						// padded to the full 21 elements of a pair.
						int[] reversed = new int[block.Length];
						for (int j = 0; j < block.Length; j++)
						{
							reversed[j] = block[block.Length - 1 - j];
						}
						elements.AddRange(reversed);
					}
				}
				elements.Add(1);
				elements.Add(1);
				bool startsDark = !(r % 2 == 1) && !lastRowOdd;
				if (lastRowOdd)
				{
					elements[0] = 2;
				}
				bool[] modules = ToDark(elements.ToArray(), startsDark);
				moduleRows.Add(modules);
				width = Math.Max(width, modules.Length);
			}
			for (int r = 0; r < moduleRows.Count; r++)
			{
				rows.Add(ToBits(moduleRows[r]));
				if (r + 1 < moduleRows.Count)
				{
					bool[][] separator = new bool[SeparatorRows][];
					separator[0] = Complement(Pad(moduleRows[r], width), 4, width - 4, 0, 0);
					separator[1] = new bool[width];
					for (int i = 5; i < width - 4; i += 2)
					{
						separator[1][i] = true;
					}
					separator[2] = Complement(Pad(moduleRows[r + 1], width), 4, width - 4, 0, 0);
					separators.Add(Pack(separator, width));
				}
			}
		}

		/// <summary>
		/// The 12-bit data characters of the value in the general-purpose encodation (method 00):
		/// numeric pairs, alphanumeric and ISO 646 runs with FNC1 after variable-length fields,
		/// padded with the standard's pad pattern.
		/// </summary>
		private int[] ExpandedDataCharacters()
		{
			string data = Code128Encoder.JoinElementStrings(value, '\u001d');
			StringBuilder bits = new StringBuilder();
			bits.Append(linkage ? '1' : '0');
			bits.Append("00");
			// The variable-length field is set once the length is known.
			bits.Append("00");
			int mode = 0;
			int i = 0;
			while (i < data.Length)
			{
				char c = data[i];
				bool digit = c >= '0' && c <= '9';
				if (mode == 0)
				{
					if (digit && i + 1 < data.Length && (IsDigit(data[i + 1]) || data[i + 1] == '\u001d'))
					{
						int second = data[i + 1] == '\u001d' ? 10 : data[i + 1] - '0';
						AppendBits(bits, 11 * (c - '0') + second + 8, 7);
						i += 2;
						continue;
					}
					if (c == '\u001d' && i + 1 < data.Length && IsDigit(data[i + 1]))
					{
						AppendBits(bits, 11 * 10 + (data[i + 1] - '0') + 8, 7);
						i += 2;
						continue;
					}
					// Latch to alphanumeric.
					bits.Append("0000");
					mode = 1;
				}
				if (mode == 1 && !IsAlphanumeric(c))
				{
					// Latch to ISO 646.
					bits.Append("00100");
					mode = 2;
				}
				if (mode != 0 && digit && CountNumeric(data, i) >= 4)
				{
					// Back to numeric for a run of digits.
					bits.Append("000");
					mode = 0;
					continue;
				}
				if (mode == 2 && IsAlphanumeric(c) && !digit && c != '\u001d' && CountAlphanumeric(data, i) >= 10)
				{
					bits.Append("00100");
					mode = 1;
				}
				if (mode == 1)
				{
					AppendAlphanumeric(bits, c);
				}
				else
				{
					AppendIso646(bits, c);
				}
				i++;
			}
			// Whole symbol characters, at least three data characters.
			int length = Math.Max(bits.Length, 36);
			if (length % 12 != 0)
			{
				length += 12 - length % 12;
			}
			if (length / 12 > 21)
			{
				throw new BarcodeDataException("The value is too long for GS1 DataBar Expanded.");
			}
			if (bits.Length < length && mode == 0)
			{
				bits.Append("0000");
			}
			while (bits.Length < length)
			{
				bits.Append("00100");
			}
			bits.Length = length;
			int symbolCharacters = length / 12 + 1;
			bits[3] = symbolCharacters % 2 == 0 ? '0' : '1';
			bits[4] = symbolCharacters > 14 ? '1' : '0';
			int[] characters = new int[length / 12];
			for (int k = 0; k < characters.Length; k++)
			{
				characters[k] = Convert.ToInt32(bits.ToString(12 * k, 12), 2);
			}
			return characters;
		}

		private static bool IsDigit(char c)
		{
			return c >= '0' && c <= '9';
		}

		private static bool IsAlphanumeric(char c)
		{
			return IsDigit(c) || (c >= 'A' && c <= 'Z') || c == '*' || c == ',' || c == '-' || c == '.' || c == '/' || c == '\u001d';
		}

		private static int CountNumeric(string data, int start)
		{
			int count = 0;
			while (start + count < data.Length && (IsDigit(data[start + count]) || data[start + count] == '\u001d'))
			{
				count++;
			}
			return count;
		}

		private static int CountAlphanumeric(string data, int start)
		{
			int count = 0;
			while (start + count < data.Length && IsAlphanumeric(data[start + count]))
			{
				count++;
			}
			return count;
		}

		private static void AppendAlphanumeric(StringBuilder bits, char c)
		{
			if (IsDigit(c))
			{
				AppendBits(bits, c - '0' + 5, 5);
			}
			else if (c == '\u001d')
			{
				AppendBits(bits, 15, 5);
			}
			else if (c >= 'A' && c <= 'Z')
			{
				AppendBits(bits, c - 'A' + 32, 6);
			}
			else
			{
				AppendBits(bits, "*,-./".IndexOf(c) + 58, 6);
			}
		}

		private static void AppendIso646(StringBuilder bits, char c)
		{
			const string punctuation = "!\"%&'()*+,-./:;<=>?_ ";
			if (IsDigit(c))
			{
				AppendBits(bits, c - '0' + 5, 5);
			}
			else if (c == '\u001d')
			{
				AppendBits(bits, 15, 5);
			}
			else if (c >= 'A' && c <= 'Z')
			{
				AppendBits(bits, c - 'A' + 64, 7);
			}
			else if (c >= 'a' && c <= 'z')
			{
				AppendBits(bits, c - 'a' + 90, 7);
			}
			else if (punctuation.IndexOf(c) >= 0)
			{
				AppendBits(bits, punctuation.IndexOf(c) + 232, 8);
			}
			else
			{
				throw new BarcodeDataException("Invalid GS1 DataBar Expanded character '" + c + "'.");
			}
		}

		private static void AppendBits(StringBuilder bits, int number, int count)
		{
			bits.Append(Convert.ToString(number, 2).PadLeft(count, '0'));
		}

		private static int[] ExpandedCharacterWidths(int character)
		{
			int group = character <= 347 ? 0 : character <= 1387 ? 1 : character <= 2947 ? 2 : character <= 3987 ? 3 : 4;
			int offset = character - GSumExpanded[group];
			int[] oddWidths = GetWidths(offset / TEvenExpanded[group], ModulesOddExpanded[group], 4, WidestOddExpanded[group], false);
			int[] evenWidths = GetWidths(offset % TEvenExpanded[group], ModulesEvenExpanded[group], 4, WidestEvenExpanded[group], true);
			return Interleave(oddWidths, evenWidths);
		}

		private static int[] Interleave(int[] odd, int[] even)
		{
			int[] widths = new int[odd.Length * 2];
			for (int i = 0; i < odd.Length; i++)
			{
				widths[2 * i] = odd[i];
				widths[2 * i + 1] = even[i];
			}
			return widths;
		}

		/// <summary>
		/// The checksum weight of an element: 3 to the power of its position, modulo the
		/// symbology's checksum modulus (79, 89 or 211).
		/// </summary>
		private static int Weight(int modulus, int position)
		{
			int weight = 1;
			for (int i = 0; i < position; i++)
			{
				weight = weight * 3 % modulus;
			}
			return weight;
		}

		/// <summary>
		/// The element widths of a character value of n modules in the given number of elements,
		/// none wider than maxWidth (the standard's width algorithm); with noNarrow, at least one
		/// element is narrower than 2.
		/// </summary>
		internal static int[] GetWidths(int val, int n, int elements, int maxWidth, bool noNarrow)
		{
			int[] widths = new int[elements];
			int narrowMask = 0;
			int bar;
			for (bar = 0; bar < elements - 1; bar++)
			{
				int elmWidth;
				int subVal;
				for (elmWidth = 1, narrowMask |= 1 << bar; ; elmWidth++, narrowMask &= ~(1 << bar))
				{
					subVal = Combinations(n - elmWidth - 1, elements - bar - 2);
					if (!noNarrow && narrowMask == 0 && n - elmWidth - (elements - bar - 1) >= elements - bar - 1)
					{
						subVal -= Combinations(n - elmWidth - (elements - bar), elements - bar - 2);
					}
					if (elements - bar - 1 > 1)
					{
						int lessVal = 0;
						for (int mxwElement = n - elmWidth - (elements - bar - 2); mxwElement > maxWidth; mxwElement--)
						{
							lessVal += Combinations(n - elmWidth - mxwElement - 1, elements - bar - 3);
						}
						subVal -= lessVal * (elements - 1 - bar);
					}
					else if (n - elmWidth > maxWidth)
					{
						subVal--;
					}
					val -= subVal;
					if (val < 0)
					{
						break;
					}
				}
				val += subVal;
				n -= elmWidth;
				widths[bar] = elmWidth;
			}
			widths[bar] = n;
			return widths;
		}

		private static int Combinations(int n, int r)
		{
			if (r < 0 || n < r)
			{
				return 0;
			}
			long result = 1;
			for (int i = 1; i <= r; i++)
			{
				result = result * (n - r + i) / i;
			}
			return (int)result;
		}

		private static bool[] ToDark(int[] elements, bool startsDark)
		{
			List<bool> modules = new List<bool>();
			bool dark = startsDark;
			foreach (int width in elements)
			{
				for (int j = 0; j < width; j++)
				{
					modules.Add(dark);
				}
				dark = !dark;
			}
			return modules.ToArray();
		}

		private static BitArray ToModules(int[] elements, int start, int end, bool startsDark)
		{
			int[] part = new int[end - start];
			Array.Copy(elements, start, part, 0, part.Length);
			return ToBits(ToDark(part, startsDark));
		}

		/// <summary>
		/// Dark modules become false (bars), as the library's encoders give them.
		/// </summary>
		private static BitArray ToBits(bool[] dark)
		{
			BitArray bits = new BitArray(dark.Length, true);
			for (int i = 0; i < dark.Length; i++)
			{
				if (dark[i])
				{
					bits[i] = false;
				}
			}
			return bits;
		}

		private static bool[] Pad(bool[] row, int width)
		{
			bool[] result = new bool[width];
			Array.Copy(row, result, row.Length);
			return result;
		}

		private static BitArray Pack(bool[][] lines, int width)
		{
			bool[] packed = new bool[lines.Length * width];
			for (int r = 0; r < lines.Length; r++)
			{
				Array.Copy(lines[r], 0, packed, r * width, Math.Min(width, lines[r].Length));
			}
			return ToBits(packed);
		}
	}
}
