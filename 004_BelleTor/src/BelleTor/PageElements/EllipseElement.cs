/*
 * Builds an ellipse path from four cubic Bézier quarter-arcs around the centre of its box, then
 * paints it with a fill, a stroke or both, depending on which of them are set. Nothing is written
 * when there is neither a visible border nor a fill colour.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// An ellipse filling the box at (X, Y) of the given width and height (page-element kind 55),
	/// turned about X, Y by the angle; drawn like CircleElement, as four cubic curves with the
	/// border and fill it is given.
	/// </summary>
	internal class EllipseElement : PageElementBase
	{
		/// <summary>
		/// Well-known factor for a cubic that approximates a quarter circle; scaled separately by
		/// each radius, it gives a quarter ellipse.
		/// </summary>
		private const float BezierCircleFactor = 0.5522848f;

		private float width;
		private Color2 borderColor;
		private Color2 fillColor;
		private float borderWidth;
		private DashPattern borderStyle;

		public EllipseElement(float x, float y, float width, float height, Color2 borderColor, Color2 fillColor, float borderWidth, DashPattern borderStyle) : base(x, y, height)
		{
			this.width = width;
			this.borderColor = borderColor;
			this.fillColor = fillColor;
			// A zero or negative width is stored as 0, and a width of 0 turns the stroke off in
			// DrawRotated.
			this.borderWidth = borderWidth <= 0f ? 0f : borderWidth;
			this.borderStyle = borderStyle;
			SetFullLicenseLevel();
		}

		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		internal override byte PageElementType
		{
			get { return 55; }
		}

		protected override void DrawRotated(ContentWriter writer)
		{
			bool stroke = borderWidth > 0f && borderColor != null && !borderStyle.IsNone;
			bool fill = fillColor != null;
			if (!stroke && !fill)
			{
				return;
			}
			writer.SetGraphicsMode();
			if (stroke)
			{
				writer.SetLineWidth(borderWidth);
				writer.SetStrokeColor(borderColor);
				writer.SetLineStyle(borderStyle);
			}
			if (fill)
			{
				writer.SetFillColor(fillColor);
			}
			// Example: X 10, Y 20, width 100 and Height 40 give rx 50, ry 20 and centre (60, 40);
			// the path starts at (60, 20), and the first curve ends at (110, 40) with control
			// points (87.6, 20) and (110, 28.95).
			float rx = width / 2f;
			float ry = Height / 2f;
			float cx = X + rx;
			float cy = Y + ry;
			writer.Write_m_(cx, cy - ry);
			writer.Write_c(cx + rx * BezierCircleFactor, cy - ry, cx + rx, cy - ry * BezierCircleFactor, cx + rx, cy);
			writer.Write_c(cx + rx, cy + ry * BezierCircleFactor, cx + rx * BezierCircleFactor, cy + ry, cx, cy + ry);
			writer.Write_c(cx - rx * BezierCircleFactor, cy + ry, cx - rx, cy + ry * BezierCircleFactor, cx - rx, cy);
			writer.Write_c(cx - rx, cy - ry * BezierCircleFactor, cx - rx * BezierCircleFactor, cy - ry, cx, cy - ry);
			// Picks fill and stroke together, fill only, or stroke only; the early return
			// guarantees that at least one of them is set.
			if (fill && stroke)
			{
				writer.Write_b_();
			}
			else if (fill)
			{
				writer.Write_f();
			}
			else
			{
				writer.Write_s_();
			}
		}
	}
}
