/*
 * Rectangle element with a text block laid over the same bounds; Draw paints the rectangle first
 * and the text on top, and the layout methods shrink the box to fit the text and move box and text
 * together.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace BelleTor.PageElements
{
	internal class LabeledTextElement : RectangleElement
    {
        private TextBlockElement text;

        internal LabeledTextElement(string text, float x, float y, float width, float height, PdfObject action) : base(x, y, width, height, action)
        {
            this.text = new TextBlockElement(text, x, y, width, height);
        }

        public TextBlockElement Label => text;

        public override void Draw(ContentWriter writer)
        {
            base.Draw(writer);
            text.Draw(writer);
        }

        /// <summary>
        /// Resets the text to the full width, then narrows both to the smaller of that and the
        /// measured text width; for example, width 200 and text measuring 120 give 120. The text's
        /// height for that width becomes this element's height.
        /// </summary>
        internal override float GetRemainingHeight(float bottom)
        {
            text.Width = Width;
            float width = System.Math.Min(Width, text.Font.GetTextWidth(text.Text, text.FontSize));
            text.Width = width;
            Width = width;
            text.Height = text.GetRemainingHeight(bottom);
            Height = text.Height;
            return Height;
        }

        /// <summary>
        /// Places box and text at x = 0 with the given value as Y, anchored top-left and within
        /// margins.
        /// </summary>
        internal override void SetRemainingHeight(float x)
        {
            Y = x;
            text.Y = x;
            X = 0;
            text.X = 0;
            RelativeTo = RelativeAnchor.TopLeft;
            IgnoreMargins = false;
        }

    }
}
