/*
 * Reads a page break element's id and y position from a DlexReader, throws FormulaException on any
 * other attribute, and exposes both values to the page break layout element created from it. A
 * missing y stays at Length2's default.
 */
using BelleTor.LayoutEngine;
using Units;

namespace Native.Constants
{
	internal class PageBreakElement2 : ReportElement
	{
		private string id;
		private Length2 y;

		internal PageBreakElement2(DlexReader reader)
		{
			while (reader.WithinTag)
			{
				switch (reader.AttributeName)
				{
					case 57:
						this.y = Length2.FromSingle(reader.ReadFloat());
						break;
					case 2660:
						this.id = reader.ReadString();
						break;
					default:
						throw new FormulaException("A pageBreak element contains an invalid attribute.");
				}
			}

			if (! reader.TagClosed)
			{
				reader.CloseTag();
				reader.CloseTag();
			}
		}

		internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(ILayoutItem layoutItem)
		{
			return new BelleTor.LayoutEngine.LayoutElements.PageBreakElement(layoutItem, this);
		}

		internal Length2 Y
		{
			get {return this.y;}
		}

		internal override string Id
		{
			get {return this.id;}
		}
	}
}
