using System;
using System.IO;
using System.IO.Compression;
using Core.BelleTor.IO;

namespace Graphics.BelleTor.Imaging
{
    /// <summary>
    /// Reading an image file: JPEG data is written as it is (DCTDecode), PNG data is decoded and
    /// written Flate-compressed, its alpha channel as a soft mask.
    /// </summary>
    internal abstract partial class ImageData2
    {
        /// <summary>
        /// The image in data; NotSupportedException for a format other than JPEG or PNG.
        /// </summary>
        internal static ImageData2 GetImage(byte[] data)
        {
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
            return GetImage(File.ReadAllBytes(path));
        }

        /// <summary>
        /// Writes the dictionary entries every image XObject has.
        /// </summary>
        protected void WriteImageHeader(PdfWriter writer, string colorSpace, int bitsPerComponent)
        {
            writer.WriteName(TypeName);
            writer.WriteName(XObjectName);
            writer.WriteName(SubtypeName);
            writer.WriteName("Image");
            writer.WriteName("Width");
            writer.WriteNumber(Width);
            writer.WriteName("Height");
            writer.WriteNumber(Height);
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
        private readonly byte[] data;
        private readonly int components;
        private readonly bool adobeInverted;

        internal JpegImageData(byte[] data)
            : this(data, ReadHeader(data))
        {
        }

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
            int[] header = { 0, 0, 0, 96, 96, 0 };
            int position = 2;
            while (position + 4 <= data.Length)
            {
                if (data[position] != 0xFF)
                {
                    position++;
                    continue;
                }
                byte marker = data[position + 1];
                if (marker == 0xFF || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    position += marker == 0xFF ? 1 : 2;
                    continue;
                }
                int length = (data[position + 2] << 8) | data[position + 3];
                int segment = position + 4;
                if (marker == 0xE0 && length >= 14 && segment + 12 <= data.Length && data[segment] == (byte)'J' && data[segment + 1] == (byte)'F' && data[segment + 2] == (byte)'I' && data[segment + 3] == (byte)'F')
                {
                    // Density units 1 give dots per inch (2: per centimetre).
                    int units = data[segment + 7];
                    int xDensity = (data[segment + 8] << 8) | data[segment + 9];
                    int yDensity = (data[segment + 10] << 8) | data[segment + 11];
                    if (units == 1 && xDensity > 0 && yDensity > 0)
                    {
                        header[3] = xDensity;
                        header[4] = yDensity;
                    }
                    else if (units == 2 && xDensity > 0 && yDensity > 0)
                    {
                        header[3] = (int)(xDensity * 2.54f + 0.5f);
                        header[4] = (int)(yDensity * 2.54f + 0.5f);
                    }
                }
                else if (marker == 0xEE && length >= 12 && segment + 5 <= data.Length && data[segment] == (byte)'A' && data[segment + 1] == (byte)'d' && data[segment + 2] == (byte)'o' && data[segment + 3] == (byte)'b' && data[segment + 4] == (byte)'e')
                {
                    header[5] = 1;
                }
                else if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC && segment + 6 <= data.Length)
                {
                    header[1] = (data[segment + 1] << 8) | data[segment + 2];
                    header[0] = (data[segment + 3] << 8) | data[segment + 4];
                    header[2] = data[segment + 5];
                    return header;
                }
                position = segment + length - 2;
            }
            throw new InvalidDataException("The JPEG data has no frame header.");
        }

        public override void Draw(PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            WriteImageHeader(writer, components == 1 ? "DeviceGray" : components == 4 ? "DeviceCMYK" : "DeviceRGB", 8);
            if (components == 4 && adobeInverted)
            {
                // Adobe's CMYK JPEGs store the inks inverted.
                writer.WriteName("Decode");
                writer.WriteArrayOpen();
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
            writer.WriteNumber(data.Length);
            writer.WriteDictionaryClose();
            writer.WriteStream(data, data.Length);
            writer.WriteEndObject();
        }
    }

    /// <summary>
    /// A PNG image (not interlaced): its rows decoded, the colour samples written
    /// Flate-compressed (palette images as indexed colour) and an alpha channel as a soft mask
    /// image. 16-bit samples keep their high byte.
    /// </summary>
    internal class PngImageData : ImageData2
    {
        private readonly byte[] samples;
        private readonly byte[] alpha;
        private readonly byte[] palette;
        private readonly int bitDepth;
        private readonly int colorType;

