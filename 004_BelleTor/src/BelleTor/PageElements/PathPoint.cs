using Core.BelleTor.IO;


namespace BelleTor.PageElements
{
    /// <summary>
    /// One straight segment of a path, ending at (x, y).
    /// </summary>
    internal class PathPoint : CurveSegment
    {
        private float x;
        private float y;

        #region constructors
        /// <summary>
        /// Used to create a path "command" with a destination coordinate.
        /// </summary>
        /// <param name="x">The X coordinate of the destination coordinate.</param>
        /// <param name="y">The Y coordinate of the destination coordinate.</param>
        public PathPoint(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
        #endregion

        #region public properties
        public float X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }

        public float Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }

        public override void Draw(ContentWriter writer)
        {
            // Writes only a line-to, so the path must already have a current point from an earlier
            // segment. The coordinates are written as stored, with no offset or conversion.
            writer.Write_l_(this.x, this.y);
        }

        #endregion
    }

}
