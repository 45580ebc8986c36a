using System;
using Graphics.BelleTor;

namespace PdfMerging
{
	internal class PageLabelRange
	{
		private int index;

		private NumberingStyle numberingStyle = NumberingStyle.None;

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

		internal void ApplyTo(Section section, int baseCount)
		{
			section.NumberingStyle = numberingStyle;
			section.Prefix = prefix;
			section.StartingPageNumber = baseCount + startNumber;
		}

		internal Section CreateRange(int pageIndex)
		{
			return new Section(index + pageIndex, numberingStyle, prefix, startNumber + pageIndex);
		}

		private NumberingStyle ToNumberingStyle(NameObjectBase namekey)
		{
			switch (namekey.GetObjectNumber())
			{
			case 4:
				return NumberingStyle.Numeric;
			case 18:
				return NumberingStyle.RomanUpperCase;
			case 50:
				return NumberingStyle.RomanLowerCase;
			case 1:
				return NumberingStyle.AlphabeticUpperCase;
			case 33:
				return NumberingStyle.AlphabeticLowerCase;
			default:
				return NumberingStyle.None;
			}
		}
	}
}
