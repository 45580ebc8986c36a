/*
 * Init takes a key, and Process handles each data array in turn.
 */
namespace Streams;

internal interface IStreamWriter
{
    void Init(byte[] key);
    void Process(byte[] data);
}
