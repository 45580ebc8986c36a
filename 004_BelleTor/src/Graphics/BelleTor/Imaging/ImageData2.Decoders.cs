/*
 * Turns image file bytes into PDF image XObjects. GetImage looks at the leading bytes and picks
 * one of two readers. JpegImageData scans the JPEG marker segments for size, component count,
 * density and an Adobe segment, then writes the file unchanged as the stream. PngImageData decodes
 * every pixel up front through a SampleCollector into 8-bit colour and alpha arrays. Both Draw
 * methods open the object and dictionary, let WriteImageHeader add the shared entries, then add
 * their own filter and length entries. A PNG writes each stream length as a separate object after
 * its stream, so the number of objects it needs depends on whether any transparency was found.
 */
using System;
using System.IO;
using Core.BelleTor.IO;

namespace Graphics.BelleTor.Imaging
{
    /// <summary>
    /// Reading an image file: JPEG data is written as it is (DCTDecode), PNG data is decoded
    /// (PngFile, PngEncoder.ConvertImage) and written Flate-compressed, its alpha as a soft mask.
    /// </summary>
    internal abstract partial class ImageData2
    {
        /// <summary>
        /// The image in data; NotSupportedException for a format other than JPEG or PNG.
        /// </summary>
        internal static ImageData2 GetImage(byte[] data)
        {
            // The JPEG test needs only the two start-of-image bytes, and the PNG test compares the
            // first four signature bytes. Empty or short arrays fall through to the exception.
            if (data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8)
            {
                return new JpegImageData(data);
            }
            if (data.Length > 8 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                return new PngImageData(data);
            }
            throw new NotSupportedException("The image is neither JPEG nor PNG.");
        }

        internal static ImageData2 GetImage(string path)
        {
            // The whole file is read into memory, because both readers index the byte array
            // directly.
            return GetImage(File.ReadAllBytes(path));
        }

        /// <summary>
        /// Writes the dictionary entries every image XObject has.
        /// </summary>
        protected void WriteImageHeader(PdfWriter writer, string colorSpace, int bitsPerComponent)
        {
            // Only entries are written here. The caller must already have opened the dictionary,
            // and it adds its own filter and length entries afterwards.
            writer.WriteName(TypeName);
            writer.WriteName(XObjectName);
            writer.WriteName(SubtypeName);
            writer.WriteName("Image");
            writer.WriteName("Width");
            writer.WriteNumber(Width);
            writer.WriteName("Height");
            writer.WriteNumber(Height);
            // A null colour space leaves the entry out.
            if (colorSpace != null)
            {
                writer.WriteName("ColorSpace");
                writer.WriteName(colorSpace);
            }
            writer.WriteName("BitsPerComponent");
            writer.WriteNumber(bitsPerComponent);
        }
    }

    /// <summary>
    /// A JPEG image: size and colour components from its frame header, resolution from its JFIF
    /// header (96 dpi without one); the file is the stream.
    /// </summary>
    internal class JpegImageData : ImageData2
    {
        /// <summary>
        /// The file bytes exactly as read; Draw writes them as the stream.
        /// </summary>
        private readonly byte[] data;
        private readonly int components;
        private readonly bool adobeInverted;

        /// <summary>
        /// ReadHeader runs once, and the private constructor spreads its array over the base call
        /// and the fields.
        /// </summary>
        internal JpegImageData(byte[] data)
            : this(data, ReadHeader(data))
        {
        }

        /// <summary>
        /// Indices 0, 1, 3 and 4 (width, height and the two densities) go to the base class; index
        /// 2 is the component count and index 5 the Adobe flag.
        /// </summary>
        private JpegImageData(byte[] data, int[] header)
            : base(header[0], header[1], header[3], header[4])
        {
            this.data = data;
            components = header[2];
            adobeInverted = header[5] == 1;
        }

