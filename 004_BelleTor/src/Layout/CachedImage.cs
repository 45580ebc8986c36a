/*
 * Holds one loaded background image painter together with the bookkeeping ImageCache needs to
 * share it between style contexts: a reference count and a flag marking whether the count was
 * already raised.
 */
namespace Layout {
    internal class CachedImage {
        #region Private Fields

        private BackgroundImagePainter imageResource;
        /// <summary>
        /// Starts at 1 to count the context that first loads the image; ImageCache.ReleaseImages
        /// removes the entry once this falls to 0.
        /// </summary>
        private int referenceCount = 1;
        private bool referenceCountUpdate = false;


        #endregion

        #region Internal Constructors

        internal CachedImage(BackgroundImagePainter ImageResource) {
            this.imageResource = ImageResource;
        }

        #endregion

        #region Internal Properties

        internal BackgroundImagePainter ImageResource {
            get {
                return this.imageResource;
            }
        }

        internal int ReferenceCount {
            get {
                return this.referenceCount;
            }
            set {
                this.referenceCount = value;
            }
        }

        internal bool ReferenceCountUpdate {
            get {
                return this.referenceCountUpdate;
            }
            set {
                this.referenceCountUpdate = value;
            }
        }

        #endregion
    }
}
