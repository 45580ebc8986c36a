/*
 * Base for the image models: stores Height, Width and an optional Trns byte array, and maps a
 * Drawing.FormatCode to the matching subclass through Create. Each subclass keeps its own jagged
 * pixel grid. In WritePixel, each subclass bounds-checks x and y before handing that grid to one
 * PixelWriter method.
 */
using ImageLoading;

namespace ImageModels
{
    internal abstract class ImageBase
    {
        private int height;
        private int width;
        private byte[] trns;

        /// <summary>
        /// Every subclass passes isQuant on to its writer method unchanged.
        /// </summary>
        internal abstract void WritePixel(PixelWriter writer, int x, int y, bool isQuant);

        /// <summary>
        /// Height comes first here; subclasses forward their (wid, hgt) in that order, so wid
        /// becomes Height and hgt becomes Width.
        /// </summary>
        internal ImageBase(int height, int width)
        {
            this.height = height;
            this.width = width;
        }

        /// <summary>
        /// Returns null for a code that no case matches, so callers must check. Example: Create(10,
        /// 20, FormatCode.Gray4) builds a GrayImage with Height 10 and Width 20, whose outer array
        /// is 10 long.
        /// </summary>
        internal static ImageBase Create(int height, int width, Drawing.FormatCode pdf)
        {
            ImageBase returnValue = null;
            switch (pdf)
            {
                case Drawing.FormatCode.Indexed:
                    returnValue = new IndexedImage(height, width);
                    break;
                case Drawing.FormatCode.Rgba:
                    returnValue = new RgbaImage(height, width);
                    break;
                case Drawing.FormatCode.Rgb:
                    returnValue = new RgbImage(height, width);
                    break;
                case Drawing.FormatCode.TrueColorAlpha:
                    returnValue = new TrueColorAlphaImage(height, width);
                    break;
                // The four gray codes Gray1, Gray2, Gray4 and Gray8 all share GrayImage.
                case Drawing.FormatCode.Gray1:
                    returnValue = new GrayImage(height, width);
                    break;
                case Drawing.FormatCode.Gray2:
                    returnValue = new GrayImage(height, width);
                    break;
                case Drawing.FormatCode.Gray4:
                    returnValue = new GrayImage(height, width);
                    break;
                case Drawing.FormatCode.Gray8:
                    returnValue = new GrayImage(height, width);
                    break;
                case Drawing.FormatCode.Palette:
                    returnValue = new PaletteImage(height, width);
                    break;
                case Drawing.FormatCode.GrayAlpha16:
                    returnValue = new Gray16Image(height, width);
                    break;
                case Drawing.FormatCode.GrayAlpha:
                    returnValue = new GrayAlphaImage(height, width);
                    break;
                // The four variant codes share RgbaImage with Rgba.
                case Drawing.FormatCode.RgbaVariant4:
                    returnValue = new RgbaImage(height, width);
                    break;
                case Drawing.FormatCode.RgbaVariant3:
                    returnValue = new RgbaImage(height, width);
                    break;
                case Drawing.FormatCode.RgbaVariant2:
                    returnValue = new RgbaImage(height, width);
                    break;
                case Drawing.FormatCode.RgbaVariant1:
                    returnValue = new RgbaImage(height, width);
                    break;
            }

            return returnValue;
        }

        internal int Height
        {
            get { return height; }
        }

        internal int Width
        {
            get { return width; }
        }

        /// <summary>
        /// Null until a caller assigns it; this class only stores it and never reads it itself.
        /// </summary>
        internal byte[] Trns
        {
            get
            {
                return trns;
            }

            set
            {
                trns = value;
            }
        }
    }
}
