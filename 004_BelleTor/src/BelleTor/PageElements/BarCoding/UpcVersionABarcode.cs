/*
 * Draws a UPC-A symbol. DrawBarCode encodes Value with UpcABarcode and builds one bar pattern,
 * then draws it twice as 95-module stripes offset 8 modules from X: the left-masked copy at the
 * short-bar height and the right-masked copy at the long-bar height. The digits with the check
 * digit are then printed below in Courier Bold. Sizes come from the base helpers ScaledFontSize,
 * LongBarTopY, ShortBarTopY and TextBaselineY. Marked content opened by MarkAsBarcode is closed
 * here unless IsEndTag is set; the supplement subclasses set it so they can close the tag after
 * their own part.
 */
using Graphics.BelleTor;
using System;
using System.Collections;
using Core.BelleTor.IO;
using Barcodes;

namespace BelleTor.PageElements.BarCoding
{
	internal class UpcVersionABarcode : UpcABarCodeBase
	{	
		#region Constructors
		
		public UpcVersionABarcode(string value, float x, float y):base(value, x, y)
		{
		}

		public UpcVersionABarcode(string value, float x, float y, float scale):base(value, x, y, scale)
		{
		}

		#endregion

		#region Methods

		public override float GetSymbolWidth()
		{
			return XDimension * UpcABarcode.SymbolColumnCount;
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

			UpcABarcode upcEanCode;

			try
			{
				upcEanCode = new UpcABarcode(Value);
				BitArray encodedData = upcEanCode.BuildBarPattern();
				BitArray encodedLeftData = upcEanCode.MaskLeftHalf(encodedData);
				
				// The bitmap is 95 modules times PixelsPerXDimension pixels wide and one pixel
				// tall, stretched to 95 × XDimension.
				int symbolWidth = 95*PixelsPerXDimension;
				int symbolHeight = 1;
				byte[] imgdata = BarCodeElement.GetPixelData(encodedLeftData, PixelsPerXDimension, 1, encodedLeftData.Length, symbolHeight);
				
				writer.DrawImageStripe(this.X+XDimension*8,
					this.Y+smallTickHeight,
					95 * XDimension,
					smallTickHeight,
					symbolWidth, 
					symbolHeight,
					imgdata);

				BitArray encodedRightData = upcEanCode.MaskRightHalf(encodedData);
				imgdata = BarCodeElement.GetPixelData(encodedRightData, PixelsPerXDimension, 1, encodedRightData.Length, symbolHeight);

				writer.DrawImageStripe(this.X+XDimension*8,
					this.Y+tickHeight,
					95 * XDimension,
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

			// upcEanCode is assigned in the try and every catch rethrows, so it is always set
			// here.
			DrawBarCodeData(writer, upcEanCode.ValueWithCheckDigit, fontSize);

			if(writer.Document.Tag != null && !IsEndTag)
			{
				writer.SetGraphicsMode();
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
			}
		}

		/// <summary>
		/// Prints the 12 characters in four groups: the first digit at X in a 0.75-size font,
		/// digits 1–5 after 18 modules, digits 6–10 after 39 more, and the last digit after 48 more
		/// at 0.75 size. With an XDimension of 1 they start at X, X+18, X+57 and X+105.
		/// </summary>
		private void DrawBarCodeData(ContentWriter writer, char[] valueWithCheckdigit, float fontSize)
		{
			writer.SetTextMode();

			float y = TextBaselineY();

			float x = this.X;

			writer.SetFont(PdfFont.CourierBold, fontSize*0.75f);
			writer.Write_Tm(x, y );
			writer.ShowText(valueWithCheckdigit, 0, 1, false );
			x += XDimension * 18;

			writer.SetFont(PdfFont.CourierBold, fontSize);

			writer.Write_Tm(x, y );
			writer.ShowText(valueWithCheckdigit, 1, 5, false );
			x += XDimension * 39;
			
			writer.Write_Tm(x, y );
			writer.ShowText(valueWithCheckdigit, 6, 5, false );
			x += XDimension * 48;
			
			writer.SetFont(PdfFont.CourierBold, fontSize*0.75f);
			writer.Write_Tm(x, y );
			writer.ShowText(valueWithCheckdigit, 11, 1, false );

		}
		#endregion
	} // end of UpcVersionABarcode
} // end of Namespace