        /// <summary>
        /// Width, height, components, horizontal and vertical dpi, Adobe marker present.
        /// </summary>
        private static int[] ReadHeader(byte[] data)
        {
            // Defaults are 96 dpi in both directions and no Adobe segment. Scanning starts after
            // the two start-of-image bytes.
            int[] header = { 0, 0, 0, 96, 96, 0 };
            int position = 2;
            while (position + 4 <= data.Length)
            {
                // Bytes that are not a marker prefix are skipped one at a time.
                if (data[position] != 0xFF)
                {
                    position++;
                    continue;
                }
                byte marker = data[position + 1];
                // A repeated 0xFF is fill and advances by one byte. The standalone markers (0x01
                // and the restart markers D0 to D7) carry no length and advance by two.
                if (marker == 0xFF || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    position += marker == 0xFF ? 1 : 2;
                    continue;
                }
                // The big-endian segment length counts its own two bytes, so the next marker
                // starts at segment + length - 2. For example, length 16 at position 2 gives
                // segment 6 and next position 20.
                int length = (data[position + 2] << 8) | data[position + 3];
                int segment = position + 4;
                if (marker == 0xE0 && length >= 14 && segment + 12 <= data.Length && data[segment] == (byte)'J' && data[segment + 1] == (byte)'F' && data[segment + 2] == (byte)'I' && data[segment + 3] == (byte)'F')
                {
                    // Density units 1 give dots per inch (2: per centimetre).
                    int units = data[segment + 7];
                    int xDensity = (data[segment + 8] << 8) | data[segment + 9];
                    int yDensity = (data[segment + 10] << 8) | data[segment + 11];
                    // Any other unit value, or a zero density, keeps the 96 dpi default.
                    if (units == 1 && xDensity > 0 && yDensity > 0)
                    {
                        header[3] = xDensity;
                        header[4] = yDensity;
                    }
                    else if (units == 2 && xDensity > 0 && yDensity > 0)
                    {
                        // Per-centimetre densities are converted to dpi and rounded: 118 per cm
                        // gives 118 * 2.54 + 0.5 = 300.22, truncated to 300.
                        header[3] = (int)(xDensity * 2.54f + 0.5f);
                        header[4] = (int)(yDensity * 2.54f + 0.5f);
                    }
                }
                else if (marker == 0xEE && length >= 12 && segment + 5 <= data.Length && data[segment] == (byte)'A' && data[segment + 1] == (byte)'d' && data[segment + 2] == (byte)'o' && data[segment + 3] == (byte)'b' && data[segment + 4] == (byte)'e')
                {
                    // Only the presence of the Adobe segment is recorded; none of its other bytes
                    // are read.
                    header[5] = 1;
                }
                else if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC && segment + 6 <= data.Length)
                {
                    // The start-of-frame layout is a precision byte, then height, width and
                    // component count, so index 1 (height) is filled before index 0 (width).
                    // Returning here means segments after the frame header are never examined.
                    header[1] = (data[segment + 1] << 8) | data[segment + 2];
                    header[0] = (data[segment + 3] << 8) | data[segment + 4];
                    header[2] = data[segment + 5];
                    return header;
                }
                position = segment + length - 2;
            }
            // Reached when the data ends before any frame header has been found.
            throw new InvalidDataException("The JPEG data has no frame header.");
        }

