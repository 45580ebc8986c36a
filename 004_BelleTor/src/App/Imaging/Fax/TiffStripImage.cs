/*
 * Builds a colour or grayscale PDF image from a strip- or tile-based TIFF. Each piece is decoded,
 * its pixels are placed into one full-size buffer, and that buffer is compressed for the stream.
 * The constructor does all of this work: it reads the strip or tile tables, optional shared
 * tables, colour map, Exif pointer and embedded profile from the directory. It then feeds each
 * piece to the decoder and copies the result with CopyStrip or CopyTile, whose position fields
 * carry over from one piece to the next. WriteObject chooses the colour space from the photometric
 * value, the profile and the Exif colour space, and writes the colour map as a second object after
 * the image.
 */
using Graphics.BelleTor;
using Graphics.BelleTor.Imaging;
using Core.BelleTor.IO;
using JpegDecoding;
using System;

namespace App.Imaging.Fax
{
    internal class TiffStripImage : PdfImageNames
    {
        private TiffImageInfo imageInfo;
        private byte[] data;
        private JpegIccProfiles.IccProfileCompressor iccProfile;
        /// <summary>
        /// Value found by ReadColorSpaceTag in the Exif directory, or 0 when there is none. A value
        /// of 1 makes RGB images use the sRGB profile from the resources.
        /// </summary>
        private int colorSpace;
        /// <summary>
        /// Interleaved RGB triples read from the colour map tag, used as the lookup table of an
        /// indexed colour space.
        /// </summary>
        private byte[] colorMap;
        /// <summary>
        /// The full decoded image of Height × Width × Components bytes, filled piece by piece and
        /// then compressed into data.
        /// </summary>
        private byte[] pixels;
        /// <summary>
        /// Next write position in pixels for CopyStrip.
        /// </summary>
        private int pixelOffset;
        /// <summary>
        /// tileX and tileY are the pixel column and row where the next tile goes. pixelIndex is the
        /// write position within pixels during CopyTile.
        /// </summary>
        private int tileX;
        private int tileY;
        private int pixelIndex;
        /// <summary>
        /// Zero when the directory has no tile width tag, which makes the image strip-based.
        /// </summary>
        private uint tileWidth;
        private uint tileLength;

