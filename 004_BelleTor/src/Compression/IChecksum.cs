/*
 * Deflate strategy choice and a running checksum contract: it is fed single values or byte ranges,
 * read through Value and cleared by Reset.
 */
namespace Compression
{
    internal enum DeflateStrategy
    {
        Default = 0,

        // PngEncoder's name for the default strategy.
        None = Default,

        Kind1 = 1,

        Kind2 = 2
    }

    internal interface IChecksum
    {
        long Value { get; }

        void Reset();

        void Update(int value);

        void Update(byte[] data);

        void Update(byte[] data, int offset, int length);
    }
}
