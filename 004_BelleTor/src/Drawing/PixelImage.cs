using ImageModels;
using ImageLoading;

namespace Drawing
{
    /// <summary>
    /// A raster image of a given pixel format: the decoders write it pixel by pixel through
    /// brushes, and the PNG encoder and the converters read its storage (PixelData), whose class
    /// ImageBase.Create chooses by format. While BackGround is set, a brush overwrites pixels
    /// instead of blending its alpha with them.
    /// </summary>
    internal class PixelImage
    {
        private readonly int height;
        private readonly int width;
        private readonly FormatCode pixelFormat;
        private readonly ImageBase pixelData;
        private bool backGround;

        internal PixelImage(int height, int width, FormatCode pixelFormat)
        {
            this.height = height;
            this.width = width;
            this.pixelFormat = pixelFormat;
            pixelData = ImageBase.Create(height, width, pixelFormat);
        }

        internal int Height
        {
            get { return height; }
        }

        internal int Width
        {
            get { return width; }
        }

        internal FormatCode PixelFormat
        {
            get { return pixelFormat; }
        }

        internal ImageBase PixelData
        {
            get { return pixelData; }
        }

        internal bool BackGround
        {
            get { return backGround; }
            set { backGround = value; }
        }

        /// <summary>
        /// Writes the brush's colour at column x of row y.
        /// </summary>
        internal void SetPixel(PixelWriter brush, int x, int y)
        {
            pixelData.WritePixel(brush, x, y, backGround);
        }
    }
}
