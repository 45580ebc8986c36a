/*
 * Supplies PredictorBase with rows inflated from a Flate-compressed byte span, one row at a time.
 */
namespace PdfMerging
{
    internal class PredictedFlateStream : PredictorBase
    {
        internal PredictedFlateStream(byte[] data, int offset, int length, int size, PdfArray index, PdfArray widths) : base(size, index, widths, 0)
        {
            row = new byte[base.RowLength];
            decoder = new Compression.Filters.FlateDecoder();
            decoder.SetInput(data, offset, length);
        }

        protected override byte[] ReadRow()
        {
            // Refills the same array on each call, so a returned row is overwritten by the next
            // read.
            decoder.Read(row, 0, row.Length);
            return row;
        }

        private byte[] row;

        private Compression.Filters.FlateDecoder decoder;
    }
}
