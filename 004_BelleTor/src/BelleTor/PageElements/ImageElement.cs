/*
 * Describes a rectangle with an optional border and fill, placed at X and Y with a height held by
 * the base class and a width held here, and writes it to a page as PDF path operators. Every
 * public constructor funnels into the eight-argument one, which clamps non-positive border widths
 * to zero, and the properties adjust the same fields afterwards. At draw time DrawRotated reads
 * the current fields to choose stroke, fill, both or nothing, picks a plain or rounded path by
 * corner radius, and wraps the output in marked content when the document carries a tag.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements;

internal class ImageElement : PageElementBase, ISizedElement, IPositionedElement
{
    private float width;

    private float borderWidth;

    private float cornerRadius;

    private Color2 fillColor;

    private Color2 borderColor;

    private DashPattern borderStyle;

    /// <summary>
    /// Null means no fill, so elements built without a fill color paint only their border.
    /// </summary>
    private static Color2 DefaultFillColor = null;

    private static Color2 DefaultBorderColor = GrayColor.Black;

    private static DashPattern DefaultBorderStyle = DashPattern.Solid;

    private const float DefaultBorderWidth = 1f;

    public ImageElement(float x, float y, float width, float height)
        : this(x, y, width, height, DefaultBorderColor, DefaultFillColor, 1f, DefaultBorderStyle)
    {
    }

    public ImageElement(float x, float y, float width, float height, Color2 borderColor)
        : this(x, y, width, height, borderColor, DefaultFillColor, 1f, DefaultBorderStyle)
    {
    }

    public ImageElement(float x, float y, float width, float height, float borderWidth)
        : this(x, y, width, height, DefaultBorderColor, DefaultFillColor, borderWidth, DefaultBorderStyle)
    {
    }

    public ImageElement(float x, float y, float width, float height, float borderWidth, Color2 fillColor)
        : this(x, y, width, height, DefaultBorderColor, fillColor, borderWidth, DefaultBorderStyle)
    {
    }

    public ImageElement(float x, float y, float width, float height, Color2 borderColor, float borderWidth)
        : this(x, y, width, height, borderColor, DefaultFillColor, borderWidth, DefaultBorderStyle)
    {
    }

    public ImageElement(float x, float y, float width, float height, float borderWidth, DashPattern borderStyle)
        : this(x, y, width, height, DefaultBorderColor, DefaultFillColor, borderWidth, borderStyle)
    {
    }

    public ImageElement(float x, float y, float width, float height, Color2 borderColor, float borderWidth, DashPattern borderStyle)
        : this(x, y, width, height, borderColor, DefaultFillColor, borderWidth, borderStyle)
    {
    }

    public ImageElement(float x, float y, float width, float height, Color2 borderColor, Color2 fillColor, float borderWidth)
        : this(x, y, width, height, borderColor, fillColor, borderWidth, DefaultBorderStyle)
    {
    }

    public ImageElement(float x, float y, float width, float height, Color2 borderColor, Color2 fillColor)
        : this(x, y, width, height, borderColor, fillColor, 1f, DefaultBorderStyle)
    {
    }

    public ImageElement(float x, float y, float width, float height, Color2 borderColor, Color2 fillColor, float borderWidth, DashPattern borderStyle)
        : base(x, y, height)
    {
        this.width = width;
        this.fillColor = fillColor;
        this.borderColor = borderColor;
        // Zero or negative widths are stored as 0, which DrawRotated treats as no border; for
        // example -2 becomes 0.
        if (borderWidth <= 0f)
        {
            this.borderWidth = 0f;
        }
        else
        {
            this.borderWidth = borderWidth;
        }
        this.borderStyle = borderStyle;
        this.SetFullLicenseLevel();
    }

    /// <summary>
    /// Copies the styling fields from original but takes a new y and height, keeping its X and
    /// Angle; cornerRadius is not copied, so the copy starts with radius 0 and draws square
    /// corners.
    /// </summary>
    internal ImageElement(ImageElement original, Units.Length2 y, Units.Length2 height)
        : base(original.X, y, height, original.Angle)
    {
        this.width = original.width;
        this.fillColor = original.fillColor;
        this.borderColor = original.borderColor;
        this.borderWidth = original.borderWidth;
        this.borderWidth = original.borderWidth;
        this.borderStyle = original.borderStyle;
        this.SetFullLicenseLevel();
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

    /// <summary>
    /// A radius of zero or less selects the plain rectangle path in DrawRotated; there is no clamp,
    /// so a radius above half the width or height is used as given.
    /// </summary>
    public float CornerRadius
    {
        get
        {
            return this.cornerRadius;
        }
        set
        {
            this.cornerRadius = value;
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
            // Same clamp as the constructor, so the stored border width is never negative.
            if (value <= 0f)
            {
                this.borderWidth = 0f;
            }
            else
            {
                this.borderWidth = value;
            }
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

    /// <summary>
    /// Setting null turns the fill off for later draws.
    /// </summary>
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

    public float Width
    {
        get
        {
            return this.width;
        }
        set
        {
            this.width = value;
        }
    }

    protected override void DrawRotated(ContentWriter writer)
    {
        writer.SetGraphicsMode();
        // Only tagged documents get a structure element; it is created once, on first draw, as a
        // Figure and reused on later draws.
        if (writer.Document.Tag != null)
        {
            if (base.Tag == null)
            {
                base.Tag = new StructureElement(StructureTagType.Figure, true);
                ((StructureElement)base.Tag).Order = base.TagOrder;
            }
            base.Tag.BeginMarkedContent(writer, this);
        }
        bool draw = true;
        bool fill;
        bool stroke;
        // Four cases by border width and fill color: width 1 with a fill color sets both stroke
        // and fill state, width 0 with a null fill sets nothing and skips drawing.
        if (this.borderWidth > 0f && this.fillColor != null)
        {
            writer.SetLineWidth(this.borderWidth);
            writer.SetStrokeColor(this.borderColor);
            writer.SetLineStyle(this.borderStyle);
            writer.SetLineCap(LineCapStyle.Butt);
            writer.SetFillColor(this.fillColor);
            stroke = true;
            fill = true;
        }
        else if (this.borderWidth > 0f)
        {
            writer.SetLineWidth(this.borderWidth);
            writer.SetStrokeColor(this.borderColor);
            writer.SetLineStyle(this.borderStyle);
            writer.SetLineCap(LineCapStyle.Butt);
            stroke = true;
            fill = false;
        }
        else if (this.fillColor != null)
        {
            writer.SetFillColor(this.fillColor);
            fill = true;
            stroke = false;
        }
        else
        {
            stroke = false;
            fill = false;
            draw = false;
        }
        // This runs after the branches, so a filled shape with style None is painted fill only,
        // and one without fill is not drawn.
        if (this.borderStyle == DashPattern.None)
        {
            stroke = false;
            draw = fill;
        }
        if (draw)
        {
            // Plain rectangle via the re operator at X, Y with size width by Height; then B fills
            // and strokes, f only fills, S only strokes.
            if (this.cornerRadius <= 0f)
            {
                writer.Write_re(this.X, this.Y, this.width, this.Height);
                if (fill)
                {
                    if (stroke)
                    {
                        writer.Write_B();
                    }
                    else
                    {
                        writer.Write_f();
                    }
                }
                else
                {
                    writer.Write_S();
                }
            }
            else
            {
                // The rounded path starts on the Y edge at X + width - radius and runs through the
                // X + width side, the Y + Height edge and the X side back to the start, each
                // corner a cubic curve whose control points sit inset by a fixed fraction of the
                // radius. Example: X 0, Y 0, width 100, height 50, radius 10 starts at (90, 0) and
                // ends the first curve at (100, 10).
                writer.Write_m_(this.X + this.width - this.cornerRadius, this.Y);
                writer.Write_c(this.X + this.width - this.cornerRadius * 0.447715f, this.Y, this.X + this.width, this.Y + this.cornerRadius * 0.447715f, this.X + this.width, this.Y + this.cornerRadius);
                writer.Write_l_(this.X + this.width, this.Y + this.Height - this.cornerRadius);
                writer.Write_c(this.X + this.width, this.Y + this.Height - this.cornerRadius * 0.447715f, this.X + this.width - this.cornerRadius * 0.447715f, this.Y + this.Height, this.X + this.width - this.cornerRadius, this.Y + this.Height);
                writer.Write_l_(this.X + this.cornerRadius, this.Y + this.Height);
                writer.Write_c(this.X + this.cornerRadius * 0.447715f, this.Y + this.Height, this.X, this.Y + this.Height - this.cornerRadius * 0.447715f, this.X, this.Y + this.Height - this.cornerRadius);
                writer.Write_l_(this.X, this.Y + this.cornerRadius);
                writer.Write_c(this.X, this.Y + this.cornerRadius * 0.447715f, this.X + this.cornerRadius * 0.447715f, this.Y, this.X + this.cornerRadius, this.Y);
                // The lowercase b and s variants close the path before painting, so the last curve
                // joins the start point; f fills, which closes the area implicitly.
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
        }
        // Ends the marked content begun above; the same document tag check keeps begin and end
        // paired.
        if (writer.Document.Tag != null)
        {
            Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
        }
    }

    /// <summary>
    /// Fixed code identifying this element kind to the base class.
    /// </summary>
    internal override byte PageElementType => 49;
}
