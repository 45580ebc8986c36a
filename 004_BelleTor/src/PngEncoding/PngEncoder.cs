/*
 * Turns a PixelImage into PNG bytes, and decodes PNG data into a PixelImage. ToBytes picks a
 * subclass by pixel format and gives it the bit depth, color type, row filter and interlace flag.
 * The private write then emits, in order, the signature, IHDR, PLTE for color type 3, whatever the
 * subclass writes in WriteImageData, a single IDAT of filtered and deflated rows, and IEND.
 * FilterData pulls unfiltered rows from the subclass pass by pass through GetScanlineCount and
 * GetScanline, and filters each one against the previous row of the same pass. ConvertImage goes
 * the other way, choosing a decoder from the file's color type and bit depth.
 */
using System;
using System.IO;
using App.Imaging;
using Quantization;
using Compression;
using Drawing;
using ImageModels;
using PngDecoding;

namespace PngEncoding
{
    /// <summary>
    /// PngEncoder is a representation of the PNG image.
    /// Its main functions are to convert decoded PNG data and to store the image.
    /// 
    /// It handles bits per color depth of 1,2,4,8,16.
    /// Also handles the color types 0,2,3,4,6
    /// Also it supports the 5 PNG line filters
    /// </summary>
    internal abstract class PngEncoder
    {

        #region Data members
        private int _Width;
        private int _Height;
        private byte _BitDepth;
        private byte _ColorType;
        /// <summary>
        /// The per-row filter type applied to every row: 0 none, 1 Sub, 2 Up, 3 Average, 4 Paeth,
        /// and any other value is treated as none. This is not the IHDR filter-method byte, which
        /// stays 0.
        /// </summary>
        private byte _FilterMethod;
        /// <summary>
        /// Nonzero selects interlaced output. FilterData then walks passes 1 to 7 and reserves room
        /// for the extra per-row filter bytes.
        /// </summary>
        private byte _ProgressiveDisplay;
        /// <summary>
        ///  PLTE chunk content (Only in color type 3)
        /// </summary>
        private byte[] _paletteic = null;
        /// <summary>
        ///trns chunk content 
        /// </summary>
        private byte[] _trns;
        /// <summary>
        /// Passed unchanged to DeflateWriter. A value of 0 sends writeIDATchunk down the
        /// single-call path.
        /// </summary>
        private int _CompressionLevel = 5;
        /// <summary>
        /// The five bytes that close the IHDR data, in this order: bit depth, color type,
        /// compression, filter method, interlace. writeheaderinfo copies them after the width and
        /// height.
        /// </summary>
        private byte[] _info = new byte[5];

        #endregion

        #region Constructors

        /// <summary>
        /// Takes height before width and only records values. _paletteic stays null until
        /// PalteIndex is assigned, and no output is produced until write runs.
        /// </summary>
        internal PngEncoder(int nHeight, int nWidth, byte bitDepth, byte colorType, byte compressionLevel,
                          byte filterMethod, byte nProgressiveDisplay, byte[] nTrns)
        {
            _Width = nWidth;
            _Height = nHeight;
            _info[0] = bitDepth;
            _info[1] = colorType;
            _info[2] = 0; // COMPRESSION ALWAYS = 0
            _info[3] = 0; // FILTER METHOD ALWAYS = 0
            _info[4] = nProgressiveDisplay;//INTERLACE METHOD
            _ProgressiveDisplay = nProgressiveDisplay;

            _BitDepth = bitDepth;
            _ColorType = colorType;

            _FilterMethod = filterMethod;
            // Stored as an int. ToBytes always passes a value from 0 to 9, because SaveOptions
            // clamps it before the byte cast.
            _CompressionLevel = compressionLevel;
            _trns = nTrns;


        }


        #endregion

        /// <summary>
        /// Writes the image specific data to the stream.
        /// </summary>
        /// <param name="tempstream">stream to which the image will be written</param>

        internal abstract void WriteImageData(MemoryStream tempstream);

        /// <summary>
        /// Returns row index of the pass most recently sized by GetScanlineCount, as unfiltered
        /// bytes. No pass number is passed here; FilterData always calls GetScanlineCount for a
        /// pass before asking for any of its rows.
        /// </summary>
        internal abstract byte[] GetScanline(int index);
        /// <summary>
        /// Returns the number of scanlines of the given pass.
        /// </summary>
        internal abstract int GetScanlineCount(int pass, bool progressive);

