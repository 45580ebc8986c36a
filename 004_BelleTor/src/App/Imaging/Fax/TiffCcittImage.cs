/*
 * Emits a one-bit CCITT fax image as a PDF image XObject whose stream is the bytes returned by
 * GetImageData, written unchanged. The constructor pulls an optional embedded colour profile out
 * of the TIFF directory, and WriteObject later uses it to choose the colour space, so construction
 * must come before writing.
 */
using Graphics.BelleTor;
using Graphics.BelleTor.Imaging;
using Core.BelleTor.IO;

namespace App.Imaging.Fax
{
    internal class TiffCcittImage : ImageObjectBase
    {
        private TiffImageInfo imageInfo;
        private JpegIccProfiles.IccProfileCompressor iccProfile;
        /// <summary>
        /// The base constructor gets the directory and the size first. The bytes of tag 34675 are
        /// read only when that tag exists, and a profile compressor is built only when bytes were
        /// found; otherwise iccProfile stays null.
        /// </summary>
        internal TiffCcittImage(TiffImageInfo info, TiffDirectory directory) : base(directory, info.Width, info.Height)
        {
            this.imageInfo = info;
            byte[] profileData = null;
            if (directory.FindTag(34675U))
            {
                profileData = directory.ReadBytes();
            }
            if (profileData != null)
            {
                this.iccProfile = new JpegIccProfiles.IccProfileCompressor(profileData);
            }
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
            // An ICC-based colour space is used only for a one-component profile. A missing
            // profile, or one with another component count, falls back to DeviceGray, which fits
            // the single bit per component written above.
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
            // The decode parameters here are fixed: K 0, Columns set to the image width, and
            // EncodedByteAlign always true. BlackIs1 is added only when BlackIsOne is set.
            writer.WriteName((byte)'K');
            writer.WriteNumber0();
            writer.WriteName(PdfImageNames.ColumnsName);
            writer.WriteNumber(this.imageInfo.Width);
            if (BlackIsOne)
            {
                writer.WriteName(PdfImageNames.BlackIs1Name);
                writer.WriteBoolean(true);
            }
            writer.WriteName(PdfImageNames.EncodedByteAlignName);
            writer.WriteBoolean(true);
            writer.WriteDictionaryClose();
            writer.WriteName(PdfImageNames.LengthName);
            // The Length entry and the stream are both taken from GetImageData, so the declared
            // length follows the same byte array that is written.
            writer.WriteInteger(this.GetImageData().Length);
            writer.WriteDictionaryClose();
            writer.WriteStream(this.GetImageData(), this.GetImageData().Length);
            writer.WriteEndObject();
        }
    }
}
