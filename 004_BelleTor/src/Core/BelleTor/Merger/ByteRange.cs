/*
 * Holds a 64-bit start offset and length pair. Both values are set once in the constructor and are
 * exposed only through read-only properties.
 */
namespace Core.BelleTor.Merger
{
    internal class ByteRange
    {
        private long startIndex;
        private long length;

        internal ByteRange(long startIndex, long length)
        {
            this.startIndex = startIndex;
            this.length = length;
        }

        public long StartIndex
        {
            get
            {
                return startIndex;
            }
        }

        public long Length
        {
            get
            {
                return length;
            }
        }
    }
}
