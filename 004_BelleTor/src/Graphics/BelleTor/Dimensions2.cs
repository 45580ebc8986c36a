/*
 * Holds a mutable rectangle in layout coordinates as four floats, with width and height derived
 * from the edges rather than stored. Constructors build it from edges, from a size anchored at the
 * origin, by insetting another rectangle, or from a named page size that is turned to landscape by
 * swapping its sides. Instances compare by their edges, so two separate objects with the same
 * bounds are equal and hash alike. The two subclasses add only a page reference set through
 * Attach.
 */
using System;

namespace Graphics.BelleTor
{
    /// <summary>
    /// A rectangle in layout space: Left/Top/Right/Bottom with Top above Bottom, so Height is
    /// Bottom - Top. A page edge runs from (0, 0) to (width, height).
    /// </summary>
    internal class Dimensions2
    {
        private float left;
        private float top;
        private float right;
        private float bottom;

        /// <summary>
        /// All four edges start at zero.
        /// </summary>
        public Dimensions2()
        {
        }

        public Dimensions2(float left, float top, float right, float bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        /// <summary>
        /// Anchored at the origin: Dimensions2(612, 792) gives Left 0, Top 0, Right 612 and Bottom
        /// 792.
        /// </summary>
        public Dimensions2(float width, float height) : this(0f, 0f, width, height)
        {
        }

        /// <summary>
        /// The rectangle inset by margins on all four sides.
        /// </summary>
        public Dimensions2(Dimensions2 outer, float margins)
            : this(outer.Left + margins, outer.Top + margins, outer.Right - margins, outer.Bottom - margins)
        {
        }

        /// <summary>
        /// Left and Top keep their default of zero. Landscape swaps the portrait sides, so A4 at
        /// 595 × 842 becomes 842 × 595.
        /// </summary>
        public Dimensions2(PageSize size, PageOrientation orientation)
        {
            float width;
            float height;
            GetSize(size, out width, out height);
            if (orientation == PageOrientation.Landscape)
            {
                float swap = width;
                width = height;
                height = swap;
            }
            right = width;
            bottom = height;
        }

        public virtual float Left
        {
            get { return left; }
            set { left = value; }
        }

        public virtual float Top
        {
            get { return top; }
            set { top = value; }
        }

        public virtual float Right
        {
            get { return right; }
            set { right = value; }
        }

        public virtual float Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        /// <summary>
        /// Derived, not stored: setting Width moves Right and keeps Left. For example, Left 10 with
        /// Width 100 gives Right 110, and a negative width puts Right to the left of Left.
        /// </summary>
        public virtual float Width
        {
            get { return Right - Left; }
            set { Right = Left + value; }
        }

        /// <summary>
        /// Setting Height moves Bottom and keeps Top, so Top 20 with Height 50 gives Bottom 70.
        /// </summary>
        public virtual float Height
        {
            get { return Bottom - Top; }
            set { Bottom = Top + value; }
        }

        /// <summary>
        /// Writes the fields directly and bypasses the virtual property setters that a subclass
        /// could override.
        /// </summary>
        internal void SetBounds(float left, float top, float right, float bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        /// <summary>
        /// A copy of this rectangle.
        /// </summary>
        internal Dimensions2 Copy()
        {
            // The result is always a plain Dimensions2, even when Copy is called on a subclass.
            return new Dimensions2(Left, Top, Right, Bottom);
        }

        public override bool Equals(object obj)
        {
            // Compares through the properties. Because of the as cast, a subclass instance equals
            // a plain Dimensions2 that has the same four edges.
            Dimensions2 other = obj as Dimensions2;
            return other != null && other.Left == Left && other.Top == Top && other.Right == Right && other.Bottom == Bottom;
        }

        public override int GetHashCode()
        {
            // XOR of the four edge hashes, so instances that are equal by Equals share a hash.
            return Left.GetHashCode() ^ Top.GetHashCode() ^ Right.GetHashCode() ^ Bottom.GetHashCode();
        }

        /// <summary>
        /// Sizes in points (1/72 inch), portrait.
        /// </summary>
        private static void GetSize(PageSize size, out float width, out float height)
        {
            // Any size that is not listed here falls to the default of 612 × 792.
            switch (size)
            {
                case PageSize.A3: width = 842f; height = 1190f; break;
                case PageSize.A4: width = 595f; height = 842f; break;
                case PageSize.A5: width = 420f; height = 595f; break;
                case PageSize.A6: width = 297f; height = 420f; break;
                case PageSize.B3: width = 1001f; height = 1417f; break;
                case PageSize.B4: width = 709f; height = 1001f; break;
                case PageSize.B5: width = 499f; height = 709f; break;
                case PageSize.B5JIS: width = 516f; height = 729f; break;
                case PageSize.DoublePostcard: width = 567f; height = 420f; break;
                case PageSize.Envelope10: width = 297f; height = 684f; break;
                case PageSize.EnvelopeDL: width = 312f; height = 624f; break;
                case PageSize.EnvelopeC5: width = 459f; height = 649f; break;
                case PageSize.EnvelopeB5: width = 499f; height = 709f; break;
                case PageSize.EnvelopeMonarch: width = 279f; height = 540f; break;
                case PageSize.Executive: width = 522f; height = 756f; break;
                case PageSize.Legal: width = 612f; height = 1008f; break;
                case PageSize.Folio: width = 612f; height = 936f; break;
                case PageSize.Postcard: width = 284f; height = 420f; break;
                case PageSize.PRC16K: width = 414f; height = 610f; break;
                case PageSize.PRC32K: width = 275f; height = 428f; break;
                case PageSize.Quatro: width = 610f; height = 780f; break;
                case PageSize.Statement: width = 396f; height = 612f; break;
                case PageSize.Tabloid: width = 792f; height = 1224f; break;
                default: width = 612f; height = 792f; break;
            }
        }
    }

    /// <summary>
    /// The edge rectangle of an AutoPageDimensions, kept in step with its crop box.
    /// </summary>
    internal class PageEdge : Dimensions2
    {
        private PageBase owner;

        internal void Attach(PageBase owner)
        {
            this.owner = owner;
        }
    }

    /// <summary>
    /// The body (inside the margins) of an AutoPageDimensions.
    /// </summary>
    internal class PageBody : Dimensions2
    {
        private PageBase owner;

        internal void Attach(PageBase owner)
        {
            this.owner = owner;
        }
    }
}
