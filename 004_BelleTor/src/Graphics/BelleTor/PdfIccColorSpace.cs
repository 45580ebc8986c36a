using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
    /// <summary>
    /// An ICC profile written once as a compressed ICCBased colour-space stream. Components is the
    /// number of colour components of the profile's data colour space (bytes 16 to 19 of the
    /// profile header): 1 for GRAY, 3 for RGB and Lab, 4 for CMYK.
    /// </summary>
    internal class PdfIccColorSpace : PdfObjectBase
    {
        private readonly byte[] profile;
        private readonly int components;

        internal PdfIccColorSpace(byte[] profile)
        {
            this.profile = profile;
            components = 3;
            if (profile != null && profile.Length >= 20)
            {
                string space = System.Text.Encoding.ASCII.GetString(profile, 16, 4);
                if (space == "GRAY")
                {
                    components = 1;
                }
                else if (space == "CMYK")
                {
                    components = 4;
                }
            }
        }

        internal int Components
        {
            get { return components; }
        }

        public override int RequiredPdfObjects
        {
            get { return 2; }
        }

        public override void Draw(PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName((byte)'N');
            writer.WriteNumber(components);
            writer.WriteName(LengthKey);
            // The compressed size is known only after the stream is written: Length refers to the
            // next object, which holds it.
            writer.WriteReference(writer.GetObjectNumber(1));
            writer.WriteName(FilterKey);
            writer.WriteName(FlateDecodeName);
            writer.WriteDictionaryClose();
            int length = writer.WriteStreamWithCompression(profile, profile.Length);
            writer.WriteEndObject();
            writer.WriteBeginObject();
            writer.WriteNumber(length);
            writer.WriteEndObject();
        }
    }
}
