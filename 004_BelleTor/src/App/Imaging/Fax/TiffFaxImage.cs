/*
 * Turns the strips of a one-bit fax TIFF into a CCITT stream for a PDF image. DecodeStrip
 * validates the strip table and reads the coding options. It then either joins the strip bytes or
 * runs them through Group3FaxDecoder strip by strip into one shared buffer; byte-aligned data is
 * joined with adjustments at strip boundaries. The fields DecodeStrip sets (twoDimensional,
 * encodedByteAlign, endOfLine, iccProfile) are read by WriteObject to build the decode parameters.
 * WriteObject therefore reflects them only after DecodeStrip has run.
 */
using Graphics.BelleTor;
using Graphics.BelleTor.Imaging;
using Core.BelleTor.IO;
using System;

namespace App.Imaging.Fax
{
    internal class TiffFaxImage : ImageObjectBase
    {
        private TiffImageInfo imageInfo;
        private bool encodedByteAlign;
        private bool endOfLine;
        private bool twoDimensional;
        private JpegIccProfiles.IccProfileCompressor iccProfile;
        internal TiffFaxImage(TiffImageInfo info, TiffDirectory directory) : base(directory, info.Width, info.Height)
        {
            this.imageInfo = info;
        }

        /// <summary>
        /// Copies strip number index from its file offset. When reverseBits is set, each byte is
        /// replaced by its entry in PdfImageNames.BitReverseTable.
        /// </summary>
        private byte[] ReadStrip(int index, bool reverseBits, TiffDirectory directory, uint[] byteCounts, uint[] offsets)
        {
            byte[] strip = new byte[(int)byteCounts[index]];
            directory.ReadBytesInto(offsets[index], strip, 0, (int)byteCounts[index]);
            if (reverseBits)
            {
                for (int i = 0; i < strip.Length; i++)
                {
                    strip[i] = PdfImageNames.BitReverseTable[(int)strip[i]];
                }
            }
            return strip;
        }

        /// <summary>
        /// Rejects missing or unequal offset and byte-count arrays, and any strip that would run
        /// past the end of the file; the sum is done in long so large uint values cannot wrap. It
        /// also rejects a total above 0x7FFFFFC7 - 1717, which keeps the total + 1717 buffer
        /// allocated later within 0x7FFFFFC7.
        /// </summary>
        private static void CheckStrips(TiffDirectory directory, uint[] offsets, uint[] byteCounts)
        {
            if (offsets == null || byteCounts == null || offsets.Length != byteCounts.Length)
            {
                throw new FaxDecodeException("Image Not Supported.");
            }
            long fileLength = directory.FileLength;
            long total = 0L;
            for (int i = 0; i < byteCounts.Length; i++)
            {
                if ((long)offsets[i] + byteCounts[i] > fileLength)
                {
                    throw new FaxDecodeException("Image Not Supported.");
                }
                total += byteCounts[i];
            }
            if (total > 0x7FFFFFC7 - 1717)
            {
                throw new FaxDecodeException("Image Not Supported.");
            }
        }