        public TiffStripImage(TiffImageInfo info, TiffDirectory directory)
        {
            this.imageInfo = info;
            uint[] byteCounts = null;
            uint[] offsets = null;
            uint exifOffset = 0U;
            byte[] profileData = null;
            byte[] jpegTables = null;
            if (directory.FindTag(273U))
            {
                offsets = directory.ReadIntArray();
            }
            if (directory.FindTag(279U))
            {
                byteCounts = directory.ReadIntArray();
            }
            if (directory.FindTag(320U))
            {
                this.colorMap = directory.ReadRgbBytes();
            }
            if (directory.FindTag(322U))
            {
                this.tileWidth = directory.ReadUnsignedValue();
            }
            if (directory.FindTag(323U))
            {
                this.tileLength = directory.ReadUnsignedValue();
            }
            // Tile offsets and byte counts are read only when a tile width is present and no strip
            // offsets were found.
            if (this.tileWidth != 0U && offsets == null)
            {
                if (directory.FindTag(324U))
                {
                    offsets = directory.ReadIntArray();
                }
                if (directory.FindTag(325U))
                {
                    byteCounts = directory.ReadIntArray();
                }
            }
            if (directory.FindTag(347U))
            {
                jpegTables = directory.ReadBytes();
            }
            if (directory.FindTag(34665U))
            {
                exifOffset = directory.GetValueOffset();
            }
            if (directory.FindTag(34675U))
            {
                profileData = directory.ReadBytes();
            }
            if (byteCounts != null)
            {
                // The size is computed in long, so an oversized width, height and component count
                // is caught before the int cast. The offsets must cover every byte count.
                long pixelCount = (long)info.Height * info.Width * info.Components;
                if (pixelCount < 0L || pixelCount > int.MaxValue || offsets == null || offsets.Length < byteCounts.Length)
                {
                    throw new FaxDecodeException("Image Not Supported.");
                }
                this.pixels = new byte[(int)pixelCount];
                for (int i = 0; i < byteCounts.Length; i++)
                {
                    // Each piece must lie inside the file. With shared tables, both the piece and
                    // the tables need at least two bytes, because two bytes are cut from each when
                    // they are joined.
                    if ((long)offsets[i] + byteCounts[i] > directory.FileLength || (jpegTables != null && (byteCounts[i] < 2U || jpegTables.Length < 2)))
                    {
                        throw new FaxDecodeException("Image Not Supported.");
                    }
                    byte[] stripData = new byte[(int)byteCounts[i]];
                    int position = 0;
                    if (jpegTables != null)
                    {
                        // The shared tables without their last two bytes are followed by the piece
                        // without its first two bytes. Example: 100 bytes of tables and a 500-byte
                        // piece give 98 + 498 = 596 bytes, which is 100 + 500 - 4.
                        stripData = new byte[jpegTables.Length + (long)byteCounts[i] - 4L];
                        Array.Copy(jpegTables, 0, stripData, position, jpegTables.Length - 2);
                        position += jpegTables.Length - 2;
                        directory.ReadBytesInto(offsets[i] + 2U, stripData, position, (int)(byteCounts[i] - 2U));
                    }
                    else
                    {
                        directory.ReadBytesInto(offsets[i], stripData, position, (int)byteCounts[i]);
                    }
                    try
                    {
                        LzwDecoder decoder = new LzwDecoder(new System.IO.MemoryStream(stripData));
                        decoder.decodeHeader();
                        // The output size is the width × height × component count from the
                        // decoder's header, so it follows the piece's own header rather than the
                        // TIFF tags.
                        byte[] decoded = new byte[decoder.getImageWidth() * decoder.getImageHeight() * decoder.getComponentCount()];
                        // Photometric values 2 and 6 decode as RGB, 1 and 3 as grayscale, and 5 as
                        // CMYK. Any other value leaves the decoded array all zero.
                        if (info.PhotometricInterpretation == 2)
                        {
                            decoder.decodeImageRgb(decoded, decoder.getImageWidth() * decoder.getComponentCount(), decoder.getColorTransform());
                        }
                        else if (info.PhotometricInterpretation == 3 || info.PhotometricInterpretation == 1)
                        {
                            decoder.decodeImageGrayscale(decoded, decoder.getImageWidth() * decoder.getComponentCount(), decoder.getColorTransform());
                        }
                        else if (info.PhotometricInterpretation == 5)
                        {
                            decoder.decodeImageCmyk(decoded, decoder.getImageWidth() * decoder.getComponentCount(), decoder.getColorTransform());
                        }
                        else if (info.PhotometricInterpretation == 6)
                        {
                            decoder.decodeImageRgb(decoded, decoder.getImageWidth() * decoder.getComponentCount(), decoder.getColorTransform());
                        }
                        // A non-zero tile width places the result as a tile; otherwise it is
                        // appended as the next strip.
                        if (this.tileWidth > 0U)
                        {
                            this.CopyTile(decoded);
                        }
                        else
                        {
                            this.CopyStrip(decoded);
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while decoding or copying, including an Array.Copy range
                        // error, becomes the same FaxDecodeException.
                        throw new FaxDecodeException("Image Not Supported.");
                    }
                }
                // Runs once, after all pieces. Without a byte-count table, data stays null.
                this.data = Compression.Filters.ByteAccumulator.Compress(this.pixels, 0, this.pixels.Length);
            }
            if (profileData != null)
            {
                this.iccProfile = new JpegIccProfiles.IccProfileCompressor(profileData);
            }
            // The Exif colour space is read only when the directory holds a non-zero Exif offset.
            if (exifOffset != 0U)
            {
                this.colorSpace = directory.ReadColorSpaceTag(exifOffset);
            }
        }

        /// <summary>
        /// Copies a decoded tile into pixels at (tileX, tileY), clipped at the right and bottom
        /// edges, then advances to the next tile position in row order. Example: width 300 with
        /// 256-pixel tiles copies 256 columns at x 0, then 44 columns at x 256. tileX then reaches
        /// 512, wraps to 0, and tileY grows by the tile length.
        /// </summary>
        private void CopyTile(byte[] tile)
        {
            int source = 0;
            int rows = (int)this.tileLength;
            if (this.tileY + this.tileLength > this.imageInfo.Height)
            {
                rows = this.imageInfo.Height - this.tileY;
            }
            for (int row = 0; row < rows; row++)
            {
                this.pixelIndex = (this.tileX + (this.tileY + row) * this.imageInfo.Width) * (int)this.imageInfo.Components;
                // Source rows start at the full tile width even when fewer columns are copied, so
                // clipped columns are skipped. Pixels past the end of the tile data are skipped as
                // well.
                source = row * (int)this.tileWidth * (int)this.imageInfo.Components;
                int columns = (int)this.tileWidth;
                if (this.tileX + this.tileWidth > this.imageInfo.Width)
                {
                    columns = this.imageInfo.Width - this.tileX;
                }
                for (int column = 0; column < columns; column++)
                {
                    if (source < tile.Length)
                    {
                        for (int component = 0; component < this.imageInfo.Components; component++)
                        {
                            this.pixels[this.pixelIndex] = tile[source];
                            source++;
                            this.pixelIndex++;
                        }
                    }
                }
            }
            this.tileX += (int)this.tileWidth;
            if (this.tileX >= this.imageInfo.Width)
            {
                this.tileX = 0;
                this.tileY += (int)this.tileLength;
            }
        }

        /// <summary>
        /// Appends a decoded strip at pixelOffset. A strip that would overrun copies only what fits
        /// but still advances pixelOffset by its full length. Any further strip then makes
        /// Array.Copy throw on a negative length, which the constructor reports as
        /// FaxDecodeException.
        /// </summary>
        private void CopyStrip(byte[] strip)
        {
            if (this.pixels.Length >= this.pixelOffset + strip.Length)
            {
                Array.Copy(strip, 0, this.pixels, this.pixelOffset, strip.Length);
                this.pixelOffset += strip.Length;
                return;
            }
            Array.Copy(strip, 0, this.pixels, this.pixelOffset, this.pixels.Length - this.pixelOffset);
            this.pixelOffset += strip.Length;
        }

        /// <summary>
        /// Null when the directory had no byte-count table.
        /// </summary>
        internal override byte[] GetImageData()
        {
            return this.data;
        }

        internal override void WriteObject(PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(PdfImageNames.TypeName);
            writer.WriteName(PdfImageNames.XObjectName);
            writer.WriteName(PdfImageNames.SubtypeName);
            writer.WriteName(PdfImageNames.ImageName);
            if (this.imageInfo.Interpolate)
            {
                writer.WriteName(PdfImageNames.InterpolateName);
                writer.WriteBoolean(true);
            }
            writer.WriteName(PdfImageNames.WidthName);
            writer.WriteNumber(this.imageInfo.Width);
            writer.WriteName(PdfImageNames.HeightName);
            writer.WriteNumber(this.imageInfo.Height);
            writer.WriteName(PdfImageNames.BitsPerComponentName);
            // BitsPerComponent comes from the first bits-per-sample value.
            writer.WriteNumber((float)this.imageInfo.BitsPerSample[0]);
            int photometric = this.imageInfo.PhotometricInterpretation;
            // Photometric 1 gives gray, 2 and 6 give RGB, 3 gives indexed and 5 gives CMYK. Any
            // other value throws after the object has already been opened.
            if (photometric != 1)
            {
                if (photometric != 2 && photometric != 6)
                {
                    if (photometric != 3)
                    {
                        if (photometric != 5)
                        {
                            throw new FaxDecodeException("Invalid TIFF PhotometricInterpretation.");
                        }
                        writer.WriteName(PdfImageNames.ColorSpaceName);
                        // A four-component profile is used for CMYK, with Colors 4 in the decode
                        // parameters.
                        if (this.iccProfile != null && this.iccProfile.Components == 4)
                        {
                            writer.WriteArrayOpen();
                            writer.WriteName(PdfImageNames.IccBasedName);
                            writer.WriteReference((PdfObjectBase)this.iccProfile.CompressedIccProfile);
                            writer.WriteArrayClose();
                        }
                        else
                        {
                            writer.WriteName(PdfImageNames.DeviceCmykName);
                        }
                        writer.WriteName(PdfImageNames.DecodeParmsName);
                        writer.WriteArrayOpen();
                        writer.WriteDictionaryOpen();
                        writer.WriteName(PdfImageNames.ColorsName);
                        writer.WriteNumber(4);
                        writer.WriteName(PdfImageNames.ColumnsName);
                        writer.WriteNumber(this.imageInfo.Width);
                        writer.WriteDictionaryClose();
                        writer.WriteArrayClose();
                    }
                    else
                    {
                        writer.WriteName(PdfImageNames.ColorSpaceName);
                        writer.WriteArrayOpen();
                        writer.WriteName(PdfImageNames.IndexedName);
                        if (this.iccProfile != null && this.iccProfile.Components == 3)
                        {
                            writer.WriteArrayOpen();
                            writer.WriteName(PdfImageNames.IccBasedName);
                            writer.WriteReference((PdfObjectBase)this.iccProfile.CompressedIccProfile);
                            writer.WriteArrayClose();
                        }
                        else
                        {
                            writer.WriteName(PdfImageNames.DeviceRgbName);
                        }
                        // The highest index is the colour map length divided by three, minus one:
                        // 768 bytes give 255. The lookup table is referenced through
                        // writer.GetObjectNumber(1), and the colour map stream is written as its
                        // own object after the image.
                        writer.WriteNumber(this.colorMap.Length / 3 - 1);
                        writer.WriteReference(writer.GetObjectNumber(1));
                        writer.WriteArrayClose();
                        writer.WriteName(PdfImageNames.DecodeParmsName);
                        writer.WriteArrayOpen();
                        writer.WriteDictionaryOpen();
                        writer.WriteName(PdfImageNames.ColumnsName);
                        writer.WriteNumber(this.imageInfo.Width);
                        writer.WriteDictionaryClose();
                        writer.WriteArrayClose();
                    }
                }
                else
                {
                    writer.WriteName(PdfImageNames.ColorSpaceName);
                    // A three-component profile takes priority. Next, an Exif colour space of 1
                    // selects the sRGB profile from the resources; otherwise DeviceRGB is used.
                    if (this.iccProfile != null && this.iccProfile.Components == 3)
                    {
                        writer.WriteArrayOpen();
                        writer.WriteName(PdfImageNames.IccBasedName);
                        writer.WriteReference((PdfObjectBase)this.iccProfile.CompressedIccProfile);
                        writer.WriteArrayClose();
                    }
                    else if (this.colorSpace == 1)
                    {
                        PdfIccColorSpace srgbProfile = new PdfIccColorSpace((byte[])PdfResources.ResourceManager.GetObject("sRGBColorSpaceProfile"));
                        writer.WriteArrayOpen();
                        writer.WriteName(PdfImageNames.IccBasedName);
                        writer.WriteReference(srgbProfile);
                        writer.WriteArrayClose();
                    }
                    else
                    {
                        writer.WriteName(PdfImageNames.DeviceRgbName);
                    }
                    writer.WriteName(PdfImageNames.DecodeParmsName);
                    writer.WriteArrayOpen();
                    writer.WriteDictionaryOpen();
                    writer.WriteName(PdfImageNames.ColorsName);
                    writer.WriteNumber(3);
                    writer.WriteName(PdfImageNames.ColumnsName);
                    writer.WriteNumber(this.imageInfo.Width);
                    writer.WriteDictionaryClose();
                    writer.WriteArrayClose();
                }
            }
            else
            {
                writer.WriteName(PdfImageNames.ColorSpaceName);
                if (this.iccProfile != null && this.iccProfile.Components == 1)
                {
                    writer.WriteArrayOpen();
                    writer.WriteName(PdfImageNames.IccBasedName);
                    writer.WriteReference((PdfObjectBase)this.iccProfile.CompressedIccProfile);
                    writer.WriteArrayClose();
                }
                else
                {
                    writer.WriteName(PdfImageNames.DeviceGrayName);
                }
                writer.WriteName(PdfImageNames.DecodeParmsName);
                writer.WriteArrayOpen();
                writer.WriteDictionaryOpen();
                writer.WriteName(PdfImageNames.ColumnsName);
                writer.WriteNumber(this.imageInfo.Width);
                writer.WriteDictionaryClose();
                writer.WriteArrayClose();
            }
            // The Filter array holds the single name in FlateDecodeName, matching the one-element
            // DecodeParms array written above. The Length entry and the stream both use data.
            writer.WriteName(PdfImageNames.FilterName);
            writer.WriteArrayOpen();
            writer.WriteName(FlateDecodeName);
            writer.WriteArrayClose();
            writer.WriteName(PdfImageNames.LengthName);
            writer.WriteInteger(this.data.Length);
            writer.WriteDictionaryClose();
            writer.WriteStream(this.data, this.data.Length);
            writer.WriteEndObject();
            // The colour map is written as a separate stream object right after the image whenever
            // one was read, not only for photometric 3.
            if (this.colorMap != null)
            {
                writer.WriteBeginObject();
                writer.WriteDictionaryOpen();
                writer.WriteName(PdfImageNames.LengthName);
                writer.WriteInteger(this.colorMap.Length);
                writer.WriteDictionaryClose();
                writer.WriteStream(this.colorMap, this.colorMap.Length);
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Name bytes written as the only entry of the Filter array.
        /// </summary>
        private static byte[] FlateDecodeName = new byte[]
        {
            70,
            108,
            97,
            116,
            101,
            68,
            101,
            99,
            111,
            100,
            101
        };
    }
}
