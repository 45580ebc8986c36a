/*
 * Draws a circle or axis-aligned ellipse around a center point as a closed path of four Bézier
 * arcs. The path is filled, stroked, both or neither, depending on fill color, border width and
 * border style. The overloaded constructors all pass through the eight-argument one: where only
 * one radius is given it is used for both axes, and the static defaults fill the rest. Draw wraps
 * the painting in marked content when the document is tagged, and the layout members report the
 * vertical extent and move the element to a new offset.
 */
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
    internal class CircleElement : PageElement
    {
        private float centerX;
        private float centerY;
        private float radiusX;
        private float radiusY;
        private float borderWidth;
        private Color2 fillColor;
        private Color2 borderColor;
        private DashPattern borderStyle;
        /// <summary>
        /// A null fill color means no fill, so by default only the outline is painted, as a black
        /// solid border of width 1.
        /// </summary>
        private static Color2 DefaultFillColor = null;
        private static Color2 DefaultBorderColor = GrayColor.Black;
        private static DashPattern DefaultBorderStyle = DashPattern.Solid;
        /// <summary>
        /// Fraction of the radius at which each arc's control points sit, which makes each quarter
        /// curve lie very close to a true quarter ellipse.
        /// </summary>
        private const float BezierCircleFactor = 0.5522848f;
        private const float DefaultBorderWidth = 1f;

        public CircleElement(float x, float y, float radius) : this(x, y, radius, radius, DefaultBorderColor, DefaultFillColor, DefaultBorderWidth, DefaultBorderStyle) { }
        public CircleElement(float x, float y, float radiusX, float radiusY) : this(x, y, radiusX, radiusY, DefaultBorderColor, DefaultFillColor, DefaultBorderWidth, DefaultBorderStyle) { }
        public CircleElement(float x, float y, float radius, Color2 borderColor) : this(x, y, radius, radius, borderColor, DefaultFillColor, DefaultBorderWidth, DefaultBorderStyle) { }
        public CircleElement(float x, float y, float radius, float borderWidth, DashPattern borderStyle) : this(x, y, radius, radius, DefaultBorderColor, DefaultFillColor, borderWidth, borderStyle) { }
        public CircleElement(float x, float y, float radius, Color2 borderColor, float borderWidth, DashPattern borderStyle) : this(x, y, radius, radius, borderColor, DefaultFillColor, borderWidth, borderStyle) { }
        public CircleElement(float x, float y, float radius, Color2 borderColor, Color2 fillColor) : this(x, y, radius, radius, borderColor, fillColor, DefaultBorderWidth, DefaultBorderStyle) { }
        public CircleElement(float x, float y, float radius, Color2 borderColor, Color2 fillColor, float borderWidth) : this(x, y, radius, radius, borderColor, fillColor, borderWidth, DefaultBorderStyle) { }
        public CircleElement(float x, float y, float radius, Color2 borderColor, Color2 fillColor, float borderWidth, DashPattern borderStyle) : this(x, y, radius, radius, borderColor, fillColor, borderWidth, borderStyle) { }
        public CircleElement(float x, float y, float radiusX, float radiusY, Color2 borderColor, Color2 fillColor, float borderWidth, DashPattern borderStyle)
        {
            this.centerX = x;
            this.centerY = y;
            this.radiusX = radiusX;
            this.radiusY = radiusY;
            this.fillColor = fillColor;
            this.borderColor = borderColor;
            // Zero or negative widths are stored as 0, which Draw treats as no border; the
            // BorderWidth setter keeps the same rule.
            if (borderWidth <= 0f)
            {
                borderWidth = 0f;
            }
            this.borderWidth = borderWidth;
            this.borderStyle = borderStyle;
        }
        public DashPattern BorderStyle
        {
            get
            {
                return this.borderStyle;
            }
            set
            {
                this.borderStyle = value;
            }
        }
        public float BorderWidth
        {
            get
            {
                return this.borderWidth;
            }
            set
            {
                if (value <= 0f)
                {
                    this.borderWidth = 0f;
                    return;
                }
                this.borderWidth = value;
            }
        }
        public Color2 BorderColor
        {
            get
            {
                return this.borderColor;
            }
            set
            {
                this.borderColor = value;
            }
        }
        public Color2 FillColor
        {
            get
            {
                return this.fillColor;
            }
            set
            {
                this.fillColor = value;
            }
        }
        public float X
        {
            get
            {
                return this.centerX;
            }
            set
            {
                this.centerX = value;
            }
        }
        public float Y
        {
            get
            {
                return this.centerY;
            }
            set
            {
                this.centerY = value;
            }
        }
        public float RadiusX
        {
            get
            {
                return this.radiusX;
            }
            set
            {
                this.radiusX = value;
            }
        }
        public float RadiusY
        {
            get
            {
                return this.radiusY;
            }
            set
            {
                this.radiusY = value;
            }
        }
        public override void Draw(Core.BelleTor.IO.ContentWriter writer)
        {
            base.Draw(writer);
            writer.SetGraphicsMode();
            // In a tagged document the element gets a Figure structure element the first time it
            // is drawn and reuses it on later draws. Its content is bracketed by begin and end
            // marked-content calls, which must stay paired.
            if (writer.Document.Tag != null)
            {
                if (this.Tag == null)
                {
                    this.Tag = new StructureElement(StructureTagType.Figure, true);
                    ((StructureElement)this.Tag).Order = this.TagOrder;
                }
                this.Tag.BeginMarkedContent(writer, this);
            }
            bool draw = true;
            bool fill;
            bool stroke;
            // Only the settings for the paint used are written. The stroke width, color and dash
            // pattern are written when the border width is positive, and the fill color when a
            // fill color is set; with neither, draw becomes false.
            if (this.borderWidth > 0f && this.fillColor != null)
            {
                writer.SetLineWidth(this.borderWidth);
                writer.SetStrokeColor(this.borderColor);
                writer.SetLineStyle(this.borderStyle);
                writer.SetFillColor(this.fillColor);
                fill = (stroke = true);
            }
            else if (this.borderWidth > 0f)
            {
                writer.SetLineWidth(this.borderWidth);
                writer.SetStrokeColor(this.borderColor);
                writer.SetLineStyle(this.borderStyle);
                stroke = true;
                fill = false;
            }
            else if (this.fillColor != null)
            {
                writer.SetFillColor(this.fillColor);
                stroke = false;
                fill = true;
            }
            else
            {
                stroke = (fill = (draw = false));
            }
            // A None border style turns stroking off after the settings above have been chosen,
            // even when the width is positive. Without a fill, nothing is drawn then.
            if (this.borderStyle == DashPattern.None)
            {
                stroke = false;
                draw = fill;
            }
            if (draw)
            {
                // The path starts at the center x and the y of Top. Each Write_c takes two control
                // points and an end point, reaching the right, bottom, left and starting points in
                // turn. Example: center (100, 100) and radius 50 give a first arc from (100, 50)
                // with controls (127.6, 50) and (150, 72.4) to (150, 100).
                writer.Write_m_(this.centerX, this.centerY - this.radiusY);
                writer.Write_c(this.centerX + this.radiusX * BezierCircleFactor, this.centerY - this.radiusY, this.centerX + this.radiusX, this.centerY - this.radiusY * BezierCircleFactor, this.centerX + this.radiusX, this.centerY);
                writer.Write_c(this.centerX + this.radiusX, this.centerY + this.radiusY * BezierCircleFactor, this.centerX + this.radiusX * BezierCircleFactor, this.centerY + this.radiusY, this.centerX, this.centerY + this.radiusY);
                writer.Write_c(this.centerX - this.radiusX * BezierCircleFactor, this.centerY + this.radiusY, this.centerX - this.radiusX, this.centerY + this.radiusY * BezierCircleFactor, this.centerX - this.radiusX, this.centerY);
                writer.Write_c(this.centerX - this.radiusX, this.centerY - this.radiusY * BezierCircleFactor, this.centerX - this.radiusX * BezierCircleFactor, this.centerY - this.radiusY, this.centerX, this.centerY - this.radiusY);
                // Fill with stroke ends the path with Write_b_, fill only with Write_f, and stroke
                // only with Write_s_.
                if (fill)
                {
                    if (stroke)
                    {
                        writer.Write_b_();
                    }
                    else
                    {
                        writer.Write_f();
                    }
                }
                else
                {
                    writer.Write_s_();
                }
            }
            if (writer.Document.Tag != null)
            {
                Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
            }
        }
        /// <summary>
        /// Top is at the smaller y, center minus the vertical radius, and Bottom at center plus it.
        /// </summary>
        internal override Units.Length2 Top
        {
            get
            {
                return new Units.Length2(this.centerY - this.radiusY);
            }
        }
        internal override Units.Length2 Bottom
        {
            get
            {
                return new Units.Length2(this.centerY + this.radiusY);
            }
        }
        internal override byte PageElementType
        {
            get
            {
                return 56;
            }
        }
        /// <summary>
        /// Ignores available and always returns the full height, twice the vertical radius.
        /// </summary>
        internal override float GetRemainingHeight(float available)
        {
            return this.radiusY * 2f;
        }
        /// <summary>
        /// Moves the circle so its top lies at offset and its left edge at x 0. With a vertical
        /// radius of 10 and offset 50, the center y becomes 60 and Top 50, while the center x
        /// becomes radiusX.
        /// </summary>
        internal override void SetRemainingHeight(float offset)
        {
            this.Y = offset + this.radiusY;
            this.X = this.radiusX;
        }
    }
}
