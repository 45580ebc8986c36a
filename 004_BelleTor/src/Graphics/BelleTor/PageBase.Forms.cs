using Units;

namespace Graphics.BelleTor
{
    internal abstract partial class PageBase
    {
        /// <summary>
        /// The box, in page coordinates, that holds the rectangle given by two corners in this
        /// space: the widget rectangle (/Rect) of a form field drawn here.
        /// </summary>
        internal BoundingBox2 GetBoundingBox(float llx, float lly, float urx, float ury)
        {
            return BoundingBox2.FromPoints(
                new Point2D(ToPageX(llx, lly), ToPageY(llx, lly)),
                new Point2D(ToPageX(urx, lly), ToPageY(urx, lly)),
                new Point2D(ToPageX(urx, ury), ToPageY(urx, ury)),
                new Point2D(ToPageX(llx, ury), ToPageY(llx, ury)));
        }

        /// <summary>
        /// The rotation (degrees) of the transformation groups this space lies in; a space that
        /// doesn't rotate has its parent's.
        /// </summary>
        internal virtual int GetTransformationGroupAngle()
        {
            return Parent == null ? 0 : Parent.GetTransformationGroupAngle();
        }
    }
}