        /// <summary>
        /// Returns the actual width of the image.
        /// </summary>
        internal abstract int ActualWidth { get; }



        /// <summary>
        /// Writes the image data in the following order
        /// Signature
        /// Header information
        /// IDAT (compressed/filtered)
        /// IEND
        /// </summary>
        private byte[] write()
        {

            // Every chunk is assembled in memory and copied out at the end, so the caller gets
            // nothing until all chunks are built.
            MemoryStream tempstream = new MemoryStream();

            // The fixed 8-byte signature that every PNG file starts with.
            byte[] signature = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 };

            //Write signature
            tempstream.Write(signature, 0, signature.Length);

            //image header information
            writeheaderinfo(tempstream);

           

            //PLTE
            //only for indexed color (color type 3)
            if (_ColorType == 3)
            {
                // Reads _paletteic.Length, so for color type 3 PalteIndex must be assigned before
                // write runs. Other color types get no PLTE chunk.
                writePLTEChunk(tempstream);
            }

            // Whatever the subclass writes here lands after IHDR and any PLTE, and before IDAT.
            WriteImageData(tempstream);

            //IDAT
            writeIDATchunk(tempstream);
            //IEND
            writeend(tempstream);

            // GetBuffer returns the whole internal buffer, which can be longer than the data
            // written, so only the first Length bytes are kept.
            return ByteConverter.Slice(tempstream.GetBuffer(), 0, (int)tempstream.Length);
        }
        /// <summary>
        /// writes the image header information
        /// </summary>
        /// <param name="tempstream"></param>
        void writeheaderinfo(MemoryStream tempstream)
        {
            // 17 bytes: 4 for the chunk type and 13 of IHDR data (width 4, height 4, then the five
            // _info bytes).
            byte[] ch = new byte[17];
            ByteConverter.ToBytes("IHDR".ToCharArray()).CopyTo(ch, 0);
            ByteConverter.ToBytes((uint)_Width).CopyTo(ch, 4);
            ByteConverter.ToBytes((uint)_Height).CopyTo(ch, 8);
            _info.CopyTo(ch, 12);
            // The length field counts only the 13 data bytes, while the CRC below covers the type
            // and the data, as PNG requires.
            tempstream.Write(ByteConverter.ToBytes((uint)13), 0, 4);
            tempstream.Write(ch, 0, ch.Length);
            tempstream.Write(Crc32.Compute(ch, ch.Length), 0, 4);
        }
        /// <summary>
        /// writes the IDAT chunk (compressed/filtered)
        /// </summary>
        /// <param name="tempstream"></param>
        void writeIDATchunk(MemoryStream tempstream)
        {
            // Filtered rows, each prefixed by its filter-type byte, make up the whole zlib input.
            byte[] sendata = FilterData();

            //IDAT
            DeflateWriter comp = new DeflateWriter(_CompressionLevel);
            //init comp
            comp.Reset();
            comp.SetStrategy(DeflateStrategy.None);

            //do compression
            byte[] cdata = null;
            // Running count of compressed bytes. It is also the write offset for each Deflate call
            // in the block loop.
            int zcsize = 0;
            // Output buffer sized as input length plus one byte per row, plus room for what deflate
            // adds to data it cannot shrink: the zlib header and checksum, the block headers and
            // the padding of each 32768-byte flush (a 6-byte input can come out as 14 bytes).
            cdata = new byte[(sendata.Length + _Height) + sendata.Length / 1024 + 64];
            // Level 0 sets the whole input at once and collects the output in a single Deflate
            // call, so all of it must fit in cdata.
            if (_CompressionLevel == 0)
            {
                comp.SetInput(sendata, 0, sendata.Length);
                comp.Finish();
                zcsize = comp.Deflate(cdata);
            }
            else
                for (int i = 0; i < sendata.Length; i = i + 32768)
                {
                    // Input is fed in 32768-byte blocks. Every full block is flushed and only
                    // the last one finishes the stream. For example, 70000 bytes gives blocks of
                    // 32768, 32768 and 4464.
                    if (sendata.Length - i > 32768)
                    {
                        comp.SetInput(sendata, i, 32768);
                        comp.RequestFinish();
                    }
                    else
                    {
                        comp.SetInput(sendata, i, (sendata.Length - i));
                        comp.Finish();
                    }
                    // Each call appends after the earlier output and may use only the space left,
                    // so the buffer must hold the entire compressed stream.
                    zcsize = zcsize + comp.Deflate(cdata, zcsize, (cdata.Length - zcsize));
                }
            // Trims the buffer to the bytes actually produced.
            cdata = ByteConverter.Slice(cdata, 0, zcsize);

            // The type and the data share one array so that one CRC covers both. The length
            // written next subtracts the 4 type bytes.
            byte[] imagedata = new byte[cdata.Length + 4];
            imagedata[0] = (byte)'I';
            imagedata[1] = (byte)'D';
            imagedata[2] = (byte)'A';
            imagedata[3] = (byte)'T';

            cdata.CopyTo(imagedata, 4);

            //write length
            tempstream.Write(ByteConverter.ToBytes((uint)(imagedata.Length - 4)), 0, 4);

            //write data
            tempstream.Write(imagedata, 0, imagedata.Length);

            //crc 

            tempstream.Write(Crc32.Compute(imagedata, imagedata.Length), 0, 4);
        }
        /// <summary>
        /// writes the IEND chunk
        /// </summary>
        /// <param name="tempstream"></param>
        void writeend(MemoryStream tempstream)
        {

            // The IEND chunk type bytes. The chunk has no data, so its length is 0 and the CRC
            // covers only these 4 bytes.
            byte[] iend = new byte[] { 73, 69, 78, 68 };
            //write zero length
            tempstream.Write(ByteConverter.ToBytes((uint)0), 0, 4);

            //write IEND
            tempstream.Write(iend, 0, iend.Length);
            tempstream.Write(Crc32.Compute(iend, iend.Length), 0, 4);
        }
        /// <summary>
        /// writes PLTE chunk (only in case of indexed color (color type = 3))
        /// </summary>
        /// <param name="tempstream"></param>
        void writePLTEChunk(MemoryStream tempstream)
        {
            // The chunk type followed by the palette bytes, copied as given. The length field
            // below counts only the palette, and the CRC covers both.
            byte[] plte = new byte[4 + _paletteic.Length];
            ByteConverter.ToBytes("PLTE".ToCharArray()).CopyTo(plte, 0);
            _paletteic.CopyTo(plte, 4);

            tempstream.Write(ByteConverter.ToBytes((uint)_paletteic.Length), 0, 4);
            tempstream.Write(plte, 0, plte.Length);
            tempstream.Write(Crc32.Compute(plte, plte.Length), 0, 4);
        }

