using Core.BelleTor.IO;
using Core.BelleTor.Text;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// Base of the postal barcodes: a row of bars XDimension wide at a pitch of 2.25 modules (about
	/// 22 bars an inch at the default 1.44 points), each bar one of four states: Full (top to
	/// bottom), Ascender (top to the bottom of the tracker), Descender (top of the tracker to the
	/// bottom) or Tracker (the middle third). The value may be printed under the bars when
	/// ShowText is set; it takes its height out of Height, as in the other linear barcodes.
	/// </summary>
	internal abstract class PostalBarcodeBase : LinearBarcodeBase
	{
		internal const int Full = 0;

		internal const int Ascender = 1;

		internal const int Descender = 2;

		internal const int Tracker = 3;

		protected PostalBarcodeBase(string value, float x, float y, float height, float xDimension)
			: base(value, x, y, height, xDimension, false)
		{
		}

		/// <summary>
		/// The bar states, left to right.
		/// </summary>
		internal abstract int[] GetBars();

		/// <summary>
		/// The text printed under the bars.
		/// </summary>
		internal virtual string GetText()
		{
			return Value;
		}

		internal float BarPitch
		{
			get { return XDimension * 2.25f; }
		}

		public override float GetSymbolWidth()
		{
			return (GetBars().Length - 1) * BarPitch + XDimension;
		}

		/// <summary>
		/// Top offset and length of a bar of the given state in a row of bars barsHeight high.
		/// </summary>
		internal virtual void GetBarExtent(int state, float barsHeight, out float top, out float length)
		{
			float third = barsHeight / 3f;
			switch (state)
			{
				case Ascender:
					top = 0f;
					length = 2f * third;
					break;
				case Descender:
					top = third;
					length = 2f * third;
					break;
				case Tracker:
					top = third;
					length = third;
					break;
				default:
					top = 0f;
					length = barsHeight;
					break;
			}
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			int[] bars;
			try
			{
				bars = GetBars();
			}
			catch (Barcodes.BarcodeDataException e)
			{
				throw new InvalidBarcodeValueException(e.Message);
			}
			writer.SetGraphicsMode();
			if (writer.Document.Tag != null)
			{
				MarkAsBarcode(writer);
			}
			writer.SetFillColor(Color);
			float height = Height;
			TextLayout2 textBlock = null;
			float width = (bars.Length - 1) * BarPitch + XDimension;
			string text = GetText();
			if (ShowText)
			{
				float textWidth = Font.GetTextWidth(text, FontSize);
				height -= PrepareBarcodeText(text, width < textWidth ? textWidth : width, out textBlock);
			}
			for (int i = 0; i < bars.Length; i++)
			{
				float top;
				float length;
				GetBarExtent(bars[i], height, out top, out length);
				writer.Write_re(X + i * BarPitch, Y + top, XDimension, length);
			}
			writer.Write_f();
			if (ShowText)
			{
				DrawBarcodeTextAndMarkText(writer, textBlock, Y + height);
			}
			if (writer.Document.Tag != null)
			{
				writer.SetGraphicsMode();
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
			}
		}
	}
}
