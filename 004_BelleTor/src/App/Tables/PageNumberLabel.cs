/*
 * Holds the settings for one page-number label: a start number, an offset, a numbering style, a
 * prefix mode, and a padding width and character. The style is given either as a
 * ListNumberingStyle or as a one-letter code that ParseNumberStyle maps to a style. Shorter
 * constructors fill in a padding width of 0 and '0' as the pad character.
 */
using System;

namespace App.Tables
{
	internal struct PageNumberLabel
	{
		internal int startNumber;
		internal int pageOffset;
		internal BelleTor.PageElements.ListNumberingStyle numberStyle;
		internal ModeCode prefixType;
		internal int paddingWidth;
		internal char padChar;

		internal PageNumberLabel(int Index, int Length, char Style, ModeCode merge) : this(Index, Length, Style, merge, 0, '0')
		{
		}

		/// <summary>
		/// Index goes to startNumber, Length to pageOffset, Start to paddingWidth and separator to
		/// padChar.
		/// </summary>
		internal PageNumberLabel(int Index, int Length, char Style, ModeCode merge, int Start, char separator)
		{
			this.startNumber = Index;
			this.pageOffset = Length;
			this.numberStyle = ParseNumberStyle(Style);
			// When the parsed style is the enum's zero value and the pad character is a space, '0'
			// is stored instead.
			if ((numberStyle == 0) && (separator == ' '))
			{
				this.padChar = '0';
			}
			else
			{
				this.padChar = separator;
			}
			this.prefixType = merge;
			this.paddingWidth = Start;
		}

		internal PageNumberLabel(int Index, int Length, BelleTor.PageElements.ListNumberingStyle style, ModeCode merge) : this(Index, Length, style, merge, 0, '0')
		{
		}

		/// <summary>
		/// No style and no prefix mode, with zero padding.
		/// </summary>
		internal PageNumberLabel(int Index, int Length)
		{
			this.startNumber = Index;
			this.pageOffset = Length;
			this.numberStyle = BelleTor.PageElements.ListNumberingStyle.None;
			this.prefixType = ModeCode.None;
			this.paddingWidth = 0;
			this.padChar = '0';
		}

		internal PageNumberLabel(int Index, int Length, BelleTor.PageElements.ListNumberingStyle style, ModeCode merge, int start, char separator)
		{
			this.startNumber = Index;
			this.pageOffset = Length;
			this.numberStyle = style;
			this.prefixType = merge;
			this.paddingWidth = start;
			this.padChar = separator;
		}


		/// <summary>
		/// An unknown letter falls back to Numeric, the same result as '1'.
		/// </summary>
		private static BelleTor.PageElements.ListNumberingStyle ParseNumberStyle(char Style)
		{
			switch (Style)
			{
				case '1':
					return BelleTor.PageElements.ListNumberingStyle.Numeric;
				case 'A':
					return BelleTor.PageElements.ListNumberingStyle.AlphabeticUpperCase;
				case 'a':
					return BelleTor.PageElements.ListNumberingStyle.AlphabeticLowerCase;
				case 'i':
					return BelleTor.PageElements.ListNumberingStyle.RomanLowerCase;
				case 'I':
					return BelleTor.PageElements.ListNumberingStyle.RomanUpperCase;
				case 'B':
					return BelleTor.PageElements.ListNumberingStyle.ShortenedAlphabeticUpperCase;
				case 'b':
					return BelleTor.PageElements.ListNumberingStyle.ShortenedAlphabeticLowerCase;
				default:
					return BelleTor.PageElements.ListNumberingStyle.Numeric;
			}
		}
	}
}