        /// <summary>
        ///Function for Filtering the data before writing to file
        /// </summary>
        /// <returns></returns>
        byte[] FilterData()
        {
            // Bytes per complete pixel, which is how far back the "left" byte sits for Sub,
            // Average and Paeth. Depths below 8 still use 1. Example: color type 6 at 16 bits
            // gives 8.
            int bpp = 0;
            switch (_ColorType)
            {
                case 0: //GrayScale
                    if (_BitDepth <= 8)
                        bpp = 1; //bytes per pixel
                    else
                        bpp = 2;
                    break;
                case 2: //TrueColour
                    if (_BitDepth == 16)
                        bpp = 6; //bytes per pixel
                    else
                        bpp = 3;
                    break;
                case 3: //Index
                    bpp = 1;
                    break;
                case 4: //GrayScale with alpha
                    if (_BitDepth == 8)
                        bpp = 2; //bytes per pixel
                    else
                        bpp = 4;
                    break;
                case 6: //true color with alpha
                    if (_BitDepth == 16)
                        bpp = 8; //bytes per pixel
                    else
                        bpp = 4;
                    break;
            }

            //height * actual width * bpp + height (filter bytes)
            byte[] res = null;
            long ptr = 0;
            // Pass number, from 1 to 7. Non-interlaced output forces it to 7, so the do-while body
            // runs exactly once.
            int progressiveCount =  1;
            //start from pass 1 to pass7 (if no progressive = pass 7)
            if (_ProgressiveDisplay == 0)//non ProgressiveDisplay
            {
                // Reserves one filter byte plus ActualWidth * bpp bytes per row. Example: height
                // 10, ActualWidth 5 and bpp 3 give 150 + 10 = 160. Any unused space is trimmed at
                // the end.
                res = new byte[(_Height * ActualWidth * bpp) + _Height];
            }
            else//ProgressiveDisplay
            {
                // Interlaced output spreads rows over several passes, and each of those rows
                // carries its own filter byte, so room for those extra bytes is added.
                int png7Display = getPNG7DisplaySize();
                res = new byte[(_Height * ActualWidth * bpp) + _Height + png7Display];
            }

            do
            {


                int linecount = 0;
                if (_ProgressiveDisplay == 0)
                {
                    progressiveCount = 7;
                    // For non-interlaced output the only call is GetScanlineCount(7, false), and
                    // its result sets how many rows are filtered.
                    linecount = GetScanlineCount(progressiveCount, false);
                }
                else
                {
                    linecount = GetScanlineCount(progressiveCount, true);
                }
                // A pass with no rows writes nothing. Inside a do-while, continue jumps straight
                // to the condition, so the pass number must be increased first or the same pass
                // would repeat forever.
                if (linecount == 0)
                {
                    progressiveCount++;
                    continue;
                }
                byte[] data = null;
                // prev is reset for each pass, so the first row of every pass is filtered as if
                // the row above were all zeros.
                byte[] prev = null;

                for (int i = 0; i < linecount; i++)
                {
                    // Within a pass each row must be at least as long as the one before it,
                    // because Up, Average and Paeth read prev[j] for every j of the current row.
                    data = GetScanline(i);



                    // Each row starts with its filter-type byte, followed by one filtered byte per
                    // input byte.
                    switch (_FilterMethod)
                    {
                        case 0: //NONE 
                            //write the filter method first
                            res[ptr++] = 0;
                            for (int j = 0; j < data.Length; j++)
                            {
                                res[ptr++] = (data[j]);
                            }
                            break;
                        case 1: //SUB
                            res[ptr++] = 1;
                            for (int j = 0; j < data.Length; j++)
                            {
                                if (j < bpp)
                                {
                                    res[ptr++] = data[j];
                                }
                                else
                                {
                                    // The difference is taken as an int and wrapped to a byte.
                                    // Example: data 3 with left 10 gives -7; % 256 leaves it at
                                    // -7, and the byte cast turns it into 249.
                                    res[ptr++] = (byte)((data[j] - (data[j - bpp])) % 256);
                                }

                            }
                            break;
                        case 2: //UP
                            res[ptr++] = 2;
                            for (int j = 0; j < data.Length; j++)
                            {
                                if (prev == null)
                                {
                                    res[ptr++] = data[j];
                                }
                                else
                                {
                                    // Subtracts the byte directly above. With no previous row, the
                                    // bytes pass through unchanged.
                                    res[ptr++] = (byte)((data[j] - prev[j]) % 256);
                                }

                            }
                            break;
                        case 3: //AVERAGE
                            res[ptr++] = 3;
                            for (int j = 0; j < data.Length; j++)
                            {
                                if (prev == null)//previous null so up = 0
                                {
                                    if (j >= bpp)//calculate only when a left pixel exists.
                                    {
                                        // The Average predictor is floor((left + up) / 2). With no
                                        // row above, up is 0, so only left / 2 is subtracted.
                                        // Example: data 50 with left 21 gives 50 - 10 = 40.
                                        res[ptr++] = (byte)((data[j] - (data[j - bpp]) / 2) % 256);
                                    }
                                    else
                                    {
                                        res[ptr++] = data[j];
                                    }
                                }
                                else
                                {
                                    if (j < bpp)// if left pixel value is null 
                                    {
                                        // The first pixel of a row has no left neighbor, so the
                                        // predictor is up / 2 alone.
                                        res[ptr++] = (byte)((data[j] - prev[j] / 2) % 256);

                                    }
                                    else
                                    {
                                        res[ptr++] = (byte)((data[j] - (((data[j - bpp]) + prev[j]) / 2)) % 256);
                                    }
                                }

                            }
                            break;
                        case 4: //paeth
                            res[ptr++] = 4;
                            for (int j = 0; j < data.Length; j++)
                            {
                                // Without a row above, the Paeth predictor reduces to the left
                                // byte (or 0 for the first pixel), so this branch writes the Sub
                                // result directly.
                                if (prev == null)//previous null so up = 0
                                {
                                    if (j >= bpp)
                                    {
                                        res[ptr++] = (byte)((data[j] - (data[j - bpp])) % 256);
                                    }
                                    else
                                    {
                                        res[ptr++] = data[j];
                                    }
                                }
                                else
                                {
                                    // With no left pixel, both left and upper-left count as 0 and
                                    // the predictor picks up, so the result matches Up.
                                    if (j < bpp)
                                    {
                                        res[ptr++] = (byte)((data[j] - prev[j]) % 256);

                                    }
                                    else
                                    {
                                        // Full Paeth: the left and upper-left bytes both sit bpp
                                        // bytes back, and the up byte is at the same offset.
                                        res[ptr++] = (byte)((data[j] - PaethPredictor((data[j - bpp]), prev[j], prev[j - bpp])) % 256);
                                    }
                                }
                            }
                            break;
                        default: //NONE
                            res[ptr++] = 0;
                            for (int j = 0; j < data.Length; j++)
                            {
                                res[ptr++] = (data[j]);
                            }
                            break;
                    }
                    // The unfiltered row is kept as the reference for the next row of this pass.
                    prev = data;
                }
                progressiveCount++;
            }
            while (progressiveCount <= 7);
            // ptr counts the bytes written. The buffer is cut only when fewer were written than
            // were reserved.
            if (ptr < res.Length)
            {
                res = ByteConverter.Slice(res, 0, ptr);
            }
            return res;
        }
        /// <summary>
        /// PaethPredictor calculation method
        /// </summary>
        /// <param name="a">left pixel (byte)</param>
        /// <param name="b">top pixel (byte)</param>
        /// <param name="c">upper left pixel (byte)</param>
        /// <returns></returns>
        int PaethPredictor(byte a, byte b, byte c)
        {
            // p, pa and pc are the distances from the estimate a + b - c to a, b and c: |b - c|,
            // |a - c| and |a + b - 2c|.
            int p = b - c;
            int pa = a - c;
            int pc = a + b - (c + c);

            if (p < 0)
                p = p * -1;
            if (pa < 0)
                pa = pa * -1;
            if (pc < 0)
                pc = pc * -1;

            // Ties favor a, then b. Example: a 10, b 20, c 15 give distances 5, 5 and 0, so c (15)
            // is returned.
            if (p <= pa && p <= pc)
                return a;

            if (pa <= pc)
                return b;


            return c;
        }

