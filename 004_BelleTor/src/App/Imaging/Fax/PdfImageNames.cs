using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace App.Imaging.Fax
{
    /// <summary>
    /// Base of the image XObjects read from a TIFF file: Draw writes the image dictionary and stream
    /// (WriteObject) of the data GetImageData gives. Holds the PDF names those dictionaries use
    /// (Type, Subtype, Filter and Length come from PdfObjectBase) and BitReverseTable, which maps a
    /// byte to the byte with its bits in reverse order (TIFF FillOrder 2).
    /// </summary>
    internal abstract class PdfImageNames : PdfObjectBase
    {
        internal static readonly byte[] ImageName = Name("Image");
        internal static readonly byte[] InterpolateName = Name("Interpolate");
        internal static readonly byte[] WidthName = Name("Width");
        internal static readonly byte[] HeightName = Name("Height");
        internal static readonly byte[] BitsPerComponentName = Name("BitsPerComponent");
        internal static readonly byte[] ColorSpaceName = Name("ColorSpace");
        internal static readonly byte[] IccBasedName = Name("ICCBased");
        internal static readonly byte[] DeviceGrayName = Name("DeviceGray");
        internal static readonly byte[] DeviceRgbName = Name("DeviceRGB");
        internal static readonly byte[] DeviceCmykName = Name("DeviceCMYK");
        internal static readonly byte[] IndexedName = Name("Indexed");
        internal static readonly byte[] CcittFaxDecodeName = Name("CCITTFaxDecode");
        internal static readonly byte[] DecodeParmsName = Name("DecodeParms");
        internal static readonly byte[] ColumnsName = Name("Columns");
        internal static readonly byte[] ColorsName = Name("Colors");
        internal static readonly byte[] BlackIs1Name = Name("BlackIs1");
        internal static readonly byte[] EncodedByteAlignName = Name("EncodedByteAlign");

        internal static readonly byte[] BitReverseTable = ReverseTable();

        private static byte[] Name(string name)
        {
            return System.Text.Encoding.ASCII.GetBytes(name);
        }

        private static byte[] ReverseTable()
        {
            byte[] table = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                int reversed = 0;
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((i & (1 << bit)) != 0)
                    {
                        reversed |= 0x80 >> bit;
                    }
                }
                table[i] = (byte)reversed;
            }
            return table;
        }

        public override ResourceKind ResourceType
        {
            get { return ResourceKind.XObject; }
        }

        internal abstract byte[] GetImageData();

        internal abstract void WriteObject(PdfWriter writer);

        public override void Draw(PdfWriter writer)
        {
            WriteObject(writer);
        }
    }
}
