/*
 * Read-only record of a source image and the rectangle cut from it: start X and Y plus width and
 * height, all Length2 values set once in the constructor.
 */
namespace Layout {
    using Graphics.BelleTor.Imaging;
    using Units;

    internal class ImageClipData {
        #region Private Fields

        private ImageData2 sourceImageData;
        private Length2 clipStartX;
        private Length2 clipStartY;
        private Length2 clipedImageWidth;
        private Length2 clipedImageHeight;


        #endregion

        #region Internal Constructors

        /// <summary>
        /// Values are stored as given, with no range or null checks; for example ClipStartX 10,
        /// ClipStartY 5, width 40 and height 20 describe the region from (10, 5) to (50, 25) of the
        /// source.
        /// </summary>
        internal ImageClipData(ImageData2 SourceImageData, Length2 ClipStartX, Length2 ClipStartY, Length2 ClipedImageWidth, Length2 ClipedImageHeight) {
            this.sourceImageData = SourceImageData;
            this.clipStartX = ClipStartX;
            this.clipStartY = ClipStartY;
            this.clipedImageWidth = ClipedImageWidth;
            this.clipedImageHeight = ClipedImageHeight;
        }

        #endregion

        #region Internal Properties

        internal ImageData2 SourceImageData {
            get {
                return this.sourceImageData;
            }
        }

        internal Length2 ClipStartX {
            get {
                return this.clipStartX;
            }
        }

        internal Length2 ClipStartY {
            get {
                return this.clipStartY;
            }
        }

        internal Length2 ClipedImageWidth {
            get {
                return this.clipedImageWidth;
            }
        }

        internal Length2 ClipedImageHeight {
            get {
                return this.clipedImageHeight;
            }
        }

        #endregion
    }
}
