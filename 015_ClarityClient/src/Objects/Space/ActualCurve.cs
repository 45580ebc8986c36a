using Autodesk.Revit.DB;

namespace ClarityClient.Objects.Space
{
    /// <summary>A footprint curve of a space, with the wall height and level that a wall along it gets.</summary>
    public class ActualCurve
    {
        private readonly Curve _curve;

        public ActualCurve(Curve curve, double height, Autodesk.Revit.DB.Level level)
        {
            _curve = curve;
            Height = height;
            Level = level;
        }

        public double Height { get; }
        public Autodesk.Revit.DB.Level Level { get; }
        public double Length => _curve.Length;

        public Curve GetCurve() => _curve;
    }
}
