/*
 * Draws an EAN-13 symbol sized by the scale kept in UpcABarCodeBase, where one module is
 * XDimension points and the digit font is 12 modules. The bars are split into guard bars and the
 * rest and drawn as two image stripes of different heights, shifted right by 8 modules to leave
 * room for the leading digit. The value with its check digit is then written as one smaller
 * leading digit and two groups of six. Ean13Sup5Barcode reuses this drawing and sets IsEndTag so
 * that it can add its supplement and close the marked content itself.
 */
using Graphics.BelleTor;
using System;
using System.Collections;
using Barcodes;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.BarCoding
{
    /// <summary>
    /// Represents an EAN-13 barcode element.
    /// </summary>
    internal class Ean13Barcode : UpcABarCodeBase
    {
        public Ean13Barcode(string value, float x, float y) : base(value, x, y)
        {
        }

        public Ean13Barcode(string value, float x, float y, float scale) : base(value, x, y, scale)
        {
        }

        /// <summary>
        /// Calculates the width in points of the barcode <see cref="BarCodeElement.Value"/>.
        /// </summary>
        /// <returns>The width of the barcode in points.</returns>
        public override float GetSymbolWidth()
        {
            // The width is a fixed column count times the module width, so it does not depend on
            // Value.
            return XDimension * Ean13Encoder.SymbolColumnCount;
        }

        /// <summary>
        /// Draws the barcode on the content area of the page.
        /// </summary>
        /// <param name="writer">The <see cref="ContentWriter"/> of the current document.</param>
        protected override void DrawBarCode(ContentWriter writer)
        {
            writer.SetGraphicsMode();
            if (writer.Document.Tag != null)
            {
                MarkAsBarcode(writer);
            }
            writer.SetFillColor(Color);
            writer.SetTextDefaults();
            float emSize = ScaledFontSize();
            float longBarTopY = LongBarTopY();
            float shortBarTopY = ShortBarTopY();
            Ean13Encoder encoder;
            try {
                encoder = new Ean13Encoder(Value);
                BitArray bars = encoder.EncodeBars();
                BitArray guardBars = encoder.KeepGuardBars(bars);

                int imageWidthInPixels = 95 * PixelsPerXDimension;
                int imageHeightInPixels = 1;
                byte[] pixels;

                pixels = BarCodeElement.GetPixelData(guardBars, PixelsPerXDimension, 1, guardBars.Length, imageHeightInPixels);
                // Guard bars get the taller stripe. At scale 1 (Height 72, XDimension 1),
                // ShortBarTopY is 72 − 4.32 = 67.68 while LongBarTopY is 72 − 8.64 = 63.36, so
                // guard bars are 4.32 points taller.
                writer.DrawImageStripe(X + (XDimension * 8), Y + shortBarTopY, 
                    95 * XDimension, shortBarTopY, imageWidthInPixels, 1, pixels);

                BitArray otherBars = encoder.KeepNonGuardBars(bars);
                pixels = BarCodeElement.GetPixelData(otherBars, PixelsPerXDimension, 1, otherBars.Length, imageHeightInPixels);
                writer.DrawImageStripe(X + (XDimension * 8), Y + longBarTopY, 
                    95 * XDimension, longBarTopY, imageWidthInPixels, 1, pixels);
            }
            catch (BarcodeDataException e) {
                throw new InvalidBarcodeValueException(e.Message);
            }
            catch (Exception e) {
                throw new BarcodeException(e.Message);
            }
            // The digits come from the encoder's ValueWithCheckDigit rather than from Value.
            DrawText(writer, encoder.ValueWithCheckDigit, emSize);

            // When a subclass has set IsEndTag, the marked content stays open so the subclass can
            // draw more and close it.
            if (writer.Document.Tag != null && !IsEndTag)
            {
                writer.SetGraphicsMode();
                Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
            }
        }

        private void DrawText(ContentWriter writer, char[] message, float emSize)
        {
            writer.SetTextMode();
            float baseY = TextBaselineY();
            float x = X;
            // The leading digit is written at X in 0.75 of the font size. The two six-digit groups
            // start 11 and 57 modules right of X at full size, which is 12 points at scale 1.
            writer.SetFont(PdfFont.CourierBold, emSize * 0.75f);
            writer.Write_Tm(x, baseY);
            writer.ShowText(message, 0, 1, false);

            x += (XDimension * 11);
            
            writer.SetFont(PdfFont.CourierBold, emSize);
            writer.Write_Tm(x, baseY);
            writer.ShowText(message, 1, 6, false);

            x += (XDimension * 46);

            writer.Write_Tm(x, baseY);
            writer.ShowText(message, 7, 6, false);
        }
    }
}