        protected override byte[] DecodeStrip(TiffDirectory directory, uint[] offsets, uint[] byteCounts, bool reverseBits)
        {
            CheckStrips(directory, offsets, byteCounts);
            uint options = 0U;
            byte[] profileData = null;
            // The options word is the value of tag 292 and stays 0 when the tag is absent. Bit 1
            // selects two-dimensional coding (K 1 in WriteObject), bit 2 is rejected, and bit 4
            // turns on both byte alignment and end-of-line.
            if (directory.FindTag(292U))
            {
                options = directory.GetValueOffset();
            }
            if ((options & 1U) == 1U)
            {
                this.twoDimensional = true;
            }
            if ((options & 2U) == 2U)
            {
                throw new FaxDecodeException("Group 3 uncompressed mode is unsupported.");
            }
            if ((options & 4U) == 4U)
            {
                this.encodedByteAlign = true;
                this.endOfLine = true;
            }
            if (directory.FindTag(34675U))
            {
                profileData = directory.ReadBytes();
            }
            if (profileData != null)
            {
                this.iccProfile = new JpegIccProfiles.IccProfileCompressor(profileData);
            }
            byte[] output = null;
            int position = 0;
            byte[] strip;
            // Without byte alignment, the strip bytes go through Group3FaxDecoder into one shared
            // output buffer instead of being joined directly.
            if (!this.encodedByteAlign)
            {
                int total = 0;
                for (int i = 0; i < byteCounts.Length; i++)
                {
                    total += (int)byteCounts[i];
                }
                byte[] buffer;
                // A single strip gets 1717 spare bytes beyond the input total; several strips get
                // exactly the total.
                if (byteCounts.Length == 1)
                {
                    buffer = new byte[total + 1717];
                }
                else
                {
                    buffer = new byte[total];
                }
                int byteIndex = 0;
                int bitIndex = 0;
                int remainingRows = base.Height;
                int rowsPerStrip = base.RowsPerStrip;
                // When the options word is exactly 1, the strips are only joined end to end, with
                // no decoding.
                if (options == 1U)
                {
                    output = new byte[total];
                    for (int l = 0; l < byteCounts.Length; l++)
                    {
                        strip = this.ReadStrip(l, reverseBits, directory, byteCounts, offsets);
                        Array.Copy(strip, 0, output, position, strip.Length);
                        position += (int)byteCounts[l];
                    }
                    return output;
                }
                for (int i = 0; i < byteCounts.Length; i++)
                {
                    // Each decoder writes into the shared buffer starting at the byte and bit
                    // where the previous strip stopped, so the output is one continuous stream.
                    // The row count per strip is the smaller of RowsPerStrip and the rows left:
                    // height 100 with 40 rows per strip gives 40, 40 and 20.
                    Group3FaxDecoder decoder = new Group3FaxDecoder(this.ReadStrip(i, reverseBits, directory, byteCounts, offsets), base.Width, (remainingRows > rowsPerStrip) ? rowsPerStrip : remainingRows, buffer, byteIndex, bitIndex);
                    byteIndex = decoder.GetOutputByteIndex();
                    bitIndex = decoder.GetOutputBitIndex();
                    remainingRows -= rowsPerStrip;
                }
                // The used length plus two bytes is copied out of the buffer.
                byte[] result = new byte[byteIndex += 2];
                Array.Copy(buffer, 0, result, 0, byteIndex);
                return result;
            }
            uint totalLength = 0U;
            foreach (uint count in byteCounts)
            {
                totalLength += count;
            }
            // Byte-aligned strips are joined into an array two bytes longer than all strips
            // together, which leaves room for the tail added after the loop.
            output = new byte[(int)(totalLength + 2U)];
            bool endsWithEol = false;
            for (int m = 0; m < offsets.Length; m++)
            {
                strip = this.ReadStrip(m, reverseBits, directory, byteCounts, offsets);
                // This applies when the previous strip ended in an end-of-line pattern and this
                // strip starts with eleven zero bits and a one (a zero byte, then a byte whose
                // upper half is 0001). The strip is then copied one byte earlier, so its leading
                // zero byte replaces the last byte of the previous strip.
                if (endsWithEol && strip[0] == 0 && (strip[1] & 240) == 16)
                {
                    position--;
                }
                Array.Copy(strip, 0, output, position, strip.Length);
                position += (int)byteCounts[m];
                endsWithEol = false;
                // Each test checks, for one position of the last set bit, that the bit has at
                // least eleven zero bits before it and only zero bits after it. Example: a last
                // byte of 2 needs the low five bits of the byte before to be zero, which together
                // with the six zeros above the bit in 2 gives eleven.
                if (output[position - 1] == 1 && (output[position - 2] & 15) == 0)
                {
                    endsWithEol = true;
                }
                else if (output[position - 1] == 2 && (output[position - 2] & 1) == 0 && (output[position - 2] & 2) == 0 && (output[position - 2] & 4) == 0 && (output[position - 2] & 8) == 0 && (output[position - 2] & 16) == 0)
                {
                    endsWithEol = true;
                }
                else if (output[position - 1] == 4 && (output[position - 2] & 1) == 0 && (output[position - 2] & 2) == 0 && (output[position - 2] & 4) == 0 && (output[position - 2] & 8) == 0 && (output[position - 2] & 16) == 0 && (output[position - 2] & 32) == 0)
                {
                    endsWithEol = true;
                }
                else if (output[position - 1] == 8 && (output[position - 2] & 1) == 0 && (output[position - 2] & 2) == 0 && (output[position - 2] & 4) == 0 && (output[position - 2] & 8) == 0 && (output[position - 2] & 16) == 0 && (output[position - 2] & 32) == 0 && (output[position - 2] & 64) == 0)
                {
                    endsWithEol = true;
                }
                else if (output[position - 1] == 16 && output[position - 2] == 0)
                {
                    endsWithEol = true;
                }
                else if (output[position - 1] == 32 && output[position - 2] == 0 && (output[position - 3] & 1) == 0)
                {
                    endsWithEol = true;
                }
                else if (output[position - 1] == 64 && output[position - 2] == 0 && (output[position - 3] & 1) == 0 && (output[position - 3] & 2) == 0)
                {
                    endsWithEol = true;
                }
                else if (output[position - 1] == 128 && output[position - 2] == 0 && (output[position - 3] & 1) == 0 && (output[position - 3] & 2) == 0 && (output[position - 3] & 4) == 0)
                {
                    endsWithEol = true;
                }
            }
            // After all strips, bytes 0 and 1 go into the two spare slots when the last strip byte
            // is not 1 and the low four bits of the byte before it are not all zero. Otherwise the
            // slots stay zero.
            if (output[(int)totalLength - 1] != 1 && (output[(int)totalLength - 2] & 15) != 0)
            {
                output[(int)totalLength] = 0;
                output[(int)totalLength + 1] = 1;
            }
            return output;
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
            writer.WriteNumber1();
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
            writer.WriteName(PdfImageNames.FilterName);
            writer.WriteName(PdfImageNames.CcittFaxDecodeName);
            writer.WriteName(PdfImageNames.DecodeParmsName);
            writer.WriteDictionaryOpen();
            writer.WriteName((byte)'K');
            // K is 1 only when DecodeStrip saw the two-dimensional option bit, and 0 otherwise.
            if (this.twoDimensional)
            {
                writer.WriteNumber1();
            }
            else
            {
                writer.WriteNumber0();
            }
            writer.WriteName(PdfImageNames.ColumnsName);
            writer.WriteNumber(this.imageInfo.Width);
            if (BlackIsOne)
            {
                writer.WriteName(PdfImageNames.BlackIs1Name);
                writer.WriteBoolean(true);
            }
            // EncodedByteAlign and the entry keyed by EndOfLineName are written only when option
            // bit 4 was set, and then both together.
            if (this.encodedByteAlign)
            {
                writer.WriteName(PdfImageNames.EncodedByteAlignName);
                writer.WriteBoolean(true);
            }
            if (this.endOfLine)
            {
                writer.WriteName(EndOfLineName);
                writer.WriteBoolean(true);
            }
            writer.WriteDictionaryClose();
            writer.WriteName(PdfImageNames.LengthName);
            // The Length entry and the stream both come from GetImageData.
            writer.WriteInteger(this.GetImageData().Length);
            writer.WriteDictionaryClose();
            writer.WriteStream(this.GetImageData(), this.GetImageData().Length);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Name bytes written as the key of the end-of-line flag in the decode parameters.
        /// </summary>
        private static byte[] EndOfLineName = new byte[]
        {
            69,
            110,
            100,
            79,
            102,
            76,
            105,
            110,
            101
        };
    }
}
