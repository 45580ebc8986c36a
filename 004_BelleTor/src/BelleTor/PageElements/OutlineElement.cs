/*
 * Positioned element that adds no visible content: each Draw adds a bookmark (outline entry) to
 * the document, pointing at this element's position on the current page, either at the top level
 * or under a parent outline. The entry takes the element's text, color and style. Y is kept as a
 * Length2, and Top and Bottom both return it, so the element has no height.
 */
using Units;
using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace BelleTor.PageElements
{
	internal class OutlineElement : DocumentElement, IPositionedElement
    {

        private Outline parentOutline = null;
        private string text;
        private float x;
        private Length2 y;
        private FontStyle2 style;
        private RgbColor color;

        public OutlineElement(string text, float x, float y) : this(text, x, y, null)
        {
        }

        public OutlineElement(string text, float x, float y, Outline parentOutline)
        {
            this.text = text;
            this.x = x;
            this.y = Length2.FromSingle(y);
            this.parentOutline = parentOutline;
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public float X
        {
            get { return x; }
            set { x = value; }
        }

        public float Y
        {
            get { return (float)Length2.ToDouble(this.y); }
            set { this.y = Length2.FromSingle(value); }
        }

        public FontStyle2 Style
        {
            get { return style; }
            set { style = value; }
        }

        public Outline ParentOutline
        {
            get { return parentOutline; }
            set { parentOutline = value; }
        }

        public RgbColor Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// X is translated and reduced by the page's left margin; Y is translated and then measured
        /// from the page edge bottom less the body top.
        /// </summary>
        public override void Draw(ContentWriter writer)
        {
            writer.SetRelativeToState(RelativeTo, IgnoreMargins);

            float translatedX = writer.Dimensions.TranslateX(this.x);

            float xOffset = (float)writer.Page.Dimensions.LeftMargin;

            translatedX = translatedX - xOffset;

            float pageHeight = writer.Page.Dimensions.Edge.Bottom;

            float translatedY = (float)Length2.ToDouble(y);

            translatedY = writer.Dimensions.TranslateY(translatedY);

            float body_top = writer.Page.Dimensions.Body.Top;

            // For example, edge bottom 792, translated Y 100 and body top 36 give a destination Y
            // of 656.
            float translatedY_fix = pageHeight - translatedY - body_top;

            Outline outline = null;

            // With no parent outline the entry goes into the document's top-level outlines,
            // otherwise into the parent's child outlines.
            if (this.parentOutline == null)
            {
                outline = writer.Document.Outlines.Add(this.text, new OutlineDestination(writer.PageNumber, translatedX, translatedY_fix));
            }
            else
            {
                outline = this.parentOutline.ChildOutlines.Add(this.text, new OutlineDestination(writer.PageNumber, translatedX, translatedY_fix));
            }

            outline.Color = Color;
            outline.Style = Style;
        }

        internal override Length2 Top
        {
            get { return y; }
        }

        internal override Length2 Bottom
        {
            get { return y; }
        }

	}
}
