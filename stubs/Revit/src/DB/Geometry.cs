// Stand-in for the Revit API (Autodesk.Revit.DB): points, vectors, lines, arcs, loops, boxes and
// locations, doing the plain arithmetic that the callers rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        private const double Tolerance = 1e-9;
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static XYZ Zero { get; } = new XYZ(0, 0, 0);
        public static XYZ BasisX { get; } = new XYZ(1, 0, 0);
        public static XYZ BasisY { get; } = new XYZ(0, 1, 0);
        public static XYZ BasisZ { get; } = new XYZ(0, 0, 1);
        public double this[int index] => index == 0 ? X : index == 1 ? Y : Z;

        public XYZ Add(XYZ source) => new XYZ(X + source.X, Y + source.Y, Z + source.Z);
        public XYZ Subtract(XYZ source) => new XYZ(X - source.X, Y - source.Y, Z - source.Z);
        public XYZ Multiply(double value) => new XYZ(X * value, Y * value, Z * value);
        public XYZ Divide(double value) => new XYZ(X / value, Y / value, Z / value);
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;
        public XYZ CrossProduct(XYZ source) => new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);
        public double DistanceTo(XYZ source) => Subtract(source).GetLength();
        public bool IsZeroLength() => GetLength() < Tolerance;
        public XYZ Normalize() { var l = GetLength(); return l < Tolerance ? Zero : Divide(l); }
        public bool IsAlmostEqualTo(XYZ source) => IsAlmostEqualTo(source, 1e-6);
        public bool IsAlmostEqualTo(XYZ source, double tolerance) => DistanceTo(source) <= tolerance;
        public double AngleTo(XYZ source)
        {
            var d = GetLength() * source.GetLength();
            if (d < Tolerance) return 0;
            return Math.Acos(Math.Max(-1, Math.Min(1, DotProduct(source) / d)));
        }

        public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
        public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
        public static XYZ operator -(XYZ a) => a.Negate();
        public static XYZ operator *(XYZ a, double d) => a.Multiply(d);
        public static XYZ operator *(double d, XYZ a) => a.Multiply(d);
        public static XYZ operator /(XYZ a, double d) => a.Divide(d);
        public override string ToString() => $"({X:0.000000000}, {Y:0.000000000}, {Z:0.000000000})";
    }

    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
    }

    public class Transform
    {
        public static Transform Identity => new Transform { Origin = XYZ.Zero, BasisX = XYZ.BasisX, BasisY = XYZ.BasisY, BasisZ = XYZ.BasisZ };
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ BasisX { get; set; } = XYZ.BasisX;
        public XYZ BasisY { get; set; } = XYZ.BasisY;
        public XYZ BasisZ { get; set; } = XYZ.BasisZ;
        public XYZ OfPoint(XYZ p) => Origin + OfVector(p);
        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
        /// <summary>The inverse of a rigid transform: the transposed basis and the origin carried back.</summary>
        public Transform Inverse
        {
            get
            {
                // Revit inverts any non-singular transform, but this stub transposes the basis
                // instead. That gives the true inverse only when the basis is orthonormal.
                var t = new Transform { BasisX = new XYZ(BasisX.X, BasisY.X, BasisZ.X), BasisY = new XYZ(BasisX.Y, BasisY.Y, BasisZ.Y), BasisZ = new XYZ(BasisX.Z, BasisY.Z, BasisZ.Z) };
                t.Origin = -t.OfVector(Origin);
                return t;
            }
        }
        public static Transform CreateTranslation(XYZ vector) { var t = Identity; t.Origin = vector; return t; }
        public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            XYZ Rot(XYZ v) => Geometry.Rotate(v, axis.Normalize(), angle);
            return new Transform { BasisX = Rot(XYZ.BasisX), BasisY = Rot(XYZ.BasisY), BasisZ = Rot(XYZ.BasisZ), Origin = origin - Rot(origin) };
        }
    }

    internal static class Geometry
    {
        /// <summary>Rodrigues' rotation of v about a unit axis.</summary>
        internal static XYZ Rotate(XYZ v, XYZ k, double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return v * c + k.CrossProduct(v) * s + k * (k.DotProduct(v) * (1 - c));
        }
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public Transform Transform { get; set; } = Transform.Identity;
        public bool Enabled { get; set; } = true;
    }

    public class Rectangle
    {
        public Rectangle(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }

    public abstract class GeometryObject
    {
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> _items;
        internal GeometryElement(IEnumerable<GeometryObject> items) { _items = items.ToList(); }
        public IEnumerator<GeometryObject> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GeometryInstance : GeometryObject
    {
        private readonly GeometryElement _symbolGeometry;
        internal GeometryInstance(GeometryElement symbolGeometry, Transform transform) { _symbolGeometry = symbolGeometry; Transform = transform; }
        public Transform Transform { get; }
        /// <summary>
        /// Only Solid items are moved by the instance transform here, and any other geometry object
        /// passes through in symbol coordinates. Revit transforms all instance geometry.
        /// </summary>
        public GeometryElement GetInstanceGeometry()
            => new GeometryElement(_symbolGeometry.Select(g => g is Solid s ? s.Transformed(Transform) : g));
    }

    public class Solid : GeometryObject
    {
        private readonly List<Edge> _edges;
        internal Solid(IEnumerable<Edge> edges) { _edges = edges.ToList(); }
        public EdgeArray Edges => new EdgeArray(_edges);
        public double Volume { get; internal set; }

        /// <summary>An axis-aligned box: its 12 edges.</summary>
        internal static Solid Box(XYZ min, XYZ max)
        {
            var c = new[]
            {
                new XYZ(min.X, min.Y, min.Z), new XYZ(max.X, min.Y, min.Z), new XYZ(max.X, max.Y, min.Z), new XYZ(min.X, max.Y, min.Z),
                new XYZ(min.X, min.Y, max.Z), new XYZ(max.X, min.Y, max.Z), new XYZ(max.X, max.Y, max.Z), new XYZ(min.X, max.Y, max.Z),
            };
            var edges = new List<Edge>();
            for (int i = 0; i < 4; i++)
            {
                edges.Add(new Edge(Line.CreateBound(c[i], c[(i + 1) % 4])));
                edges.Add(new Edge(Line.CreateBound(c[4 + i], c[4 + (i + 1) % 4])));
                edges.Add(new Edge(Line.CreateBound(c[i], c[4 + i])));
            }
            var d = max - min;
            return new Solid(edges) { Volume = Math.Abs(d.X * d.Y * d.Z) };
        }

        internal Solid Transformed(Transform t) => new Solid(_edges.Select(e => new Edge(e.AsCurve().CreateTransformed(t)))) { Volume = Volume };
    }

    public class Edge : GeometryObject
    {
        private readonly Curve _curve;
        internal Edge(Curve curve) { _curve = curve; }
        public Curve AsCurve() => _curve;
        public XYZ Evaluate(double param) => _curve.Evaluate(param, true);
        public double ApproximateLength => _curve.Length;
    }

    public class EdgeArray : IEnumerable<Edge>
    {
        private readonly List<Edge> _items;
        internal EdgeArray(List<Edge> items) { _items = items; }
        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public Edge get_Item(int index) => _items[index];
        public IEnumerator<Edge> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum SetComparisonResult { LeftEmpty = 1, RightEmpty = 2, BothEmpty = 3, Subset = 4, Superset = 8, Overlap = 16, Disjoint = 32, Equal = 64 }

    public class IntersectionResult
    {
        internal IntersectionResult(XYZ p) { XYZPoint = p; }
        public XYZ XYZPoint { get; }
    }

    public class IntersectionResultArray : IEnumerable<IntersectionResult>
    {
        private readonly List<IntersectionResult> _items = new List<IntersectionResult>();
        internal void Append(IntersectionResult r) => _items.Add(r);
        public bool IsEmpty => _items.Count == 0;
        public int Size => _items.Count;
        public IntersectionResult get_Item(int index) => _items[index];
        public IEnumerator<IntersectionResult> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class Curve : GeometryObject
    {
        public bool IsBound { get; protected set; } = true;
        public abstract double Length { get; }
        public double ApproximateLength => Length;
        public abstract XYZ GetEndPoint(int index);
        /// <summary>Point at a parameter; normalized parameters run 0..1 from start to end.</summary>
        public abstract XYZ Evaluate(double parameter, bool normalized);
        public abstract Curve CreateReversed();
        public abstract Curve CreateTransformed(Transform transform);
        public Curve Clone() => CreateTransformed(Transform.Identity);

        /// <summary>
        /// Moves a line by the distance along referenceVector × direction (straight up when the two are
        /// parallel); an arc's radius grows by the distance.
        /// </summary>
        public Curve CreateOffset(double offsetDist, XYZ referenceVector) => Offset(offsetDist, referenceVector, false);

        internal Curve Offset(double offsetDist, XYZ vector, bool directionFirst)
        {
            if (this is Line l)
            {
                var side = directionFirst ? l.Direction.CrossProduct(vector.Normalize()) : vector.Normalize().CrossProduct(l.Direction);
                side = side.IsZeroLength() ? XYZ.BasisZ : side.Normalize();
                return Line.CreateBound(l.GetEndPoint(0) + side * offsetDist, l.GetEndPoint(1) + side * offsetDist);
            }
            var a = (Arc)this;
            return Arc.Create(a.Center, Math.Max(1e-9, a.Radius + offsetDist), a.StartAngle, a.EndAngle, a.XDirection, a.YDirection);
        }

        /// <summary>
        /// Returns the nearest point as an XYZ, whereas Revit's Curve.Project returns an
        /// IntersectionResult. For an arc, the point is taken on the full circle, ignoring the
        /// arc's start and end angles.
        /// </summary>
        public XYZ Project(XYZ point)
        {
            if (this is Line l)
            {
                var d = l.Direction;
                var t = Math.Max(0, Math.Min(l.Length, (point - l.GetEndPoint(0)).DotProduct(d)));
                return l.GetEndPoint(0) + d * t;
            }
            var a = (Arc)this;
            var v = (point - a.Center);
            var inPlane = v - a.Normal * v.DotProduct(a.Normal);
            return a.Center + inPlane.Normalize() * a.Radius;
        }

        public double Distance(XYZ point) => Project(point).DistanceTo(point);

        public SetComparisonResult Intersect(Curve curve) => Intersect(curve, out _);
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = new IntersectionResultArray();
            if (this is Line a && curve is Line b)
            {
                XYZ p = a.GetEndPoint(0), r = a.GetEndPoint(1) - p, q = b.GetEndPoint(0), s = b.GetEndPoint(1) - q;
                var rxs = r.CrossProduct(s);
                if (rxs.IsZeroLength())
                {
                    // parallel: equal when both ends coincide, overlap when collinear and touching
                    if (a.GetEndPoint(0).IsAlmostEqualTo(b.GetEndPoint(0)) && a.GetEndPoint(1).IsAlmostEqualTo(b.GetEndPoint(1))
                        || a.GetEndPoint(0).IsAlmostEqualTo(b.GetEndPoint(1)) && a.GetEndPoint(1).IsAlmostEqualTo(b.GetEndPoint(0)))
                        return SetComparisonResult.Equal;
                    if ((q - p).CrossProduct(r).IsZeroLength() && (a.Distance(q) < 1e-6 || a.Distance(q + s) < 1e-6 || b.Distance(p) < 1e-6))
                        return SetComparisonResult.Overlap;
                    return SetComparisonResult.Disjoint;
                }
                double denom = rxs.DotProduct(rxs);
                double t = (q - p).CrossProduct(s).DotProduct(rxs) / denom;
                double u = (q - p).CrossProduct(r).DotProduct(rxs) / denom;
                var pa = p + r * t; var pb = q + s * u;
                const double eps = 1e-9;
                if (t < -eps || t > 1 + eps || u < -eps || u > 1 + eps || !pa.IsAlmostEqualTo(pb)) return SetComparisonResult.Disjoint;
                resultArray.Append(new IntersectionResult(pa));
                return SetComparisonResult.Overlap;
            }
            // other curve pairs: compare sampled points
            for (int i = 0; i <= 64; i++)
            {
                // Revit computes exact intersections. Here 65 evenly spaced points of this curve
                // are tested against the other curve within 1e-3, and only the first hit is
                // reported, so a second crossing, or one falling between samples, is not found.
                var pt = Evaluate(i / 64.0, true);
                if (curve.Distance(pt) < 1e-3) { resultArray.Append(new IntersectionResult(pt)); return SetComparisonResult.Overlap; }
            }
            return SetComparisonResult.Disjoint;
        }
    }

    public class Line : Curve
    {
        private readonly XYZ _start, _end;
        private Line(XYZ start, XYZ end, bool bound) { _start = start; _end = end; IsBound = bound; }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            // Revit rejects lines shorter than its short curve tolerance, which is far above 1e-6,
            // so a line this stub accepts can still throw in Revit.
            if (endpoint1.DistanceTo(endpoint2) < 1e-6) throw new Exceptions.ArgumentsInconsistentException("The curve is too short.");
            return new Line(endpoint1, endpoint2, true);
        }

        public XYZ Origin => _start;
        public XYZ Direction => (_end - _start).Normalize();
        public override double Length => _start.DistanceTo(_end);
        public override XYZ GetEndPoint(int index) => index == 0 ? _start : _end;
        public override XYZ Evaluate(double parameter, bool normalized)
            => _start + (_end - _start).Normalize() * (normalized ? parameter * Length : parameter);
        public override Curve CreateReversed() => new Line(_end, _start, IsBound);
        public override Curve CreateTransformed(Transform t) => new Line(t.OfPoint(_start), t.OfPoint(_end), IsBound);
    }

    public class Arc : Curve
    {
        private Arc() { }
        public XYZ Center { get; private set; }
        public double Radius { get; private set; }
        public XYZ XDirection { get; private set; }
        public XYZ YDirection { get; private set; }
        public XYZ Normal => XDirection.CrossProduct(YDirection);
        internal double StartAngle { get; private set; }
        internal double EndAngle { get; private set; }

        public static Arc Create(Plane plane, double radius, double startAngle, double endAngle)
            => Create(plane.Origin, radius, startAngle, endAngle, plane.XVec, plane.YVec);
        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
        {
            // The axes are normalized here and never checked for being perpendicular. Revit
            // instead requires unit-length, perpendicular xAxis and yAxis and throws otherwise.
            if (radius <= 0 || endAngle <= startAngle) throw new Exceptions.ArgumentException("The arc's radius or angles are not valid.");
            return new Arc { Center = center, Radius = radius, StartAngle = startAngle, EndAngle = endAngle, XDirection = xAxis.Normalize(), YDirection = yAxis.Normalize() };
        }
        /// <summary>Arc through three points.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            XYZ a = end0, b = pointOnArc, c = end1;
            XYZ ab = b - a, ac = c - a, n = ab.CrossProduct(ac);
            if (n.IsZeroLength()) throw new Exceptions.ArgumentException("The points are collinear.");
            var center = a + (n.CrossProduct(ab) * ac.DotProduct(ac) + ac.CrossProduct(n) * ab.DotProduct(ab)) / (2 * n.DotProduct(n));
            var x = (a - center).Normalize(); var y = n.Normalize().CrossProduct(x);
            double Angle(XYZ p) { var v = p - center; var t = Math.Atan2(v.DotProduct(y), v.DotProduct(x)); return t < 0 ? t + 2 * Math.PI : t; }
            double endA = Angle(c), midA = Angle(b);
            if (midA > endA) { y = y.Negate(); endA = Angle(c); }
            return new Arc { Center = center, Radius = (a - center).GetLength(), StartAngle = 0, EndAngle = endA, XDirection = x, YDirection = y };
        }

        public override double Length => Radius * (EndAngle - StartAngle);
        private XYZ At(double angle) => Center + XDirection * (Radius * Math.Cos(angle)) + YDirection * (Radius * Math.Sin(angle));
        public override XYZ GetEndPoint(int index) => At(index == 0 ? StartAngle : EndAngle);
        public override XYZ Evaluate(double parameter, bool normalized)
            => At(normalized ? StartAngle + parameter * (EndAngle - StartAngle) : parameter);
        public override Curve CreateReversed()
            => new Arc { Center = Center, Radius = Radius, XDirection = XDirection, YDirection = YDirection.Negate(), StartAngle = -EndAngle, EndAngle = -StartAngle };
        public override Curve CreateTransformed(Transform t)
            => new Arc { Center = t.OfPoint(Center), Radius = Radius, XDirection = t.OfVector(XDirection), YDirection = t.OfVector(YDirection), StartAngle = StartAngle, EndAngle = EndAngle };
    }

    public class CurveArray : IEnumerable<Curve>
    {
        private readonly List<Curve> _items = new List<Curve>();
        public void Append(Curve curve) => _items.Add(curve);
        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public Curve get_Item(int index) => _items[index];
        public IEnumerator<Curve> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> _curves;
        private CurveLoop(IEnumerable<Curve> curves) { _curves = curves.ToList(); }
        public CurveLoop() { _curves = new List<Curve>(); }

        /// <summary>Curves must follow one another end to start.</summary>
        public static CurveLoop Create(IList<Curve> curves)
        {
            for (int i = 1; i < curves.Count; i++)
                if (!curves[i - 1].GetEndPoint(1).IsAlmostEqualTo(curves[i].GetEndPoint(0), 1e-4))
                    throw new Exceptions.ArgumentException("The curves do not form a contiguous loop.");
            return new CurveLoop(curves);
        }

        /// <summary>
        /// Appends with no continuity check, unlike Revit's CurveLoop.Append, which throws when the
        /// curve does not start at the loop's last end point.
        /// </summary>
        public void Append(Curve curve) => _curves.Add(curve);
        public bool IsOpen() => _curves.Count == 0 || !_curves[_curves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(_curves[0].GetEndPoint(0), 1e-4);

        /// <summary>Offsets a loop of lines: each line moves along direction × normal (outwards for a counter-clockwise loop), and corners are re-joined.</summary>
        public static CurveLoop CreateViaOffset(CurveLoop original, double offsetDist, XYZ normal)
        {
            var moved = original._curves.Select(c => c.Offset(offsetDist, normal, true)).ToList();
            // A loop holding any arc comes back with its moved curves left unjoined, unlike Revit,
            // which re-joins the corners of arcs too.
            if (moved.Count < 2 || moved.Any(c => !(c is Line))) return new CurveLoop(moved);
            int n = moved.Count;
            bool closed = !original.IsOpen();
            var corners = new XYZ[n + 1];
            for (int i = 0; i <= n; i++)
            {
                if (!closed && (i == 0 || i == n)) { corners[i] = i == 0 ? moved[0].GetEndPoint(0) : moved[n - 1].GetEndPoint(1); continue; }
                var a = (Line)moved[(i - 1 + n) % n]; var b = (Line)moved[i % n];
                corners[i] = LineLineMeet(a, b) ?? b.GetEndPoint(0);
            }
            var result = new List<Curve>();
            for (int i = 0; i < n; i++) result.Add(Line.CreateBound(corners[i], corners[i + 1]));
            return new CurveLoop(result);
        }

        private static XYZ LineLineMeet(Line a, Line b)
        {
            XYZ p = a.GetEndPoint(0), r = a.Direction, q = b.GetEndPoint(0), s = b.Direction;
            var rxs = r.CrossProduct(s);
            if (rxs.IsZeroLength()) return null;
            double t = (q - p).CrossProduct(s).DotProduct(rxs) / rxs.DotProduct(rxs);
            return p + r * t;
        }

        public IEnumerator<Curve> GetEnumerator() => _curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Plane : GeometryObject
    {
        private Plane() { }
        public XYZ Origin { get; private set; }
        public XYZ Normal { get; private set; }
        public XYZ XVec { get; private set; }
        public XYZ YVec { get; private set; }

        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
        {
            var n = normal.Normalize();
            var x = Math.Abs(n.Z) > 0.9 ? XYZ.BasisX : XYZ.BasisZ.CrossProduct(n).Normalize();
            if (Math.Abs(n.Z) > 0.9 && n.Z < 0) x = x.Negate();
            return new Plane { Origin = origin, Normal = n, XVec = x, YVec = n.CrossProduct(x) };
        }
    }

    public abstract class Location
    {
        public virtual bool Move(XYZ translation) => false;
        public virtual bool Rotate(Line axis, double angle) => false;
    }

    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point, double rotation = 0) { Point = point; Rotation = rotation; }
        public XYZ Point { get; set; }
        public double Rotation { get; internal set; }
        public override bool Move(XYZ translation) { Point = Point + translation; return true; }
        public override bool Rotate(Line axis, double angle)
        {
            var origin = axis.GetEndPoint(0);
            Point = origin + Geometry.Rotate(Point - origin, axis.Direction, angle);
            Rotation += angle;
            return true;
        }
    }

    public class LocationCurve : Location
    {
        public LocationCurve(Curve curve) { Curve = curve; }
        public Curve Curve { get; set; }
        public override bool Move(XYZ translation) { Curve = Curve.CreateTransformed(Transform.CreateTranslation(translation)); return true; }
        public override bool Rotate(Line axis, double angle)
        {
            Curve = Curve.CreateTransformed(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.GetEndPoint(0)));
            return true;
        }
    }

    public class Options
    {
        public View View { get; set; }
    }

    public class Reference
    {
        public Reference(Element element) { ElementId = element.Id; }
        public ElementId ElementId { get; }
    }
}
