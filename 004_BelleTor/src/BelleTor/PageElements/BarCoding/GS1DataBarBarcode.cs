/*
 * Draws a single-row GS1 DataBar symbol of the chosen type, optionally followed by its text
 * wrapped and aligned to the symbol width. The DataBar encoder is built from Value, the type and
 * the linkage flag, both to measure the width and to draw, and its failures are mapped to the
 * barcode exception types. Drawing reserves room for the text inside Height and draws the bar
 * stripe first, then writes each text line. When the document has a Tag, everything is wrapped in
 * marked content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BarcodeExceptions;

namespace BelleTor.PageElements.BarCoding
{
	internal class GS1DataBarBarcode : LinearBarcodeBase
	{
		private GS1DataBarType _GS1Type;
		private bool _Linkage;

		/// <summary>
		/// The public constructors fill in defaults (XDimension 1.5, text shown, Helvetica at 12)
		/// and forward to the private constructor.
		/// </summary>
		public GS1DataBarBarcode(string value, float x, float y, float height, GS1DataBarType gs1type) : this(
			value, x, y, height, 1.5f, true, PdfFont.Helvetica, 12.0f, gs1type){}

		public GS1DataBarBarcode(string value, float x, float y, float height, GS1DataBarType gs1type,
			bool showText) : this(
			value, x, y, height, 1.5f, showText, PdfFont.Helvetica, 12.0f, gs1type){}

		public GS1DataBarBarcode(string value, float x, float y, float height, GS1DataBarType gs1type,
			PdfFont font, float fontSize) : this(
			value, x, y, height, 1.5f, true, font, fontSize, gs1type){}

		public GS1DataBarBarcode(string value, float x, float y, float height, GS1DataBarType gs1type,
			float xDimension) : this(
			value, x, y, height, xDimension, true, PdfFont.Helvetica, 12.0f, gs1type){}

		public GS1DataBarBarcode(string value, float x, float y, float height, GS1DataBarType gs1type,
			float xDimension, bool showText) : this(
			value, x, y, height, xDimension, showText, PdfFont.Helvetica, 12.0f, gs1type){}

		public GS1DataBarBarcode(string value, float x, float y, float height, GS1DataBarType gs1type,
			float xDimension, PdfFont font, float fontSize) : this(
			value, x, y, height, xDimension, true, font, fontSize, gs1type){}

		private GS1DataBarBarcode(string value, float x, float y, float height, float xDimension,
			bool showText, PdfFont font, float fontSize, GS1DataBarType gs1type) : base(
			value, x, y, height, xDimension, showText, font, fontSize)
		{
			_GS1Type = gs1type;
		}

		public override float GetSymbolWidth()
		{
			// Builds a full encoder just to count columns, so measuring fails with the same mapped
			// exceptions as drawing; e.g. 100 columns at XDimension 1.5 give a width of 150.
			try
			{
				Barcodes.DataBarEncoder encoder =
					new Barcodes.DataBarEncoder(Value, (int)_GS1Type, _Linkage, 0, false);
				return ((int)encoder.GetColumnCount() * XDimension);
			}
			catch (Barcodes.BarcodeDataException ex)
			{
				throw new InvalidBarcodeValueException(ex.Message);
			}
			catch (Barcodes.BarcodeException ex)
			{
				throw new InvalidBarcodeSizeException(ex.Message);
			}
			catch (Barcodes.EciFormatException ex)
			{
				throw new InvalidBarcodeDataFormatException(ex.Message);
			}
			catch (Exception de)
			{
				throw new BarcodeException(de.Message);
			}
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			writer.SetGraphicsMode();

			if (writer.Document.Tag != null)
			{
				MarkAsBarcode(writer);
			}

			writer.SetFillColor(Color);

			Barcodes.DataBarEncoder encoder = null;
			BitArray bars = null;
			try
			{
				encoder = new Barcodes.DataBarEncoder(Value, (int)_GS1Type, _Linkage, 0, false);
				// Only the first row the encoder returns is drawn.
				bars = encoder.GetRows()[0];
			}
			catch (Barcodes.BarcodeDataException ex)
			{
				throw new InvalidBarcodeValueException(ex.Message);
			}
			catch (Barcodes.BarcodeException ex)
			{
				throw new InvalidBarcodeSizeException(ex.Message);
			}
			catch (Barcodes.EciFormatException ex)
			{
				throw new InvalidBarcodeDataFormatException(ex.Message);
			}
			catch (Exception de)
			{
				throw new BarcodeException(de.Message);
			}

			float symbolWidth = bars.Length * XDimension;
			float barHeight = Height;
			List<string> textLines = new List<string>();
			float lineHeight = 0;
			if (ShowText)
			{
				// The text height is taken out of Height so that bars and text together fit in it;
				// GetTextLinesHeight also returns the wrapped lines and the height of one line.
				barHeight = Height - GetTextLinesHeight(encoder.Value, symbolWidth,
					out textLines, out lineHeight);
			}

			float yPosition = Y;
			int pixelWidth = bars.Length * PixelsPerXDimension;
			int pixelHeight = 1;
			byte[] bitmapByteArray =
				BarCodeElement.GetPixelData(
				bars, PixelsPerXDimension, 1,
				bars.Length, pixelHeight);
			// yPosition advances by barHeight for the stripe, then by a baseline offset, then by
			// one lineHeight per line, so the text lines follow the bars in order.
			yPosition += barHeight;
			writer.DrawImageStripe(X, yPosition, symbolWidth, barHeight,
				pixelWidth, pixelHeight, bitmapByteArray);

			if (ShowText)
			{
				writer.SetTextMode();
				writer.SetTextDefaults();
				writer.SetFont(Font, FontSize);
				writer.SetFillColor(TextColor);
				yPosition += Font.GetBaseLine(FontSize, Font.GetDefaultLeading(FontSize));
				foreach (string textLine in textLines)
				{
					// Center offsets the line by half the spare width and Right by all of it: with
					// symbolWidth 150 and a text width of 50, the line starts at X+50 or X+100;
					// text wider than the symbol starts left of X.
					HorizontalAlignment alignment = TextAlign;
					if (alignment == HorizontalAlignment.Left)
					{
						writer.Write_Tm(X, yPosition);
					}
					else if (alignment == HorizontalAlignment.Center)
					{
						writer.Write_Tm(X + (symbolWidth - Font.GetTextWidth(textLine, FontSize)) / 2, yPosition);
					}
					else
					{
						writer.Write_Tm(X + symbolWidth - Font.GetTextWidth(textLine, FontSize), yPosition);
					}
					writer.ShowText(textLine.ToCharArray(), false);
					yPosition += lineHeight;
				}
			}

			// Unlike EAN-8, IsEndTag is not checked here, so the marked content is closed whenever
			// a Tag is present.
			if (writer.Document.Tag != null)
			{	
				writer.SetGraphicsMode();
				PdfDocumentHelper.EndMarkedContent(writer);
			}
		}
	}
}
