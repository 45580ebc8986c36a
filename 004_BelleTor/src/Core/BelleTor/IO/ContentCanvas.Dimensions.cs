using System;
using BelleTor.PageElements;

namespace Core.BelleTor.IO
{
    /// <summary>
    /// Placement state of the elements drawn next: the anchor and margin rule they are placed by,
    /// and moved or rotated drawing spaces. SetDimensionsShift and SetDimensionsSimpleRotate open a
    /// graphics state with the transformation; ResetDimensions closes the last one opened.
    /// </summary>
    internal partial class ContentCanvas
    {
        private RelativeAnchor relativeTo = RelativeAnchor.TopLeft;
        private bool ignoreMargins;

        internal void SetRelativeToState(RelativeAnchor relativeTo, bool ignoreMargins)
        {
            this.relativeTo = relativeTo;
            this.ignoreMargins = ignoreMargins;
        }

        /// <summary>
        /// A layout x of the element being drawn as a PDF x of this drawing space.
        /// </summary>
        private float PdfX(float x)
        {
            return dimensions.GetPdfX(x, relativeTo, ignoreMargins);
        }

        /// <summary>
        /// A layout y (growing down the page, from the anchor's top or bottom) as a PDF y.
        /// </summary>
        private float PdfY(float y)
        {
            return dimensions.GetPdfY(y, relativeTo, ignoreMargins);
        }

        /// <summary>
        /// Moves the drawing space so that what is drawn at (0, 0) lands at (x, y) of the current
        /// space. The width and height are the new space's size; its content is not clipped.
        /// </summary>
        internal void SetDimensionsShift(float x, float y, float width, float height)
        {
            float dx = dimensions.GetPdfX(x, relativeTo, ignoreMargins) - dimensions.GetPdfX(0f, relativeTo, ignoreMargins);
            float dy = dimensions.GetPdfY(y, relativeTo, ignoreMargins) - dimensions.GetPdfY(0f, relativeTo, ignoreMargins);
            Write_q_();
            Write_cm(dx, dy);
        }

        /// <summary>
        /// Turns the drawing space about (x, y) by angle degrees, clockwise on the page, so that
        /// an element drawn at its own X and Y turns about that corner.
        /// </summary>
        internal void SetDimensionsSimpleRotate(float x, float y, float angle)
        {
            float px = dimensions.GetPdfX(x, relativeTo, ignoreMargins);
            float py = dimensions.GetPdfY(y, relativeTo, ignoreMargins);
            double radians = -angle * Math.PI / 180.0;
            float cos = (float)Math.Cos(radians);
            float sin = (float)Math.Sin(radians);
            Write_q_();
            // Rotation about the point: move it to the origin, turn, and move it back.
            Write_cm(cos, sin, -sin, cos, px - cos * px + sin * py, py - sin * px - cos * py);
        }

        internal void ResetDimensions()
        {
            Write_Q();
        }
    }
}
