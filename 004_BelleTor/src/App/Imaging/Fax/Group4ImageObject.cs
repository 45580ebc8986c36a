using System;
using Graphics.BelleTor;
using Graphics.BelleTor.Imaging;
using Core.BelleTor.IO;

namespace App.Imaging.Fax {
    internal class Group4ImageObject : ImageObjectBase {
        private TiffImageInfo imageInfo;
        private StripDecoder stripDecoder;
        private IccProfile iccProfile;

        internal Group4ImageObject(TiffImageInfo info, TiffDirectory directory) : base(directory, info.Width, info.Height) {
            uint options = 0;
            byte[] profileData = null;
            imageInfo = info;
            if (directory.FindTag(293)) {
                options = directory.GetValueOffset();
            }
            if ((options & 2) == 2) {
                throw new FaxDecodeException("Group 4 uncompressed mode is unsupported.");
            }
            if (directory.FindTag(34675)) {
                profileData = directory.ReadBytes();
            }
            if (profileData != null) {
                iccProfile = new IccProfile(profileData);
            }
        }

        protected override byte[] Decode(TiffDirectory directory, uint[] offsets, uint[] byteCounts, bool option) {
            if (offsets.Length == 1) {
                if (byteCounts[0] == 0 || base.RowsPerStrip <= 0) {
                    return base.Decode(directory, offsets, byteCounts, option);
                }
            }
            stripDecoder = new StripDecoder(directory, offsets, byteCounts, option, base.Width, base.Height, base.RowsPerStrip);
            return stripDecoder.Data;
        }

        internal override void WriteContent(PdfWriter writer) {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(PdfImageNames.Type);
            writer.WriteName(PdfImageNames.XObject);
            writer.WriteName(PdfImageNames.Subtype);
            writer.WriteName(PdfImageNames.Image);
            if (imageInfo.Interpolate) {
                writer.WriteName(PdfImageNames.Interpolate);
                writer.WriteBoolean(value: true);
            }
            writer.WriteName(PdfImageNames.Width);
            writer.WriteNumber(imageInfo.Width);
            writer.WriteName(PdfImageNames.Height);
            writer.WriteNumber(imageInfo.Height);
            writer.WriteName(PdfImageNames.BitsPerComponent);
            writer.WriteNumber1();
            writer.WriteName(PdfImageNames.ColorSpace);
            if (iccProfile != null && iccProfile.Components == 1) {
                writer.WriteArrayOpen();
                writer.WriteName(PdfImageNames.ICCBased);
                writer.WriteReference(iccProfile.CompressedIccProfile);
                writer.WriteArrayClose();
            } else {
                writer.WriteName(PdfImageNames.DeviceGray);
            }
            writer.WriteName(PdfImageNames.Filter);
            writer.WriteName(PdfImageNames.CCITTFaxDecode);
            writer.WriteName(PdfImageNames.DecodeParms);
            writer.WriteDictionaryOpen();
            writer.WriteName((byte)'K');
            writer.WriteNumberNeg1();
            writer.WriteName(PdfImageNames.Columns);
            writer.WriteNumber(imageInfo.Width);
            if (BlackIsOne) {
                writer.WriteName(PdfImageNames.BlackIs1);
                writer.WriteBoolean(value: true);
            }
            writer.WriteDictionaryClose();
            if (stripDecoder == null) {
                writer.WriteName(PdfImageNames.Length);
                writer.WriteLength(GetData().Length);
                writer.WriteDictionaryClose();
                writer.WriteStream(GetData(), GetData().Length);
            } else {
                writer.WriteName(PdfImageNames.Length);
                writer.WriteLength(stripDecoder.Length);
                writer.WriteDictionaryClose();
                writer.WriteStream(stripDecoder.Data, stripDecoder.Length);
            }
            writer.WriteEndObject();
        }
    }
}
