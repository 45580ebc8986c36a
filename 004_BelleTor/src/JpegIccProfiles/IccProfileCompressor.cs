/*
 * Wraps a ready byte array in a PdfIccColorSpace and keeps its component count, read once at
 * construction, so later reads of Components go to the stored field instead of that object.
 */
using Graphics.BelleTor;

namespace JpegIccProfiles
{
    internal class IccProfileCompressor
    {
        internal IccProfileCompressor(byte[] profileData)
        {
            this.compressedIccProfile = new PdfIccColorSpace(profileData);
            this.components = this.compressedIccProfile.Components;
        }

        internal PdfIccColorSpace CompressedIccProfile
        {
            get
            {
                return this.compressedIccProfile;
            }
        }

        internal int Components
        {
            get
            {
                return this.components;
            }
        }

        private PdfIccColorSpace compressedIccProfile;

        private int components;
    }
}
