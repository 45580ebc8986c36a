/*
 * Parses an uncompressed BMP image held in memory and decodes its pixels into a PixelImage.
 * BmpFile takes a whole file or a byte array and validates the 54-byte header. For 1-, 4- and
 * 8-bit images it also copies the colour table, and the decoders then read everything they need
 * through its properties. Each BitmapDecoder subclass handles one family of bit depths: it walks
 * the stored rows, skips each row's padding to a 4-byte boundary and writes every pixel through a
 * ColorBrush. The first stored row becomes the image's last row. A BmpFile is validated in its
 * constructor, so a decoder only ever sees data that passed those checks.
 */
using System;
using System.IO;
using Drawing;
using ImageLoading;
namespace Bmp
{
    /// <summary>
    /// Holds the raw bytes of one BMP image plus the header fields needed to decode it. Both
    /// constructors parse the header at once, so an unusable image throws during construction
    /// rather than later inside a decoder.
    /// </summary>
    internal class BmpFile
    {
        /// <summary>
        /// Filled once by ReadHeaderData. dataOffset is the byte position where the pixel rows
        /// start, and paletteDataSize is how many colour-table bytes were actually copied, which
        /// can be fewer than the table holds.
        /// </summary>
        private int dataOffset, width, height, bitCount,
            compressionMode, paletteDataSize;
        /// <summary>
        /// bitmapdata is the whole image including both headers. paletteData stays null for 24- and
        /// 32-bit images, because only depths of 8 bits or less allocate it.
        /// </summary>
        private byte[] bitmapdata = null, paletteData;
        internal BmpFile(string fileName)
        {
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The buffer is sized to the whole stream so that the fixed header offsets used by
                // ReadHeaderData index straight into it.
                bitmapdata = new byte[fileStream.Length];
                fileStream.Read(bitmapdata, 0, bitmapdata.Length);
                ReadHeaderData();
                fileStream.Close();
            }
        }
        internal BmpFile(byte[] imageData)
        {
            // The caller's array is kept as is, not copied, so changing it afterward changes what
            // the decoders read.
            this.bitmapdata = imageData;
            ReadHeaderData();
        }

        /// <summary>
        /// Reads fields at fixed offsets of the 14-byte file header and the 40-byte info header
        /// that follows it. The order matters: buffer size and signature are checked first, then
        /// format support, then a bounds check so that later decoder indexing stays inside
        /// bitmapdata.
        /// </summary>
        private void ReadHeaderData()
        {
            // 54 bytes is the 14-byte file header plus the 40-byte info header. Every fixed offset
            // read below lies within that range, so this test must come first.
            if (bitmapdata == null || bitmapdata.Length < 54)
            {
                throw new Exception("Invalid BMP file");
            }
            int header = ReadUInt16(0);
            // 0x4D42 is the little-endian reading of the ASCII signature "BM".
            if (header != 0x4D42)
            {
                throw new Exception("Invalid BMP file");
            }

            // These three reads do not affect the result; their values are discarded.
            ReadInt32(2);      //bmp file length
            ReadUInt16(6);    //reserved
            ReadUInt16(8);    //reserved
            dataOffset = ReadInt32(10);
            // Offsets 18, 22, 28 and 30 hold the width, height, bits per pixel and compression
            // fields of the info header.
            width = ReadInt32(18);
            height = ReadInt32(22);
            bitCount = ReadUInt16(28);
            compressionMode = ReadInt32(30);
            // Only mode 0 (uncompressed) is accepted, so the decoders can assume every row has the
            // same fixed size.
            if (compressionMode != 0)
            {
                throw new Exception("Compression is not Supported");
            }
            if (bitCount != 1 && bitCount != 4 && bitCount != 8 && bitCount != 24 && bitCount != 32)
            {
                throw new Exception("Bit count is not Supported");
            }
            // Zero or negative height is rejected, so only images whose rows are stored bottom to
            // top reach the decoders.
            if (width <= 0 || height <= 0 || dataOffset < 0)
            {
                throw new Exception("Invalid BMP file");
            }
            // Padded row length in bytes: bits per row rounded up to a multiple of 32, then
            // divided into bytes. Example: width 10 at 24 bits gives (240 + 31) / 32 * 4 = 32
            // bytes. The long cast keeps width * bitCount from overflowing int.
            long rowSize = ((long)width * bitCount + 31) / 32 * 4;
            long available = bitmapdata.Length - (long)dataOffset;
            // Tests height * rowSize <= available by dividing instead of multiplying, which avoids
            // overflow. rowSize is at least 4 here, so the division is never by zero.
            if (available < 0 || rowSize > available || height > available / rowSize)
            {
                throw new Exception("Invalid BMP file");
            }
            // The colour table sizes work out to 8 bytes for 1-bit (2 entries), 64 for 4-bit (16
            // entries) and 1024 for 8-bit (256 entries). Each entry is 4 bytes stored blue, green,
            // red, reserved.
            if (bitCount <= 8)
            {
                if (bitCount == 1)
                {
                    paletteData = new byte[bitCount * 2 * 4];
                }
                if (bitCount == 4)
                {
                    paletteData = new byte[bitCount * 4 * 4];
                }
                if (bitCount == 8)
                {
                    paletteData = new byte[bitCount * 8 * 4 * 4];
                }
                // Copies only the bytes between the end of the 54-byte headers and the pixel data,
                // capped at the table size. Example: an 8-bit file with dataOffset 1078 copies
                // 1024 bytes. With dataOffset 54 or less the count is zero or negative, nothing is
                // copied, and the entries stay zero.
                paletteDataSize = Math.Min(dataOffset - 54, paletteData.Length);
                for (int i = 0; i < paletteDataSize; i++)
                {
                    paletteData[i] = bitmapdata[i + 54];
                }
            }
        }
        internal int Width
        {
            get
            {
                return width;
            }
        }
        internal int Height
        {
            get
            {
                return height;
            }
        }

