/*
 * Draws UPC-A with a two-digit supplement. The base class draws the main symbol, then supplement
 * guard bars are added 113 modules from X and the two digits 120 modules from X. When the document
 * is tagged, IsEndTag is set so the base draw leaves marked content open and this class closes it
 * after the supplement.
 */
using System;
using Core.BelleTor.IO;
using Barcodes;

namespace BelleTor.PageElements.BarCoding
{
	internal class UpcVersionASup2Barcode : UpcVersionABarcode
	{
		#region Fields
		private string sup2 = null;
		#endregion

		#region Constructors
		
		public UpcVersionASup2Barcode(string value, float x, float y):this(value, x, y, 1)
		{
		}

		/// <summary>
		/// Takes the last two characters as the supplement; for example, "01234567890512" gives
		/// "012345678905" and "12". A value shorter than two characters makes Substring throw.
		/// </summary>
		public UpcVersionASup2Barcode(string value, float x, float y, float scale):this(value.Substring(0, value.Length -2), value.Substring(value.Length -2), x, y, scale)
		{
		}

		public UpcVersionASup2Barcode(string value, string supplementalValue, float x, float y):this(value, supplementalValue, x, y, 1)
		{
		}

		public UpcVersionASup2Barcode(string value, string supplementalValue, float x, float y, float scale):base(value, x, y, scale)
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
			return XDimension * UpcABarcode.Sup2SymbolColumnCount;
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
				DrawSupplementGuardBars(writer, ch, X + XDimension * 113, 0);
				DrawTwoDigitText(writer, ch, X + XDimension * 120, 0);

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
	} // end of UpcVersionASup2Barcode
} // end of Namespace