        /// <summary>
        /// Function for calculating the additional storage size needed for 
        /// PNG7 display mode
        /// </summary>
        /// <returns></returns>
        int getPNG7DisplaySize()
        {
            // Counts the rows each of the seven interlace passes holds for _Height, one term per
            // pass. Each term multiplies the full 8-row blocks by that pass's rows per block, then
            // adds the rows the last partial block contributes.
            int result = 0;
            // Passes 1 and 2 take row 0 of each block, so any partial block adds one row.
            result += _Height / 8 + ((_Height % 8 >= 1) ? 1 : 0);
            result += _Height / 8 + ((_Height % 8 >= 1) ? 1 : 0);
            // Pass 3 takes row 4 of each block, so a partial block counts only when it holds at
            // least 5 rows.
            result += _Height / 8 + ((_Height % 8 >= 5) ? 1 : 0);
            // Pass 4 takes rows 0 and 4: a remainder of 5 to 7 adds two rows, and a remainder of 1
            // to 4 adds one.
            result += (_Height / 8 + ((_Height % 8 >= 5) ? 1 : 0)) * 2 +
                      ((_Height % 8 >= 1 && _Height % 8 < 5) ? 1 : 0);
            // Pass 5 takes rows 2 and 6: a remainder of 7 adds two rows, and a remainder of 3 to 6
            // adds one.
            result += (_Height / 8 + ((_Height % 8 >= 7) ? 1 : 0)) * 2 +
                      ((_Height % 8 >= 3 && _Height % 8 < 7) ? 1 : 0);
            // Pass 6 takes the even rows 0, 2, 4 and 6 of each block.
            result += (_Height / 8 + ((_Height % 8 >= 7) ? 1 : 0)) * 4 +
                      ((_Height % 8 >= 5 && _Height % 8 < 7) ? 3 : 0) +
                      ((_Height % 8 >= 3 && _Height % 8 < 5) ? 2 : 0) +
                      ((_Height % 8 >= 1 && _Height % 8 < 3) ? 1 : 0);
            // Pass 7 takes the odd rows 1, 3, 5 and 7 of each block.
            result += (_Height / 8 + ((_Height % 8 == 8) ? 1 : 0)) * 4 +
                      ((_Height % 8 >= 6 && _Height % 8 < 8) ? 3 : 0) +
                      ((_Height % 8 >= 4 && _Height % 8 < 6) ? 2 : 0) +
                      ((_Height % 8 >= 2 && _Height % 8 < 4) ? 1 : 0);
            // Examples: height 8 gives 1+1+1+2+2+4+4 = 15, and height 1 gives 1+1+0+1+0+1+0 = 4.
            return result;
        }
        #region Static methods

