using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace App.Pdf.Writing
{
    /// <summary>
    /// A colour that runs from one RGB colour to another along an axis at an angle (an axial
    /// shading pattern). GradientBoundsTracker sets the axis to the bounds of the path painted;
    /// each CreatePattern makes the pattern for the axis set last, which DrawFill and DrawStroke
    /// select.
    /// </summary>
    internal class GradientBrush : Color2
    {
        private readonly RgbColor startColor;
        private readonly RgbColor endColor;
        private readonly float angle;
        private float startX;
        private float startY;
        private float endX;
        private float endY;
        private GradientPattern pattern;

        internal GradientBrush(RgbColor startColor, RgbColor endColor, float angle)
        {
            this.startColor = startColor;
            this.endColor = endColor;
            this.angle = angle;
        }

        /// <summary>
        /// Direction of the axis in degrees, counter-clockwise from the x axis.
        /// </summary>
        internal float Angle
        {
            get { return angle; }
        }

        public override ColorSpaceModel ColorSpace
        {
            get { return startColor.ColorSpace; }
        }

        /// <summary>
        /// The axis the colours run along, from (startX, startY) to (endX, endY).
        /// </summary>
        internal void SetAxis(float startX, float startY, float endX, float endY)
        {
            this.startX = startX;
            this.startY = startY;
            this.endX = endX;
            this.endY = endY;
        }

        /// <summary>
        /// Makes the pattern for the axis set last; the paths painted before keep theirs.
        /// </summary>
        internal void CreatePattern()
        {
            pattern = new GradientPattern(startColor, endColor, startX, startY, endX, endY);
        }

        public override void DrawStroke(ContentWriter writer)
        {
            writer.SetStrokePattern(pattern);
        }

        public override void DrawFill(ContentWriter writer)
        {
            writer.SetFillPattern(pattern);
        }

        public override bool Equals(object obj)
        {
            GradientBrush other = obj as GradientBrush;
            return other != null && other.angle == angle && startColor.Equals(other.startColor) && endColor.Equals(other.endColor);
        }

        public override int GetHashCode()
        {
            return startColor.GetHashCode() ^ (endColor.GetHashCode() << 4) ^ angle.GetHashCode();
        }

        internal override RgbColor ToRgb()
        {
            return startColor;
        }

        /// <summary>
        /// The pattern object: an axial shading in DeviceRGB from the start to the end colour,
        /// extended beyond both ends of the axis.
        /// </summary>
        private class GradientPattern : PdfObjectBase
        {
            private readonly RgbColor startColor;
            private readonly RgbColor endColor;
            private readonly float[] coords;

            internal GradientPattern(RgbColor startColor, RgbColor endColor, float x1, float y1, float x2, float y2)
            {
                this.startColor = startColor;
                this.endColor = endColor;
                coords = new float[] { x1, y1, x2, y2 };
            }

            public override void Draw(PdfWriter writer)
            {
                writer.WriteBeginObject();
                writer.WriteDictionaryOpen();
                writer.WriteName("PatternType");
                writer.WriteNumber(2);
                writer.WriteName("Shading");
                writer.WriteDictionaryOpen();
                writer.WriteName("ShadingType");
                writer.WriteNumber(2);
                writer.WriteName("ColorSpace");
                writer.WriteName("DeviceRGB");
                writer.WriteName("Coords");
                writer.WriteArrayOpen();
                foreach (float value in coords)
                {
                    writer.WriteNumber(value);
                }
                writer.WriteArrayClose();
                writer.WriteName("Function");
                writer.WriteDictionaryOpen();
                writer.WriteName("FunctionType");
                writer.WriteNumber(2);
                writer.WriteName("Domain");
                writer.WriteArrayOpen();
                writer.WriteNumber0();
                writer.WriteNumber1();
                writer.WriteArrayClose();
                writer.WriteName("C0");
                startColor.WriteColorArray(writer);
                writer.WriteName("C1");
                endColor.WriteColorArray(writer);
                writer.WriteName((byte)'N');
                writer.WriteNumber1();
                writer.WriteDictionaryClose();
                writer.WriteName("Extend");
                writer.WriteArrayOpen();
                writer.WriteBoolean(true);
                writer.WriteBoolean(true);
                writer.WriteArrayClose();
                writer.WriteDictionaryClose();
                writer.WriteDictionaryClose();
                writer.WriteEndObject();
            }
        }
    }
}
