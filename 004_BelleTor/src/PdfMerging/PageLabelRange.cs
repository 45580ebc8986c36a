/*
 * One page-label range: its starting page index, numbering style, prefix and first number. These
 * are read from a label dictionary, with defaults of None, empty and 1. The range either updates
 * an existing section or creates a new one shifted by a page offset.
 */
using System;
using Graphics.BelleTor;

namespace PdfMerging
{
	internal class PageLabelRange
	{
		private int index;

		private SectionNumberStyle numberingStyle = SectionNumberStyle.None;

		private string prefix = string.Empty;

		private int startNumber = 1;

		internal int Index
		{
			get
			{
				return index;
			}
		}

		internal PageLabelRange(NumberObjectBase numberInterval, PdfDictionary pageLabelDictionary)
		{
			index = numberInterval.GetIntValue();
			for (EntryNode entry = pageLabelDictionary.Head; entry != null; entry = entry.Next)
			{
				switch (entry.Key.GetObjectNumber())
				{
				case 19:
					numberingStyle = ToNumberingStyle((NameObjectBase)(object)entry.Value);
					break;
				case 16:
					prefix = ((StringObjectBase)(object)entry.Value).GetText();
					break;
				case 1268:
					startNumber = ((NumberObjectBase)(object)entry.Value).GetIntValue();
					break;
				}
			}
		}

		/// <summary>
		/// Example: baseCount 4 and startNumber 1 set StartingPageNumber to 5.
		/// </summary>
		internal void ApplyTo(PageSection section, int baseCount)
		{
			section.NumberingStyle = numberingStyle;
			section.Prefix = prefix;
			section.StartingPageNumber = baseCount + startNumber;
		}

		/// <summary>
		/// Both the section index and the start number are shifted. Example: index 2, startNumber 1
		/// and pageIndex 10 give a section at 12 starting at 11.
		/// </summary>
		internal PageSection CreateRange(int pageIndex)
		{
			return new PageSection(index + pageIndex, numberingStyle, prefix, startNumber + pageIndex);
		}

		private SectionNumberStyle ToNumberingStyle(NameObjectBase namekey)
		{
			// Codes not in the switch map to None.
			switch (namekey.GetObjectNumber())
			{
			case 4:
				return SectionNumberStyle.Numeric;
			case 18:
				return SectionNumberStyle.RomanUpperCase;
			case 50:
				return SectionNumberStyle.RomanLowerCase;
			case 1:
				return SectionNumberStyle.AlphabeticUpperCase;
			case 33:
				return SectionNumberStyle.AlphabeticLowerCase;
			default:
				return SectionNumberStyle.None;
			}
		}
	}
}
