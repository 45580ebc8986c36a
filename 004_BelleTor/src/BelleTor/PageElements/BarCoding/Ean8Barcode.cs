/*
 * Draws an EAN-8 symbol. The encoder turns Value into one bit line, which is split into a guard
 * pattern and a non-guard pattern. These are drawn as two image stripes at different heights,
 * followed by the encoder's ValueWithCheckDigit as text. When the document has a Tag, the output
 * is wrapped in marked content, which is left open if IsEndTag is set so a subclass can add its
 * supplement before closing it.
 */
using Graphics.BelleTor;
using System;
using System.Text;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.BarCoding
{
	internal class Ean8Barcode : UpcABarCodeBase
	{
		public Ean8Barcode(string value, float x, float y)
			: base(value, x, y)
		{
		}

		public Ean8Barcode(string value, float x, float y, float scale)
			: base(value, x, y, scale)
		{
		}

		public override float GetSymbolWidth()
		{
			return (XDimension * Barcodes.Ean8Encoder.SymbolColumnCount);
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			writer.SetGraphicsMode();

			if (writer.Document.Tag != null)
			{
				MarkAsBarcode(writer);
			}

			writer.SetFillColor(Color);
			writer.SetTextDefaults();
			
			float fontSizeText = ScaledFontSize();
			float heightAscender = LongBarTopY();
			float heightDecender = ShortBarTopY();
			Barcodes.Ean8Encoder oCode;
			try
			{
				oCode = new Barcodes.Ean8Encoder(Value);
				System.Collections.BitArray line =
					oCode.EncodeBars();
				System.Collections.BitArray result =
					oCode.KeepGuardBars(line);

				// Both stripes are 67 modules wide: with PixelsPerXDimension 3 the bitmap is 201
				// pixels across, and it is drawn 67*XDimension wide.
				int width = 67*PixelsPerXDimension;
				int points = 1;
				byte[] bitmapByteArray =
					BarCodeElement.GetPixelData(
					result, PixelsPerXDimension, 1,
					result.Length, points);
			
					writer.DrawImageStripe(X, Y + heightDecender,
						67*XDimension, heightDecender,
						width, 1, bitmapByteArray);

				// Taken from the same encoded line as the guard pattern, so both stripes line up
				// bar for bar.
				System.Collections.BitArray ascender =
					oCode.KeepNonGuardBars(line);
				bitmapByteArray =
					BarCodeElement.GetPixelData(
					ascender ,
					PixelsPerXDimension, 1,
					ascender.Length, points);					
				writer.DrawImageStripe(X, Y + heightAscender,
					67*XDimension, heightAscender,
					width, 1, bitmapByteArray);
			}
			catch (Barcodes.BarcodeDataException ex)
			{
				throw new InvalidBarcodeValueException(ex.Message);
			}
			catch (Exception de)
			{
				throw new BarcodeException(de.Message);
			}

			// oCode is assigned here because every catch rethrows, so the text is written only
			// after a successful encode.
			WriteTopText(writer, oCode.ValueWithCheckDigit, fontSizeText);

			if (writer.Document.Tag != null && !IsEndTag)
			{	
				writer.SetGraphicsMode();
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
			}
		}

		private void WriteTopText(ContentWriter writer, char[] topText, float fontSize)
		{
	
			float y = TextBaselineY();
			// move to the first group
			float xText = X + (XDimension*3);
		
			writer.SetTextMode();
			writer.SetFont(PdfFont.CourierBold, fontSize);										
			writer.Write_Tm(xText, y);
			writer.ShowText(topText, 0, 4, false);			
			// move to the second group and print
			xText += (XDimension*32);
			writer.Write_Tm(xText, y);
			writer.ShowText(topText, 4, 4, false);
		}
	}
}
