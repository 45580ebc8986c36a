/*
 * Reads one Aztec element's attributes from a DlexReader into fields and exposes them through
 * read-only properties for layout. The constructor loops while the reader is inside the tag and
 * switches on each numeric attribute code; any unknown code throws FormulaException. An attribute
 * that is absent keeps its field default, and a repeated attribute overwrites the earlier value.
 * CreateLayoutElement passes this object to the layout element it creates.
 */
using System;
using System.Globalization;
using Appearance;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;
using Units;

namespace Native.Constants
{
	internal class AztecElement : ReportElement
	{
		private string id;
		private float angle;
		private Length2 height;
		private Length2 width;
		private Length2 x;
		private Length2 y;
		private SegmentParser barcodeValue;
		/// <summary>
		/// Defaults when the attribute is absent: black bars, centered both ways, one column.
		/// </summary>
		private ColorSource barColor = ColorSource.Black;
		private HorizontalAlignment align = HorizontalAlignment.Center;
		private VerticalAlign vAlign = VerticalAlign.Center;
		/// <summary>
		/// Stays null unless the attribute text parses as a float.
		/// </summary>
		private System.Nullable<float> xDimension;
		private int columns = 1;

		internal AztecElement(DlexReader reader)
		{
			// Each pass consumes one attribute through a Read call. Sizes and positions become
			// Length2 through FromSingle, while angle is kept as a raw float.
			while (reader.WithinTag)
			{
				switch (reader.AttributeName)
				{
					case 680958428:
						this.height = Length2.FromSingle(reader.ReadFloat());
						break;
					case 933645608:
						this.width = Length2.FromSingle(reader.ReadFloat());
						break;
					case 56:
						this.x = Length2.FromSingle(reader.ReadFloat());
						break;
					case 57:
						this.y = Length2.FromSingle(reader.ReadFloat());
						break;
					case 2660:
						this.id = reader.ReadString();
						break;
					case 565869349:
						this.angle = reader.ReadFloat();
						break;
					case 914804069:
						this.barcodeValue = reader.ReadSegmentParser();
						break;
					case 383516811:
						// float.TryParse uses the invariant culture, so "1.5" parses the same
						// on every machine running the report.
						string xDimensionText;
						float xDimensionValue;
						xDimensionText = reader.ReadString();

						// Text that fails to parse is skipped without error, so XDimension keeps
						// its previous value.
						if (float.TryParse(xDimensionText, NumberStyles.Float, CultureInfo.InvariantCulture, out xDimensionValue))
						{
							this.xDimension = xDimensionValue;
						}
						break;
					case 579201821:
						this.barColor = reader.ReadColor();
						break;
					case 565352942:
						this.align = reader.ReadHorizontalAlign();
						break;
					case 906414665:
						this.vAlign = reader.ReadVerticalAlign();
						break;
					case 599705310:
						this.columns = reader.ReadInt();
						break;
					default:
						throw new FormulaException("Aztec element contains an invalid attribute.");
				}
			}

			// When the reader does not report the tag closed, the constructor closes it with two
			// CloseTag calls before returning.
			if (! reader.TagClosed)
			{
				reader.CloseTag();
				reader.CloseTag();
			}
		}

		internal override string Id
		{
			get {return this.id;}
		}

		internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(ILayoutItem layoutItem)
		{
			return new BelleTor.LayoutEngine.LayoutElements.Pdf417Element(layoutItem, this);
		}

		internal HorizontalAlignment Align
		{
			get {return this.align;}
		}

		internal VerticalAlign VAlign
		{
			get {return this.vAlign;}
		}

		internal float Angle
		{
			get {return this.angle;}
		}

		internal Length2 Height
		{
			get {return this.height;}
		}

		internal Length2 Width
		{
			get {return this.width;}
		}

		internal Length2 X
		{
			get {return this.x;}
		}

		internal Length2 Y
		{
			get {return this.y;}
		}

		internal SegmentParser BarcodeValue
		{
			get {return this.barcodeValue;}
		}

		internal ColorSource BarColor
		{
			get {return this.barColor;}
		}

		internal System.Nullable<float> XDimension
		{
			get {return this.xDimension;}
		}

		internal int Columns
		{
			get {return this.columns;}
		}
	}
}
