using System;
using Graphics.BelleTor;
using ReportRendering;
using Units;

namespace BelleTor.LayoutEngine.LayoutElements
{
	/// <summary>
	/// A symbol of a report: a check mark, circle, square or cross (or a character of its own)
	/// in the symbol's font, centred in its box; with a visibility condition it is drawn only on
	/// the records where the condition holds.
	/// </summary>
	internal class Symbol : SimpleLayoutElement
	{
		private Native.Constants.SymbolElement2 symbol;

		internal Symbol(ILayoutItem scope, Native.Constants.SymbolElement2 symbol) : base(scope, symbol.Id)
		{
			this.symbol = symbol;
		}

		internal override Length2 TopY
		{
			get { return this.symbol.Y; }
		}

		internal override Length2 BottomY
		{
			get { return this.symbol.Y + this.symbol.Height; }
		}

		/// <summary>
		/// The character of the symbol type in ZapfDingbats, or the custom character.
		/// </summary>
		private string Character
		{
			get
			{
				switch (this.symbol.SymbolType)
				{
					case CheckMarkStyle.Check1:
						return "4";
					case CheckMarkStyle.Check2:
						return "3";
					case CheckMarkStyle.Circle:
						return "l";
					case CheckMarkStyle.Square:
						return "n";
					case CheckMarkStyle.X1:
						return "7";
					case CheckMarkStyle.X2:
						return "8";
					case CheckMarkStyle.X3:
						return "5";
					case CheckMarkStyle.X4:
						return "6";
					default:
						return this.symbol.CustomCharacter;
				}
			}
		}

		internal override void Arrange(ReportRendering.ElementCollection outputDevice, LayoutContext context)
		{
			if (this.symbol.VisibilityCondition != null && !this.symbol.VisibilityCondition.GetBoolean(context))
			{
				return;
			}
			FixedText text = new FixedText(this.Character, (float)Length2.Convert(this.symbol.X), (float)Length2.Convert(this.symbol.Y),
				(float)Length2.Convert(this.symbol.Width), (float)Length2.Convert(this.symbol.Height),
				this.symbol.Font.GetFont(context), this.symbol.Size, TextAlignment.Center, this.symbol.Color.GetColor(context));
			text.VAlign = VerticalAlign.Center;
			outputDevice.AddElement(text);
		}
	}

	/// <summary>
	/// A page-numbering label of a report: its text with the page number and page total, offset
	/// by the label's offsets. LaidOut is raised with each label placed.
	/// </summary>
	internal class PageNumberingLayout : SimpleLayoutElement
	{
		private Native.Constants.PageNumberingLabelElement label;

		internal PageNumberingLayout(ILayoutItem scope, Native.Constants.PageNumberingLabelElement label) : base(scope, label.Id)
		{
			this.label = label;
		}

		public event ElementLinkHandler LaidOut;

		internal override Length2 TopY
		{
			get { return this.label.Y; }
		}

		internal override Length2 BottomY
		{
			get { return this.label.Y + this.label.Height; }
		}

		internal override void Arrange(ReportRendering.ElementCollection outputDevice, LayoutContext context)
		{
			RotatedText text = new RotatedText(this.label.Text, (float)Length2.Convert(this.label.X), (float)Length2.Convert(this.label.Y),
				(float)Length2.Convert(this.label.Width), (float)Length2.Convert(this.label.Height),
				this.label.Font.GetFont(context), this.label.FontSize, this.label.Align, this.label.TextColor.GetColor(context), this.label.RightToLeft);
			text.Angle = this.label.Angle;
			text.VAlign = this.label.VAlign;
			text.Underline = this.label.Underline;
			text.PageOffset = this.label.PageOffset;
			text.PageTotalOffset = this.label.PageTotalOffset;
			outputDevice.AddElement(text);
			if (this.LaidOut != null)
			{
				this.LaidOut(this, new PageNumberingLabelEventArgs(context, text));
			}
		}
	}

	/// <summary>
	/// Where a place holder lies on a record, and the record's elements, so a LaidOut handler can
	/// add elements of its own there.
	/// </summary>
	internal class PlaceHolderEventArgs : EventArgs
	{
		private LayoutContext layoutWriter;
		private ReportRendering.ElementCollection elements;
		private float x;
		private float y;
		private float width;
		private float height;

		internal PlaceHolderEventArgs(LayoutContext layoutWriter, ReportRendering.ElementCollection elements, float x, float y, float width, float height)
		{
			this.layoutWriter = layoutWriter;
			this.elements = elements;
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public LayoutContext LayoutWriter
		{
			get { return this.layoutWriter; }
		}

		public float X
		{
			get { return this.x; }
		}

		public float Y
		{
			get { return this.y; }
		}

		public float Width
		{
			get { return this.width; }
		}

		public float Height
		{
			get { return this.height; }
		}

		/// <summary>
		/// Adds a page element to the record at the place holder.
		/// </summary>
		public void Add(DocumentElement element)
		{
			this.elements.AddElement(element);
		}
	}

	internal delegate void PlaceHolderLaidOutHandler(object sender, PlaceHolderEventArgs e);

	/// <summary>
	/// A place holder of a report: an area whose content LaidOut handlers supply for each record.
	/// </summary>
	internal class PlaceHolderLayout : SimpleLayoutElement
	{
		private Native.Constants.PlaceHolderElement placeHolder;

		internal PlaceHolderLayout(ILayoutItem scope, Native.Constants.PlaceHolderElement placeHolder) : base(scope, placeHolder.Id)
		{
			this.placeHolder = placeHolder;
		}

		public event PlaceHolderLaidOutHandler LaidOut;

		internal override Length2 TopY
		{
			get { return this.placeHolder.Y; }
		}

		internal override Length2 BottomY
		{
			get { return this.placeHolder.Y + this.placeHolder.Height; }
		}

		internal override void Arrange(ReportRendering.ElementCollection outputDevice, LayoutContext context)
		{
			if (this.LaidOut != null)
			{
				this.LaidOut(this, new PlaceHolderEventArgs(context, outputDevice,
					(float)Length2.Convert(this.placeHolder.X), (float)Length2.Convert(this.placeHolder.Y),
					(float)Length2.Convert(this.placeHolder.Width), (float)Length2.Convert(this.placeHolder.Height)));
			}
		}
	}
}
