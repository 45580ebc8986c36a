using Autodesk.Revit.DB;

namespace ClarityClient.Objects
{
    /// <summary>An infinite line through Origin along Direction.</summary>
    public class MathLine
    {
        public XYZ Origin { get; }
        public XYZ Direction { get; }

        public MathLine(XYZ origin, XYZ direction)
        {
            Origin = origin;
            Direction = direction;
        }

        /// <summary>
        /// The two points, one on each line, that are closest to each other. exist is false for
        /// parallel (or degenerate) lines, which have no single such pair.
        /// </summary>
        public void GetClosestIntersectionPoints(MathLine other, out XYZ point1, out XYZ point2, out bool exist)
        {
            XYZ w = Origin - other.Origin;
            double a = Direction.DotProduct(Direction);
            double b = Direction.DotProduct(other.Direction);
            double c = other.Direction.DotProduct(other.Direction);
            double d = Direction.DotProduct(w);
            double e = other.Direction.DotProduct(w);
            double denom = a * c - b * b;
            if (System.Math.Abs(denom) < 1e-12)
            {
                point1 = null;
                point2 = null;
                exist = false;
                return;
            }
            double s = (b * e - c * d) / denom;
            double t = (a * e - b * d) / denom;
            point1 = Origin + Direction * s;
            point2 = other.Origin + other.Direction * t;
            exist = true;
        }
    }
}