        internal int BitCount
        {
            get
            {
                return bitCount;
            }
        }

        internal byte[] Data
        {
            get
            {
                return bitmapdata;
            }
        }
        internal byte[] Palettte
        {
            get
            {
                return paletteData;
            }
        }

        internal int DataOffset
        {
            get
            {
                return dataOffset;
            }
        }
        /// <summary>
        /// Assembles a little-endian 32-bit value from four bytes. A top byte of 0x80 or more makes
        /// the result negative, which the width, height and dataOffset checks reject. An offset + 3
        /// past the end of the buffer throws IndexOutOfRangeException.
        /// </summary>
        internal int ReadInt32(int offset)
        {
            return ((bitmapdata[offset + 3] << 24) | (bitmapdata[offset + 2] << 16)
                | (bitmapdata[offset + 1] << 8) | bitmapdata[offset]);
        }

        /// <summary>
        /// Little-endian 16-bit read; the result is always between 0 and 65535.
        /// </summary>
        internal int ReadUInt16(int offset)
        {
            return ((bitmapdata[offset + 1] << 8) | (bitmapdata[offset]));
        }
    }

    /// <summary>
    /// Base for the per-depth decoders. It keeps the parsed BmpFile that Decode reads from, and
    /// each Decode call builds a new PixelImage of Width by Height in the requested format.
    /// </summary>
    internal abstract class BitmapDecoder
    {
        private BmpFile bmpDataInfo;
        internal BitmapDecoder(BmpFile bmpData)
        {
            bmpDataInfo = bmpData;
        }

        internal BmpFile ImageData
        {
            get
            {
                return bmpDataInfo;
            }
        }

        internal abstract PixelImage Decode(FormatCode imgFormatToSave);
    }

    internal class MonochromeDecoder : BitmapDecoder
    {
        /// <summary>
        /// Copied from the header once in the constructor, and used for both the image size and the
        /// loop bounds.
        /// </summary>
        private int width, height;
        internal MonochromeDecoder(BmpFile imageData) : base(imageData)
        {
            height = ImageData.Height;
            width = ImageData.Width;
        }
        internal override PixelImage Decode(FormatCode imgFormatToSave)
        {
            PixelImage bmp = null;
            // PixelImage takes the height first, then the width.
            bmp = new PixelImage(height, width, imgFormatToSave);
            // BackGround is true while the pixels are written and is set back to false just before
            // returning.
            bmp.BackGround = true;

            ColorBrush clr = null;
            // m_iStream is the running byte position in Data. It starts at the first pixel row and
            // moves forward through the rows in file order.
            int m_iStream = ImageData.DataOffset;
            // Bytes of packed bits per row, rounded up. padBytes then brings the row to a multiple
            // of 4, and a remainder of 0 yields 0 rather than 4. Example: width 10 gives 2 bytes
            // and 2 padding bytes, 4 in total.
            int srcRowWidth = width / 8 + ((width % 8) > 0 ? 1 : 0);
            int padBytes = 4 - (srcRowWidth % 4);
            padBytes = padBytes < 4 ? padBytes : 0;
            // The first stored row is the bottom of the image, so y counts down from height - 1 to
            // 0.
            for (int yCounter = height - 1; yCounter >= 0; yCounter--)
            {
                int xCounter = 0;
                // Each pass consumes one source byte and writes up to eight pixels, with the most
                // significant bit leftmost. The xCounter + n < width tests stop at the row's end,
                // so the unused low bits of the last byte are ignored.
                while (xCounter < width)
                {
                    int counter = 0;
                    if (xCounter < width)
                    {
                        //Bit7 (0x80)
                        uint index = (uint)(((ImageData.Data[m_iStream] & 0x80) > 0) ? 4 : 0);

                        // index is the byte offset of colour-table entry 0 or 1, since each entry
                        // is 4 bytes. Bytes index + 2, + 1 and + 0 are red, green and blue,
                        // because entries are stored blue first.
                        clr = new ColorBrush(ImageData.Palettte[index + 2], ImageData.Palettte[index + 1], ImageData.Palettte[index]);
                        bmp.SetPixel(clr, xCounter, yCounter);
                        counter += 1;
                    }
                    if (xCounter + 1 < width)
                    {
                        //Bit6 (0x40)

                        uint index = (uint)(((ImageData.Data[m_iStream] & 0x40) > 0) ? 4 : 0);
                        clr = new ColorBrush(ImageData.Palettte[index + 2], ImageData.Palettte[index + 1], ImageData.Palettte[index]);
                        bmp.SetPixel(clr, xCounter + 1, yCounter);
                        counter += 1;
                    }

                    if (xCounter + 2 < width)
                    {
                        //Bit5 (0x20)
                        uint index = (uint)(((ImageData.Data[m_iStream] & 0x20) > 0) ? 4 : 0);
                        clr = new ColorBrush(ImageData.Palettte[index + 2], ImageData.Palettte[index + 1], ImageData.Palettte[index]);
                        bmp.SetPixel(clr, xCounter + 2, yCounter);
                        counter += 1;
                    }
                    if (xCounter + 3 < width)
                    {
                        //Bit4 (0x10)

                        uint index = (uint)(((ImageData.Data[m_iStream] & 0x10) > 0) ? 4 : 0);
                        clr = new ColorBrush(ImageData.Palettte[index + 2], ImageData.Palettte[index + 1], ImageData.Palettte[index]);
                        bmp.SetPixel(clr, xCounter + 3, yCounter);
                        counter += 1;
                    }
                    if (xCounter + 4 < width)
                    {
                        //Bit3 (0x08)

                        uint index = (uint)(((ImageData.Data[m_iStream] & 0x08) > 0) ? 4 : 0);
                        clr = new ColorBrush(ImageData.Palettte[index + 2], ImageData.Palettte[index + 1], ImageData.Palettte[index]);
                        bmp.SetPixel(clr, xCounter + 4, yCounter);
                        counter += 1;
                    }
                    if (xCounter + 5 < width)
                    {
                        //Bit2 (0x04)
                        uint index = (uint)(((ImageData.Data[m_iStream] & 0x04) > 0) ? 4 : 0);
                        clr = new ColorBrush(ImageData.Palettte[index + 2], ImageData.Palettte[index + 1], ImageData.Palettte[index]);
                        bmp.SetPixel(clr, xCounter + 5, yCounter);
                        counter += 1;
                    }
                    if (xCounter + 6 < width)
                    {
                        //Bit1 (0x02)
                        uint index = (uint)(((ImageData.Data[m_iStream] & 0x02) > 0) ? 4 : 0);
                        clr = new ColorBrush(ImageData.Palettte[index + 2], ImageData.Palettte[index + 1], ImageData.Palettte[index]);
                        bmp.SetPixel(clr, xCounter + 6, yCounter);
                        counter += 1;
                    }
                    if (xCounter + 7 < width)
                    {
                        //Bit0 (0x01)
                        uint index = (uint)(((ImageData.Data[m_iStream] & 0x01) > 0) ? 4 : 0);
                        clr = new ColorBrush(ImageData.Palettte[index + 2], ImageData.Palettte[index + 1], ImageData.Palettte[index]);
                        bmp.SetPixel(clr, xCounter + 7, yCounter);
                        counter += 1;
                    }
                    // Advances by a full byte's worth of pixels even when fewer than eight were
                    // written at the row's end.
                    xCounter = xCounter + 8;
                    m_iStream += 1;
                }
                // Skips the row's padding bytes so that m_iStream lands on the first byte of the
                // next stored row.
                for (int i = 0; i < padBytes; i++)
                {
                    m_iStream += 1;
                }
            }
            bmp.BackGround = false;
            return bmp;
        }
    }

    /// <summary>
    /// Decodes 24- and 32-bit images. Each pixel is bytesPerPixel bytes in blue, green, red order;
    /// for 32-bit images the fourth byte is stepped over and never read.
    /// </summary>
    internal class RgbDecoder : BitmapDecoder
    {
        private int width, height;
        internal RgbDecoder(BmpFile imageData) : base(imageData)
        {
            height = ImageData.Height;
            width = ImageData.Width;
        }
        internal override PixelImage Decode(FormatCode imgFormatToSave)
        {
            PixelImage bmp = null;
            bmp = new PixelImage(height, width, imgFormatToSave);
            bmp.BackGround = true;
            ColorBrush clr = null;
            // Gives 3 for 24-bit and 4 for 32-bit images.
            int bytesPerPixel = ImageData.BitCount / 8;
            int rowLength = 0;
            rowLength = width * bytesPerPixel;
            // The fractional part of rowLength / 4 shows how far the row is from a 4-byte
            // multiple: 0.25 needs 3 more bytes, 0.5 needs 2, 0.75 needs 1 and 0 needs none.
            // Example: width 5 at 24 bits is 15 bytes, and 15 / 4 = 3.75, so rowLength becomes 16.
            float num1 = rowLength / 4f;
            int num2 = rowLength / 4;
            float num3 = num1 - num2;
            if ((num1 - num2) == 0.25)
            {
                rowLength = rowLength + 3;
            }
            if (num3 == 0.5)
            {
                rowLength = rowLength + 2;
            }
            if (num3 == 0.75)
            {
                ++rowLength;
            }
            // padBits holds the number of padding bytes skipped after each row; in the width 5,
            // 24-bit example this is 1.
            int padBits = rowLength - width * bytesPerPixel;

            int m_counter = ImageData.DataOffset;

            for (int yCounter = (height - 1); yCounter >= 0; yCounter--)
            {
                int xCounter = 0;
                while (xCounter < (width))
                {
                    // Data[m_counter + 2] is red and Data[m_counter] is blue, matching the stored
                    // blue, green, red order.
                    clr = new ColorBrush(ImageData.Data[m_counter + 2], ImageData.Data[m_counter + 1], ImageData.Data[m_counter]);
                    bmp.SetPixel(clr, xCounter++, yCounter);
                    m_counter += bytesPerPixel;
                }
                m_counter += padBits;
            }
            bmp.BackGround = false;
            return bmp;
        }
    }

    /// <summary>
    /// Decodes 4-bit images. Each byte holds two palette indices, with the high nibble for the left
    /// pixel.
    /// </summary>
    internal class Nibble4Decoder : BitmapDecoder
    {
        private int width, height;
        internal Nibble4Decoder(BmpFile imageData):base(imageData)
        {
            height = ImageData.Height;
            width = ImageData.Width;
        }
        internal override PixelImage Decode(FormatCode imgFormatToSave)
        {

            PixelImage bmp = null;
            bmp = new PixelImage(height, width, imgFormatToSave);
            bmp.BackGround = true;
            ColorBrush clr = null;
            int rowLength = 0;
            // Bytes per row before padding, rounded up for an odd width. The row is then padded to
            // a multiple of 4 the same way as in RgbDecoder.
            rowLength = width / 2 + ((width % 2) > 0 ? 1 : 0);
            float num1 = rowLength / 4f;
            int num2 = rowLength / 4;
            float num3 = num1 - num2;
            if ((num1 - num2) == 0.25)
            {
                rowLength = rowLength + 3;
            }
            if (num3 == 0.5)
            {
                rowLength = rowLength + 2;
            }
            if (num3 == 0.75)
            {
                ++rowLength;
            }
            // Subtracts width / 2 rounded down, not the rounded-up byte count, because the row
            // loop does not step past a last byte that holds only one pixel. Example: width 3
            // gives rowLength 4 and padBits 3. The loop advances one byte and the padding loop
            // three more, four in total.
            int padBits = rowLength - width / 2;

            int m_counter = ImageData.DataOffset;

            int palIndex;
            for (int yCounter = (height - 1); yCounter >= 0; yCounter--)
            {
                int xCounter = 0;
                while (xCounter < (width))
                {
                    int counter = 0;
                    if (xCounter < (width))
                    {
                        // The nibble times 4 is the byte offset of its 4-byte colour-table entry.
                        // The 64-byte table covers every nibble value from 0 to 15.
                        palIndex = (byte)((ImageData.Data[m_counter] >> 4) & 0x0f) * 4;

                        clr = new ColorBrush(ImageData.Palettte[palIndex + 2], ImageData.Palettte[palIndex + 1], ImageData.Palettte[palIndex]);
                        bmp.SetPixel(clr, xCounter++, yCounter);

                        counter += 1;
                    }
                    if (xCounter < (width))
                    {
                        palIndex = (byte)(ImageData.Data[m_counter] & 0x0f) * 4;
                        clr = new ColorBrush(ImageData.Palettte[palIndex + 2], ImageData.Palettte[palIndex + 1], ImageData.Palettte[palIndex]);
                        bmp.SetPixel(clr, xCounter++, yCounter);

                        counter += 1;
                    }
                    // Moves to the next byte only after both nibbles were used. At the end of an
                    // odd-width row, the half-used byte is passed by the padding skip instead.
                    if (counter == 2)
                    {
                        m_counter += 1;
                    }

                }

                for (int i = 0; i < padBits; i++)
                {
                    m_counter += 1;
                }
            }
            bmp.BackGround = false;

            return bmp;
        }
    }
    //BMP - 8 BIT
    internal class Indexed8Decoder : BitmapDecoder
    {
        /// <summary>
        /// Copied from the header at construction. Each pixel is one byte that indexes the
        /// 256-entry colour table.
        /// </summary>
        private int width, height;
        internal Indexed8Decoder(BmpFile imageData):base(imageData)
        {
            height = ImageData.Height;
            width = ImageData.Width;
        }
        internal override PixelImage Decode(FormatCode imgFormatToSave)
        {
            PixelImage bmp = null;
            bmp = new PixelImage(height, width, imgFormatToSave);
            bmp.BackGround = true;
            ColorBrush clr = null;
            int rowLength = 0;
            // One byte per pixel makes the unpadded row length equal to the width. Example: width
            // 6 gives 6 / 4 = 1.5, so 2 bytes are added and padBits is 2.
            rowLength = width;
            float num1 = rowLength / 4f;
            int num2 = rowLength / 4;
            float num3 = num1 - num2;
            if ((num1 - num2) == 0.25)
            {
                rowLength = rowLength + 3;
            }
            if (num3 == 0.5)
            {
                rowLength = rowLength + 2;
            }
            if (num3 == 0.75)
            {
                ++rowLength;
            }
            int padBits = rowLength - width;

            int m_counter = ImageData.DataOffset;

            for (int yCounter = (height - 1); yCounter >= 0; yCounter--)
            {
                int xCounter = 0;
                while (xCounter < (width))
                {
                    // A byte index of 0 to 255 times 4 stays below 1024, so the lookup always
                    // falls inside the 1024-byte table.
                    ushort palIndex = ImageData.Data[m_counter];
                    clr = new ColorBrush(ImageData.Palettte[palIndex * 4 + 2], ImageData.Palettte[palIndex * 4 + 1], ImageData.Palettte[palIndex * 4]);
                    bmp.SetPixel(clr, xCounter++, yCounter);
                    m_counter += 1;
                }
                for (int i = 0; i < padBits; i++)
                {
                    m_counter += 1;
                }
            }
            bmp.BackGround = false;
            return bmp;
        }
    }
}
