/*
 * Draws UPC-E with a five-digit supplement. The base class draws the main symbol, then center
 * guard bars are added 70 modules from X and the five digits 82 modules from X. When the document
 * is tagged, IsEndTag is set so the base draw leaves marked content open and this class closes it
 * after the supplement.
 */
using System;
using Core.BelleTor.IO;
using Barcodes;

namespace BelleTor.PageElements.BarCoding
{
	internal class UpcVersionESup5Barcode : UpcVersionEBarcode
	{
		#region Fields
		private string sup5 = null;
		#endregion

		#region Constructors
		
		public UpcVersionESup5Barcode(string value, float x, float y):this(value, x, y, 1)
		{
		}

		/// <summary>
		/// Takes the last five characters as the supplement and the rest as the UPC-E value; a
		/// value shorter than five characters makes Substring throw.
		/// </summary>
		public UpcVersionESup5Barcode(string value, float x, float y, float scale):this(value.Substring(0, value.Length -5), value.Substring(value.Length -5), x, y, scale)
		{
		}

		public UpcVersionESup5Barcode(string value, string supplementalValue, float x, float y):this(value, supplementalValue, x, y, 1)
		{
		}

		public UpcVersionESup5Barcode(string value, string supplementalValue, float x, float y, float scale):base(value, x, y, scale)
		{
			this.sup5 = supplementalValue;
		}

		#endregion

		#region Properties

		public string SupplementalValue
		{
			get{return sup5;}
			set{sup5 = value;}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Width includes the supplement, using the encoder's column count for the five-digit
		/// version.
		/// </summary>
		public override float GetSymbolWidth()
		{
			return XDimension * UpcEEncoder.Sup5SymbolColumnCount;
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
				char[] ch = sup5.ToCharArray();
				
				base.DrawBarCode(writer);
				DrawCenterGuardBars(writer, ch, X + XDimension * 70, 0);
				DrawFiveDigitText(writer, ch, X + XDimension * 82, 0);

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
	} // End of UpcVersionESup5Barcode

} // End of Namespace