        internal static PixelImage ConvertImage(byte[] data, FormatCode formatCode)
        {
            // Wraps the raw bytes in a PngFile and decodes through the overload below.
            return PngEncoder.ConvertImage(new PngFile(data), formatCode);
        }

        internal static PixelImage ConvertImage(PngFile pngFile, FormatCode formatCode)
        {
            // The decoder is chosen only from the header's color type and bit depth. Any
            // combination not listed, such as color type 2 at depth 4, leaves decoder null and
            // throws below.
            ScanlineDecoderBase decoder = null;
            FormatCode format = FormatCode.Rgba32;

            var ct = pngFile.PngColorType;
            var bd = pngFile.BitsPerComponent;
            if (ct == 2 && bd == 8)
            {
                decoder = new RgbDecoder(pngFile);
                format = FormatCode.Rgb24;
            }
            else if (ct == 2 && bd == 16)
            {
                decoder = new Rgb16Decoder(pngFile);
                format = FormatCode.Rgb48;
            }
            else if (ct == 6 && bd == 8)
            {
                decoder = new RgbaDecoder(pngFile);
                format = FormatCode.Rgba32;
            }
            else if (ct == 6 && bd == 16)
            {
                decoder = new PngDecoder(pngFile);
                format = FormatCode.Rgba64;
            }
            else if (ct == 0 && bd == 1)
            {
                decoder = new ImageDecoder(pngFile);
                format = FormatCode.Gray1;
            }
            else if (ct == 0 && bd == 2)
            {
                decoder = new Pixel2BitEncoder(pngFile);
                format = FormatCode.Gray2;
            }
            else if (ct == 0 && bd == 4)
            {
                decoder = new Pixel4BitEncoder(pngFile);
                format = FormatCode.Gray4;
            }
            else if (ct == 0 && bd == 8)
            {
                decoder = new GrayDecoder(pngFile);
                format = FormatCode.Gray8;
            }
            else if (ct == 0 && bd == 16)
            {
                decoder = new GrayscaleScanlineDecoder(pngFile);
                format = FormatCode.Gray16;
            }
            else if (ct == 4 && bd == 8)
            {
                decoder = new GrayAlphaDecoder(pngFile);
                format = FormatCode.GrayAlpha16;
            }
            else if (ct == 4 && bd == 16)
            {
                decoder = new RgbaScanlineDecoder(pngFile);
                format = FormatCode.GrayAlpha32;
            }
            else if (ct == 3 && bd == 1)
            {
                decoder = new PngImageDecoder(pngFile);
                format = FormatCode.Indexed1;
            }
            else if (ct == 3 && bd == 2)
            {
                decoder = new InterlacedPaletteDecoder(pngFile);
                format = FormatCode.Indexed2;
            }
            else if (ct == 3 && bd == 4)
            {
                decoder = new PaletteNibbleDecoder(pngFile);
                format = FormatCode.Indexed4;
            }
            else if (ct == 3 && bd == 8)
            {
                decoder = new PaletteAlphaDecoder(pngFile);
                format = FormatCode.Indexed8;
            }

            if (decoder == null)
                throw new Exception("Image type not supported");

            if (formatCode == FormatCode.Default)
                formatCode = format;

            // Decodes into the format matched above from the file's color type and bit depth.
            return decoder.Decode(format);

        }

