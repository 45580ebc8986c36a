using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// Where a list broke off at the end of a page: one value per nesting level, read from the
	/// outside in. A list collection stores the index of the item that was split, a list item
	/// holding sub-lists stores the index of the sub-list, and the innermost item stores the line
	/// its text resumes at (0: the whole item moved on). Each level is read once (ReadNext, or
	/// GetCurrentValue for the resume line), so the items after the split one find the sequence
	/// used up and are laid out whole; PeekNext looks at the next level without reading it.
	/// </summary>
	internal class LineSequence
	{
		private readonly List<int> values;
		private int position = -1;

		internal LineSequence()
		{
			values = new List<int>();
		}

		private LineSequence(List<int> values, int position)
		{
			this.values = values;
			this.position = position;
		}

		internal void Add(int value)
		{
			values.Add(value);
		}

		internal int GetCount()
		{
			return values.Count;
		}

		/// <summary>
		/// Index of the level read last; -1 before the first read.
		/// </summary>
		internal int GetPosition()
		{
			return position;
		}

		/// <summary>
		/// Reads the next level: moves the position onto it and returns its value; null, without
		/// moving, when every level is read.
		/// </summary>
		internal object ReadNext()
		{
			if (position + 1 >= values.Count)
			{
				return null;
			}
			position++;
			return values[position];
		}

		/// <summary>
		/// Reads the next level, the resume line where the position stands two from the end.
		/// </summary>
		internal object GetCurrentValue()
		{
			return ReadNext();
		}

		/// <summary>
		/// The value of the next level without reading it, or null when every level is read.
		/// </summary>
		internal object PeekNext()
		{
			return position + 1 < values.Count ? (object)values[position + 1] : null;
		}

		/// <summary>
		/// A reader of the same values at the same position, so that measuring ahead does not
		/// move this one.
		/// </summary>
		internal LineSequence Copy()
		{
			return new LineSequence(values, position);
		}
	}

	/// <summary>
	/// The counter of a numbered list: NextNumber gives the next item's number in the list's style
	/// (1, 2, 3 / a, b … z, aa, bb / A, B / i, ii, iii / I, II; nothing for None).
	/// </summary>
	internal class ListMarker
	{
		private readonly SectionNumberStyle style;
		private int count;

		internal ListMarker(SectionNumberStyle style)
		{
			this.style = style;
		}

		/// <summary>
		/// Continues the numbering after the given number of items that were drawn already.
		/// </summary>
		internal void ContinueAfter(int itemsBefore)
		{
			count = itemsBefore;
		}

		internal char[] NextNumber()
		{
			count++;
			switch (style)
			{
				case SectionNumberStyle.Numeric:
					return count.ToString(CultureInfo.InvariantCulture).ToCharArray();
				case SectionNumberStyle.AlphabeticLowerCase:
					return Letters(count, 'a');
				case SectionNumberStyle.AlphabeticUpperCase:
					return Letters(count, 'A');
				case SectionNumberStyle.RomanLowerCase:
					return Roman(count).ToLowerInvariant().ToCharArray();
				case SectionNumberStyle.RomanUpperCase:
					return Roman(count).ToCharArray();
				default:
					return new char[0];
			}
		}

		/// <summary>
		/// 1 to 26 are one letter; after z the letter repeats: 27 is aa, 53 is aaa.
		/// </summary>
		private static char[] Letters(int number, char first)
		{
			return new string((char)(first + (number - 1) % 26), (number - 1) / 26 + 1).ToCharArray();
		}

		private static readonly int[] RomanValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
		private static readonly string[] RomanDigits = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

		private static string Roman(int number)
		{
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < RomanValues.Length; i++)
			{
				while (number >= RomanValues[i])
				{
					text.Append(RomanDigits[i]);
					number -= RomanValues[i];
				}
			}
			return text.ToString();
		}
	}
}
