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
            BoundingBox2 box = new BoundingBox2();
            float[] xs = { llx, urx, urx, llx };
            float[] ys = { lly, lly, ury, ury };
            for (int i = 0; i < 4; i++)
            {
                float x = ToPageX(xs[i], ys[i]);
                float y = ToPageY(xs[i], ys[i]);
                if (i == 0 || x < box.minX) box.minX = x;
                if (i == 0 || x > box.maxX) box.maxX = x;
                if (i == 0 || y < box.minY) box.minY = y;
                if (i == 0 || y > box.maxY) box.maxY = y;
            }
            return box;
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

    /// <summary>
    /// An axis-aligned box given by its least and greatest coordinates.
    /// </summary>
    internal class BoundingBox2
    {
        internal float minX;
        internal float minY;
        internal float maxX;
        internal float maxY;
    }
}
