using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace BelleTor.PageElements
{

    /// <summary>
    /// This element is used to add a straight line to a document.
    /// </summary>
    internal class LineElement : PageElement
    {
        /// <summary>
        /// Y values are kept as Length2 while X values stay float. Y1 and Y2 convert through double
        /// on every read and write; TPointY1 and TPointY2 give the raw values.
        /// </summary>
        private float x1;
        private Length2 y1;
        private float x2;
        private Length2 y2;

        private float width;
        private Color2 color;

        private DashPattern lineStyle;
        private LineCapStyle lineCap;

        /// <summary>
        /// Defaults for the shorter constructors: width 1 point, black, solid.
        /// </summary>
        private static Color2 DefaultStrokeColor = GrayColor.Black;
        private const float DefaultWidth = 1f;
        private static DashPattern DefaultLineStyle = DashPattern.Solid;
        #region constructors

        /// <summary>
        /// Initializes a new instance of the LineElement class.
        /// </summary>
        /// <param name="x1">X coordinate of the start of the line, in points.</param>
        /// <param name="y1">Y coordinate of the start of the line, in points. The Y coordinate is relative to the top of the page.</param>
        /// <param name="x2">X coordinate of the end of the line, in points.</param>
        /// <param name="y2">Y coordinate of the end of the line, in points. The Y coordinate is relative to the top of the page.</param>
        public LineElement(float x1,
            float y1,
            float x2,
            float y2) : this(x1,
            y1,
            x2,
            y2,
            LineElement.DefaultWidth,
            LineElement.DefaultStrokeColor,
            LineElement.DefaultLineStyle)
        {
        }

        /// <summary>
        /// Initializes a new instance of the LineElement class.
        /// </summary>
        /// <param name="x1">X coordinate of the start of the line, in points.</param>
        /// <param name="y1">Y coordinate of the start of the line, in points. The Y coordinate is relative to the top of the page.</param>
        /// <param name="x2">X coordinate of the end of the line, in points.</param>
        /// <param name="y2">Y coordinate of the end of the line, in points. The Y coordinate is relative to the top of the page.</param>
        /// <param name="width">Width of the line, in points.</param>
        public LineElement(float x1,
            float y1,
            float x2,
            float y2,
            float width) : this(x1,
            y1,
            x2,
            y2,
            width,
            LineElement.DefaultStrokeColor,
            LineElement.DefaultLineStyle)
        {
        }

        /// <summary>
        /// Initializes a new instance of the LineElement class.
        /// </summary>
        /// <param name="x1">X coordinate of the start of the line, in points.</param>
        /// <param name="y1">Y coordinate of the start of the line, in points. The Y coordinate is relative to the top of the page.</param>
        /// <param name="x2">X coordinate of the end of the line, in points.</param>
        /// <param name="y2">Y coordinate of the end of the line, in points. The Y coordinate is relative to the top of the page.</param>
        /// <param name="color">Color of the line.</param>
        public LineElement(float x1,
            float y1,
            float x2,
            float y2,
            Color2 color) : this(x1,
            y1,
            x2,
            y2,
            LineElement.DefaultWidth,
            color,
            LineElement.DefaultLineStyle)
        {
        }

        /// <summary>
        /// Initializes a new instance of the LineElement class.
        /// </summary>
        /// <param name="x1">X coordinate of the start of the line, in points.</param>
        /// <param name="y1">Y coordinate of the start of the line, in points. The Y coordinate is relative to the top of the page.</param>
        /// <param name="x2">X coordinate of the end of the line, in points.</param>
        /// <param name="y2">Y coordinate of the end of the line, in points. The Y coordinate is relative to the top of the page.</param>
        /// <param name="width">Width of the line, in points.</param>
        /// <param name="color">Color of the line.</param>
        public LineElement(float x1,
            float y1,
            float x2,
            float y2,
            float width,
            Color2 color) : this(x1,
            y1,
            x2,
            y2,
            width,
            color,
            LineElement.DefaultLineStyle)
        {
        }

        /// <summary>
        /// Initializes a new instance of the LineElement class.
        /// </summary>
        /// <param name="x1">X coordinate of the start of the line, in points.</param>
        /// <param name="y1">Y coordinate of the start of the line, in points. The Y coordinate is relative to the top of the page.</param>
        /// <param name="x2">X coordinate of the end of the line, in points.</param>
        /// <param name="y2">Y coordinate of the end of the line, in points. The Y coordinate is relative to the top of the page.</param>
        /// <param name="width">Width of the line, in points.</param>
        /// <param name="color">Color of the line.</param>
        /// <param name="style">Style of the line.</param>
        public LineElement(float x1,
            float y1,
            float x2,
            float y2,
            float width,
            Color2 color,
            DashPattern style)
        {
            this.x1 = x1;
            this.y1 = Length2.FromSingle(y1);
            this.x2 = x2;
            this.y2 = Length2.FromSingle(y2);
            // A zero or negative width is rejected here and in the Width setter.
            if (width <= 0.0f)
            {
                throw new ColorException("Line width must be set to a value greater than zero.");
            }
            this.width = width;
            this.color = color;
            this.lineStyle = style;
            // The cap is always Butt at construction; only the Cap setter changes it.
            this.lineCap = LineCapStyle.Butt;
            State();
        }

        /// <summary>
        /// Copy with new vertical ends. The X ends, width, colour, style and cap come from the
        /// original; the Y values are used as given, with no float conversion.
        /// </summary>
        internal LineElement(LineElement original,
            Length2 y1,
            Length2 y2)
        {
            this.x1 = original.x1;
            this.y1 = y1;
            this.x2 = original.x2;
            this.y2 = y2;
            this.width = original.width;
            this.color = original.color;
            this.lineStyle = original.lineStyle;
            this.lineCap = original.lineCap;
            State();
        }

        /// <summary>
        /// Copies every field, including the cap, which the public constructors always reset to
        /// Butt.
        /// </summary>
        internal LineElement(LineElement original)
        {
            this.x1 = original.x1;
            this.y1 = original.y1;
            this.x2 = original.x2;
            this.y2 = original.y2;
            this.width = original.width;
            this.color = original.color;
            this.lineStyle = original.lineStyle;
            this.lineCap = original.lineCap;
            State();
        }
        #endregion
 
        #region properties
        /// <summary>
        /// Gets or sets the line style.
        /// </summary>
        public DashPattern Style
        {
            get
            {
                return lineStyle;
            }
            set
            {
                lineStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the line cap.
        /// </summary>
        public LineCapStyle Cap
        {
            get
            {
                return lineCap;
            }
            set
            {
                lineCap = value;
            }
        }

        /// <summary>
        /// Gets or sets the Width of the line in points.
        /// </summary>
        public float Width
        {
            get
            {
                return width;
            }
            set
            {
                if (value <= 0.0f)
                {
                    throw new ColorException("Line width must be set to a value greater than zero.");
                }
                width = value;
            }
        }

        /// <summary>
        /// Gets or sets color of the line.
        /// </summary>
        public Color2 Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        /// <summary>
        /// Gets or sets the x coordinate of the start of the line, in points.
        /// </summary>
        public float X1
        {
            get
            {
                return x1;
            }
            set
            {
                x1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the y coordinate of the start of the line, in points. The Y coordinate is relative to the top of the page.
        /// </summary>
        public float Y1
        {
            get
            {
                // The float cast can drop precision held in Length2. Repeated get and set, as in
                // SetRemainingHeight, passes through it each time.
                return (float)Length2.ToDouble(y1);
            }
            set
            {
                y1 = Length2.FromSingle(value);
            }
        }

        /// <summary>
        /// Gets or sets the x coordinate of the end of the line, in points.
        /// </summary>
        public float X2
        {
            get
            {
                return x2;
            }
            set
            {
                x2 = value;
            }
        }

        /// <summary>
        /// Gets or sets the y coordinate of the end of the line, in points. The Y coordinate is relative to the top of the page.
        /// </summary>
        public float Y2
        {
            get
            {
                return (float)Length2.ToDouble(y2);
            }
            set
            {
                y2 = Length2.FromSingle(value);
            }
        }

        /// <summary>
        /// Raw Length2 access with no float round-trip, for layout code that works in Length2.
        /// </summary>
        internal Length2 TPointY1
        {
            get
            {
                return y1;
            }
            set
            {
                y1 = value;
            }
        }

        internal Length2 TPointY2
        {
            get
            {
                return y2;
            }
            set
            {
                y2 = value;
            }
        }

        #endregion
        /// <summary>
        /// Every constructor ends here: the line carries the full license level.
        /// </summary>
        private void State()
        {
            SetFullLicenseLevel();
        }

        #region draw methods
        public override void Draw(ContentWriter writer)
        {
            // The placement state is set first, ahead of base.Draw and the path operators.
            writer.SetRelativeToState(RelativeTo, IgnoreMargins);
            base.Draw(writer);
            writer.SetGraphicsMode();
            // In a tagged document the line is tagged as a Figure. A tag created here is stored on
            // the element and reused on later draws.
            if (writer.Document.Tag != null)
            {
                if (Tag == null)
                {
                    Tag = new StructureElement(StructureTagType.Figure, true);
                    ((StructureElement)Tag).Order = TagOrder;
                }
                Tag.BeginMarkedContent(writer, this);
            }

            // The stroke state is written even when the style is None, though no path follows.
            writer.SetLineWidth(width);
            writer.SetStrokeColor(color);
            writer.SetLineStyle(lineStyle);
            writer.SetLineCap(lineCap);

            // DashPattern.None writes no path, so nothing is stroked, but tagging still happens.
            if (lineStyle != DashPattern.None)
            {
                // Move to the start, line to the end, then stroke.
                writer.Write_m_(this.x1, (float)Length2.ToDouble(this.y1));
                writer.Write_l_(this.x2, (float)Length2.ToDouble(this.y2));
                writer.Write_S();
            }

            // Runs only when the document is tagged, matching the tagging step above.
            if (writer.Document.Tag != null)
            {
                PdfDocumentHelper.EndMarkedContent(writer);
            }
        }
        #endregion

        #region layout

        internal override Length2 Top
        {
            get
            {
                // Y grows down the page, so the smaller y is the top. Equal values return y2.
                if (Length2.LessThan(y1, y2))
                {
                    return y1;
                }
                else
                {
                    return y2;
                }
            }
        }

        internal override Length2 Bottom
        {
            get
            {
                // The larger y is the bottom; equal values return y2.
                if (Length2.GreaterThan(y1, y2))
                {
                    return y1;
                }
                else
                {
                    return y2;
                }
            }
        }

        internal override byte PageElementType
        {
            get { return 54; }
        }

        /// <summary>
        /// For an element to be positioned "after" a line, this value must be considered.
        /// This is the larger of the two y coordinates of the line.
        /// </summary>
        internal override float GetRemainingHeight(float newWidth)
        {
            // Example: Y1 100 and Y2 40 give 100, so an element placed after the line clears both
            // ends.
            if (Y2 > Y1)
            {
                return Y2;
            }
            else
            {
                return Y1;
            }   
        }

        internal override void SetRemainingHeight(float offsetY)
        {
            // Both ends move by the same offset, so the line keeps its slope and length.
            Y1 += offsetY;
            Y2 += offsetY;
        }

        #endregion
    }
}
