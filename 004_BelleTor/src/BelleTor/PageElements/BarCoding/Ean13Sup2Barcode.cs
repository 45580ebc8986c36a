using System;
using Barcodes;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// Represents an EAN-13 barcode element with a two-digit supplement.
	/// </summary>
	internal class Ean13Sup2Barcode : Ean13Barcode
	{
        /// <summary>
        /// Held separately from Value. The single-string constructors take the last two characters
        /// as the supplement, so a value shorter than two characters makes Substring throw.
        /// </summary>
        private string _supplementalValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="Ean13Sup2Barcode"/> 
		/// class for a specified barcode value with supplement,
		/// where the last two characters of <paramref name="value"/> represent the supplement, 
		/// at the given location.
		/// </summary>
		/// <param name="value">The numeric barcode value.</param>
		/// <param name="x">The x coordinate of the barcode in points.</param>
		/// <param name="y">The y coordinate of the barcode in points.</param>
        public Ean13Sup2Barcode(string value, float x, float y) : this(value, x, y, 1)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Ean13Sup2Barcode"/> 
		/// class for a specified barcode value with supplement,
		/// where the last two characters of <paramref name="value"/> represent the supplement, 
		/// at the given location with given scale.
		/// </summary>
		/// <param name="value">The numeric barcode value.</param>
		/// <param name="x">The x coordinate of the barcode in points.</param>
		/// <param name="y">The y coordinate of the barcode in points.</param>
		/// <param name="scale">The scale of the barcode.</param>
		public Ean13Sup2Barcode(string value, float x, float y, float scale) :
            this(value.Substring(0, value.Length - 2), value.Substring(value.Length - 2), x, y, scale)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Ean13Sup2Barcode"/> 
		/// class for a specified barcode value at the given location with supplement specified by <paramref name="supplementalValue"/>.
		/// </summary>
		/// <param name="value">The numeric barcode value.</param>
		/// <param name="supplementalValue">The supplement barcode value.</param>
		/// <param name="x">The x coordinate of the barcode in points.</param>
		/// <param name="y">The y coordinate of the barcode in points.</param>
        public Ean13Sup2Barcode(string value, string supplementalValue, float x, float y) : this(value, supplementalValue, x, y, 1)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Ean13Sup2Barcode"/> 
		/// class for a specified barcode value at the given location with supplement specified by <paramref name="supplementalValue"/> with given scale.
		/// </summary>
		/// <param name="value">The numeric barcode value.</param>
		/// <param name="supplementalValue">The supplement barcode value.</param>
		/// <param name="x">The x coordinate of the barcode in points.</param>
		/// <param name="y">The y coordinate of the barcode in points.</param>
		/// <param name="scale">The scale of the barcode.</param>
        public Ean13Sup2Barcode(string value, string supplementalValue, float x, float y, float scale) : base(value, x, y, scale)
		{
			_supplementalValue = supplementalValue;
		}

        /// <summary>
        /// Gets or sets the supplemental value of the barcode
        /// </summary>
        public string SupplementalValue
        {
            get
            {
                return _supplementalValue;
            }
            set
            {
                _supplementalValue = value;
            }
        }

        /// <summary>
		/// Calculates the width in points of the barcode <see cref="BarCodeElement.Value"/>.
        /// </summary>
        /// <returns>The width of the barcode in points.</returns>
        public override float GetSymbolWidth()
        {
			// Uses the fixed supplement column count, so the width does not depend on the
			// supplement's content.
			return XDimension * Ean13Encoder.Sup2SymbolColumnCount;
        }

        /// <summary>
        /// Draws the barcode on the content area of the page.
        /// </summary>
        /// <param name="writer">The <see cref="ContentWriter"/> of the current document.</param>
        protected override void DrawBarCode(ContentWriter writer)
        {
            // Setting IsEndTag stops the base class from closing the tag, so the supplement stays
            // inside the same tag until it is closed below.
            if (writer.Document.Tag != null)
            {
                this.IsEndTag = true;
            }
            // A null supplement throws here, before the base bars or tag are written.
            char[] supMessage = _supplementalValue.ToCharArray();

            base.DrawBarCode(writer);
            try {
                // The supplement starts 113 modules right of X. With XDimension 1 that is X + 113,
                // 10 points past the end of the main bars at X + 103.
                DrawSupplementGuardBars(writer, supMessage, X + XDimension * 113, 0);
            }
            catch (BarcodeDataException e) {
                throw new InvalidBarcodeValueException(e.Message);
            }
            catch (Exception e) {
                throw new BarcodeException(e.Message);
            }
            // The supplement digits start 120 modules right of X, 7 modules past the start of the
            // supplement bars.
            DrawTwoDigitText(writer, supMessage, X + XDimension * 120, 0);

            if (writer.Document.Tag != null)
            {
                writer.SetGraphicsMode();
                Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
            }
        }
	}
}
