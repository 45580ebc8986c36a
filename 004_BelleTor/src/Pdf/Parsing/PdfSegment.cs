/*
 * Wraps one block of a segmented file: its bytes, its index among the segments and the file
 * position of its first byte, with neighbours fetched from the shared source by index plus or
 * minus one.
 */
namespace Pdf.Parsing
{
    /// <summary>
    /// One 32 KB block of a file read in segments; neighbours are loaded through the source.
    /// </summary>
    internal class PdfSegment
    {
        private readonly SegmentedDataSource source;
        private readonly int segmentIndex;
        private readonly byte[] data;
        private readonly long offset;

        internal PdfSegment(SegmentedDataSource source, int segmentIndex, byte[] data, long offset)
        {
            this.source = source;
            this.segmentIndex = segmentIndex;
            this.data = data;
            this.offset = offset;
        }

        internal byte[] Data
        {
            get { return data; }
        }

        internal int SegmentIndex
        {
            get { return segmentIndex; }
        }

        internal long Offset
        {
            get { return offset; }
        }

        internal long OffsetEnd
        {
            // Exclusive end: a segment at offset 32768 holding 32768 bytes ends at 65536, which is
            // outside it.
            get { return offset + data.Length; }
        }

        internal PdfSegment GetNext()
        {
            return source.LoadSegment(segmentIndex + 1);
        }

        internal PdfSegment GetPrevious()
        {
            return source.LoadSegment(segmentIndex - 1);
        }
    }
}
