/*
 * Reads a QR code element's attributes from a DlexReader into fields and exposes them read-only to
 * the QrCodeLayoutElement built by CreateLayoutElement. The constructor matches each numeric
 * attribute code until the reader leaves the tag. An unknown code, or a version string that does
 * not parse, throws FormulaException. Absent attributes keep their defaults, and a repeated one
 * overwrites the earlier value.
 */
using System;
using System.Globalization;
using Appearance;
using DataBinding;
using BelleTor.LayoutEngine;
using BelleTor.PageElements.BarCoding;
using Graphics.BelleTor;
using Units;

namespace Native.Constants
{
	internal class QrCodeElement : ReportElement
	{
		private string id;
		private float angle;
		private Length2 height;
		private Length2 width;
		private Length2 x;
		private Length2 y;
		private SegmentParser barcodeValue;
		/// <summary>
		/// Defaults: black bars, centered horizontally and vertically.
		/// </summary>
		private ColorSource barColor = ColorSource.Black;
		private HorizontalAlignment align = HorizontalAlignment.Center;
		private VerticalAlign vAlign = VerticalAlign.Center;
		/// <summary>
		/// Null means no xDimension text has parsed.
		/// </summary>
		private System.Nullable<float> xDimension;
		/// <summary>
		/// Auto is kept when the version attribute is absent.
		/// </summary>
		private QrVersion version = QrVersion.Auto;

		internal QrCodeElement(DlexReader reader)
		{
			while (reader.WithinTag)
			{
				switch (reader.AttributeName)
				{
					// Height, width, x and y pass through Length2.FromSingle, while angle is kept
					// as the raw float.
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
						// float.TryParse uses the invariant culture. Text that does not parse is
						// ignored silently, leaving XDimension null or at an earlier value.
						float xDimensionValue;
						string xDimensionText = reader.ReadString();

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
					case 915875591:
						QrVersion parsedVersion;

						// Enum.TryParse here is case-sensitive. It also accepts numeric text,
						// including a number that names no QrVersion member, so only text that
						// parses as neither throws.
						if (! Enum.TryParse(reader.ReadString(), out parsedVersion))
							throw new FormulaException("Invalid or unsupported qrCodeVersion type specified.");
						this.version = parsedVersion;
						break;
					default:
						throw new FormulaException("QRCode element contains an invalid attribute.");
				}
			}
			// When the reader does not report the tag closed, the constructor closes it with two
			// CloseTag calls.
			if (! reader.TagClosed)
			{
				reader.CloseTag();
				reader.CloseTag();
			}
		}

		/// <summary>
		/// Each call creates a new layout element that receives this object.
		/// </summary>
		internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(ILayoutItem layoutItem)
		{
			return new BelleTor.LayoutEngine.LayoutElements.QrCodeLayoutElement(layoutItem, this);
		}

		internal override string Id
		{
			get {return this.id;}
		}

		internal float Angle
		{
			get {return this.angle;}
		}

		internal HorizontalAlignment Align
		{
			get {return this.align;}
		}

		internal VerticalAlign VAlign
		{
			get {return this.vAlign;}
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

		internal QrVersion Version
		{
			get {return this.version;}
		}
	}
}
