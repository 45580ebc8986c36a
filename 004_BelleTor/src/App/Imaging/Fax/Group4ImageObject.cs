/*
 * Wraps a Group 4 fax-compressed TIFF image as a PDF image XObject whose stream carries Group 4
 * data under a CCITTFaxDecode filter. The constructor rejects the uncompressed-mode option and
 * keeps any embedded ICC profile. DecodeStrip gathers the strip data, through StripDecoder unless
 * a single strip is empty or has no usable rows per strip. WriteObject then writes the image
 * dictionary and that data as the stream.
 */
using System;
using Graphics.BelleTor;
using Graphics.BelleTor.Imaging;
using Core.BelleTor.IO;

namespace App.Imaging.Fax {
    internal class Group4ImageObject : ImageObjectBase {
        private TiffImageInfo imageInfo;
        private StripDecoder stripDecoder;
        private JpegIccProfiles.IccProfileCompressor iccProfile;

        internal Group4ImageObject(TiffImageInfo info, TiffDirectory directory) : base(directory, info.Width, info.Height) {
            uint options = 0;
            byte[] profileData = null;
            imageInfo = info;
            // When this tag is present, its value holds option flags; the flag value 2 marks
            // uncompressed mode, which is rejected below.
            if (directory.FindTag(293)) {
                options = directory.GetValueOffset();
            }
            if ((options & 2) == 2) {
                throw new FaxDecodeException("Group 4 uncompressed mode is unsupported.");
            }
            // The bytes of this tag, when present, go to IccProfileCompressor as the image's
            // colour profile.
            if (directory.FindTag(34675)) {
                profileData = directory.ReadBytes();
            }
            if (profileData != null) {
                iccProfile = new JpegIccProfiles.IccProfileCompressor(profileData);
            }
        }

        /// <summary>
        /// A single strip with no bytes, or with no usable rows per strip, goes to the base
        /// handling. Anything else goes through StripDecoder, whose data and length WriteObject
        /// later writes.
        /// </summary>
        protected override byte[] DecodeStrip(TiffDirectory directory, uint[] offsets, uint[] byteCounts, bool option) {
            if (offsets.Length == 1) {
                if (byteCounts[0] == 0 || base.RowsPerStrip <= 0) {
                    return base.DecodeStrip(directory, offsets, byteCounts, option);
                }
            }
            stripDecoder = new StripDecoder(directory, offsets, byteCounts, option, base.Width, base.Height, base.RowsPerStrip);
            return stripDecoder.Data;
        }

        internal override void WriteObject(PdfWriter writer) {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(PdfObjectBase.TypeKey);
            writer.WriteName(PdfObjectBase.XObjectName);
            writer.WriteName(PdfObjectBase.SubtypeKey);
            writer.WriteName(PdfImageNames.ImageName);
            if (imageInfo.Interpolate) {
                writer.WriteName(PdfImageNames.InterpolateName);
                writer.WriteBoolean(value: true);
            }
            writer.WriteName(PdfImageNames.WidthName);
            writer.WriteNumber(imageInfo.Width);
            writer.WriteName(PdfImageNames.HeightName);
            writer.WriteNumber(imageInfo.Height);
            writer.WriteName(PdfImageNames.BitsPerComponentName);
            writer.WriteNumber1();
            writer.WriteName(PdfImageNames.ColorSpaceName);
            // The profile is used only when it has one component, matching the one-bit-per-pixel
            // image; otherwise the colour space is DeviceGray.
            if (iccProfile != null && iccProfile.Components == 1) {
                writer.WriteArrayOpen();
                writer.WriteName(PdfImageNames.IccBasedName);
                writer.WriteReference(iccProfile.CompressedIccProfile);
                writer.WriteArrayClose();
            } else {
                writer.WriteName(PdfImageNames.DeviceGrayName);
            }
            writer.WriteName(PdfObjectBase.FilterKey);
            writer.WriteName(PdfImageNames.CcittFaxDecodeName);
            writer.WriteName(PdfImageNames.DecodeParmsName);
            writer.WriteDictionaryOpen();
            writer.WriteName((byte)'K');
            // K -1 selects pure two-dimensional (Group 4) coding for CCITTFaxDecode, and Columns
            // gives the line width.
            writer.WriteNumberNeg1();
            writer.WriteName(PdfImageNames.ColumnsName);
            writer.WriteNumber(imageInfo.Width);
            if (BlackIsOne) {
                writer.WriteName(PdfImageNames.BlackIs1Name);
                writer.WriteBoolean(value: true);
            }
            writer.WriteDictionaryClose();
            // Without a StripDecoder, the base image data forms the stream; Length is written
            // before the dictionary closes in both branches.
            if (stripDecoder == null) {
                writer.WriteName(PdfObjectBase.LengthKey);
                writer.WriteLength(GetImageData().Length);
                writer.WriteDictionaryClose();
                writer.WriteStream(GetImageData(), GetImageData().Length);
            } else {
                writer.WriteName(PdfObjectBase.LengthKey);
                writer.WriteLength(stripDecoder.Length);
                writer.WriteDictionaryClose();
                writer.WriteStream(stripDecoder.Data, stripDecoder.Length);
            }
            writer.WriteEndObject();
        }
    }
}
