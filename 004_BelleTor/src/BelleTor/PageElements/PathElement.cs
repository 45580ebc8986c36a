/*
 * Draws a path from a start point through segments that each draw themselves onto the content
 * writer, then ends it with one paint step chosen by whether it strokes, fills and closes.
 * Stroking needs a positive line width and a line color; filling needs only a fill color; with
 * neither, nothing is written. GetBoundingBox converts the extreme points of the start point and
 * the segments, control points included, into PDF space using the writer's current anchor and
 * margin setting.
 */
using System;
using System.Collections.Generic;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// A path (page-element kind 50) that starts at (X, Y) and runs through its segments (lines
	/// and curves, each in page layout coordinates), stroked and/or filled, open or closed.
	/// </summary>
	internal class PathElement : PageElement
	{
		private float x;
		private float y;
		private readonly List<CurveSegment> segments = new List<CurveSegment>();
		private Color2 lineColor;
		private Color2 fillColor;
		private float lineWidth;
		private bool closePath;

		public PathElement(float x, float y, Color2 lineColor, Color2 fillColor, float lineWidth)
		{
			this.x = x;
			this.y = y;
			this.lineColor = lineColor;
			this.fillColor = fillColor;
			this.lineWidth = lineWidth;
			SetFullLicenseLevel();
		}

		public float X
		{
			get { return x; }
			set { x = value; }
		}

		public float Y
		{
			get { return y; }
			set { y = value; }
		}

		public List<CurveSegment> SubPaths
		{
			get { return segments; }
		}

		public bool ClosePath
		{
			get { return closePath; }
			set { closePath = value; }
		}

		internal override byte PageElementType
		{
			get { return 50; }
		}

		public override void Draw(ContentWriter writer)
		{
			bool stroke = lineWidth > 0f && lineColor != null;
			bool fill = fillColor != null;
			// Returning here means a path that paints nothing writes no graphics state at all.
			if (!stroke && !fill)
			{
				return;
			}
			writer.SetRelativeToState(RelativeTo, IgnoreMargins);
			writer.SetGraphicsMode();
			if (stroke)
			{
				writer.SetLineWidth(lineWidth);
				writer.SetStrokeColor(lineColor);
			}
			if (fill)
			{
				writer.SetFillColor(fillColor);
			}
			// The segments continue from this start point, so it has to be written before any of
			// them.
			writer.Write_m_(x, y);
			foreach (CurveSegment segment in segments)
			{
				segment.Draw(writer);
			}
			// When the path only fills, the fill step is taken whatever ClosePath says; ClosePath
			// picks the step only when it strokes.
			if (fill && stroke)
			{
				if (closePath) { writer.Write_b_(); } else { writer.Write_B(); }
			}
			else if (fill)
			{
				writer.Write_f();
			}
			else if (closePath)
			{
				writer.Write_s_();
			}
			else
			{
				writer.Write_S();
			}
		}

		/// <summary>
		/// The PDF-space box {left, bottom, right, top} around the start point (x, y) and every
		/// point of the segments, control points included (the curves lie inside them).
		/// </summary>
		internal float[] GetBoundingBox(ContentWriter writer, float x, float y)
		{
			// The parameters x and y, not the fields, are the start point here.
			float minX = x, maxX = x, minY = y, maxY = y;
			foreach (CurveSegment segment in segments)
			{
				foreach (float[] point in GetPoints(segment))
				{
					minX = Math.Min(minX, point[0]);
					maxX = Math.Max(maxX, point[0]);
					minY = Math.Min(minY, point[1]);
					maxY = Math.Max(maxY, point[1]);
				}
			}
			// The conversion uses the writer's current anchor and margin state, not this element's
			// RelativeTo.
			PageBase page = writer.Dimensions;
			RelativeAnchor anchor = writer.CurrentRelativeTo;
			bool ignore = writer.CurrentIgnoreMargins;
			float left = page.GetPdfX(minX, anchor, ignore);
			float right = page.GetPdfX(maxX, anchor, ignore);
			float top = page.GetPdfY(minY, anchor, ignore);
			float bottom = page.GetPdfY(maxY, anchor, ignore);
			// Min and max are taken again after conversion because converting may reverse an axis;
			// the array is left, bottom, right, top.
			return new float[4] { Math.Min(left, right), Math.Min(top, bottom), Math.Max(left, right), Math.Max(top, bottom) };
		}

		/// <summary>
		/// Each curve type gives its one control point before its end point; a segment of any other
		/// type yields nothing and does not widen the box.
		/// </summary>
		private static IEnumerable<float[]> GetPoints(CurveSegment segment)
		{
			PathPoint line = segment as PathPoint;
			if (line != null)
			{
				yield return new float[] { line.X, line.Y };
			}
			CurveYSegment curveY = segment as CurveYSegment;
			if (curveY != null)
			{
				yield return new float[] { curveY.SourceControlPointX, curveY.SourceControlPointY };
				yield return new float[] { curveY.X, curveY.Y };
			}
			CurveVSegment curveV = segment as CurveVSegment;
			if (curveV != null)
			{
				yield return new float[] { curveV.DestinationControlPointX, curveV.DestinationControlPointY };
				yield return new float[] { curveV.X, curveV.Y };
			}
		}
	}
}
