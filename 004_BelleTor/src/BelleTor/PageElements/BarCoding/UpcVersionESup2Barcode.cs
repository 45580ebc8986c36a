/*
 * Draws UPC-E with a two-digit supplement. The base class draws the main symbol, then supplement
 * guard bars are added 70 modules from X and the two digits 77 modules from X. When the document
 * is tagged, IsEndTag is set so the base draw leaves marked content open and this class closes it
 * after the supplement.
 */
using System;
using Core.BelleTor.IO;
using Barcodes;


namespace BelleTor.PageElements.BarCoding
{
	internal class UpcVersionESup2Barcode : UpcVersionEBarcode
	{
		#region Fields
		private string sup2 = null;
		#endregion

		#region Constructors
		
		public UpcVersionESup2Barcode(string value, float x, float y):this(value, x, y, 1)
		{
		}

		/// <summary>
		/// Takes the last two characters as the supplement and the rest as the UPC-E value; a value
		/// shorter than two characters makes Substring throw.
		/// </summary>
		public UpcVersionESup2Barcode(string value, float x, float y, float scale):this(value.Substring(0, value.Length -2), value.Substring(value.Length -2), x, y, scale)
		{
		}

		public UpcVersionESup2Barcode(string value, string supplementalValue, float x, float y):this(value, supplementalValue, x, y, 1)
		{
		}

		public UpcVersionESup2Barcode(string value, string supplementalValue, float x, float y, float scale):base(value, x, y, scale)
		{
			this.sup2 = supplementalValue;
		}

		#endregion

		#region Properties

		public string SupplementalValue
		{
			get{return sup2;}
			set{sup2 = value;}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Width includes the supplement, using the encoder's column count for the two-digit
		/// version.
		/// </summary>
		public override float GetSymbolWidth()
		{
			return XDimension * UpcEEncoder.Sup2SymbolColumnCount;
		}

		#endregion		
		#region PageElement methods and properties

		protected override void DrawBarCode(ContentWriter writer)
		{
			try
			{
				if(writer.Document.Tag != null)
				{
					IsEndTag = true;
				}

				// This line runs before the base draw, so a null supplement fails before anything
				// is drawn, and the catch below rethrows it as BarcodeException.
				char[] ch = sup2.ToCharArray();
				
				base.DrawBarCode(writer);
				DrawSupplementGuardBars(writer, ch, X + XDimension * 70, 0);
				DrawTwoDigitText(writer, ch, X + XDimension * 77, 0);

				if(writer.Document.Tag != null)
				{
					writer.SetGraphicsMode();
					Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
				}
			}
			catch(BarcodeDataException e)
			{
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch(Exception e)
			{
				throw new BarcodeException(e.Message);
			}
		}

		#endregion
	} // End of UpcVersionESup2Barcode

} // End of Namespace
