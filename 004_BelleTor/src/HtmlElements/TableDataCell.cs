/*
 * Reads the attributes of a data cell start tag into fields that TableCellElement later turns into
 * styles. Align and vertical align go to the base class; most other attributes are ignored once a
 * value has been stored. Sentinels mark unset values: int.MinValue for the spans and an auto
 * length of 0 for width and height, and the span getters report 1 while unset.
 */
using System;
using Graphics.BelleTor;
using Units;
using Layout;
using App.Html.Styling;

namespace HtmlElements
{
	internal class TableDataCell : ColumnTagBase
	{
		private string bgColor;
		
		private bool noWrap;
		
		/// <summary>
		/// int.MinValue marks an absent colspan; ColSpan then reports 1.
		/// </summary>
		private int colSpan = int.MinValue;
		
		private StyleValueHolder height = new StyleValueHolder(new LengthValue2(LengthUnit.Auto, 0f));
		
		private int rowSpan = int.MinValue;
		
		private StyleValueHolder width = new StyleValueHolder(new LengthValue2(LengthUnit.Auto, 0f));
		
		internal TableDataCell(HtmlTokenizer parser, StyleContext context)
		{
			while (!parser.IsTagEnd())
			{
				switch (parser.ReadAttributeName())
				{
					case 3407:
						if (ID == null)
						{
							ID = parser.ReadIdentifierValue();
						}
						break;
					case 545266181:
						if (ClassRule == null)
						{
							ClassRule = parser.ReadClassList();
						}
						break;
					case 144877216:
						if (InlineStyle == null)
						{
							string styleText = parser.ReadAttributeValueUntilQuote();
							if (styleText != null)
							{
								InlineStyle = new StyleEntry2(context.ParseInline(styleText.ToCharArray(), 0, styleText.Length));
							}
						}
						break;
					case 623704577:
						ParseAlign(parser);
						break;
					case 677666251:
						if (bgColor == null)
						{
							bgColor = parser.ReadAttributeValue();
						}
						break;
					case 562205895:
						if (colSpan == int.MinValue)
						{
							colSpan = parser.ReadIntegerAttribute();
						}
						// A span of int.MaxValue or 0 is stored as 1, so colspan 0 behaves like
						// colspan 1.
						if (colSpan == int.MaxValue || colSpan == 0)
						{
							colSpan = 1;
						}
						break;
					case 791474715:
						// Read only while the stored height is still zero in points, so the first
						// non-zero height wins.
						if (Length2.Equal(UnitResolver.GetValueInPoints(height), Length2.Zero))
						{
							string heightText = parser.ReadAttributeValue();
							if (heightText != null && heightText.Length > 0)
							{
								height = new StyleValueHolder(context.Parser.ParseLength(heightText.ToLower()));
								// Units other than pixel and percent keep their number but are
								// reinterpreted as pixels: a parsed length of 3 in another unit
								// becomes 3 pixels.
								if (height.Value.PropertyUnit != LengthUnit.Pixel)
								{
									if (height.Value.PropertyUnit != LengthUnit.Percent)
									{
										height = new StyleValueHolder(new LengthValue2(LengthUnit.Pixel, height.Value.PropertyValue));
									}
								}
							}
						}
						break;
					case 24798759:
						if (!noWrap)
						{
							// The value is read and discarded, because the attribute's presence
							// alone sets noWrap.
							parser.ReadAttributeValue();
							noWrap = true;
						}
						break;
					case 562197724:
						if (rowSpan == int.MinValue)
						{
							rowSpan = parser.ReadIntegerAttribute();
						}
						// An int.MaxValue rowspan becomes 0, unlike colspan, which becomes 1.
						if (rowSpan == int.MaxValue)
						{
							rowSpan = 0;
						}
						break;
					case 188645405:
						ParseVerticalAlign(parser);
						break;
					case 795562982:
						if (Length2.Equal(UnitResolver.GetValueInPoints(width), Length2.Zero))
						{
							string widthText = parser.ReadAttributeValue();
							// Width text containing an asterisk is ignored and leaves width unset,
							// so a later width attribute can still be read.
							if (widthText != null && widthText.Length > 0 && !widthText.Contains("*"))
							{
								width = new StyleValueHolder(context.Parser.ParseLength(widthText.ToLower()));
								if (width.Value.PropertyUnit != LengthUnit.Pixel)
								{
									if (width.Value.PropertyUnit != LengthUnit.Percent)
									{
										width = new StyleValueHolder(new LengthValue2(LengthUnit.Pixel, width.Value.PropertyValue));
									}
								}
							}
						}
						break;
					default:
						ReadAttribute(parser);
						break;
				}
			}
			parser.SkipToTagClose();
		}
		
		internal string BgColor
		{
			get
			{
				return bgColor;
			}
		}
		
		internal int ColSpan
		{
			get
			{
				if (colSpan == int.MinValue)
				{
					return 1;
				}
				return colSpan;
			}
		}
		
		internal StyleValueHolder Height
		{
			get
			{
				return height;
			}
		}
		
		internal bool NoWrap
		{
			get
			{
				return noWrap;
			}
		}
		
		internal int RowSpan
		{
			get
			{
				if (rowSpan == int.MinValue)
				{
					return 1;
				}
				return rowSpan;
			}
		}
		
		internal StyleValueHolder Width
		{
			get
			{
				return width;
			}
		}
		
		internal override int HashName
		{
			get
			{
				return 3418;
			}
		}
		
		internal override string Name
		{
			get
			{
				return "td";
			}
		}
	}
}