        public override void Draw(PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            // One component is written as grey and four as CMYK; any other count is written as
            // RGB. Samples are always declared as 8 bits.
            WriteImageHeader(writer, components == 1 ? "DeviceGray" : components == 4 ? "DeviceCMYK" : "DeviceRGB", 8);
            if (components == 4 && adobeInverted)
            {
                // Adobe's CMYK JPEGs store the inks inverted.
                writer.WriteName("Decode");
                writer.WriteArrayOpen();
                // Each ink gets a [1 0] pair, which maps every sample to its inverse.
                for (int i = 0; i < 4; i++)
                {
                    writer.WriteNumber(1);
                    writer.WriteNumber(0);
                }
                writer.WriteArrayClose();
            }
            writer.WriteName(FilterName);
            writer.WriteName("DCTDecode");
            writer.WriteName(LengthName);
            // The length is the whole file, since the stream is the file as read.
            writer.WriteNumber(data.Length);
            writer.WriteDictionaryClose();
            writer.WriteStream(data, data.Length);
            writer.WriteEndObject();
        }
    }

    /// <summary>
    /// A PNG image, read by PngFile and decoded to pixels by PngEncoder.ConvertImage: the colour
    /// samples written Flate-compressed as grey or RGB, an alpha channel (or a tRNS
    /// transparency) as a soft mask image. 16-bit samples keep their high byte.
    /// </summary>
    internal class PngImageData : ImageData2
    {
        /// <summary>
        /// One byte per pixel for grey or three for RGB, stored row by row.
        /// </summary>
        private readonly byte[] samples;
        /// <summary>
        /// Null when every pixel was fully opaque; otherwise one opacity byte per pixel.
        /// </summary>
        private readonly byte[] alpha;
        private readonly bool gray;

        internal PngImageData(byte[] data)
            : this(new global::PngDecoding.PngFile(data))
        {
        }

        private PngImageData(global::PngDecoding.PngFile png)
            : base(png.Width, png.Height, 96f, 96f)
        {
            global::Drawing.PixelImage image = global::PngEncoding.PngEncoder.ConvertImage(png, global::Drawing.FormatCode.Default);
            // Grey images (colour types 0 and 4) stay grey; palette and colour images are RGB.
            gray = png.PngColorType == 0 || png.PngColorType == 4;
            // Every pixel goes through the collector. Position is set before each WritePixel so
            // the callback knows where to store it: pixel (3, 2) in a 10-wide image is index 2 *
            // 10 + 3 = 23.
            SampleCollector collector = new SampleCollector(Width, Height, gray);
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    collector.Position = y * Width + x;
                    image.PixelData.WritePixel(collector, x, y, false);
                }
            }
            samples = collector.Samples;
            // The mask is dropped when every opacity rounded to 255, so an opaque PNG gets no
            // SMask.
            alpha = collector.HasAlpha ? collector.Alpha : null;
        }

        public override int RequiredPdfObjects
        {
            // The objects are the image, its length object and, with alpha, the mask and the
            // mask's length object.
            get { return alpha != null ? 4 : 2; }
        }

        public override void Draw(PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            WriteImageHeader(writer, gray ? "DeviceGray" : "DeviceRGB", 8);
            if (alpha != null)
            {
                // The mask is the object two after the image, behind the image's length object.
                // The writes below must keep that order.
                writer.WriteName("SMask");
                writer.WriteReference(writer.GetObjectNumber(2));
            }
            WriteStreamEntries(writer, 1);
            // The compressed size is known only after the stream is written. That is why Length is
            // an indirect reference, and the number object it points to is written right after.
            int length = writer.WriteStreamWithCompression(samples, samples.Length);
            writer.WriteEndObject();
            writer.WriteBeginObject();
            writer.WriteNumber(length);
            writer.WriteEndObject();
            if (alpha != null)
            {
                writer.WriteBeginObject();
                writer.WriteDictionaryOpen();
                // The mask is a grey image of the same size. Its own Length entry points to the
                // object right after the mask.
                WriteImageHeader(writer, "DeviceGray", 8);
                WriteStreamEntries(writer, 1);
                length = writer.WriteStreamWithCompression(alpha, alpha.Length);
                writer.WriteEndObject();
                writer.WriteBeginObject();
                writer.WriteNumber(length);
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Length (in the object lengthOffset after the one being written) and filter.
        /// </summary>
        private static void WriteStreamEntries(PdfWriter writer, int lengthOffset)
        {
            // This closes the dictionary, so callers must write every other entry first.
            writer.WriteName(LengthName);
            writer.WriteReference(writer.GetObjectNumber(lengthOffset));
            writer.WriteName(FilterName);
            writer.WriteName(FlateDecodeName);
            writer.WriteDictionaryClose();
        }

        /// <summary>
        /// Receives the decoded pixels in whatever layout the PNG had and keeps 8-bit grey or
        /// RGB samples and an 8-bit alpha channel.
        /// </summary>
        private class SampleCollector : global::ImageLoading.PixelWriter
        {
            internal readonly byte[] Samples;
            internal readonly byte[] Alpha;
            /// <summary>
            /// Becomes true once any pixel is less than fully opaque, and never goes back to false.
            /// </summary>
            internal bool HasAlpha;
            /// <summary>
            /// Set by the caller before each pixel is delivered; it counts pixels, not bytes.
            /// </summary>
            internal int Position;
            private readonly bool gray;

            internal SampleCollector(int width, int height, bool gray)
            {
                this.gray = gray;
                // The alpha array is allocated even for opaque images and is discarded afterwards
                // when HasAlpha stays false.
                Samples = new byte[width * height * (gray ? 1 : 3)];
                Alpha = new byte[width * height];
            }

            private void Put(byte red, byte green, byte blue, float opacity)
            {
                // In grey mode only the first channel is stored, at Position. In RGB mode three
                // bytes are stored, starting at Position * 3.
                if (gray)
                {
                    Samples[Position] = red;
                }
                else
                {
                    Samples[Position * 3] = red;
                    Samples[Position * 3 + 1] = green;
                    Samples[Position * 3 + 2] = blue;
                }
                // Opacity from 0 to 1 becomes a rounded byte: 0.5 gives 128, and values outside
                // the range clamp to 0 or 255.
                int value = (int)(opacity * 255f + 0.5f);
                Alpha[Position] = (byte)(value < 0 ? 0 : value > 255 ? 255 : value);
                if (value < 255)
                {
                    HasAlpha = true;
                }
            }

            internal override void ApplyGray8(global::Graphics.GrayPixel[][] imgData, int x, int y, bool isCustomA)
            {
                byte value = imgData[y][x].Value;
                Put(value, value, value, 1f);
            }

            internal override void ApplyGray16(global::Graphics.PackedShort[][] imgData, int x, int y, bool isCustomA)
            {
                // 16-bit samples keep their high byte, so 0x1234 becomes 0x12.
                byte value = (byte)(imgData[y][x].Value >> 8);
                Put(value, value, value, 1f);
            }

            internal override void ApplyGrayAlpha8(global::Graphics.ByteFloatPair[][] imgData, int x, int y, bool isCustomA)
            {
                // Grey-with-alpha pixels hold the grey value in Flag and the opacity in Weight.
                byte value = imgData[y][x].Flag;
                Put(value, value, value, imgData[y][x].Weight);
            }

            internal override void ApplyGray16Alpha(global::Graphics.UShortFloatPair[][] imgData, int x, int y, bool isCustomA)
            {
                byte value = (byte)(imgData[y][x].Value >> 8);
                Put(value, value, value, imgData[y][x].Weight);
            }

            internal override void ApplyRgb24(global::Graphics.ByteTriple[][] imgData, int x, int y, bool isCustomA)
            {
                global::Graphics.ByteTriple pixel = imgData[y][x];
                Put(pixel.First, pixel.Second, pixel.Third, 1f);
            }

            internal override void ApplyRgba32(global::Graphics.RgbaPixel[][] imgData, int x, int y, bool isCustomA)
            {
                global::Graphics.RgbaPixel pixel = imgData[y][x];
                Put(pixel.RedChannel, pixel.GreenChannel, pixel.BlueChannel, pixel.Alpha);
            }

            internal override void ApplyRgb48(global::Graphics.UShortTriple[][] imgData, int x, int y, bool isCustomA)
            {
                global::Graphics.UShortTriple pixel = imgData[y][x];
                Put((byte)(pixel.X >> 8), (byte)(pixel.Y >> 8), (byte)(pixel.Z >> 8), 1f);
            }

            internal override void ApplyRgba64(global::Graphics.QuadPacket[][] imgData, int x, int y, bool isCustomA)
            {
                global::Graphics.QuadPacket pixel = imgData[y][x];
                // Left, Top and Width carry the three colour channels, and Ratio carries the
                // opacity.
                Put((byte)(pixel.Left >> 8), (byte)(pixel.Top >> 8), (byte)(pixel.Width >> 8), pixel.Ratio);
            }

            internal override bool IsSameAs(global::ImageLoading.PixelWriter other)
            {
                // Only the same instance counts as the same writer.
                return ReferenceEquals(this, other);
            }
        }
    }
}
