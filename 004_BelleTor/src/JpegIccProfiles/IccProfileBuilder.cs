/*
 * Wraps bytes gathered from several segments of a JpegReader's buffer in a PdfIccColorSpace and
 * keeps its component count, read once at construction.
 */
using Graphics.BelleTor;

namespace JpegIccProfiles
{
    internal class IccProfileBuilder
    {
        internal IccProfileBuilder(JpegReader Jpg2KUtility, JpegSegment[] boxLocArr, uint bpccLength)
        {
            // Each segment contributes all but its first 16 bytes, in array order; bpccLength sets
            // the size of the result.
            byte[] array = Jpg2KUtility.ConcatenateSegments(bpccLength, boxLocArr);
            this.compressedIccProfile = new PdfIccColorSpace(array);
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
