/*
 * Writes a buffer slice as a record of the given int type.
 */
namespace Tls;

internal interface ITlsRecordWriter
{
    void Write(int type, byte[] buffer, int offset, int length);
}
