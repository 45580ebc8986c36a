/*
 * Two codec contracts: one writes encoded bytes or decoded text to a Stream, the other converts
 * between byte arrays, with block sizes given by its two getters.
 */
namespace Compression.Streams
{
    internal interface ICompressor
    {
        int Encode(byte[] data, int offset, int length, System.IO.Stream output);

        int Decode(string data, System.IO.Stream output);
    }

    internal interface IDecompressor
    {
        int GetEncodedBlockSize();

        int Decode(byte[] input, int inputOffset, int length, byte[] output, int outputOffset);

        int GetDecodedBlockSize();

        int Encode(byte[] input, int inputOffset, int length, byte[] output, int outputOffset);
    }
}
