namespace PdfMerging
{
    /// <summary>
    /// Rows of an uncompressed cross-reference stream, read as they are.
    /// </summary>
    internal class PassThroughFilter : PredictorBase
    {
        private readonly byte[] data;
        private int position;
        private readonly byte[] row;

        internal PassThroughFilter(byte[] data, int offset, int size, PdfArray index, PdfArray widths) : base(size, index, widths, 0)
        {
            this.data = data;
            position = offset;
            row = new byte[RowLength];
        }

        protected override byte[] ReadRow()
        {
            int count = System.Math.Min(row.Length, data.Length - position);
            System.Array.Copy(data, position, row, 0, count);
            for (int i = count; i < row.Length; i++)
            {
                row[i] = 0;
            }
            position += row.Length;
            return row;
        }
    }

    /// <summary>
    /// Rows of a Flate-compressed cross-reference stream with the TIFF predictor (2): each byte is
    /// stored as the difference to the byte before it in the row.
    /// </summary>
    internal class TiffPredictorFilter : PredictorBase
    {
        private readonly Compression.Filters.FlateDecoder decoder = new Compression.Filters.FlateDecoder();
        private readonly byte[] row;

        internal TiffPredictorFilter(byte[] data, int offset, int length, int size, PdfArray index, PdfArray widths) : base(size, index, widths, 0)
        {
            row = new byte[RowLength];
            decoder.SetInput(data, offset, length);
        }

        protected override byte[] ReadRow()
        {
            decoder.Read(row, 0, row.Length);
            for (int i = 1; i < row.Length; i++)
            {
                row[i] += row[i - 1];
            }
            return row;
        }
    }
}
