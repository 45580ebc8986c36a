namespace Compression
{
    /// <summary>
    /// Inflates the zlib data of a PNG's IDAT chunks: SetInput gives the whole compressed data,
    /// each Inflate fills the buffer with the next decoded bytes and returns how many it wrote.
    /// </summary>
    internal class ZlibInflater
    {
        private readonly Compression.Filters.FlateInflater inflater = new Compression.Filters.FlateInflater();

        internal void SetInput(byte[] data)
        {
            inflater.SetInput(data);
        }

        internal int Inflate(byte[] buffer)
        {
            return inflater.Inflate(buffer, 0, buffer.Length);
        }
    }
}
