/*
 * Draws a UPC-E symbol the same way as the UPC-A element, using UpcEEncoder and 51-module stripes
 * offset 8 modules from X. The left-masked copy is drawn at the short-bar height and the
 * right-masked copy at the long-bar height, then 8 characters are printed below. Marked content
 * opened by MarkAsBarcode is closed here unless a supplement subclass has set IsEndTag to close it
 * after its own part.
 */
using Graphics.BelleTor;
using System;
using System.Collections;
using Core.BelleTor.IO;
using Barcodes;

namespace BelleTor.PageElements.BarCoding
{
	internal class UpcVersionEBarcode : UpcABarCodeBase
	{
		#region Constructors
		
		public UpcVersionEBarcode(string value, float x, float y):base(value, x, y)
		{
		}

		public UpcVersionEBarcode(string value, float x, float y, float scale):base(value, x, y, scale)
		{
		}

		#endregion

		#region Methods

		public override float GetSymbolWidth()
		{
			return XDimension * UpcEEncoder.SymbolColumnCount;
		}

		#endregion
				
		#region PageElement methods and properties

		protected override void DrawBarCode(ContentWriter writer)
		{
			writer.SetGraphicsMode();
			
			if(writer.Document.Tag != null)
			{
				MarkAsBarcode(writer);
			}

			writer.SetFillColor(Color);
			writer.SetTextDefaults();
			
			float fontSize = ScaledFontSize();
			float tickHeight = LongBarTopY();
			float smallTickHeight = ShortBarTopY();

			// The encoder is created outside the try, so exceptions from its constructor reach the
			// caller in their original type, while those from building or masking the pattern are
			// rethrown as this library's types.
			UpcEEncoder upcEanCode = new UpcEEncoder(Value);

			try
			{
				BitArray encodedData = upcEanCode.BuildBarPattern();
				BitArray encodedLeftData = upcEanCode.MaskLeftHalf(encodedData);
				
				// The bitmap is 51 modules times PixelsPerXDimension pixels wide and one pixel
				// tall, stretched to 51 × XDimension.
				int symbolWidth = 51*PixelsPerXDimension;
				int symbolHeight = 1;
				byte[] imgdata = BarCodeElement.GetPixelData(encodedLeftData, PixelsPerXDimension, 1, encodedLeftData.Length, symbolHeight);
				
				writer.DrawImageStripe(this.X+XDimension*8,
					this.Y+smallTickHeight,
					51 * XDimension,
					smallTickHeight,
					symbolWidth, 
					symbolHeight,
					imgdata);

				BitArray encodedRightData = upcEanCode.MaskRightHalf(encodedData);
				imgdata = BarCodeElement.GetPixelData(encodedRightData, PixelsPerXDimension, 1, encodedRightData.Length, symbolHeight);

				writer.DrawImageStripe(this.X+XDimension*8,
					this.Y+tickHeight,
					51 * XDimension,
					tickHeight,
					symbolWidth, 
					symbolHeight,
					imgdata);
			}
			catch(BarcodeDataException e)
			{
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch(Exception e)
			{
				throw new BarcodeException(e.Message);
			}

			DrawBarCodeData(writer, upcEanCode.ValueWithCheckDigit, fontSize);

			if(writer.Document.Tag != null && !IsEndTag)
			{
				writer.SetGraphicsMode();
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
			}
		}

		/// <summary>
		/// Prints the 8 characters in three groups: the first digit at X in a 0.75-size font,
		/// digits 1–6 after 11 modules at full size, and the last digit after 50 more at 0.75 size.
		/// With an XDimension of 1 they start at X, X+11 and X+61.
		/// </summary>
		private void DrawBarCodeData(ContentWriter writer, char[] valueWithCheckdigit, float fontSize)
		{
			writer.SetTextMode();

			float y = TextBaselineY();

			float x = this.X;

			writer.SetFont(PdfFont.CourierBold, fontSize*0.75f);
			writer.Write_Tm( x, y );
			writer.ShowText( valueWithCheckdigit, 0, 1, false );
			x += XDimension * 11;

			writer.SetFont(PdfFont.CourierBold, fontSize);

			writer.Write_Tm( x , y );
			writer.ShowText( valueWithCheckdigit, 1, 6, false );
			x += XDimension * 50;
			
			writer.SetFont(PdfFont.CourierBold, fontSize*0.75f);
			writer.Write_Tm( x, y );
			writer.ShowText( valueWithCheckdigit, 7, 1, false );
		}
		
		#endregion

	} // End of UpcVersionEBarcode
} // End of Namespace
