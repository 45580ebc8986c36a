using Core.BelleTor.IO;
using BelleTor.PageElements;

namespace Graphics.BelleTor
{
    /// <summary>
    /// Geometry of a drawing space (a page, an appearance stream, an offset region): its Edge,
    /// its Body inside the margins, and the mapping from layout coordinates (y down from the top
    /// of the body) to PDF coordinates (y up from the bottom).
    /// </summary>
    internal abstract partial class PageBase
    {
        private readonly Dimensions2 edge;
        private readonly Dimensions2 body;

        protected PageBase(Dimensions2 edge) : this(edge, edge)
        {
        }

        protected PageBase(Dimensions2 edge, Dimensions2 body)
        {
            this.edge = edge;
            this.body = body;
        }

        public Dimensions2 Edge
        {
            get { return edge; }
        }

        public Dimensions2 Body
        {
            get { return body; }
        }

        public float LeftMargin
        {
            get { return body.Left - edge.Left; }
            set { body.Left = edge.Left + value; }
        }

        public float TopMargin
        {
            get { return body.Top - edge.Top; }
            set { body.Top = edge.Top + value; }
        }

        public float RightMargin
        {
            get { return edge.Right - body.Right; }
            set { body.Right = edge.Right - value; }
        }

        public float BottomMargin
        {
            get { return edge.Bottom - body.Bottom; }
            set { body.Bottom = edge.Bottom - value; }
        }

        public virtual float Width
        {
            get { return edge.Width; }
            set { edge.Width = value; }
        }

        public virtual float Height
        {
            get { return edge.Height; }
            set { edge.Height = value; }
        }

        internal abstract float ScaleX { get; }

        internal abstract float ScaleY { get; }

        internal abstract PageBase Parent { get; }

        public virtual float GetPdfX(float x)
        {
            return body.Left + x;
        }

        public virtual float GetPdfY(float y)
        {
            return edge.Bottom - body.Top - y;
        }

        /// <summary>
        /// The low four bits of relativeTo place x (1 left, 2 centre, else right), the high four
        /// bits place y (0 top, else bottom); ignoreMargins measures from the edge.
        /// </summary>
        public virtual float GetPdfX(float x, RelativeAnchor relativeTo, bool ignoreMargins)
        {
            Dimensions2 box = ignoreMargins ? edge : body;
            int horizontal = (int)(relativeTo & (RelativeAnchor)15);
            if (horizontal == 1)
            {
                return box.Left + x;
            }
            if (horizontal == 2)
            {
                return box.Left + (box.Right - box.Left) / 2f + x;
            }
            return box.Right + x;
        }

        public virtual float GetPdfY(float y, RelativeAnchor relativeTo, bool ignoreMargins)
        {
            if ((relativeTo & (RelativeAnchor)240) == 0)
            {
                return ignoreMargins ? edge.Bottom - y : edge.Bottom - body.Top - y;
            }
            return ignoreMargins ? edge.Top - y : edge.Top + edge.Bottom - body.Bottom - y;
        }

        internal virtual float ToPdfX(float x)
        {
            return GetPdfX(x);
        }

        internal virtual float ToPdfY(float y)
        {
            return GetPdfY(y);
        }

        /// <summary>
        /// A distance from the top edge as a PDF y coordinate (up from the bottom edge), margins
        /// ignored; the same mapping turns a PDF y back into a distance from the top.
        /// </summary>
        internal float FlipY(float y)
        {
            return edge.Bottom - y;
        }

        internal virtual float ToPdfX(float x, float y)
        {
            return x;
        }

        internal virtual float ToPdfY(float x, float y)
        {
            return y;
        }

        internal virtual float ToPageX(float x)
        {
            return x;
        }

        internal virtual float ToPageY(float y)
        {
            return y;
        }

        internal virtual float ToPageX(float x, float y)
        {
            return x;
        }

        internal virtual float ToPageY(float x, float y)
        {
            return y;
        }

        internal virtual float ToParentPdfX(PageBase parent, float x, float y)
        {
            return ToPdfX(x);
        }

        internal virtual float ToParentPdfY(PageBase parent, float x, float y)
        {
            return ToPdfY(y);
        }

        internal virtual float AdjustX(PageBase page, float x, float y)
        {
            return x;
        }

        internal virtual float AdjustY(PageBase page, float x, float y)
        {
            return y;
        }

        internal virtual void BeginWrite(ContentCanvas canvas)
        {
        }

        internal virtual void EndWrite(ContentCanvas canvas)
        {
        }

        internal virtual void WriteRotationMatrix(ContentCanvas canvas)
        {
        }

        internal virtual void WriteRestoreRotation(ContentCanvas canvas)
        {
        }

        internal virtual void WriteAppearanceBody(ContentCanvas canvas)
        {
        }

        internal virtual void WriteAppearanceEntries(ContentCanvas canvas)
        {
        }
    }
}
