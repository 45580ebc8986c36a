using Graphics.BelleTor;
using System.Collections;
using Barcodes;
using Core.BelleTor.IO;
using Core.BelleTor.Text;

namespace BelleTor.PageElements.BarCoding
{
    /// <summary>
    /// Represents a base class for the EAN/UPC barcode elements. Defines common 
    /// members for these barcode elements.
    /// </summary>
    internal abstract class UpcABarCodeBase : BarCodeElement
    {
        /// <summary>
        /// Default height is 72 points and module width is 1 point. The scale multiplies both, so a
        /// scale of 0.5 gives 36 and 0.5.
        /// </summary>
        private bool showText = true;

        protected UpcABarCodeBase(string value, float x, float y) : base(value, x, y, 72, 1)
        {
        }

        /// <summary>
        /// Whether the line of text above the bars (the "ISBN …" line of the book and serial
        /// numbers) is drawn; the digits under the bars always are.
        /// </summary>
        public bool ShowText
        {
            get { return showText; }
            set { showText = value; }
        }

        protected UpcABarCodeBase(string value, float x, float y, float scale) : base(value, x, y, 72*scale, 1*scale)
        {
        }

        /// <summary>
        /// Sets the scale of the barcode.
        /// </summary>
        /// <param name="scale">The barcode scale</param>
        public void SetScale(float scale)
        {
            // Keep in step with the scaled constructor so a rescaled barcode matches one created
            // at that scale.
            Height = 72 * scale;
            XDimension = 1 * scale;
        }

        internal float ScaledFontSize()
        {
            // The font size is 12 modules, so a scale of 2 gives 24-point digits.
            return XDimension * 12;
        }

        internal float TextBaselineY()
        {
            return Y + Height;
        }

        internal float DigitBaselineY()
        {
            return Y + XDimension * 12 * 0.64f;
        }

        internal float LongBarTopY()
        {
            // Offsets are fractions of the scaled font size. At scale 1 with Height 72, long bars
            // top out at 72 - 8.64 = 63.36 and short bars at 72 - 4.32 = 67.68.
            return Height - (XDimension * 12 * 0.72f);
        }

        internal float ShortBarTopY()
        {
            return Height - XDimension * 12 * 0.36f;
        }

        internal float GuardBarTopY()
        {
            // One further 0.72 em below the long bars, which is 54.72 at scale 1.
            return LongBarTopY() - (XDimension * 12 * 0.72f);
        }

        internal float GuardBarBaseY()
        {
            return Y + (XDimension * 12 * 0.72f);
        }

        /// <summary>
        /// Draws the symbol TopLineHeight() below Y with the given line of text above it, keeping
        /// the barcode's marked content open over both unless a subclass closes it itself.
        /// </summary>
        internal void DrawBelowTopLine(ContentWriter writer, string text, System.Action drawSymbol)
        {
            bool endTag = IsEndTag;
            IsEndTag = true;
            float top = Y;
            Y = top + TopLineHeight();
            try
            {
                drawSymbol();
            }
            finally
            {
                Y = top;
            }
            // The symbol's digits leave a text object open; it is closed before the next one opens.
            writer.SetGraphicsMode();
            if (showText)
            {
                writer.SetTextMode();
                writer.SetFont(PdfFont.Helvetica, TopLineHeight() * 0.75f);
                writer.Write_Tm(X + XDimension * 11, top + TopLineHeight() * 0.75f);
                writer.ShowText(text.ToCharArray(), 0, text.Length, false);
                writer.SetGraphicsMode();
            }
            IsEndTag = endTag;
            if (writer.Document.Tag != null && !endTag)
            {
                Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
            }
        }

        /// <summary>
        /// Height of a line of text above the bars: the digits' font size (12 modules).
        /// </summary>
        internal float TopLineHeight()
        {
            return ScaledFontSize();
        }

        /// <summary>
        /// The digits of a number written with hyphens, spaces or a prefix.
        /// </summary>
        internal static string DigitsOf(string value)
        {
            System.Text.StringBuilder digits = new System.Text.StringBuilder();
            foreach (char c in value)
            {
                if (char.IsDigit(c))
                {
                    digits.Append(c);
                }
            }
            return digits.ToString();
        }

        internal void DrawCenterGuardBars(ContentWriter writer, char[] message, float refX, float w)
        {
            writer.SetGraphicsMode();
            float x = refX;
            // The offset w raises the base and shortens the bars by the same amount, so the top
            // edge stays fixed.
            float y = GuardBarBaseY() + w;
            float height = this.GuardBarTopY() - w;

            CenterGuardPattern pattern = new CenterGuardPattern();
            BitArray code = pattern.Encode(message);
            // The stripe is 47 modules wide regardless of the pattern's bit count.
            int imageWidthInPixels = 47 * PixelsPerXDimension;
            int imageHeightInPixels = 1;
            byte[] pixels = BarCodeElement.GetPixelData(code, PixelsPerXDimension, 1, code.Length,
                imageHeightInPixels);
            writer.DrawImageStripe(x, y + height, 47 * XDimension, height,
                imageWidthInPixels, 1, pixels);
        }

        internal void DrawSupplementGuardBars(ContentWriter writer, char[] message, float refX, float w)
        {
            writer.SetGraphicsMode();

            float x = refX;
            float y = GuardBarBaseY() + w;
            float height = this.GuardBarTopY() - w;

            SupplementGuardPattern pattern = new SupplementGuardPattern();
            BitArray code = pattern.Encode(message);
            // The supplement stripe is 20 modules wide.
            int imageWidthInPixels = 20 * PixelsPerXDimension;
            int imageHeightInPixels = 1;
            byte[] pixels = BarCodeElement.GetPixelData(code, PixelsPerXDimension, 1, code.Length,
                imageHeightInPixels);
            writer.DrawImageStripe(x, y + height, 20 * XDimension, height,
                imageWidthInPixels, 1, pixels);
        }

        internal void DrawFiveDigitText(ContentWriter writer, char[] message, float refX, float refY)
        {
            writer.SetTextMode();
            writer.SetFont(PdfFont.CourierBold, ScaledFontSize());
            writer.Write_Tm(refX, DigitBaselineY() + refY);
            // Writes exactly five characters, so the message must hold at least five.
            writer.ShowText(message, 0, 5, false);
        }

        internal void DrawTwoDigitText(ContentWriter writer, char[] message, float refX, float refY)
        {
            writer.SetTextMode();
            writer.SetFont(PdfFont.CourierBold, ScaledFontSize());
            writer.Write_Tm(refX, DigitBaselineY() + refY);
            writer.ShowText(message, 0, 2, false);
        }

        internal void DrawTextObject(ContentWriter writer, TextLayout2 textBlock, float refX, float refY)
        {
            writer.SetTextMode();
            textBlock.InsertText();
            textBlock.Draw(writer, refX, refY, TextAlignment.Left, Color, false, false);
        }
    }
}
