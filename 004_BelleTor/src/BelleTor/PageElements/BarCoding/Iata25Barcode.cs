using System;
using System.Collections;
using Barcodes;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// An IATA 2 of 5 barcode element: each digit as five bars, two of them wide (three modules),
	/// separated by narrow spaces, between the start (two narrow bars) and stop (wide and narrow
	/// bar) patterns of the airline standard.
	/// </summary>
	internal class Iata25Barcode : LinearBarcodeBase
	{
		/// <summary>
		/// Overloads without xDimension use a module width of 1 point, and font overloads always
		/// show the text.
		/// </summary>
		public Iata25Barcode(string value, float x, float y, float height) : base(value, x, y, height, 1)
		{
		}

		public Iata25Barcode(string value, float x, float y, float height, bool showText) : base(value, x, y, height, 1, showText)
		{
		}

		public Iata25Barcode(string value, float x, float y, float height, PdfFont font, float fontSize) :
			base(value, x, y, height, 1f, true, font, fontSize)
		{
		}

		public Iata25Barcode(string value, float x, float y, float height, float xDimension) :
			base(value, x, y, height, xDimension)
		{
		}

		public Iata25Barcode(string value, float x, float y, float height, float xDimension, bool showText) :
			base(value, x, y, height, xDimension, showText)
		{
		}

		public Iata25Barcode(string value, float x, float y, float height, float xDimension, PdfFont font, float fontSize) :
			base(value, x, y, height, xDimension, true, font, fontSize)
		{
		}

		public override float GetSymbolWidth()
		{
			return Encode(Value).Length * XDimension;
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			BitArray code;
			float width;
			string text;
			// Data errors from the encoder become InvalidBarcodeValueException and anything else
			// BarcodeException, before anything reaches the page.
			try
			{
				code = Encode(Value);
				width = code.Length * XDimension;
				text = Value;
			}
			catch (BarcodeDataException e)
			{
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch (Exception e)
			{
				throw new BarcodeException(e.Message);
			}
			DrawBarsAndText(writer, code, width, text);
		}

		/// <summary>
		/// Wide (true) and narrow bars of each digit.
		/// </summary>
		private static readonly string[] DigitPatterns = {
			"NNWWN", "WNNNW", "NWNNW", "WWNNN", "NNWNW", "WNWNN", "NWWNN", "NNNWW", "WNNWN", "NWNWN" };

		/// <summary>
		/// The bar pattern, false marking a bar module, as the library's encoders.
		/// </summary>
		internal static BitArray Encode(string value)
		{
			System.Collections.Generic.List<bool> modules = new System.Collections.Generic.List<bool>();
			// Start: narrow bar, narrow space, narrow bar, narrow space.
			modules.AddRange(new bool[] { false, true, false, true });
			foreach (char c in value)
			{
				if (c < '0' || c > '9')
				{
					throw new BarcodeDataException("Invalid IATA 2 of 5 character, allows only digits.");
				}
				foreach (char bar in DigitPatterns[c - '0'])
				{
					for (int i = bar == 'W' ? 3 : 1; i > 0; i--)
					{
						modules.Add(false);
					}
					modules.Add(true);
				}
			}
			// Stop: wide bar, narrow space, narrow bar.
			modules.AddRange(new bool[] { false, false, false, true, false });
			return new BitArray(modules.ToArray());
		}
	}
}
