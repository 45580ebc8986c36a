namespace Graphics.BelleTor
{
    /// <summary>
    /// A page box (crop, bleed, trim, art) that takes its edges from another box while Inherit is
    /// set; setting an edge gives it edges of its own and clears Inherit. The writer omits an
    /// inherited box from the page dictionary.
    /// </summary>
    internal abstract class BoxBase : Dimensions2
    {
        protected BoxBase(float left, float top, float right, float bottom) : base(left, top, right, bottom)
        {
        }

        /// <summary>A box of its own edges (a bounding box) never inherits.</summary>
        public virtual bool Inherit
        {
            get { return false; }
            set { }
        }

        public virtual Dimensions2 InheritsFrom
        {
            get { return null; }
        }

        public override float Left
        {
            get { return Inherit ? InheritsFrom.Left : base.Left; }
            set { TakeOwnEdges(); base.Left = value; }
        }

        public override float Top
        {
            get { return Inherit ? InheritsFrom.Top : base.Top; }
            set { TakeOwnEdges(); base.Top = value; }
        }

        public override float Right
        {
            get { return Inherit ? InheritsFrom.Right : base.Right; }
            set { TakeOwnEdges(); base.Right = value; }
        }

        public override float Bottom
        {
            get { return Inherit ? InheritsFrom.Bottom : base.Bottom; }
            set { TakeOwnEdges(); base.Bottom = value; }
        }

        private void TakeOwnEdges()
        {
            if (Inherit)
            {
                Dimensions2 source = InheritsFrom;
                SetBounds(source.Left, source.Top, source.Right, source.Bottom);
                Inherit = false;
            }
        }
    }

    /// <summary>
    /// The crop box of a page: the media box until it is set.
    /// </summary>
    internal class CropBoxSettings : BoxBase
    {
        private readonly AutoPageDimensions pageDimensions;
        private bool inherit = true;

        internal CropBoxSettings(AutoPageDimensions owner) : base(0f, 0f, 0f, 0f)
        {
            pageDimensions = owner;
        }

        internal CropBoxSettings(AutoPageDimensions owner, Dimensions2 dimensions)
            : base(dimensions.Left, dimensions.Top, dimensions.Right, dimensions.Bottom)
        {
            pageDimensions = owner;
            inherit = false;
        }

        public override bool Inherit
        {
            get { return inherit; }
            set { inherit = value; }
        }

        public override Dimensions2 InheritsFrom
        {
            get { return pageDimensions.MediaBox; }
        }
    }
}
