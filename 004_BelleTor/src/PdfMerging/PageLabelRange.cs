using System;
using Graphics.BelleTor;

namespace PdfMerging
{
	internal class PageLabelRange
	{
		private int index;

		private PageNumberStyle numberingStyle = PageNumberStyle.None;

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

		internal void ApplyTo(PageSection section, int baseCount)
		{
			section.NumberingStyle = numberingStyle;
			section.Prefix = prefix;
			section.StartingPageNumber = baseCount + startNumber;
		}

		internal PageSection CreateRange(int pageIndex)
		{
			return new PageSection(index + pageIndex, numberingStyle, prefix, startNumber + pageIndex);
		}

		private PageNumberStyle ToNumberingStyle(NameObjectBase namekey)
		{
			switch (namekey.GetObjectNumber())
			{
			case 4:
				return PageNumberStyle.Numeric;
			case 18:
				return PageNumberStyle.RomanUpperCase;
			case 50:
				return PageNumberStyle.RomanLowerCase;
			case 1:
				return PageNumberStyle.AlphabeticUpperCase;
			case 33:
				return PageNumberStyle.AlphabeticLowerCase;
			default:
				return PageNumberStyle.None;
			}
		}
	}
}
