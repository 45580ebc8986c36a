/*
 * Geometric tests and a merge for pairs of Revit curves, each judged from endpoints or sampled
 * points. The adjacency and proximity tests take a distance limit in the curves' own units. The
 * continuity test and the merge share an endpoint tolerance, so a pair that passes
 * AreCurvesContinuos has the matching endpoints CreateMerged looks for.
 */
using ClarityClient.Objects;
using System;
using Autodesk.Revit.DB;

namespace ClarityClient.Utilities
{
    public static class CurveExtensionsMethod
    {
        public static bool AreCurveAdjacents(this Curve curve, Curve curve2, double width)
        {
            // Each curve becomes the line through its two endpoints, so arcs are judged by their
            // chords.
            var mathLine = new MathLine(curve.GetEndPoint(0), curve.GetEndPoint(1) - curve.GetEndPoint(0));
            var mathLine2 = new MathLine(curve2.GetEndPoint(0), curve2.GetEndPoint(1) - curve2.GetEndPoint(0));

            mathLine.GetClosestIntersectionPoints(mathLine2, out XYZ point1, out XYZ point2, out bool exist);

            // The curves are adjacent only when MathLine reports closest points that lie no
            // further apart than width.
            return exist && point1.DistanceTo(point2) <= width;
        }
        public static bool AreCurveNextToEachOther(this Curve curve, Curve curve2, double width)
        {
            // Samples at normalized parameters 0, 0.1 and upward. Adding 0.1 ten times gives
            // slightly under 1, so a last sample lands near the end. Only the first curve's points
            // are tested against the second, so the test is one-sided.
            for (double i = 0; i < 1; i = i + 0.1)
            {
                var p1 = curve.Evaluate(i, true);

                if (curve2.Distance(p1) > width)
                {
                    return false;
                }
            }

            return true;
        }
        public static bool AreCurvesContinuos(this Curve curve, Curve curve2, double tolerance = 1e-9)
        {
            XYZ curve1Start = curve.GetEndPoint(0);
            XYZ curve1End = curve.GetEndPoint(1);
            XYZ curve2Start = curve2.GetEndPoint(0);
            XYZ curve2End = curve2.GetEndPoint(1);

            // Check if the curves are continuous by comparing the direction of the curves and the endpoints of the curves
            var firstDirection = (curve1End - curve1Start).Normalize();
            var secondDirection = (curve2End - curve2Start).Normalize();
            // Directions must match including orientation, so collinear lines drawn toward each
            // other fail even when they share an endpoint.
            var areSameDirection = firstDirection.IsAlmostEqualTo(secondDirection);

            if (areSameDirection)
            {
                if (IsAlmostEqualTo(curve1End, curve2Start, tolerance)
                || IsAlmostEqualTo(curve1End, curve2End, tolerance)
                || IsAlmostEqualTo(curve1Start, curve2Start, tolerance)
                || IsAlmostEqualTo(curve1Start, curve2End, tolerance))
                {
                    return true;
                }
            }

            return false;
        }
        private static bool IsAlmostEqualTo(XYZ curve1End, XYZ curve2Start, double tolerance)
        {
            return curve1End.DistanceTo(curve2Start) <= tolerance;
        }

        /// <summary>
        /// Joins two curves sharing an endpoint into one straight line between their free ends:
        /// (0,0)-(1,0) with (1,0)-(3,0) hits the first case and gives (0,0)-(3,0). The result is a
        /// line even for arcs. When no endpoints match, both points stay null when passed to
        /// CreateBound.
        /// </summary>
        public static Curve CreateMerged(this Curve curve, Curve curve2, double tolerance = 1e-9)
        {
            XYZ curve1Start = curve.GetEndPoint(0);
            XYZ curve1End = curve.GetEndPoint(1);
            XYZ curve2Start = curve2.GetEndPoint(0);
            XYZ curve2End = curve2.GetEndPoint(1);

            XYZ startPoint = null;
            XYZ endPoint = null;

            if (IsAlmostEqualTo(curve1End, curve2Start, tolerance))
            {
                startPoint = curve1Start;
                endPoint = curve2End;
            }
            else if (IsAlmostEqualTo(curve2End, curve1Start, tolerance))
            {
                startPoint = curve2Start;
                endPoint = curve1End;
            }
            else if (IsAlmostEqualTo(curve1Start, curve2Start, tolerance))
            {
                startPoint = curve1End;
                endPoint = curve2End;
            }
            else if (IsAlmostEqualTo(curve1End, curve2End, tolerance))
            {
                startPoint = curve1Start;
                endPoint = curve2Start;
            }

            return Line.CreateBound(startPoint, endPoint);
        }
    }
}