        internal PngImageData(byte[] data)
            : this(new PngReader(data))
        {
        }

        private PngImageData(PngReader png)
            : base(png.Width, png.Height, png.Dpi, png.Dpi)
        {
            samples = png.Samples;
            alpha = png.Alpha;
            palette = png.Palette;
            bitDepth = png.OutputBitDepth;
            colorType = png.ColorType;
        }

        public override int RequiredPdfObjects
        {
            get { return alpha != null ? 4 : 2; }
        }

        public override void Draw(PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            if (colorType == 3)
            {
                WriteImageHeader(writer, null, bitDepth);
                writer.WriteName("ColorSpace");
                writer.WriteArrayOpen();
                writer.WriteName("Indexed");
                writer.WriteName("DeviceRGB");
                writer.WriteNumber(palette.Length / 3 - 1);
                writer.WriteText(palette);
                writer.WriteArrayClose();
            }
            else
            {
                WriteImageHeader(writer, colorType == 0 || colorType == 4 ? "DeviceGray" : "DeviceRGB", bitDepth);
            }
            if (alpha != null)
            {
                writer.WriteName("SMask");
                writer.WriteReference(writer.GetObjectNumber(2));
            }
            WriteStreamEntries(writer, 1);
            int length = writer.WriteStreamWithCompression(samples, samples.Length);
            writer.WriteEndObject();
            writer.WriteBeginObject();
            writer.WriteNumber(length);
            writer.WriteEndObject();
            if (alpha != null)
            {
                writer.WriteBeginObject();
                writer.WriteDictionaryOpen();
                WriteImageHeader(writer, "DeviceGray", 8);
                WriteStreamEntries(writer, 3);
                length = writer.WriteStreamWithCompression(alpha, alpha.Length);
                writer.WriteEndObject();
                writer.WriteBeginObject();
                writer.WriteNumber(length);
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Length (in the object lengthOffset after this one's first) and filter.
        /// </summary>
        private static void WriteStreamEntries(PdfWriter writer, int lengthOffset)
        {
            writer.WriteName(LengthName);
            writer.WriteReference(writer.GetObjectNumber(lengthOffset));
            writer.WriteName(FilterName);
            writer.WriteName(FlateDecodeName);
            writer.WriteDictionaryClose();
        }

        /// <summary>
        /// Reads the chunks of a PNG file and undoes its row filters.
        /// </summary>
        private class PngReader
        {
            internal int Width;
            internal int Height;
            internal int ColorType;
            internal int OutputBitDepth;
            internal float Dpi = 96f;
            internal byte[] Samples;
            internal byte[] Alpha;
            internal byte[] Palette;

            internal PngReader(byte[] data)
            {
                int bitDepth = 0;
                MemoryStream compressed = new MemoryStream();
                int position = 8;
                while (position + 8 <= data.Length)
                {
                    int length = (data[position] << 24) | (data[position + 1] << 16) | (data[position + 2] << 8) | data[position + 3];
                    string type = System.Text.Encoding.ASCII.GetString(data, position + 4, 4);
                    int chunk = position + 8;
                    switch (type)
                    {
                        case "IHDR":
                            Width = ReadInt(data, chunk);
                            Height = ReadInt(data, chunk + 4);
                            bitDepth = data[chunk + 8];
                            ColorType = data[chunk + 9];
                            if (data[chunk + 12] != 0)
                            {
                                throw new NotSupportedException("Interlaced PNG images are not read.");
                            }
                            break;
                        case "PLTE":
                            Palette = new byte[length];
                            Array.Copy(data, chunk, Palette, 0, length);
                            break;
                        case "IDAT":
                            compressed.Write(data, chunk, length);
                            break;
                        case "pHYs":
                            // Unit 1: pixels per metre.
                            if (data[chunk + 8] == 1)
                            {
                                Dpi = ReadInt(data, chunk) * 0.0254f;
                            }
                            break;
                    }
                    position = chunk + length + 4;
                }
                int channels = ColorType == 2 ? 3 : ColorType == 4 ? 2 : ColorType == 6 ? 4 : 1;
                int bitsPerPixel = channels * bitDepth;
                int rowBytes = (Width * bitsPerPixel + 7) / 8;
                byte[] raw = Unfilter(Inflate(compressed.ToArray(), (rowBytes + 1) * Height), rowBytes, Math.Max(1, bitsPerPixel / 8));
                Split(raw, rowBytes, channels, bitDepth);
            }

            private static int ReadInt(byte[] data, int offset)
            {
                return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
            }

            /// <summary>
            /// The zlib stream without its two header bytes is raw deflate data.
            /// </summary>
            private static byte[] Inflate(byte[] zlib, int expectedLength)
            {
                byte[] result = new byte[expectedLength];
                using (DeflateStream inflater = new DeflateStream(new MemoryStream(zlib, 2, zlib.Length - 2), CompressionMode.Decompress))
                {
                    int read = 0;
                    int count;
                    while (read < expectedLength && (count = inflater.Read(result, read, expectedLength - read)) > 0)
                    {
                        read += count;
                    }
                }
                return result;
            }

            /// <summary>
            /// Undoes the filter of each row (None, Sub, Up, Average, Paeth); the result has no
            /// filter bytes.
            /// </summary>
            private byte[] Unfilter(byte[] data, int rowBytes, int bytesPerPixel)
            {
                byte[] rows = new byte[rowBytes * Height];
                for (int y = 0; y < Height; y++)
                {
                    int filter = data[y * (rowBytes + 1)];
                    int source = y * (rowBytes + 1) + 1;
                    int target = y * rowBytes;
                    for (int x = 0; x < rowBytes; x++)
                    {
                        int left = x >= bytesPerPixel ? rows[target + x - bytesPerPixel] : 0;
                        int up = y > 0 ? rows[target - rowBytes + x] : 0;
                        int upLeft = y > 0 && x >= bytesPerPixel ? rows[target - rowBytes + x - bytesPerPixel] : 0;
                        int value = data[source + x];
                        switch (filter)
                        {
                            case 1:
                                value += left;
                                break;
                            case 2:
                                value += up;
                                break;
                            case 3:
                                value += (left + up) / 2;
                                break;
                            case 4:
                                value += Paeth(left, up, upLeft);
                                break;
                        }
                        rows[target + x] = (byte)value;
                    }
                }
                return rows;
            }

            private static int Paeth(int left, int up, int upLeft)
            {
                int estimate = left + up - upLeft;
                int toLeft = Math.Abs(estimate - left);
                int toUp = Math.Abs(estimate - up);
                int toUpLeft = Math.Abs(estimate - upLeft);
                if (toLeft <= toUp && toLeft <= toUpLeft)
                {
                    return left;
                }
                return toUp <= toUpLeft ? up : upLeft;
            }

            /// <summary>
            /// Colour samples (8-bit, or the packed indices of a palette image) and, for grey or
            /// colour with alpha, the alpha channel.
            /// </summary>
            private void Split(byte[] rows, int rowBytes, int channels, int bitDepth)
            {
                if (ColorType == 3 || (bitDepth < 8 && ColorType == 0))
                {
                    Samples = rows;
                    OutputBitDepth = bitDepth;
                    return;
                }
                int sampleBytes = bitDepth / 8;
                int colorChannels = ColorType == 4 || ColorType == 6 ? channels - 1 : channels;
                Samples = new byte[Width * Height * colorChannels];
                if (colorChannels != channels)
                {
                    Alpha = new byte[Width * Height];
                }
                OutputBitDepth = 8;
                int sample = 0;
                int alphaSample = 0;
                for (int y = 0; y < Height; y++)
                {
                    int offset = y * rowBytes;
                    for (int x = 0; x < Width; x++)
                    {
                        for (int c = 0; c < channels; c++)
                        {
                            // A 16-bit sample keeps its high (first) byte.
                            byte value = rows[offset + (x * channels + c) * sampleBytes];
                            if (c < colorChannels)
                            {
                                Samples[sample++] = value;
                            }
                            else
                            {
                                Alpha[alphaSample++] = value;
                            }
                        }
                    }
                }
            }
        }
    }
}
