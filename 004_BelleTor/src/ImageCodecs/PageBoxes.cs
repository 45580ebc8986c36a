namespace ImageCodecs
{
    using Graphics.BelleTor;
    using Rectangle = PdfMerging.Rectangle;

    /// <summary>
    /// This class contains information for page size classes.
    /// </summary>
    internal class PageBoxes
    {
        /// <summary>
        /// A missing media box stays null until EnsureMediaBox fills it in.
        /// </summary>
        Dimensions2 mediaBox;
        Dimensions2 cropBox;
        Dimensions2 bleedBox;
        Dimensions2 trimBox;
        Dimensions2 artBox;
        Dimensions2 fallbackBox;
        /// <summary>
        /// These flags record whether the source page gave each box explicitly. CreatePageBoxes may
        /// overwrite the unset boxes with copies, so the flags, not the fields, tell whether a box
        /// was set.
        /// </summary>
        bool hasCropBox;
        bool hasBleedBox;
        bool hasTrimBox;
        bool hasArtBox;
        bool hasFallbackBox;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageBoxes">PageBoxes</see> class.
        /// </summary>
        internal PageBoxes()
        {
        }

        /// <summary>
        /// Clones a new instance of the <see cref="PageBoxes">PageBoxes</see> class.
        /// </summary>
        /// <returns>A new instance of the <see cref="PageBoxes">PageBoxes</see> class.</returns>
        internal PageBoxes Clone()
        {
            // Each box field is assigned by reference, so the clone shares its box objects with
            // this instance.
            PageBoxes result = new PageBoxes();
            result.mediaBox = this.mediaBox;
            result.cropBox = this.cropBox;
            result.bleedBox = this.bleedBox;
            result.trimBox = this.trimBox;
            result.artBox = this.artBox;
            result.fallbackBox = this.fallbackBox;
            result.hasCropBox = this.hasCropBox;
            result.hasBleedBox = this.hasBleedBox;
            result.hasTrimBox = this.hasTrimBox;
            result.hasArtBox = this.hasArtBox;
            result.hasFallbackBox = this.hasFallbackBox;
            return result;
        }

        /// <summary>
        /// Sets the MediaBox.
        /// </summary>
        /// <param name="mediaBox">The mediaBox.</param>
        internal void SetMediaBox(Rectangle mediaBox)
        {
            // Unlike the other setters, this one has no flag, because the media box is treated as
            // always present.
            this.mediaBox = this.ToDimensions(mediaBox);
        }

        /// <summary>
        /// Sets the CropBox.
        /// </summary>
        /// <param name="cropBox">The cropBox.</param>
        internal void SetCropBox(Rectangle cropBox)
        {
            this.cropBox = this.ToDimensions(cropBox);
            this.hasCropBox = true;
        }

        /// <summary>
        /// Sets the bleedBox.
        /// </summary>
        /// <param name="bleedBox">The bleedBox.</param>
        internal void SetBleedBox(Rectangle bleedBox)
        {
            this.bleedBox = this.ToDimensions(bleedBox);
            this.hasBleedBox = true;
        }

        /// <summary>
        /// Sets the trimBox.
        /// </summary>
        /// <param name="trimBox">The trimBox.</param>
        internal void SetTrimBox(Rectangle trimBox)
        {
            this.trimBox = this.ToDimensions(trimBox);
            this.hasTrimBox = true;
        }

        /// <summary>
        /// Sets the ArtBox.
        /// </summary>
        /// <param name="artBox">The artBox.</param>
        internal void SetArtBox(Rectangle artBox)
        {
            this.artBox = this.ToDimensions(artBox);
            this.hasArtBox = true;
        }

        /// <summary>
        /// Sets the fallback box.
        /// </summary>
        /// <param name="fallbackBox">The fallback box.</param>
        internal void SetFallbackBox(Rectangle fallbackBox)
        {
            this.fallbackBox = this.ToDimensions(fallbackBox);
            this.hasFallbackBox = true;
        }

        /// <summary>
        /// Gets the Dimensions2 instance such as pageBox, cropBox, bleedBox, trimBox or artBox.
        /// </summary>
        /// <param name="options">pageBox, cropBox, bleedBox, trimBox or artBox.</param>
        /// <returns>Dimensions2 instance.</returns>
        internal Dimensions2 GetBox(PageBoxType options)
        {
            // Bleed, trim and art fall back to the crop box when they are unset. The crop box
            // falls back to the media box. Any other request returns the media box directly.
            switch (options)
            {
                case PageBoxType.BleedBox:
                    if (this.hasBleedBox)
                        return this.bleedBox;
                    break;
                case PageBoxType.TrimBox:
                    if (this.hasTrimBox)
                        return this.trimBox;
                    break;
                case PageBoxType.ArtBox:
                    if (this.hasArtBox)
                        return this.artBox;
                    break;
                // Breaking out here lets the crop box request use the same fallback as the other
                // boxes.
                case PageBoxType.CropBox:
                    break;
                default:
                    return this.mediaBox;
            }

            if (this.hasCropBox)
                return this.cropBox;

            return this.mediaBox;
        }

        /// <summary>
        /// Returns a new instance of the <see cref="PageDimensions">PageDimensions</see> class.
        /// </summary>
        /// <returns>A new instance of the <see cref="PageDimensions">PageDimensions</see> class.</returns>
        internal PageDimensions CreatePageBoxes()
        {
            // In legacy mode, unset boxes are filled with copies of their fallback. The trim,
            // bleed and art boxes copy the crop box, which has already been filled from the media
            // box. This order must be kept.
            if (PageSettings.UseLegacyPageDimensions)
            {
                if (!(this.hasCropBox))
                    this.cropBox = this.mediaBox.Copy();
                if (!(this.hasTrimBox))
                    this.trimBox = this.cropBox.Copy();
                if (!(this.hasBleedBox))
                    this.bleedBox = this.cropBox.Copy();
                if (!(this.hasArtBox))
                    this.artBox = this.cropBox.Copy();
                // The fallback box copies the art box, which may itself have been copied from the
                // crop box just above.
                if (!(this.hasFallbackBox))
                    this.fallbackBox = this.artBox.Copy();
                
                // The full set is needed when the media box is not at the origin or any box other
                // than art was given. Otherwise media and art are enough.
                if (this.mediaBox.Left != 0 || this.mediaBox.Top != 0 || this.hasFallbackBox || this.hasTrimBox || this.hasBleedBox || this.hasCropBox)
                    return new FullPageBoxSet(this.mediaBox, this.cropBox, this.bleedBox, this.trimBox, this.artBox, this.fallbackBox);

                return new PageDimensions(this.mediaBox, this.artBox);
            }
            
            // Outside legacy mode, boxes that were not given are passed as null, so the resulting
            // object decides the fallbacks itself.
            Dimensions2 cropBox = null;

            if (this.hasCropBox)
                cropBox = this.cropBox;

            Dimensions2 trimBox = null;

            if (this.hasTrimBox)
                trimBox = this.trimBox;

            Dimensions2 bleedBox = null;

            if (this.hasBleedBox)
                bleedBox = this.bleedBox;

            Dimensions2 artBox = null;

            if (this.hasArtBox)
                artBox = this.artBox;

            return new AutoPageDimensions(this.mediaBox, cropBox, trimBox, bleedBox, artBox);
        }

        /// <summary>
        /// Returns a new instance of the <see cref="Dimensions2">Dimensions2</see> based on the input argument.
        /// </summary>
        /// <param name="rectangle"><see cref="Rectangle">Rectangle</see> object.</param>
        /// <returns>A new instance of the <see cref="Dimensions2">Dimensions2</see> class.</returns>
        private Dimensions2 ToDimensions(Rectangle rectangle)
        {
            // The box is stored as its minimum and maximum corners, so inverted source corners
            // still give ordered bounds.
            float xmin = rectangle.GetMinX().GetFloatValue();
            float ymin = rectangle.GetMinY().GetFloatValue();
            float xmax = rectangle.GetMaxX().GetFloatValue();
            float ymax = rectangle.GetMaxY().GetFloatValue();

            return new Dimensions2(xmin, ymin, xmax, ymax);
        }

        /// <summary>
        /// Sets the default values for the media box when it is missing or has no size.
        /// </summary>
        internal void EnsureMediaBox()
        {
            // A missing media box is created with zero size, so the size defaults below then
            // apply.
            if (this.mediaBox == null)
                this.mediaBox = new Dimensions2(0, 0, 0, 0);

            // set default size
            if (this.mediaBox.Width <= 0)
                this.mediaBox.Width = 612;

            if (this.mediaBox.Height <= 0)
                this.mediaBox.Height = 792;
        }

        /// <summary>
        /// Output page geometry for a copied page: an edge of the crop box's size at the origin,
        /// with no margins.
        /// </summary>
        internal PageDimensions ToPageDimensions()
        {
            Dimensions2 box = this.GetBox(PageBoxType.CropBox);
            return new PageDimensions(new Dimensions2(0f, 0f, box.Width, box.Height), 0f);
        }
    }
}
