/*
 * Reads a page numbering label's attributes from a DlexReader into fields and exposes them
 * read-only to the PageNumberingLayout built by CreateLayoutElement. The constructor switches on
 * each numeric attribute code until the reader leaves the tag, and throws FormulaException on an
 * unknown one. Text, font, color, alignment, rotation, position and offsets are stored as read,
 * with no range checks.
 */
using Appearance;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;
using Units;

namespace Native.Constants
{
	internal class PageNumberingLabelElement : ReportElement
	{
		private string id;
		/// <summary>
		/// Defaults when an attribute is absent: left-aligned Helvetica at size 12 in black,
		/// top-aligned, no underline, left-to-right.
		/// </summary>
		private TextAlignment align = TextAlignment.Left;
		private FontSource font = FontSource.Helvetica;
		private float fontSize = 12;
		/// <summary>
		/// Both offsets stay 0 unless given; ReadInt's result is stored without any check.
		/// </summary>
		private int pageOffset;
		private int pageTotalOffset;
		/// <summary>
		/// Stays null when the attribute is absent.
		/// </summary>
		private string text;
		private ColorSource textColor = ColorSource.Black;
		private bool underline;
		private VerticalAlign vAlign = VerticalAlign.Top;
		private float angle;
		private Length2 height;
		private Length2 width;
		private Length2 x;
		private Length2 y;
		private bool rightToLeft;

		internal PageNumberingLabelElement(DlexReader reader)
		{
			while (reader.WithinTag)
			{
				switch (reader.AttributeName)
				{
					case 2660:
						this.id = reader.ReadString();
						break;
					case 565352942:
						// This code reads a TextAlignment here, while the same code in the barcode
						// elements reads a HorizontalAlignment.
						this.align = reader.ReadTextAlignment();
						break;
					case 10156980:
						this.font = reader.ReadFont();
						break;
					case 649884598:
						this.fontSize = reader.ReadFloat();
						break;
					case 371015739:
						this.pageOffset = reader.ReadInt();
						break;
					case 969890607:
						this.pageTotalOffset = reader.ReadInt();
						break;
					case 13786676:
						this.text = reader.ReadString();
						break;
					case 875120369:
						this.textColor = reader.ReadColor();
						break;
					case 889770711:
						this.underline = reader.ReadBoolean();
						break;
					case 906414665:
						this.vAlign = reader.ReadVerticalAlign();
						break;
					case 565869349:
						this.angle = reader.ReadFloat();
						break;
					case 680958428:
						// Sizes and positions go through Length2.FromSingle; a repeated attribute
						// replaces the earlier value.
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
					case 639284070:
						this.rightToLeft = reader.ReadBoolean();
						break;
					default:
						throw new FormulaException("A pageNumberingLabel element contains an invalid attribute.");
				}
			}

			// If the reader does not report the tag closed, two CloseTag calls close it before the
			// constructor returns.
			if (! reader.TagClosed)
			{
				reader.CloseTag();
				reader.CloseTag();
			}
		}

		internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(ILayoutItem layoutItem)
		{
			return new BelleTor.LayoutEngine.LayoutElements.PageNumberingLayout(layoutItem, this);
		}

		internal override string Id
		{
			get {return this.id;}
		}

		internal TextAlignment Align
		{
			get {return this.align;}
		}

		internal FontSource Font
		{
			get {return this.font;}
		}

		internal float FontSize
		{
			get {return this.fontSize;}
		}

		internal string Text
		{
			get {return this.text;}
		}

		internal ColorSource TextColor
		{
			get {return this.textColor;}
		}

		internal bool Underline
		{
			get {return this.underline;}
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

		internal int PageOffset
		{
			get {return this.pageOffset;}
		}

		internal int PageTotalOffset
		{
			get {return this.pageTotalOffset;}
		}

		internal bool RightToLeft
		{
			get {return this.rightToLeft;}
		}
	}
}