        internal static void Save(PixelImage img, string filename)
        {
            // Defaults: no interlacing and compression level 6.
            Save(img, filename, new SaveOptions(false, 6));
        }

        internal static byte[] ToBytes(PixelImage img)
        {
            // Uses the same defaults as Save, but returns the bytes instead of writing a file.
            return ToBytes(img, new SaveOptions(false, 6));
        }

        /// <summary>
        /// Maps each pixel format to a subclass along with its IHDR bit depth and color type. When
        /// the compression level is above 0, the row filter is 4 (Paeth) for most formats, 1 for
        /// Gray8, 3 for both gray-alpha formats and 2 for Indexed8. Sub-byte gray and indexed
        /// formats always use filter 0, and level 0 gives filter 0 everywhere.
        /// </summary>
        internal static byte[] ToBytes(PixelImage img, SaveOptions saveOption)
        {
            PngEncoder png = null;

            switch (img.PixelFormat)
            {
                case FormatCode.Rgb24:
                    png = new InterlacedPngImage(img.Height, img.Width, 8, 2, (byte)saveOption.CompressionLevel, (byte)((saveOption.CompressionLevel > 0) ? 4 : 0),
                                                           saveOption.ProgressiveDisplay ? (byte)1 : (byte)0, ((IndexedImage)img.PixelData).ImageData, img.PixelData.Trns);
                    break;
                case FormatCode.Rgba32:
                    png = new TiledTexture(img.Height, img.Width, 8, 6, (byte)saveOption.CompressionLevel, (byte)((saveOption.CompressionLevel > 0) ? 4 : 0),
                                                           saveOption.ProgressiveDisplay ? (byte)1 : (byte)0, ((RgbaImage)img.PixelData).ImageData, img.PixelData.Trns);
                    break;
                case FormatCode.Rgb48:
                    png = new Adam7Image(img.Height, img.Width, 16, 2, (byte)saveOption.CompressionLevel, (byte)((saveOption.CompressionLevel > 0) ? 4 : 0)
                                                    , saveOption.ProgressiveDisplay ? (byte)1 : (byte)0, ((RgbImage)img.PixelData).ImageData, img.PixelData.Trns);
                    break;
                case FormatCode.Rgba64:
                    png = new TileDecoder(img.Height, img.Width, 16, 6, (byte)saveOption.CompressionLevel, (byte)((saveOption.CompressionLevel > 0) ? 4 : 0),
                                                           saveOption.ProgressiveDisplay ? (byte)1 : (byte)0, ((TrueColorAlphaImage)img.PixelData).ImageData, img.PixelData.Trns);
                    break;

                case FormatCode.Gray1:
                    // Sub-byte gray and every indexed format also receive the IndexedSaveOptions
                    // carried by saveOption.
                    png = new DitheredImage(img.Height, img.Width, 1, 0, (byte)saveOption.CompressionLevel, 0,
                                                           saveOption.ProgressiveDisplay ? (byte)1 : (byte)0, ((GrayImage)img.PixelData).ImageData, img.PixelData.Trns, saveOption.IndexedSaveOption);
                    break;
                case FormatCode.Gray2:
                    png = new InterlacedDitheredBitmap(img.Height, img.Width, 2, 0, (byte)saveOption.CompressionLevel, 0,
                                                           saveOption.ProgressiveDisplay ? (byte)1 : (byte)0, ((GrayImage)img.PixelData).ImageData, img.PixelData.Trns, saveOption.IndexedSaveOption);
                    break;
                case FormatCode.Gray4:
                    png = new InterlacedDitherEncoder(img.Height, img.Width, 4, 0, (byte)saveOption.CompressionLevel, 0,
                                                           saveOption.ProgressiveDisplay ? (byte)1 : (byte)0, ((GrayImage)img.PixelData).ImageData, img.PixelData.Trns, saveOption.IndexedSaveOption);
                    break;
                case FormatCode.Gray8:
                    png = new TileGrid(img.Height, img.Width, 8, 0, (byte)saveOption.CompressionLevel, (byte)((saveOption.CompressionLevel > 0) ? 1 : 0), saveOption.ProgressiveDisplay ? (byte)1 : (byte)0
                                                    , ((GrayImage)img.PixelData).ImageData, img.PixelData.Trns);
                    break;
                case FormatCode.Gray16:
                    png = new Adam7Reader(img.Height, img.Width, 16, 0, (byte)saveOption.CompressionLevel, (byte)((saveOption.CompressionLevel > 0) ? 4 : 0)
                                                        , saveOption.ProgressiveDisplay ? (byte)1 : (byte)0, ((PaletteImage)img.PixelData).ImageData, img.PixelData.Trns);
                    break;
                case FormatCode.GrayAlpha16:
                    png = new TileInterlaceDecoder(img.Height, img.Width, 8, 4, (byte)saveOption.CompressionLevel, (byte)((saveOption.CompressionLevel > 0) ? 3 : 0)
                                                        , saveOption.ProgressiveDisplay ? (byte)1 : (byte)0, ((Gray16Image)img.PixelData).ImageData, img.PixelData.Trns);
                    break;
                case FormatCode.GrayAlpha32:
                    png = new SwizzledTexture(img.Height, img.Width, 16, 4, (byte)saveOption.CompressionLevel, (byte)((saveOption.CompressionLevel > 0) ? 3 : 0)
                                                        , saveOption.ProgressiveDisplay ? (byte)1 : (byte)0, ((GrayAlphaImage)img.PixelData).ImageData, img.PixelData.Trns);
                    break;

                case FormatCode.Indexed8:
                    png = new IndexedImageWriter(img.Height, img.Width, 8, 3, (byte)saveOption.CompressionLevel, (byte)((saveOption.CompressionLevel > 0) ? 2 : 0),
                                                           saveOption.ProgressiveDisplay ? (byte)1 : (byte)0, ((RgbaImage)img.PixelData).ImageData, img.PixelData.Trns, saveOption.IndexedSaveOption);
                    break;
                case FormatCode.Indexed4:
                    png = new IndexedImageEncoder(img.Height, img.Width, 4, 3, (byte)saveOption.CompressionLevel, 0, saveOption.ProgressiveDisplay ? (byte)1 : (byte)0
                                                    , ((RgbaImage)img.PixelData).ImageData, img.PixelData.Trns, saveOption.IndexedSaveOption);
                    break;
                case FormatCode.Indexed2:
                    png = new IndexedPngImage(img.Height, img.Width, 2, 3, (byte)saveOption.CompressionLevel, 0,
                                                           saveOption.ProgressiveDisplay ? (byte)1 : (byte)0, ((RgbaImage)img.PixelData).ImageData, img.PixelData.Trns, saveOption.IndexedSaveOption);
                    break;
                case FormatCode.Indexed1:
                    png = new PalettePngEncoder(img.Height, img.Width, 1, 3, (byte)saveOption.CompressionLevel, 0,
                                                           saveOption.ProgressiveDisplay ? (byte)1 : (byte)0, ((RgbaImage)img.PixelData).ImageData, img.PixelData.Trns, saveOption.IndexedSaveOption);
                    break;
            }
            // A pixel format not listed in the switch leaves png null, so this call throws a
            // NullReferenceException.
            return png.write();
        }

        internal static void Save(PixelImage img, string filename, SaveOptions saveOption)
        {
            // The bytes are fully built before the file is opened, so a failure while encoding
            // leaves any existing file untouched.
            var b = ToBytes(img, saveOption);

            // FileMode.Create replaces any existing file at this path.
            var fs = new FileStream(filename, FileMode.Create);
            fs.Write(b, 0, b.Length);
            fs.Close();
        }

        #endregion

        #region Properties
        /// <summary>
        /// height of the image in pixels
        /// </summary>
        internal int Height
        {
            get { return _Height; }
        }

        /// <summary>
        /// width of the image in pixels
        /// </summary>
        internal int Width
        {
            get { return _Width; }
        }


        /// <summary>
        /// The paltte if exist.
        /// </summary>
        internal byte[] PalteIndex
        {
            // Write-only. writePLTEChunk copies these bytes into the PLTE chunk as given, so they
            // must already be laid out as PLTE data, three bytes per entry.
            set { _paletteic = value; }
        }
        /// <summary>
        /// Returns trns data if any
        /// </summary>
        internal byte[] Trns
        {
            get { return _trns; }
            // Replaces the value the constructor stored from its last argument.
            set { _trns = value; }
        }

        #endregion
    }
}
