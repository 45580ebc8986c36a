using App.Pdf.Writing;

namespace Core.BelleTor.IO
{
    internal partial class ContentCanvas
    {
        /// <summary>
        /// Draws a 1-bit image mask in the current fill colour, scaled to width by height points
        /// with its lower left corner at the page position (x, y), placed like the element being
        /// drawn (SetRelativeToState); y is measured down like an element's Y. A 0 sample is painted.
        /// </summary>
        public void DrawImageStripe(float x, float y, float width, float height, int pixelWidth, int pixelHeight, byte[] pixels)
        {
            Write_q_();
            Write_cm(width, 0f, 0f, height, dimensions.GetPdfX(x, relativeTo, ignoreMargins), dimensions.GetPdfY(y, relativeTo, ignoreMargins));
            WriteRaw("BI /W " + pixelWidth + " /H " + pixelHeight + " /IM true /BPC 1 ID ");
            BufferChunk chunk = buffer.ReserveSpace(pixels.Length);
            for (int i = 0; i < pixels.Length; i++)
            {
                chunk.Data[chunk.Position++] = pixels[i];
            }
            WriteRaw("\nEI\n");
            Write_Q();
        }

        /// <summary>
        /// Shows a whole line of barcode text.
        /// </summary>
        public void ShowText(char[] text, bool rightToLeft)
        {
            ShowText(text, 0, text.Length, rightToLeft);
        }

        /// <summary>
        /// Resets the text state that earlier text may have changed: character and word spacing,
        /// horizontal scaling and rise.
        /// </summary>
        public void SetTextDefaults()
        {
            SetCharacterSpacing(0f);
            SetWordSpacing(0f);
            SetHorizontalScaling(100f);
            SetTextRise(0f);
        }
    }
}
