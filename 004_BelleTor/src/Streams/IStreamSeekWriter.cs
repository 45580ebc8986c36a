/*
 * Init takes a key, and ProcessAt handles data at a given long position.
 */
namespace Streams;

internal interface IStreamSeekWriter
{
    void Init(byte[] key);
    void ProcessAt(long position, byte[] data);
}
